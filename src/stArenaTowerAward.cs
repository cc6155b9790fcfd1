/// <summary>
/// Arena tower award for a range of floors: daily and weekly money, courage and four items each,
/// and the gift pack.
/// </summary>
public class stArenaTowerAward
{
    public CMhRange m_range = new CMhRange();
    public int m_iMoney;
    public int m_iCourage;
    public stItemInfo[] m_Item = new stItemInfo[] { new stItemInfo(), new stItemInfo(), new stItemInfo(), new stItemInfo() };
    public int m_iLiBaoId;
    public int m_iWeekMoney;
    public int m_iWeekCourage;
    public stItemInfo[] m_WeekItem = new stItemInfo[] { new stItemInfo(), new stItemInfo(), new stItemInfo(), new stItemInfo() };
}
