/// <summary>
/// One secret realm: its chapter, the stars needed, five fights and two awards.
/// </summary>
public class stMiJingData
{
    public int iId;
    public string strName;
    public int iLandId;
    public int iNeedStar;
    public string[] strFgtName = new string[5];
    public int[] iFightId = new int[5];
    public int[] iAwardType = new int[2];
    public int[] iAwardVals = new int[2];
    public int iExtraIdx;
    public int iBossType;
    public string strDesc;
    /// <summary>Position within its chapter.</summary>
    public int iIndex;

    /// <summary>
    /// Awards that are set (kind and value both non-zero).
    /// </summary>
    public int GetAwardCount()
    {
        int iCount = 0;
        for (int i = 0; i < iAwardType.Length; ++i)
        {
            if (iAwardType[i] != 0 && iAwardVals[i] != 0)
            {
                iCount++;
            }
        }
        return iCount;
    }
}
