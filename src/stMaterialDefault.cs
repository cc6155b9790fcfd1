/// <summary>
/// Where a missing material can be had: an activity, a mall entry and a tip. A default value
/// (m_iId 0) means none.
/// </summary>
public struct stMaterialDefault
{
    public int m_iId;
    public int m_iActivityId;
    public int m_iMallId;
    public string m_iTip;

    public static stMaterialDefault Default
    {
        get
        {
            stMaterialDefault info = new stMaterialDefault();
            info.m_iTip = string.Empty;
            return info;
        }
    }
}
