/// <summary>
/// The award of one chapter chest: money, gold (vip money) and up to IcWorldMap.AWARD_COUNT items.
/// </summary>
public class stChapterAward
{
    public int m_iMoney;
    public int m_vipMoney;
    public stItemInfo[] m_pItems = new stItemInfo[IcWorldMap.AWARD_COUNT];

    public stChapterAward()
    {
        for (int i = 0; i < m_pItems.Length; i++)
        {
            m_pItems[i] = new stItemInfo();
        }
    }
}
