/// <summary>
/// Advancing a hero from one quality: the level needed, up to Need_Max materials and the money.
/// </summary>
public class stQualityLvlInfo
{
    /// <summary>Quality rows: ten per star, stars 0 to 4.</summary>
    public const int Max = (CRoleDefine.g_iMaxStar + 1) * CRoleDefine.ROLE_QUALITY_RATE;
    public const int Need_Max = 2;

    public int m_iOpenLvl;
    public int[] m_iItemId = new int[Need_Max];
    public int[] m_iItemNum = new int[Need_Max];
    public int m_iNeedMoney;
}
