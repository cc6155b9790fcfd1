/*
 * Keeps a running count per item id in m_oAllItems, and separately holds one world boss reward
 * record that ReadData fills from a packet and GetWorldBossItem hands out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CItemCollection
{
    public Dictionary<int, int> m_oAllItems = new Dictionary<int, int>();

    public CItemCollection()
    {
    }

    // 收集物品
    public void AddItem( int id, int num=1 )
    {
        // Adds num to the count of a known id and inserts num for a new one, so AddItem(7) twice
        // leaves id 7 at 2; a negative num lowers the count.
        if(m_oAllItems.ContainsKey(id))
        {
            m_oAllItems[id] += num;
        }
        else
        {
            m_oAllItems[id] = num;
        }
    }

    public void Clear()
    {
        m_oAllItems.Clear();
    }

    #region 世界boss物品
    private WorldBossData data;

    /// <summary>
    /// Reads in this fixed order: short rank, byte item count, then a short id and an int amount
    /// per item; the array is rebuilt on each call.
    /// </summary>
    public void ReadData(CG_CmdPacket pPacket)
    {
        data.rank = pPacket.ReadShort();
        data.itemCount = pPacket.ReadByte();
        data.items = new WorldBossItem[data.itemCount];
        for (var i = 0; i < data.itemCount; i++)
        {
            data.items[i].itemId = pPacket.ReadShort();
            data.items[i].num = pPacket.ReadInt();
        }
    }

    public void ClearWorldBossItem()
    {
        data.rank = 0;
        data.itemCount = 0;
    }

    public WorldBossData GetWorldBossItem()
    {
        return data;
    }

    /// <summary>
    /// Returns false with the localized "Activity_Boss_" text for ids 10001 to 10008, and true with
    /// a null string for any other id.
    /// </summary>
    public bool IsWorldBossItem(int itemId, out string str)
    {
        switch (itemId)
        {
            case 10001:
            case 10002:
            case 10003:
            case 10004:
            case 10005:
            case 10006:
            case 10007:
            case 10008:
                str = Language.Get("Activity_Boss_" + itemId);
                return false;
            default:
                str = null;
                return true;
        }
    }
    #endregion
}
