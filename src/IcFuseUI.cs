using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wing fusion page of the make panel: a main wing and the wings fused into it. The bag's wings
/// are listed as IcFuseItem rows (m_itemTemplate under m_items); a row picked goes into the main
/// slot when it is empty, else into the first free material slot. The fuse button sends them
/// (1227 / eMapCreature_Fuse); the answer (1048 DO_ITEM_GET_COMPOUND) shows the fused wing.
/// </summary>
public class IcFuseUI : MonoBehaviour
{
    /// <summary>
    /// Which selection slot an item fills.
    /// </summary>
    public enum ESelectType
    {
        Main,
        Material,
    }

    [SerializeField] private GameObject m_items;
    [SerializeField] private GameObject m_itemTemplate;
    [SerializeField] private IcFuseSelect m_mainSelect;
    [SerializeField] private IcFuseSelect[] m_materialSelects = new IcFuseSelect[0];
    [SerializeField] private GameObject m_fuseButton;

    void Start()
    {
        if (m_fuseButton != null)
        {
            UIEventListener.Get(m_fuseButton).onClick = OnClickFuse;
        }
    }

    /// <summary>
    /// Sends the main wing and the material wings picked; the server refuses a fusion without material.
    /// </summary>
    private void OnClickFuse(GameObject go)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (m_mainSelect == null || m_mainSelect.IsEmpty() || net == null)
        {
            return;
        }
        List<CIsObject> materials = new List<CIsObject>();
        for (int i = 0; i < m_materialSelects.Length; i++)
        {
            if (m_materialSelects[i] != null && !m_materialSelects[i].IsEmpty())
            {
                materials.Add(m_materialSelects[i].m_pNowObj);
            }
        }
        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
        {
            return;
        }
        packet.WriteShort(EPackStart.MapCreatureC2S);
        packet.WriteByte((sbyte)EPackMapCreatureStruct.eMapCreature_Fuse);
        packet.WriteInt((int)m_mainSelect.m_pNowObj.m_oId);
        packet.WriteByte((sbyte)materials.Count);
        for (int i = 0; i < materials.Count; i++)
        {
            packet.WriteInt((int)materials[i].m_oId);
        }
        if (net.Send(packet))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem);
        }
    }

    /// <summary>
    /// Lists the wings of the bag again and empties the slots.
    /// </summary>
    public void UpdateInfo()
    {
        ClearSelects();
        if (m_items == null || m_itemTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_items);
        List<CIsObject> wings = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(null, new EIsType[] { EIsType.EIS_Wing });
        for (int i = 0; i < wings.Count; i++)
        {
            GameObject go = CUtil.AddChild(m_items, m_itemTemplate);
            IcFuseItem pItem = go != null ? go.GetComponent<IcFuseItem>() : null;
            if (pItem != null)
            {
                pItem.UpdateInfo(this, wings[i]);
            }
        }
        UIGrid grid = m_items.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Puts a wing of the list into a free selection slot; false when none is free.
    /// </summary>
    public bool SelectWing(CIsObject pObject, IcFuseItem pItem)
    {
        if (m_mainSelect != null && m_mainSelect.IsEmpty())
        {
            return m_mainSelect.UpdateInfo(pObject, this, ESelectType.Main, pItem);
        }
        for (int i = 0; i < m_materialSelects.Length; i++)
        {
            if (m_materialSelects[i] != null && m_materialSelects[i].IsEmpty())
            {
                return m_materialSelects[i].UpdateInfo(pObject, this, ESelectType.Material, pItem);
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the row's wing out of its slot; bFromItem tells the click came from the row (the
    /// slot is emptied here), else the slot emptied itself and the row is unmarked.
    /// </summary>
    public bool CancelSelectWing(IcFuseItem pItem, bool bFromItem)
    {
        IcFuseSelect pSelect = FindSelect(pItem);
        if (pSelect == null)
        {
            return false;
        }
        if (bFromItem)
        {
            pSelect.Clear();
        }
        else if (pItem != null)
        {
            pItem.CancelSelect();
        }
        return true;
    }

    /// <summary>
    /// A fusion done (its result was read before): the main wing's object id, stars (byte) and
    /// values 2 and 3 (ints). The wings are listed again and the main slot shows the fused wing.
    /// </summary>
    public void ReturnFuse(CG_CmdPacket pPacket)
    {
        int iObjectId = pPacket.ReadInt();
        int iStar = pPacket.ReadSByte();
        int iValue2 = pPacket.ReadInt();
        int iValue3 = pPacket.ReadInt();
        CIsObject pWing = CGameWorld.MainRole().GetBackPack().QueryItemId(iObjectId);
        UpdateInfo();
        if (pWing == null)
        {
            return;
        }
        pWing.QueryData().SetAttr((int)ICE_ATTR_TYPE.ATTR_LEVEL_ADVANCE_COUNT, iStar);
        pWing.QueryData().SetAttr(2, iValue2);
        pWing.QueryData().SetAttr(3, iValue3);
        if (m_mainSelect != null)
        {
            m_mainSelect.UpdateFinishedInfo(pWing.QueryItem(), pWing.QueryData().GetAttr((int)ICE_ATTR_TYPE.ATTR_LEVEL), iStar);
        }
    }

    private IcFuseSelect FindSelect(IcFuseItem pItem)
    {
        if (m_mainSelect != null && m_mainSelect.m_pSelItem == pItem && pItem != null)
        {
            return m_mainSelect;
        }
        for (int i = 0; i < m_materialSelects.Length; i++)
        {
            if (m_materialSelects[i] != null && m_materialSelects[i].m_pSelItem == pItem && pItem != null)
            {
                return m_materialSelects[i];
            }
        }
        return null;
    }

    private void ClearSelects()
    {
        if (m_mainSelect != null)
        {
            m_mainSelect.Clear();
        }
        for (int i = 0; i < m_materialSelects.Length; i++)
        {
            if (m_materialSelects[i] != null)
            {
                m_materialSelects[i].Clear();
            }
        }
    }
}
