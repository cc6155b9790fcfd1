using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wing fusion page of the make panel: a main wing and the wings fused into it. The bag's wings
/// are listed as IcFuseItem rows (m_itemTemplate under m_items); a row picked goes into the main
/// slot when it is empty, else into the first free material slot.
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
    /// The fusion's result (byte): on success the wings are listed again.
    /// </summary>
    public void ReturnFuse(CG_CmdPacket pPacket)
    {
        EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
        if (eMsg != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(eMsg);
            return;
        }
        UpdateInfo();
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
