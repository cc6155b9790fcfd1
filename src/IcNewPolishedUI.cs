using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Refining (xi lian) page of the make panel: the item's extra attributes rise toward their
/// highest values, for the stones of the polish table (CItemManager.GetPolishedInfo) by part and
/// quality, at the table's chance; materials from the bag (IcPolishedItem rows) add to the chance
/// by their polish experience, up to the item's most (CIsObject.GetMaxPolishedExp).
/// </summary>
public class IcNewPolishedUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_itemName = null;

    [SerializeField]
    private UILabel m_expLabel = null;

    [SerializeField]
    private UILabel m_attrLabel = null;     // extra attributes and their highest values

    [SerializeField]
    private UILabel m_rateLabel = null;     // chance of success

    [SerializeField]
    private UILabel m_costLabel = null;     // stones held / needed

    [SerializeField]
    private GameObject m_materialParent = null;

    [SerializeField]
    private GameObject m_materialPrefab = null;     // a row with IcPolishedItem

    [SerializeField]
    private GameObject m_polishButton = null;

    [SerializeField]
    private GameObject m_autoButton = null;

    private IcRole m_selRole;
    private CIsObject m_selCobj;
    private int m_iAddExp = 0;

    /// <summary>Material object id -> count added.</summary>
    private Dictionary<long, int> m_materials = new Dictionary<long, int>();

    void Start()
    {
        if (m_polishButton != null)
        {
            UIEventListener.Get(m_polishButton, -1).onClick = OnClickPolish;
        }
        if (m_autoButton != null)
        {
            UIEventListener.Get(m_autoButton, -1).onClick = OnClickAuto;
        }
    }

    public void UpdateInfo(IcRole pRole, CIsObject pObject)
    {
        m_selRole = pRole;
        m_selCobj = pObject;
        m_materials.Clear();
        m_iAddExp = 0;
        if (m_itemName != null)
        {
            m_itemName.text = pObject != null ? pObject.QualityName : Language.Get("TextNoStrength");
        }
        if (m_attrLabel != null)
        {
            List<string> attrs = new List<string>();
            CIsData pData = pObject != null ? pObject.QueryData() : null;
            for (int i = 0; pData != null && i < pData.m_iCountEndAttr; ++i)
            {
                attrs.Add(string.Format("{0} ({1})", pData.m_endAttr[i].GetStrInfo(), pData.m_endAttr[i].m_pAttr.m_iAttrNum.Max));
            }
            m_attrLabel.text = string.Join(", ", attrs.ToArray());
        }
        // One row for each bag object that gives polish experience: polish items and equipment.
        if (m_materialParent != null && m_materialPrefab != null)
        {
            CUtil.DeleteAllChildren(m_materialParent);
            foreach (CIsObject pMat in CGameWorld.MainRole().GetBackPack().GetItemByTheseType(null, null))
            {
                EIsType eType = pMat.QueryItem().m_eType;
                if (pObject != null && pMat.m_oId != pObject.m_oId && pMat.GetPolishedExp() > 0
                    && (eType == EIsType.EIS_POLISHED || CItemDefine.IsEquipType(eType)))
                {
                    CUtil.AddChild(m_materialParent, m_materialPrefab).GetComponent<IcPolishedItem>().UpdateInfo(pMat, this);
                }
            }
        }
        ShowExp();
    }

    /// <summary>
    /// Adds or removes a refining material; false when that is not allowed.
    /// </summary>
    public bool ChangeMaterial(CIsObject pObject, bool bAdd)
    {
        if (m_selCobj == null || pObject == null)
        {
            return false;
        }
        int iCount;
        m_materials.TryGetValue(pObject.m_oId, out iCount);
        int iExp = pObject.GetPolishedExp();
        if (bAdd)
        {
            // No more material once the item's refining experience is full.
            if (m_iAddExp >= m_selCobj.GetMaxPolishedExp())
            {
                IcMessageQueue.PushMessage(Language.Get("Text_HasNoMoreMaterial"));
                return false;
            }
            m_materials[pObject.m_oId] = iCount + 1;
            m_iAddExp += iExp;
        }
        else
        {
            if (iCount < 1)
            {
                return false;
            }
            m_materials[pObject.m_oId] = iCount - 1;
            m_iAddExp -= iExp;
        }
        ShowExp();
        return true;
    }

    /// <summary>
    /// The stones, chance coefficient of the selected item's part and quality.
    /// </summary>
    private stPolishedInfo GetCost()
    {
        if (m_selCobj == null || m_selCobj.QueryItem() == null)
        {
            return null;
        }
        CIsItem pItem = m_selCobj.QueryItem();
        return CGameWorld.GetItemManager().GetPolishedInfo(CItemDefine.GetPartByType(pItem.m_eType), pItem.m_eQLvl);
    }

    /// <summary>
    /// Fills the rows the automatic way (IcPolishedItem.AutoClick: one of each low-quality material).
    /// </summary>
    private void OnClickAuto(GameObject go)
    {
        if (m_materialParent == null)
        {
            return;
        }
        foreach (IcPolishedItem pRow in m_materialParent.GetComponentsInChildren<IcPolishedItem>())
        {
            pRow.AutoClick();
        }
    }

    /// <summary>
    /// 1006 / 30: object id, hero data id, the count of materials, then each material's object id
    /// and count. Answered by ITEM_UPDATE_POLISHED (XiLianReturn).
    /// </summary>
    private void OnClickPolish(GameObject go)
    {
        stPolishedInfo pInfo = GetCost();
        if (pInfo == null)
        {
            return;
        }
        if (CGameWorld.MainRole().GetItemCount(pInfo.m_iItemId) < pInfo.m_iItemCount)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return;
        }
        pPacket.WriteShort(1006);
        pPacket.WriteByte((sbyte)30);
        pPacket.WriteInt((int)m_selCobj.m_oId);
        pPacket.WriteInt(m_selRole != null ? m_selRole.m_iDataId : 0);
        List<long> ids = new List<long>();
        foreach (KeyValuePair<long, int> pair in m_materials)
        {
            if (pair.Value > 0)
            {
                ids.Add(pair.Key);
            }
        }
        pPacket.WriteByte((sbyte)ids.Count);
        foreach (long id in ids)
        {
            pPacket.WriteInt((int)id);
            pPacket.WriteShort((short)m_materials[id]);
        }
        if (pNet.Send(pPacket) && IcCommonUIManager.Instance.MakePanelManage != null)
        {
            IcCommonUIManager.Instance.MakePanelManage.BeginWait();
        }
    }

    /// <summary>
    /// Result (Msg_None when the attributes rose), then the object id and its new data.
    /// </summary>
    public void XiLianReturn(CG_CmdPacket pPacket)
    {
        EToClientMsg eMessage = (EToClientMsg)pPacket.ReadByte();
        if (eMessage != EToClientMsg.Msg_None)
        {
            Language.ShowToClientMsg(eMessage);
        }
        else if (m_selCobj != null && pPacket.ReadInt() == m_selCobj.m_oId)
        {
            // The worn item's extra attributes leave the role and come back with their new values.
            if (m_selRole != null)
            {
                m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
            }
            m_selCobj.ReadDataInfo(pPacket, 0);
            if (m_selRole != null)
            {
                m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
                if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
                {
                    CGameWorld.FightRole().CopyAttr(m_selRole);
                }
            }
            IcMessageQueue.PushMessage(Language.Get("TextXiLianSucceed"));
        }
        UpdateInfo(m_selRole, m_selCobj);
    }

    private void ShowExp()
    {
        if (m_expLabel != null)
        {
            m_expLabel.text = m_selCobj != null ? string.Format("{0}/{1}", m_iAddExp, m_selCobj.GetMaxPolishedExp()) : string.Empty;
        }
        stPolishedInfo pInfo = GetCost();
        if (m_rateLabel != null)
        {
            m_rateLabel.text = pInfo != null ? string.Format("{0}%", Mathf.Min(100, pInfo.m_iCoef + 100 * m_iAddExp / m_selCobj.GetMaxPolishedExp())) : string.Empty;
        }
        if (m_costLabel != null)
        {
            m_costLabel.text = pInfo != null ? string.Format("{0}/{1}", CGameWorld.MainRole().GetItemCount(pInfo.m_iItemId), pInfo.m_iItemCount) : string.Empty;
        }
    }
}
