using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The equipment synthesis (he cheng) window; registered with IcCommonUIManager while open. The
/// bag's equipment is listed; NEED_NUM pieces of one quality picked make one piece of the next
/// quality, at the chance of hecheng_probability for their quality (1227 / eMapCreature_HeCheng;
/// answer 1111 ACHIEVEMENT_DUIHUAN).
/// </summary>
public class IcEquipHeChengPanel : MonoBehaviour
{
    /// <summary>The pieces one synthesis takes.</summary>
    public const int NEED_NUM = 3;

    [SerializeField]
    private UILabel m_itemName = null;

    [SerializeField]
    private UILabel m_itemNum = null;

    [SerializeField]
    private GameObject m_items = null;

    [SerializeField]
    private GameObject m_itemTemplate = null;

    [SerializeField]
    private UILabel m_picked = null;

    [SerializeField]
    private GameObject m_makeButton = null;

    [SerializeField]
    private GameObject m_closeButton = null;

    private List<CIsObject> m_equips = new List<CIsObject>();
    private List<CIsObject> m_selected = new List<CIsObject>();

    void Awake()
    {
        IcCommonUIManager.Instance.EquipHeChengPanel = this;
    }

    void Start()
    {
        if (m_makeButton != null)
        {
            UIEventListener.Get(m_makeButton).onClick = OnClickMake;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        UpdateInfo();
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.EquipHeChengPanel == this)
        {
            IcCommonUIManager.Instance.EquipHeChengPanel = null;
        }
    }

    /// <summary>
    /// Lists the bag's equipment again, none picked.
    /// </summary>
    public void UpdateInfo()
    {
        m_selected.Clear();
        m_equips.Clear();
        if (m_items == null || m_itemTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_items);
        foreach (CIsObject pObject in ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().GetItemByTheseType(null, null))
        {
            if (CItemDefine.IsEquipType(pObject.QueryItem().m_eType))
            {
                m_equips.Add(pObject);
            }
        }
        for (int i = 0; i < m_equips.Count; i++)
        {
            GameObject child = CUtil.AddChild(m_items, m_itemTemplate);
            IcSlot slot = child.GetComponent<IcSlot>();
            if (slot != null)
            {
                // The click picks the piece instead of opening its info.
                slot.IsOnInfo = false;
            }
            UIEventListener.Get(child, i).onClickIndex = OnClickItem;
        }
        ShowSelected();
    }

    /// <summary>
    /// Picks or unpicks a piece; a piece of another quality starts the pick again.
    /// </summary>
    private void OnClickItem(GameObject go, int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_equips.Count)
        {
            return;
        }
        CIsObject pObject = m_equips[iIndex];
        if (m_selected.Contains(pObject))
        {
            m_selected.Remove(pObject);
        }
        else
        {
            if (m_selected.Count > 0 && m_selected[0].QueryItem().m_eQLvl != pObject.QueryItem().m_eQLvl)
            {
                m_selected.Clear();
            }
            if (m_selected.Count < NEED_NUM)
            {
                m_selected.Add(pObject);
            }
        }
        ShowSelected();
    }

    /// <summary>
    /// Marks the picked cells and shows the count and the chance of their quality.
    /// </summary>
    private void ShowSelected()
    {
        IcEquipItem[] cells = m_items != null ? m_items.GetComponentsInChildren<IcEquipItem>() : new IcEquipItem[0];
        for (int i = 0; i < cells.Length && i < m_equips.Count; i++)
        {
            cells[i].UpdateItemInfo(null, m_equips[i], m_selected.Contains(m_equips[i]));
        }
        if (m_picked != null)
        {
            int iChance = m_selected.Count > 0 ? CGameWorld.GetItemManager().GetHeChengProbablity((int)m_selected[0].QueryItem().m_eQLvl) : 0;
            m_picked.text = string.Format(Language.Get("Text_HeChengPicked"), m_selected.Count, NEED_NUM, Mathf.Max(0, iChance));
        }
    }

    private void OnClickMake(GameObject go)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net != null ? net.BeginWrite() : null;
        if (packet == null)
        {
            return;
        }
        packet.WriteShort(EPackStart.MapCreatureC2S);
        packet.WriteByte((sbyte)EPackMapCreatureStruct.eMapCreature_HeCheng);
        packet.WriteByte((sbyte)m_selected.Count);
        for (int i = 0; i < m_selected.Count; i++)
        {
            packet.WriteInt((int)m_selected[i].m_oId);
        }
        if (net.Send(packet))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeCheng);
        }
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("equiphechengpanel");
    }

    /// <summary>
    /// An item of that id was made: shows it and how many the bag now holds; the bag's equipment
    /// is listed again.
    /// </summary>
    public void UpdateEquipHeCheng(int iItemId)
    {
        CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
        if (m_itemName != null)
        {
            m_itemName.text = pItem != null ? pItem.QualityName : string.Empty;
        }
        if (m_itemNum != null)
        {
            m_itemNum.text = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(iItemId).ToString();
        }
        UpdateInfo();
    }
}
