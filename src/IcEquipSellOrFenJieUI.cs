using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picking backpack equipment to sell (index 0) or decompose (index 1): a click on a cell picks
/// or drops it, the confirm button hands the picked items to the sell notice. The cells answer
/// their clicks here, not through OnSlotSelected, whose bag handler empties the panel's parent.
/// </summary>
public class IcEquipSellOrFenJieUI : MonoBehaviour
{
    const int SELL_INDEX = 0;

    [SerializeField]
    private GameObject m_itemsParent = null;
    [SerializeField]
    private GameObject m_itemChild = null;
    [SerializeField]
    private GameObject m_sureButton = null;
    [SerializeField]
    private IcItemSellInfoUi m_sellInfo = null;

    private IcRole m_pRole;
    private int m_index;
    private List<CIsObject> m_items = new List<CIsObject>();
    private List<CIsObject> m_selected = new List<CIsObject>();

    void Start()
    {
        if (m_sureButton != null)
        {
            UIEventListener.Get(m_sureButton).onClick = TriggerSureButton;
        }
    }

    /// <summary>
    /// Lists the equipment that can be sold (index 0) or decomposed (index 1).
    /// </summary>
    public void UpdateSellItems(IcRole pRole, int index)
    {
        m_pRole = pRole;
        m_index = index;
        CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
        m_items = pBackPack.GetItemByTheseType(pRole, CItemDefine.NewEquipType);
        m_items.AddRange(pBackPack.GetItemByTheseType(pRole, CItemDefine.ShiPinType));
        m_items.AddRange(pBackPack.GetItemByTheseType(pRole, CItemDefine.BaoWuType));
        m_items.RemoveAll(p => index == SELL_INDEX ? !p.m_pItem.IsSell() : !p.m_pItem.IsDecompose());
        m_selected.RemoveAll(p => !m_items.Contains(p));
        ShowItems();
    }

    /// <summary>
    /// The server sold or decomposed the picked items: the list is built again.
    /// </summary>
    public void SetItemsDone()
    {
        m_selected.Clear();
        UpdateSellItems(m_pRole, m_index);
    }

    void ShowItems()
    {
        if (m_itemsParent == null || m_itemChild == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_itemsParent);
        for (int i = 0; i < m_items.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_itemsParent, m_itemChild);
            go.GetComponent<IcSlot>().IsOnInfo = false;
            UIEventListener.Get(go).onClick = OnClickCell;
            IcEquipItem pItem = go.GetComponent<IcEquipItem>();
            if (pItem != null)
            {
                pItem.UpdateItemInfo(m_pRole, m_items[i], m_selected.Contains(m_items[i]));
            }
        }
        UIGrid grid = m_itemsParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    void OnClickCell(GameObject go)
    {
        CIsObject pObject = go.GetComponent<IcSlot>().ServedObj as CIsObject;
        if (pObject == null || !m_items.Contains(pObject))
        {
            return;
        }
        bool bSelect = !m_selected.Remove(pObject);
        if (bSelect)
        {
            m_selected.Add(pObject);
        }
        // The bag counts the removals of a sale against its own picks (UpdateBackItem).
        IcCommonUIManager.Instance.HeroEquipManage.AddSelectedObj(pObject, bSelect);
        ShowItems();
    }

    void TriggerSureButton(GameObject go)
    {
        if (m_selected.Count < 1 || m_sellInfo == null)
        {
            return;
        }
        m_sellInfo.gameObject.SetActive(true);
        m_sellInfo.UpdateSellingInfo(new List<CIsObject>(m_selected), m_index);
    }
}
