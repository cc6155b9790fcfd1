using System.Collections.Generic;

/// <summary>
/// The goods of the black market being looked at (expedition, guild, courage or wheel shop) and
/// when they were last refreshed.
/// </summary>
public class IcYuanZhengShopDataManager
{
    List<stYuanZhengShopData> m_oAllData = new List<stYuanZhengShopData>();
    int m_iRefreshTime;

    public List<stYuanZhengShopData> GetAllYuanZhengList()
    {
        return m_oAllData;
    }

    /// <summary>
    /// Seconds since the goods were refreshed.
    /// </summary>
    public int GetLeftTime()
    {
        return CGameWorld.GetApp().serverTime - m_iRefreshTime;
    }

    static IcActivityYuanZhengShopUI FindShopUI()
    {
        return IcCommonUIManager.Instance.GetComponentInChildren<IcActivityYuanZhengShopUI>();
    }

    /// <summary>
    /// The refresh time (int), a byte count, then per entry the item id (short, negative for a
    /// hero), count, price (ints), currency (byte), purchase limit and bought count (shorts).
    /// </summary>
    public void ReadUpdateYZShop(CG_CmdPacket pPacket)
    {
        m_oAllData.Clear();
        m_iRefreshTime = pPacket.ReadInt();
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            stYuanZhengShopData pData = new stYuanZhengShopData();
            pData.m_iItemId = pPacket.ReadShort();
            pData.m_iItemNum = pPacket.ReadInt();
            pData.m_iPrice = pPacket.ReadInt();
            pData.m_iHuoBiType = pPacket.ReadByte();
            pData.m_iBuyNum = pPacket.ReadShort();
            pData.m_iMyNum = pPacket.ReadShort();
            m_oAllData.Add(pData);
        }
        IcActivityYuanZhengShopUI pUI = FindShopUI();
        if (pUI != null)
        {
            pUI.SetShopInfo();
        }
    }

    /// <summary>
    /// A purchase went through: entry index (byte) and the new bought count (short).
    /// </summary>
    public void ReadBuySuccess(CG_CmdPacket pPacket)
    {
        int index = pPacket.ReadByte();
        int iMyNum = pPacket.ReadShort();
        if (index < 0 || index >= m_oAllData.Count)
        {
            return;
        }
        stYuanZhengShopData pData = m_oAllData[index];
        pData.m_iMyNum = iMyNum;
        IcActivityYuanZhengShopUI pUI = FindShopUI();
        if (pUI != null)
        {
            pUI.UpdateBuySuccess(index, pData);
        }
    }
}
