/// <summary>
/// VIP level gift pack: level, prices and the (award type, value) pairs.
/// </summary>
public class stVipLvlPkg
{
    public int m_iNeedLvl;
    public int m_currentPrice;
    public int m_originalPrice;
    public int[] m_iItemType = new int[GameDefine.MAX_VIP_LVLPKG];
    public int[] m_iItemValue = new int[GameDefine.MAX_VIP_LVLPKG];

    /// <summary>
    /// Pairs of this award type; -1 counts the items.
    /// </summary>
    public int GetItemTypeCount(int iType)
    {
        return CItemDefine.GetAwardTypeCount(m_iItemType, m_iItemValue, iType);
    }
}
