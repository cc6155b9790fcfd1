/// <summary>
/// One expedition (black market) shop entry: item or hero (negative id), count, price and
/// currency, purchase limit and bought count.
/// </summary>
public class stYuanZhengShopData
{
    public int m_iItemId;
    public int m_iItemNum;
    public int m_iPrice;
    public int m_iHuoBiType;
    public int m_iBuyNum;
    public int m_iMyNum;
}
