/// <summary>
/// World map constants.
/// </summary>
public class CMapDefine
{
    /// <summary>
    /// Chapter stars needed to enter each secret realm (mijing) of a chapter: the stars its mijing row asks.
    /// </summary>
    private static readonly int[] MIJING_STAR_NUM = { 3, 6 };

    /// <summary>
    /// Stars needed for the secret realm at index (0 or 1); any other index needs none.
    /// </summary>
    public static int GetMiJingStarNum(int index)
    {
        if (index < 0 || index >= MIJING_STAR_NUM.Length)
        {
            return 0;
        }
        return MIJING_STAR_NUM[index];
    }
}
