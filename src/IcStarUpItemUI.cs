/*
 * Drives a star-up panel for one item owned by one role. SetInfo clears the panel, stores the role
 * and item, and fills the labels from the star-up table entry for the item's next star level,
 * which it keeps in m_pNowStarUp. UpdateMaterial and the click handler both read that stored
 * entry, so neither does anything until SetInfo has found one. A click checks money and material
 * and sends a request. The reply arrives in ReturnStarUp, which applies the new star level and
 * attributes to the item, refreshes the panel through SetInfo and plays feedback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IcStarUpItemUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_starUpBtn;

    [SerializeField]
    GameObject m_templateItem;

    [SerializeField]
    GameObject m_selectItem;

    [SerializeField]
    UILabel m_lableName;

    [SerializeField]
    UILabel m_lableRate;

    [SerializeField]
    UILabel m_lableNowInfo;

    [SerializeField]
    UILabel m_lableNextInfo;

    [SerializeField]
    GameObject m_matireItem;

    [SerializeField]
    UILabel m_lableMaterialNum;

    [SerializeField]
    GameObject m_moneySlot;

    [SerializeField]
    UILabel m_lableMoneyNum;

    /// <summary>
    /// Role and item last passed to SetInfo; ReturnStarUp drops replies that do not name both of
    /// them.
    /// </summary>
    IcRole m_selRole = null;
    CIsObject m_selCobj = null;
    /// <summary>
    /// Star-up table entry for the level after the item's current one; it is null when SetInfo
    /// found none, and then material display and clicking do nothing.
    /// </summary>
    stItemStarUp m_pNowStarUp = null;

    /// <summary>
    /// These slots are created the first time they are needed and kept across SetInfo calls; Clear
    /// only hides the material slot and leaves the money slot in place.
    /// </summary>
    IcSlot m_pNeedMaterial = null;
    IcSlot m_pNeedMoney = null;

    [SerializeField]
    GameObject m_effectParent;
    [SerializeField]
    GameObject m_effectPrefab;
    /// <summary>
    /// Effect instance currently shown; it is replaced on each success and destroyed by DestoryCor.
    /// </summary>
    GameObject m_effect;

    void Start()
    {
        if (null != m_starUpBtn)
        {
            UIEventListener.Get(m_starUpBtn).onClick = OnClickStarUp;
        }
    }

    void OnEnable()
    {
        // Refreshes the held-material count each time the panel is shown, using the entry from the
        // last SetInfo; it does nothing before one is set.
        UpdateMaterial();
    }

    public void SetInfo(IcRole role, CIsObject cobj)
    {
        // Clearing first means a null role or item leaves the panel blank with no selection, so
        // later clicks are ignored.
        Clear();

        if (role == null || cobj == null)
        {
            return;
        }
        m_selRole = role;
        m_selCobj = cobj;
        CIsItem pItem = cobj.QueryItem();
        m_lableName.text = pItem.QualityName;

        // The item's own icon goes in a fresh slot under m_selectItem; Clear deletes those
        // children, so only one icon is there at a time.
        GameObject item = CUtil.AddChild(m_selectItem, m_templateItem);
        if (null != item)
        {
            IcSlot icslot = item.GetComponent<IcSlot>();
            if (null != icslot)
            {
                icslot.ServedObj = cobj;
                icslot.IsEnable = false;
                icslot.Name = string.Empty;
                icslot.SlotScale = true;
            }
        }

        CIsData data = cobj.QueryData();
        // Attribute index 7 is read as the current star level, and the entry looked up is for that
        // level plus one, e.g. level 3 fetches the level-4 entry.
        int nowStarAttrLvl = data.GetAttr(7);
        stItemStarUp newStarUpInfo = null;
        m_pNowStarUp = CGameWorld.GetItemManager().FindItemStarUp(pItem.m_eStarUpType, nowStarAttrLvl + 1);
        // There are three cases: below 1 shows only the next bonus, 10 or more shows the current
        // bonus and a full message, and any other level shows both. Bonuses are shown as
        // m_iAddAttr minus 100, so an entry holding 115 displays 15.
        if (nowStarAttrLvl < 1)
        {
            m_lableNextInfo.text = string.Format(Language.Get("FormatNextStar"), (m_pNowStarUp.m_iAddAttr - 100));
        }
        else if (nowStarAttrLvl >= 10)
        {
            newStarUpInfo = CGameWorld.GetItemManager().FindItemStarUp(pItem.m_eStarUpType, nowStarAttrLvl);
            if (newStarUpInfo != null)
            {
                m_lableNowInfo.text = string.Format(Language.Get("FormatNowStarAttr"), nowStarAttrLvl, (newStarUpInfo.m_iAddAttr - 100));
            }
            m_lableNextInfo.text = Language.Get("TextIsStarUpFull");
        }
        else
        {
            newStarUpInfo = CGameWorld.GetItemManager().FindItemStarUp(pItem.m_eStarUpType, nowStarAttrLvl);
            if (newStarUpInfo != null)
            {
                m_lableNowInfo.text = string.Format(Language.Get("FormatNowStarAttr"), nowStarAttrLvl, (newStarUpInfo.m_iAddAttr - 100));
            }
            m_lableNextInfo.text = string.Format(Language.Get("FormatNextStar"), (m_pNowStarUp.m_iAddAttr - 100));
        }

        if (nowStarAttrLvl < 10)
        {
            // The rate is bucketed into one of six text keys: m_iRate 45 gives 45/20 = 2 and key
            // SuccessProbablity_2, while 120 gives 6, which is clamped to 5.
            int rateIndex = Mathf.Clamp(m_pNowStarUp.m_iRate / 20,0,5);
            m_lableRate.text = string.Format(Language.Get("FormatSuccessProbablity"), Language.Get(string.Format("SuccessProbablity_{0}",rateIndex)));
        }

        // Before the entry is checked, an existing money slot's label gets the plain held amount,
        // and this is what stays shown when no next-level entry exists.
        int heroMoney = CGameWorld.MainRole().GetSaveAttr((short)ESaveAttrIndex.ESaveAttrIndex_Tongban);
        if (null != m_pNeedMoney)
        {
            m_lableMoneyNum.text = IcColorDB.GetColorFormatStr(Color.green, heroMoney.ToString("N0"));
        }

        // With no next-level entry, the material slot stays hidden by Clear and no cost is shown.
        if (m_pNowStarUp == null)
        {
            return;
        }

        UpdateMaterial();

        if (null == m_pNeedMoney)
        {
            GameObject money = CUtil.AddChild(m_moneySlot, m_templateItem);
            m_pNeedMoney = money.GetComponent<IcSlot>();
            if (null != m_pNeedMoney)
            {
                m_pNeedMoney.SetAwardSlot(EAwardType.eAward_Money, 0, true);
                m_pNeedMoney.SlotScale = true;
            }
        }

        int needMoney = m_pNowStarUp.m_iNeedMoney;
        Color cr = (heroMoney >= needMoney ? Color.green : Color.red);
        // The label reads needed/held with only the held part coloured, e.g. 5,000/3,200 with
        // 3,200 in red because 3,200 < 5,000.
        m_lableMoneyNum.text = string.Format("{0}/{1}", needMoney.ToString("N0"), IcColorDB.GetColorFormatStr(cr, heroMoney.ToString("N0")));
    }

    /// <summary>
    /// Looks up the required material's item definition and, if it is found, shows it in the reused
    /// material slot with a needed/held count coloured by sufficiency; an unknown item id leaves
    /// the slot and label as they were.
    /// </summary>
    void UpdateMaterial()
    {
        if (m_pNowStarUp == null)
        {
            return;
        }

        CIsItem pNeedItem = CGameWorld.GetItemManager().Search(m_pNowStarUp.m_pNeedInfo.m_iItemId);

        if (pNeedItem != null)
        {
            if (null == m_pNeedMaterial)
            {
                GameObject maker = CUtil.AddChild(m_matireItem, m_templateItem);
                m_pNeedMaterial = maker.GetComponent<IcSlot>();
                if (null != m_pNeedMaterial)
                {
                    m_pNeedMaterial.SlotScale = true;
                }
            }

            if (null != m_pNeedMaterial)
            {
                // The slot is re-activated here because Clear hides it between selections.
                m_pNeedMaterial.gameObject.SetActive(true);
                m_pNeedMaterial.ServedObj = pNeedItem;
                m_pNeedMaterial.Name = pNeedItem.QualityName;
            }

            int pItemCnt = CGameWorld.MainRole().GetItemCount(m_pNowStarUp.m_pNeedInfo.m_iItemId);
            Color cr = (pItemCnt >= m_pNowStarUp.m_pNeedInfo.m_iItemNum ? Color.green : Color.red);
            m_lableMaterialNum.text = string.Format("{0}/{1}", m_pNowStarUp.m_pNeedInfo.m_iItemNum.ToString("N0"), IcColorDB.GetColorFormatStr(cr, pItemCnt.ToString("N0")));
        }
    }

    /// <summary>
    /// Resets the selection and the text labels; the material slot is only hidden and is reused
    /// later, while the item icon under m_selectItem is deleted.
    /// </summary>
    void Clear()
    {
        m_selRole = null;
        m_selCobj = null;
        m_pNowStarUp = null;
        m_lableMoneyNum.text = string.Empty;
        m_lableName.text = string.Empty;
        m_lableNowInfo.text = string.Empty;
        m_lableNextInfo.text = string.Empty;
        m_lableMaterialNum.text = string.Empty;
        if (null != m_pNeedMaterial)
        {
            m_pNeedMaterial.gameObject.SetActive(false);
        }
        CUtil.DeleteAllChildren(m_selectItem);
    }

    /// <summary>
    /// Runs its checks in order before anything is sent: clicking allowed, a selection and table
    /// entry present, enough money, then enough material; each failed resource check shows its
    /// message and stops.
    /// </summary>
    void OnClickStarUp(GameObject go)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (m_pNowStarUp == null || m_selCobj == null || m_selRole == null)
        {
            return;
        }

        // Money is checked before material, so when both are short only the money message appears.
        if (!CGameWorld.MainRole().TryUseTongBan(m_pNowStarUp.m_iNeedMoney))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        if (CGameWorld.MainRole().GetItemCount(m_pNowStarUp.m_pNeedInfo.m_iItemId) < m_pNowStarUp.m_pNeedInfo.m_iItemNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Request layout is the command header values, then the item's object id and the
                // selected role's data id (0 if the role reference is not alive).
                packet.WriteShort(1006);
                packet.WriteByte((sbyte)91);
                packet.WriteInt((System.Int32)m_selCobj.m_oId);
                packet.WriteInt(m_selRole ? m_selRole.m_iDataId : 0);
                if (net.Send(packet))
                {
                    // The wait starts only when Send reports success.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem);
                }
            }
        }
    }

    /// <summary>
    /// Reads the reply in this order: result code, role id, item id, new star level, and then four
    /// attribute ints, which are read only when the level rose.
    /// </summary>
    public void ReturnStarUp(CG_CmdPacket pPacket)
    {
		// A nonzero result is a message code shown to the player, and the rest of the packet is
		// left unread.
		EToClientMsg result = (EToClientMsg)pPacket.ReadSByte();
		if ((int)result != 0)
		{
			Language.ShowToClientMsg (result);
			return;
		}

        if (m_selRole == null)
        {
            return;
        }

        // Replies for a different role or item are dropped, so a reply that arrives after the
        // selection changed cannot alter the newly selected item.
        int roleId = pPacket.ReadInt();
        if (roleId != m_selRole.m_iDataId) 
        {
            return;
        }

        int itemId = pPacket.ReadInt();
        if(itemId != m_selCobj.m_oId)
        {
            return;
        }

        CIsData data = m_selCobj.QueryData();
        int oldStarLvl = data.GetAttr(7);
        int newStarLvl = pPacket.ReadSByte();
        if(oldStarLvl < newStarLvl)
        {
            // Snapshot of attributes 2 and 3 before they are overwritten, used below to compute
            // the gain.
            int[] oldEnhanceValueList = new int[2]{ 0, 0 };
            if (newStarLvl > oldStarLvl)
            {
                for (int i = 0; i < oldEnhanceValueList.Length; ++i)
                {
                    oldEnhanceValueList[i] = data.GetAttr(2 + i);
                }
            }

            // The attribute writes sit between detaching the item from the role's equip box and
            // attaching it again, so the attach happens with the new values already in place.
            m_selRole.GetEquipBox().PetDetachItem(m_selCobj);

            data.SetAttr(7, newStarLvl);
            data.SetAttr(2, pPacket.ReadInt());
            data.SetAttr(3, pPacket.ReadInt());
            data.SetAttr(4, pPacket.ReadInt());
            data.SetAttr(5, pPacket.ReadInt());

            m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
            // When the selected role is also the fight role, its refreshed attributes are copied
            // to the fight role.
            if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
            {
                CGameWorld.FightRole().CopyAttr(m_selRole);
            }

            if (newStarLvl > oldStarLvl)
            {
                CIsItem pItem = m_selCobj.QueryItem();
				List<string> newEffectString = new List<string>();
                // Only attribute 2 is compared, and the line is labelled with the item's first
                // role attribute; e.g. 120 before and 150 after gives "+30", and no line is added
                // when the value did not rise.
                for (int i = 0; i < 1; ++i)
                {
                    int diff = data.GetAttr(2 + i) - oldEnhanceValueList[i];
					if(diff > 0)
					{
						newEffectString.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), diff)));
					}
                }

				if(IcCommonUIManager.Instance.TextEffectUIManage !=null)
				{
					IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(newEffectString);
				}
            }
        }

        // Rebuilds the panel for the same role and item, which picks up the new star level and the
        // following entry.
        SetInfo(m_selRole, m_selCobj);

        if(newStarLvl > oldStarLvl)
        {
            // A jump of more than one level, e.g. from 3 to 5, gets the double message, and a rise
            // of exactly one gets the normal one.
            if(newStarLvl - oldStarLvl > 1)
            {
				IcMessageQueue.PushMessage(Language.Get ("TextDoubleStarUpSucceed"));
            }
            else
            {
				IcMessageQueue.PushMessage(Language.Get ("TextStarUpSucceed"));
            }

            if (null != m_effectPrefab)
            {
                // Any effect still showing is destroyed before the new one is created, so m_effect
                // holds at most one.
                if (m_effect != null)
                {
                    CUtil.Destroy(m_effect);
                }
                m_effect = CUtil.AddChild(m_effectParent, m_effectPrefab);
                StartCoroutine(DestoryCor());
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1, false, eAudioType.SoundUI);
        }
        else
        {
			IcMessageQueue.PushMessage(Language.Get ("TextStarUpFail"));
        }
    }

    /// <summary>
    /// Destroys whatever effect m_effect refers to one second after the coroutine starts.
    /// </summary>
    IEnumerator DestoryCor()
    {
        yield return new WaitForSeconds(1f);
        if (m_effect != null)
        {
            CUtil.Destroy(m_effect);
        }
    }
}
