/// <summary>
/// One shop entry (vip shop table, or a limited-time entry from the server): item, count, price,
/// VIP level needed and the per-VIP-level purchase limits, with the player variable that counts
/// purchases.
/// </summary>
public class stVipShopData
{
    public int m_iIndex;
    public int m_iItemId;
    public int m_iNum;
    public int m_iScript;
    public int m_iNeedLv;
    public EShopMoneyType m_iMoneyType;
    public int m_iNeedMoney;
    public int m_srcMoney;          // 原价
    public int m_iBuyType;
    public int[] m_iBuyNumMax = new int[16];   // 每个VIP等级的购买上限
    public int m_iBuyPremise;
    public int m_iVarNumIndex;
    public int m_iValueIndex;
    public int m_iPage;
    public string m_strInfo = string.Empty;

    /// <summary>
    /// Purchase limit at a VIP level; 0 means no limit.
    /// </summary>
    public int GetBuyNumMax(int iVipLvl)
    {
        if (iVipLvl < 0)
        {
            iVipLvl = 0;
        }
        if (iVipLvl >= m_iBuyNumMax.Length)
        {
            iVipLvl = m_iBuyNumMax.Length - 1;
        }
        return m_iBuyNumMax[iVipLvl];
    }

    /// <summary>
    /// Sends the purchase of iNum; false when nothing was sent.
    /// </summary>
    public bool SendBuyVipShopItem(int iNum)
    {
        if (iNum < 1)
        {
            return false;
        }
        CGameWorld.GetItemManager().SendVipBuy(this, (short)iNum);
        return true;
    }

    /// <summary>
    /// Reads one limited-time entry: a money type byte (-1 ends the list), then the index (int),
    /// item id and count (shorts), price and original price (ints), the purchase limit (short) and
    /// the player variable and digit that count purchases (bytes).
    /// </summary>
    public bool ReadData(CG_CmdPacket pPacket, out int type)
    {
        type = -1;
        if (pPacket == null)
        {
            return false;
        }
        type = pPacket.ReadSByte();
        if (type == -1)
        {
            return false;
        }
        m_iMoneyType = (EShopMoneyType)type;
        m_iIndex = pPacket.ReadInt();
        m_iItemId = pPacket.ReadShort();
        m_iNum = pPacket.ReadShort();
        m_iNeedMoney = pPacket.ReadInt();
        m_srcMoney = pPacket.ReadInt();
        m_iPage = pPacket.ReadShort();
        m_iValueIndex = pPacket.ReadSByte();
        m_iVarNumIndex = pPacket.ReadSByte();
        return true;
    }
}
