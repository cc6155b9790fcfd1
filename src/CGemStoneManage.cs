using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gems the main role holds, kept apart from the backpack.
/// </summary>
public class CGemStoneManage
{
    List<CIsObject> m_oAllGems = new List<CIsObject>();

    public void ClearAllDebris()
    {
        m_oAllGems.Clear();
    }

    /// <summary>A new list of the gems, as the debris list is: the bag view clears the list it shows (ClearBack).</summary>
    public List<CIsObject> GetItemGemsList()
    {
        return new List<CIsObject>(m_oAllGems);
    }

    CIsObject FindGem(int iObjectId, bool bRemove)
    {
        for (int i = 0; i < m_oAllGems.Count; ++i)
        {
            if (m_oAllGems[i].m_oId == iObjectId)
            {
                CIsObject pObject = m_oAllGems[i];
                if (bRemove)
                {
                    m_oAllGems.RemoveAt(i);
                }
                return pObject;
            }
        }
        return null;
    }

    /// <summary>
    /// One gem record: object id (int) and the item data; replaces a gem of the same object id.
    /// </summary>
    bool ReadOneGem(CG_CmdPacket pPacket)
    {
        int iObjectId = pPacket.ReadInt();
        CIsObject pObject = new CIsObject();
        if (!pObject.ReadDataInfo(pPacket))
        {
            return false;
        }
        pObject.m_oId = iObjectId;
        FindGem(iObjectId, true);
        m_oAllGems.Add(pObject);
        return true;
    }

    /// <summary>
    /// Gem type 0 replaces the whole list, any other adds to it; then a short count of gem records.
    /// </summary>
    public bool ReceAllGems(sbyte gemType, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        if (gemType == 0)
        {
            m_oAllGems.Clear();
        }
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            if (!ReadOneGem(pPacket))
            {
                return false;
            }
        }
        return true;
    }

    public bool UpdateOneGems(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        return ReadOneGem(pPacket);
    }

    /// <summary>
    /// Object id (int) of the gem to take out.
    /// </summary>
    public bool RemoveItem(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        return FindGem(pPacket.ReadInt(), true) != null;
    }
}
