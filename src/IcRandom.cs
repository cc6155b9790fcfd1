/// <summary>
/// Random numbers of game rules.
/// </summary>
public static class IcRandom
{
    /// <summary>A whole number from iMin to iMax, both included (iMin when iMax is not above it).</summary>
    public static int Random(int iMin, int iMax)
    {
        if (iMax <= iMin)
        {
            return iMin;
        }

        return UnityEngine.Random.Range(iMin, iMax + 1);
    }
}
