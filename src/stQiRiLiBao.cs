/// <summary>
/// Seven-day charge gift of one day: the awards and the diamonds needed.
/// </summary>
public class stQiRiLiBao
{
    public int m_iDay;
    public EAwardType[] m_iAwardType = new EAwardType[GameDefine.MAX_QIRI_LIBAO_AWARD_COUNT];
    public int[] m_iAwardNum = new int[GameDefine.MAX_QIRI_LIBAO_AWARD_COUNT];
    public int m_iNeedGem;
}
