/// <summary>
/// Arena ranking award for a range of ranks: diamonds, gold, arena money and two items.
/// </summary>
public class stPvpAwardInfo
{
    public CMhRange m_iRank = new CMhRange();
    public int m_iVipMoney;
    public int m_iMoney;
    public int m_iPvpMoney;
    public stItemInfo[] m_Item = new stItemInfo[] { new stItemInfo(), new stItemInfo() };
}
