/*
 * Shows the advancement panel for one item on a role, sends the advance request and applies the
 * server reply. SetInfo resets the panel through Clear, stores the role, object and advance record
 * in shared fields, then fills in the current and next-tier names, growth, main attribute and
 * material count. Clicking the button checks the material count and, if the rate is below 100, may
 * ask whether to use the QIANG_YUN item; SendAdvanceToServer then writes the packet and starts a
 * wait. ReturnAdvance reads the reply, re-attaches the updated object to the role's equip box,
 * lists positive attribute gains and calls SetInfo again to redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcAdvanceItem : MonoBehaviour
{
    // 按钮
    [SerializeField]
    private GameObject m_advanceBtn;
    // 物品模板
    [SerializeField]
    private GameObject m_templateItem;
    // 选择的物品
    [SerializeField]
    private GameObject m_selectItem;
    // 材料物品
    [SerializeField]
    private GameObject m_matireItem;
    // 名称
    [SerializeField]
    private UILabel m_lableTipName;
    [SerializeField]
    private UILabel m_lableName;
    [SerializeField]
    private UILabel m_lableNameAfter;
    // 进阶属性
    [SerializeField]
    private UILabel m_lableAttr0;
    [SerializeField]
    private UILabel m_lableAttrValue0;
    [SerializeField]
    private UILabel m_lableAttr1;
    [SerializeField]
    private UILabel m_lableAttrValue1;
    [SerializeField]
    private GameObject m_doingObj;
    [SerializeField]
    private UILabel m_lableMaterialNum;
    // 提示
    [SerializeField]
    private UILabel m_lableTip;

    // 宠物
    private IcRole m_selRole = null;
    // 装备
    private CIsObject m_selCobj = null;
    // 进阶信息
    private stItemAdvance m_pNowAdvance = null;
    /// <summary>
    /// Effect object for a successful advance; Clear hides it, and ShowEffect restarts it by
    /// disabling and then enabling it.
    /// </summary>
    [SerializeField]
    private GameObject m_Effect;

    /// <summary>
    /// Binds the click handler once; if m_advanceBtn is unassigned, no advance request can be sent
    /// from this panel.
    /// </summary>
    void Start()
    {
        if (null != m_advanceBtn)
        {
            UIEventListener.Get(m_advanceBtn).onClick = OnClickAdvance;
        }
    }

    public void SetInfo(IcRole role, CIsObject cobj)
    {
        // Clear runs before the null check, so a null role or object leaves an empty panel with no
        // selection, and OnClickAdvance then returns early.
        Clear();
        if (null == role || null == cobj)
        {
            return;
        }

        m_selRole = role;
        m_selCobj = cobj;
        CIsItem nowItem = cobj.QueryItem();
        m_lableTipName.text = nowItem.QualityName;
        m_lableName.text = nowItem.QualityName;
        // 物品
        GameObject go = CUtil.AddChild(m_selectItem, m_templateItem);
        if (null != go)
        {
            IcSlot slot = go.GetComponent<IcSlot>();
            if (null != slot)
            {
                slot.ServedObj = cobj;
                slot.IsEnable = false;
            }
        }

        // 检查是否可以进阶
        m_pNowAdvance = CGameWorld.GetItemManager().FindItemAdvance(nowItem.m_iItemID);
        // No advance record, or an m_iAdvanceDif of 5 or more, is treated as top tier: only the
        // full text is shown and m_doingObj stays hidden.
        if (null == m_pNowAdvance || nowItem.m_iAdvanceDif >= 5)
        {
            m_lableNameAfter.text = Language.Get("Text_JingjieDaoFull");
            return;
        }

        // 进阶物品
        m_doingObj.SetActive(true);
        // If the next-tier item is not found, the panel stops here with m_doingObj shown but the
        // attribute and material labels left empty.
        CIsItem nowAfterItem = CGameWorld.GetItemManager().Search(m_pNowAdvance.m_iNextItemId);
        if (null == nowAfterItem)
        {
            return;
        }
        m_lableNameAfter.text = nowAfterItem.QualityName;
        // 成长
        float fChengZhang = cobj.GetChengZhang();
        m_lableAttr1.text = string.Format(Language.Get("FormatChengZhang"), fChengZhang.ToString("F2"));
        float afterChengzhang = nowAfterItem.GetChengZhang();
        int nStrength = cobj.QueryData().GetAttr((int)ICE_ATTR_TYPE.ATTR_ITEM_SUCCESS);
        // With a positive success attribute, after-growth is the midpoint of the strength range
        // divided by 100; for example, iMax 150 and iMin 110 give (150+110)/200 = 1.30.
        if (nStrength > 0)
        {
            int iMax, iMin;
            CGameWorld.GetItemManager().GetAddStrength(nowAfterItem, nStrength, out iMax, out iMin);
            afterChengzhang = (iMax + iMin) / 200.0f;
        }
        m_lableAttrValue1.text = string.Format("{0}", afterChengzhang.ToString("F2"));
        int level = cobj.QueryData().GetAttr((int)ICE_ATTR_TYPE.ATTR_LEVEL);
        // 人器合一与否
        if (nowItem.m_iRoleAttr1 == 20 && nowItem.m_iRoleAttr2 == 21)
        {
            // Current value is half of GetAttrSum. Predicted value is m_iMingKeNum, plus half the
            // next item's two base attributes, plus growth times level truncated; for example, 3 +
            // (40+60)/2 + (int)(1.30*10) = 3 + 50 + 13 = 66.
            int iOldAttrValue = cobj.QueryData().GetAttrSum() / 2;
            m_lableAttr0.text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(nowItem.m_iRoleAttr1), iOldAttrValue);
            m_lableAttrValue0.text = string.Format("{0}", cobj.QueryData().m_iMingKeNum + (nowAfterItem.m_iAttrNum1 + nowAfterItem.m_iAttrNum2) / 2 + (int)(afterChengzhang * level));
        }
        else
        {
            m_lableAttr0.text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(nowItem.m_iRoleAttr1), cobj.QueryData().GetAttr(2));
            // Current value is attribute 2 of the object. Predicted value is the next item's first
            // base attribute plus the minimum random strength scaled by level, using integer
            // division; for example, 100 + 35*10/100 = 100 + 3 = 103.
            m_lableAttrValue0.text = string.Format("{0}", nowAfterItem.m_iAttrNum1 + nowAfterItem.m_oRandStrength1.Min * level / 100);
        }

        // 材料
        CIsItem pMateritem = CGameWorld.GetItemManager().Search(m_pNowAdvance.m_iNeedItemId);
        // If the material item definition is missing, no material slot or count is shown.
        if (null != pMateritem)
        {
            go = CUtil.AddChild(m_matireItem, m_templateItem);
            if (null != go)
            {
                IcSlot slot = go.GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.ServedObj = pMateritem;
                    slot.Name = pMateritem.QualityName;
                    slot.SlotScale = true;
                }
            }
            int pack_num = CGameWorld.MainRole().GetItemCount(m_pNowAdvance.m_iNeedItemId);
            m_lableMaterialNum.text = string.Format("{0}/{1}", pack_num, m_pNowAdvance.m_iNeedItemNum);
			// Red when the pack holds fewer than needed and green otherwise; OnClickAdvance
			// repeats the same count check at click time.
			if (pack_num < m_pNowAdvance.m_iNeedItemNum)
			{
				m_lableMaterialNum.color = Color.red;
			}
			else
			{
				m_lableMaterialNum.color = Color.green;
			}
        }
    }

    /// <summary>
    /// Resets the shared selection fields and every label, and hides m_doingObj and m_Effect. It
    /// also destroys slot children from earlier SetInfo calls so that repeated calls do not stack
    /// slots.
    /// </summary>
    void Clear()
    {
        m_selRole = null;
        m_selCobj = null;
        m_pNowAdvance = null;

        m_lableTipName.text = string.Empty;
        m_lableName.text = string.Empty;
        m_lableNameAfter.text = string.Empty;
        m_lableAttr0.text = string.Empty;
        m_lableAttrValue0.text = string.Empty;
        m_lableAttr1.text = string.Empty;
        m_lableAttrValue1.text = string.Empty;
        m_lableMaterialNum.text = string.Empty;
        m_doingObj.SetActive(false);
        m_Effect.SetActive(false);
        CUtil.DeleteAllChildren(m_selectItem);
        CUtil.DeleteAllChildren(m_matireItem);
    }

    // 进阶
    void OnClickAdvance(GameObject go)
    {
        // The global click gate is checked before anything else.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        // Needs an earlier SetInfo call that stored a role, an object and an advance record.
        if (null == m_pNowAdvance || null == m_selCobj || null == m_selRole)
        {
            return;
        }

        // 如果材料不足
        if (CGameWorld.MainRole().GetItemCount(m_pNowAdvance.m_iNeedItemId) < m_pNowAdvance.m_iNeedItemNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }

        // 询问是否使用强运进阶
        if (m_pNowAdvance.m_iRate < 100 && CGameWorld.MainRole().GetItemCount((int)AdvanceCanUseItem.QIANG_YUN) > 0)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search((int)AdvanceCanUseItem.QIANG_YUN);
            if (null != pItem)
            {
                // Both answers send the request and differ only in the use flag.
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatAskUseItem"), pItem.QualityName),
                Language.Get("OK"), Language.Get("Cancel"),
                new IcMessageBox.Callback(AskUseItemOk), new IcMessageBox.Callback(AskUseItemNo));
            }
        }
        else
        {
            SendAdvanceToServer(false);
        }
    }

    // 询问是否使用强运OK
    void AskUseItemOk(object[] arg)
    {
        SendAdvanceToServer(true);
    }

    // 询问是否使用强运NO
    void AskUseItemNo(object[] arg)
    {
        SendAdvanceToServer(false);
    }
    
    // 发送进阶消息
    void SendAdvanceToServer(bool bUse)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Packet layout is a short header, the advance sub-command byte, the object id,
                // the role data id (0 if none), then 1 or 0 for using the QIANG_YUN item.
                packet.WriteShort(EPackStart.MapCreatureC2S);
                packet.WriteByte((sbyte)EPackMapCreatureStruct.eMapCreature_Advance);
                packet.WriteInt((int)m_selCobj.m_oId);
                packet.WriteInt(null != m_selRole ? m_selRole.m_iDataId : 0);
                packet.WriteByte((sbyte)(bUse ? 1 : 0));
                // The wait starts only when Send reports success.
                if (net.Send(packet))
                {
                    // 设置等待
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem);
                }
            }
        }
    }

    // 显示特效
    void ShowEffect(bool bSuccess)
    {
        // Only success plays anything; the off-then-on toggle restarts the effect even if it is
        // already active.
        if (bSuccess)
        {       
            if (null != m_Effect)
            {
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);    
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), specialUISound: eAudioType.SoundUI);
        }
    }

    // 返回进阶
    public void ReturnAdvance(CG_CmdPacket pPacket)
    {
        // The reply starts with a status byte; any non-success code only shows its message and
        // leaves the panel as it is.
        EToClientMsg nErrorID = (EToClientMsg)pPacket.ReadSByte();
        // 不为0则进阶失败
        if (nErrorID != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(nErrorID);
            return;
        }

        // With no stored role, the rest of the packet is not read.
        if (null == m_selRole)
        {
            return;
        }

        // The effect plays before the reply is matched against the shown role and object.
        ShowEffect(true);

        // 如果是不是当前操作的物品则不进行更新
        int nRoleId = pPacket.ReadInt();
        // The role data id and object id follow the status; a mismatch returns before the object
        // data is read.
        if (nRoleId != m_selRole.m_iDataId)
        {
            return;
        }
        int objId = pPacket.ReadInt();
        if (objId != m_selCobj.m_oId)
        {
            return;
        }
        // 临时存储进阶前数据
        int[] nAllAttr = new int[(int)IPD.ATTR_MAX];
        // Snapshots every valid attribute before the change so gains can be computed afterwards.
        for (int i = 0; i < (int)IPD.ATTR_MAX; ++i)
        {
            nAllAttr[i] = m_selRole.GetValidAttr(i);
        }
        // The servant contribution and the item are both removed while the object still holds old
        // data, then added back after ReadDataInfo, so old values are subtracted and new ones
        // added.
        if (null != m_selRole.m_pHoster && m_selRole.m_iHelpIndex >= 0)
        {
            // 重新计算灵犀属性 先减去
            m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
        }
        m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
        // 设置数据
        m_selCobj.ReadDataInfo(pPacket, 0);
        // 添加属性
        m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
        // 重新计算灵犀属性 再加上
        if (null != m_selRole.m_pHoster && m_selRole.m_iHelpIndex >= 0)
        {
            m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
        }
        m_selRole.UpdataJinJieShowItem(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl());

		// When this role is the current fight role, its attributes are copied to it.
		if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
		{
			CGameWorld.FightRole().CopyAttr(m_selRole);
		}

        // 与进阶前相比的属性变化
        List<string> listAttr = new List<string>();
        for (int i = 0; i < (int)IPD.ATTR_MAX; ++i)
        {
            // Only increases are listed; for example, 120 before and 135 after gives a green
            // "+15", while drops and unchanged attributes are left out.
            int nTemp = m_selRole.GetValidAttr(i) - nAllAttr[i];
            // 有变化且为正
            if (nTemp > 0)
            {
                listAttr.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(i), nTemp)));
            }
        }
        // Redraws for the new tier, or shows the full text if the new item has no further advance.
        SetInfo(m_selRole, m_selCobj);
        // SetInfo hides the effect, so it is shown again for the new tier.
        m_Effect.SetActive(true);

        // 进阶成功后显示
        if (null != IcCommonUIManager.Instance.TextEffectUIManage)
        {
            // The list may be empty if no attribute rose.
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(listAttr);
        }
    }
}
