using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The debris (item and hero fragments) the main role holds, kept apart from the backpack: one
/// object per item id whose attribute 0 is the count.
/// </summary>
public class CDebrisManage
{
    Dictionary<int, CIsObject> m_oAllDebris = new Dictionary<int, CIsObject>();

    public void ClearAllDebris()
    {
        m_oAllDebris.Clear();
    }

    public int GetDebrisCount(int iItemId)
    {
        CIsObject pObject = null;
        if (m_oAllDebris.TryGetValue(iItemId, out pObject))
        {
            return pObject.QueryData().GetAttr(0);
        }
        return 0;
    }

    /// <summary>
    /// Sets the count of one debris; 0 or less drops it.
    /// </summary>
    void SetDebris(int iItemId, int iNum)
    {
        if (iNum <= 0)
        {
            m_oAllDebris.Remove(iItemId);
            return;
        }
        CIsObject pObject = null;
        if (!m_oAllDebris.TryGetValue(iItemId, out pObject))
        {
            pObject = CGameWorld.GetItemManager().CreateItemObject(iItemId, CGameWorld.MainRole().m_iDataId);
            if (pObject == null)
            {
                return;
            }
            m_oAllDebris[iItemId] = pObject;
        }
        pObject.QueryData().SetAttr(0, iNum);
    }

    /// <summary>
    /// All debris: a short count, then per debris its item id (short) and count (int).
    /// </summary>
    public bool ReceAllDebris(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_oAllDebris.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            int iItemId = pPacket.ReadShort();
            int iNum = pPacket.ReadInt();
            SetDebris(iItemId, iNum);
        }
        return true;
    }

    /// <summary>
    /// One debris changed: item id (short) and its new count (int).
    /// </summary>
    public bool UpdateOneDebris(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int iItemId = pPacket.ReadShort();
        int iNum = pPacket.ReadInt();
        SetDebris(iItemId, iNum);
        return true;
    }

    /// <summary>
    /// Item fragments and hero soul stones (the bag's Shards tab), by item id.
    /// </summary>
    public List<CIsObject> GetItemDebrisList()
    {
        List<CIsObject> retList = new List<CIsObject>();
        foreach (CIsObject pObject in m_oAllDebris.Values)
        {
            CIsItem pItem = pObject.QueryItem();
            if (pItem != null && (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS))
            {
                retList.Add(pObject);
            }
        }
        retList.Sort((a, b) => a.m_pItem.m_iItemID.CompareTo(b.m_pItem.m_iItemID));
        return retList;
    }

    /// <summary>
    /// Some item fragment is complete enough to compound (count reaches its m_iVNum1).
    /// </summary>
    public bool IsHasDebrisHeCheng()
    {
        foreach (CIsObject pObject in m_oAllDebris.Values)
        {
            CIsItem pItem = pObject.QueryItem();
            if (pItem != null && pItem.m_eType == EIsType.EIS_ITEM_DEBRIS && pItem.m_iVNum1 > 0
                && pObject.QueryData().GetAttr(0) >= pItem.m_iVNum1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Share of the hero fragments needed to recruit the hero: 1 or more means it can be recruited.
    /// </summary>
    public float GetCompoundNum(IcRoleInfo pInfo)
    {
        if (pInfo == null)
        {
            return 0f;
        }
        int iNeed = pInfo.GetNeedDebrisNumByStar();
        if (iNeed <= 0)
        {
            return 0f;
        }
        return (float)GetDebrisCount(pInfo.GetNeedDebrisTypeId()) / (float)iNeed;
    }

    /// <summary>
    /// Heroes closest to being recruited first.
    /// </summary>
    public static int CompareByDebris(IcRoleInfo x, IcRoleInfo y)
    {
        CDebrisManage pManage = CGameWorld.GetDebrisManage();
        return pManage.GetCompoundNum(y).CompareTo(pManage.GetCompoundNum(x));
    }
}
