/// <summary>
/// Seven-day activity award.
/// </summary>
public class stQiRiHuoYueAward
{
    public EAwardType[] m_iAwardType = new EAwardType[GameDefine.MAX_QIRI_HUOYUE_AWARD_COUNT];
    public int[] m_iAwardNum = new int[GameDefine.MAX_QIRI_HUOYUE_AWARD_COUNT];
}
