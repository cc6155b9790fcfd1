using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bag of item objects belonging to one creature, with room for pages times page size objects
/// (the owner's bought slots, save attribute 29 of the main role, come on top).
/// </summary>
public class CIsContainer
{
    protected CBaseCreature m_owner;
    protected List<CIsObject> m_oItems = new List<CIsObject>();
    int m_iPageNum;
    int m_iPageSize;

    public CIsContainer(int iPageNum, int iPageSize, CBaseCreature pOwner)
    {
        m_iPageNum = iPageNum;
        m_iPageSize = iPageSize;
        m_owner = pOwner;
    }

    /// <summary>
    /// Base number of slots.
    /// </summary>
    public int maxCount
    {
        get { return m_iPageNum * m_iPageSize; }
    }

    public void Clear()
    {
        m_oItems.Clear();
    }

    /// <summary>
    /// Number of objects held.
    /// </summary>
    public int GetItemCount()
    {
        return m_oItems.Count;
    }

    public int GetEmptyItemCount()
    {
        int iMax = maxCount;
        IcPlayer pPlayer = m_owner as IcPlayer;
        if ((object)pPlayer != null)
        {
            iMax += pPlayer.GetSaveAttr(29);
        }
        return iMax - m_oItems.Count;
    }

    /// <summary>
    /// Fails for null, for an object already held and when no slot is free.
    /// </summary>
    public bool Append(CIsObject pObject)
    {
        if (pObject == null || m_oItems.Contains(pObject))
        {
            return false;
        }
        if (GetEmptyItemCount() < 1)
        {
            return false;
        }
        m_oItems.Add(pObject);
        return true;
    }

    /// <summary>
    /// Finds an object by its id; with bRemove it is also taken out.
    /// </summary>
    public CIsObject QueryItemId(int iId, bool bRemove = false)
    {
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            if (pObject != null && pObject.m_oId == iId)
            {
                if (bRemove)
                {
                    m_oItems.RemoveAt(i);
                }
                return pObject;
            }
        }
        return null;
    }

    public CIsObject RemoveItem(int iId)
    {
        return QueryItemId(iId, true);
    }

    /// <summary>
    /// First object of this item id.
    /// </summary>
    public CIsObject QueryItemByTypeId(int iTypeId)
    {
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            if (pObject != null && pObject.QueryItem() != null && pObject.m_pItem.m_iItemID == iTypeId)
            {
                return pObject;
            }
        }
        return null;
    }

    /// <summary>
    /// How many of this item id are held: the stack counts (attribute 0) added up, an object
    /// without a count counting as one.
    /// </summary>
    public int Count(int iTypeId)
    {
        int iNum = 0;
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            if (pObject != null && pObject.QueryItem() != null && pObject.m_pItem.m_iItemID == iTypeId)
            {
                int iStack = pObject.QueryData().GetAttr(0);
                iNum += iStack > 0 ? iStack : 1;
            }
        }
        return iNum;
    }

    /// <summary>
    /// Objects of one item type, sorted by item id when bSort is set.
    /// </summary>
    public List<CIsObject> GetItemByIsType(EIsType eType, bool bSort)
    {
        List<CIsObject> retList = new List<CIsObject>();
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            if (pObject != null && pObject.QueryItem() != null && pObject.m_pItem.m_eType == eType)
            {
                retList.Add(pObject);
            }
        }
        if (bSort)
        {
            retList.Sort((a, b) => a.m_pItem.m_iItemID.CompareTo(b.m_pItem.m_iItemID));
        }
        return retList;
    }

    /// <summary>
    /// Equipment the role can wear: a real part and a matching career.
    /// </summary>
    public List<CIsObject> GetItemByRole(IcRole pRole)
    {
        List<CIsObject> retList = new List<CIsObject>();
        if (pRole == null)
        {
            return retList;
        }
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            CIsItem pItem = pObject != null ? pObject.QueryItem() : null;
            if (pItem != null && pItem.TryEquip() && pItem.CanUseByMetier(pRole))
            {
                retList.Add(pObject);
            }
        }
        return retList;
    }

    /// <summary>
    /// Objects whose type is in oType (all of them when oType is null).
    /// </summary>
    public List<CIsObject> GetItemByTheseType(IcRole pRole, EIsType[] oType)
    {
        List<CIsObject> retList = new List<CIsObject>();
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            CIsItem pItem = pObject != null ? pObject.QueryItem() : null;
            if (pItem != null && (oType == null || System.Array.IndexOf(oType, pItem.m_eType) >= 0))
            {
                retList.Add(pObject);
            }
        }
        return retList;
    }

    /// <summary>
    /// Objects whose type is not in oType.
    /// </summary>
    public List<CIsObject> GetItemNoTheseType(IcRole pRole, EIsType[] oType)
    {
        List<CIsObject> retList = new List<CIsObject>();
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            CIsItem pItem = pObject != null ? pObject.QueryItem() : null;
            if (pItem != null && (oType == null || System.Array.IndexOf(oType, pItem.m_eType) < 0))
            {
                retList.Add(pObject);
            }
        }
        return retList;
    }

    /// <summary>
    /// Whether a wing with the same look is held.
    /// </summary>
    public bool IsHaveSameShowWing(CIsItem pItem)
    {
        if (pItem == null)
        {
            return false;
        }
        for (int i = 0; i < m_oItems.Count; ++i)
        {
            CIsObject pObject = m_oItems[i];
            CIsItem pTmp = pObject != null ? pObject.QueryItem() : null;
            if (pTmp != null && pTmp.m_eType == EIsType.EIS_Wing && pTmp.m_iShowType == pItem.m_iShowType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Type 0 refills the bag from a short count of (int object id, item data) records; type 11
    /// adds such records (replacing an object of the same id); type 22 removes a short count of
    /// object ids. Other types carry nothing for a plain bag.
    /// </summary>
    public virtual bool ReadUpdate(int type, CG_CmdPacket cmd)
    {
        if (cmd == null)
        {
            return false;
        }
        switch (type)
        {
            case 0: // 初始化个数等信息
            case 11: // 制造物品默认添加包裹
                {
                    if (type == 0)
                    {
                        Clear();
                    }
                    short iCount = cmd.ReadShort();
                    for (int i = 0; i < iCount; ++i)
                    {
                        int iId = cmd.ReadInt();
                        CIsObject pObject = new CIsObject();
                        pObject.m_oId = iId;
                        if (!pObject.ReadDataInfo(cmd, 0))
                        {
                            return false;
                        }
                        QueryItemId(iId, true);
                        m_oItems.Add(pObject);
                    }
                }
                break;
            case 22: // 批量删除物品默认包裹
                {
                    short iCount = cmd.ReadShort();
                    for (int i = 0; i < iCount; ++i)
                    {
                        QueryItemId(cmd.ReadInt(), true);
                    }
                }
                break;
            default:
                break;
        }
        return true;
    }
}
