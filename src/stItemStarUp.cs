/// <summary>
/// One star-up step: attribute gain, material, money and success rate.
/// </summary>
public class stItemStarUp
{
    public int m_iAddAttr;
    public stItemInfo m_pNeedInfo;
    public int m_iNeedMoney;
    public int m_iRate;
}
