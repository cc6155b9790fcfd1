/// <summary>
/// One floor of the per-floor bargain: old and new price and the items.
/// </summary>
public class stConBuyInfo
{
    public int m_iCeng;
    public int m_iOldPrise;
    public int m_iNowPrise;
    public System.Collections.Generic.List<stItemInfo> m_awardItems = new System.Collections.Generic.List<stItemInfo>();
}
