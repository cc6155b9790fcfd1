/*
 * Shows a strength-level upgrade panel for one equippable item. UpdateItem clears the panel,
 * stores the item manager, item and role, and fills a left column with current values and a right
 * column with the values one level higher, plus cost, success rate and required material. Both
 * click handlers go through CheckStrength, which caps the level count, checks money and material
 * and sends the request. UpdateStrength then takes the result: it rebuilds the panel through
 * UpdateItem, replays the effect and shows the gained stats through SetAttrEffect. m_iOldEndNum
 * carries the end-attribute count from the request to the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcStrengthUi : MonoBehaviour
{
    /// <summary>
    /// Column indices into the label arrays: 0 is the current level and 1 the level after, and
    /// MAX_STRENGTH_NUM sizes the arrays.
    /// </summary>
    const int ID_STRENGTH_BEFOR = 0;
    const int ID_STRENGTH_AFTER = 1;
    const int MAX_STRENGTH_NUM = 2;
    /// <summary>
    /// Indices into m_prefabs chosen by GetPrefabIndex; MAX_PREFAB_INDEX sizes that array.
    /// </summary>
    const int EQUIP_PREFAB_INDEX = 0;
    const int BAOWU_PREFAB_INDEX = 1;
    const int PROPS_PREFAB_INDEX = 2;
    const int TESHU_PREFAB_INDEX = 3;
    const int SELL_PREFAB_INDEX = 4;
    const int MAX_PREFAB_INDEX = 5;

    [SerializeField]
    UILabel[] m_oScreenText = new UILabel[MAX_STRENGTH_NUM];
    [SerializeField]
    UILabel[] m_oRoleAttr1 = new UILabel[MAX_STRENGTH_NUM];
    [SerializeField]
    UILabel[] m_oRoleAttr2 = new UILabel[MAX_STRENGTH_NUM];

    [SerializeField]
    GameObject m_nowSlot;
    [SerializeField]
    UILabel m_SucceedRate;
    [SerializeField]
    UILabel m_NeedMoney;
    [SerializeField]
    GameObject m_materialSlot;
    [SerializeField]
    GameObject m_Effect;

    /// <summary>
    /// Set together with m_pItemManage and m_pNowRole in UpdateItem and nulled together in
    /// ClearItem; a null item means nothing is selected, and the strength actions then do nothing.
    /// </summary>
    CIsObject m_pNowItem;
    IcRole m_pNowRole;

    [SerializeField]
    GameObject m_materialDefaultParent;
    [SerializeField]
    GameObject m_materialDefaultPrefab;

    [SerializeField]
    GameObject[] m_prefabs = new GameObject[MAX_PREFAB_INDEX];

    /// <summary>
    /// End-attribute count of the item captured just before a request is sent; UpdateStrength
    /// subtracts it from the new count.
    /// </summary>
    int m_iOldEndNum;

    void Start()
    {
    }
	void OnDestroy()
	{
	}

    public void ClickStrength()
    {
        CheckStrength();
    }

    /// <summary>
    /// Requests as many levels as can be paid for at once. If nothing is affordable,
    /// GetCanStrengLvl returns 0, CheckStrength raises that to 1, and its money or material check
    /// then shows the reason.
    /// </summary>
    public void ClickStrengthOne()
    {
        int lvl = GetCanStrengLvl();
        if(lvl >= 0)
        {
            CheckStrength((short)lvl);
        }
    }

    void CheckStrength(short iNum = 1)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }

        if (m_pNowItem == null)
        {
            return;
        }

        // The level count is forced to at least 1 and then capped at the remaining levels: at
        // level 18 of 20 a request for 5 becomes 2, and at level 20 it becomes 0 and the max-level
        // message is shown.
        if (iNum < 1)
        {
            iNum = 1;
        }

        int lvl = m_pNowItem.QueryData().GetAttr(1);
        int maxLvl = CGameWorld.GetStrengthMaxlvl();
        if(lvl + iNum > maxLvl)
        {
            iNum = (short)(maxLvl - lvl);
        }

        if (iNum < 1) 
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }

        int matId = 0;
        int matNum = 0;
        // GetStrengthNeed returns the money cost for iNum levels and fills in the material id and
        // count through the refs.
        int needMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_pNowItem, ref matId, ref matNum, iNum);
        if(needMoney > CGameWorld.MainRole().GetSaveAttr((short)ESaveAttrIndex.ESaveAttrIndex_Tongban))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        // A material shortfall opens the default-material panel when the manager has an entry with
        // a positive id for that material, and otherwise shows a plain item error; both cases end
        // the attempt.
        if(matId>0 && matNum>0 
			&& CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(matId) < matNum)
        {
            if (CGameWorld.GetItemManager().GetMaterialDefault(matId).m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject obj = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI defaultUI = obj.GetComponent<IcMaterialDefaultUI>();
                    if(defaultUI != null)
                    {
                        defaultUI.SetMaterialDeafault(matId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }

            return;
        }

        // Captured before sending so UpdateStrength can tell how many end attributes the upgrade
        // opened.
        m_iOldEndNum = m_pNowItem.QueryData().m_iCountEndAttr;

        CNet net = CGameWorld.GetApp().MapNet;
        if (null != net)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (null != packet)
            {
                // Request layout is the command header values, the item object id, the role data
                // id (0 when the role reference is not alive), and then the level count.
                packet.WriteShort(1006);
                packet.WriteByte((sbyte)28);
                packet.WriteInt((System.Int32)m_pNowItem.m_oId);
                packet.WriteInt(m_pNowRole ? m_pNowRole.m_iDataId : 0);
                packet.WriteShort(iNum);
                if(net.Send(packet))
                {
                    // The manager's wait and the task check run only when Send succeeds.
                    m_pItemManage.BeginWait();
                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                }
            }
        }
        // Runs after any send attempt, but not after the early returns above.
        IcNewGuideManagerUI.Instance.HandleGuild();
    }

    /// <summary>
    /// Counts how many consecutive levels the player can pay for. For n = 1, 2 and so on up to the
    /// remaining levels, it asks the cost of n levels at once and stops at the first n that cannot
    /// be afforded. E.g. with 5 levels remaining and money for 3 but not 4, it returns 3; it
    /// returns -1 only when no item is selected.
    /// </summary>
    int GetCanStrengLvl()
    {
        if (m_pNowItem == null)
        {
            return -1;
        }

        int matId = 0;
        int matNum = 0;
        int needMoney = 0;
        IcPlayer role = CGameWorld.MainRole();
        int iHaveMoney = role.GetSaveAttr((short)ESaveAttrIndex.ESaveAttrIndex_Tongban);
        int maxLvl = CGameWorld.GetStrengthMaxlvl() - m_pNowItem.QueryData().GetAttr(1);
        int index = 0;
        for(index = 0; index < maxLvl; index++)
        {
            matId = 0;
            matNum = 0;
            needMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_pNowItem, ref matId, ref matNum, index + 1);
            if (needMoney > iHaveMoney || role.GetBackPack().Count(matId) < matNum)
            {
                break;
            }
        }

        return index;
    }

    public void UpdateStrength(CIsObject pObject, int iAddLvl)
    {
        // Results for an item other than the one shown are ignored.
        if(m_pNowItem.m_oId != pObject.m_oId)
        {
            return;
        }

        CIsItem item = pObject.QueryItem();
        // For these two item types the newly opened end attributes are reported, e.g. a count that
        // went from 2 to 3 reports 1.
        if (item.m_eType == EIsType.EIS_Amulets || item.m_eType == EIsType.EIS_Huiji)
        {
            int num = pObject.QueryData().m_iCountEndAttr - m_iOldEndNum;
            if (num > 0)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatOpenEndAttr"), num));
            }
        }

        // The fields are evaluated as arguments before UpdateItem's ClearItem nulls them, so
        // passing them back keeps the same manager and role.
        UpdateItem(m_pItemManage, pObject, m_pNowRole);

        ShowEffect(true);

        SetAttrEffect(pObject, iAddLvl);
    }

    void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if(null != m_Effect)
            {
                // Deactivating and then activating restarts the effect object even if it is still
                // active from the previous success.
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1, false, eAudioType.SoundUI);
        }
    }

    /// <summary>
    /// Resets the selection and every label to an empty or zero state ("+0" for both strength
    /// texts) and deletes the item and material slots.
    /// </summary>
    void ClearItem()
    {
        m_pItemManage = null;
        m_pNowItem = null;
        m_pNowRole = null;
        for (int i = 0; i < MAX_STRENGTH_NUM; ++i )
        {
            m_oRoleAttr1[i].text = string.Empty;
            m_oRoleAttr2[i].text = string.Empty;
            AddStrengText(i, 0);
        }
        PItemStrengthLvl = "0";
        PItemFight = "0";
        m_SucceedRate.text = string.Empty;
        m_NeedMoney.text = string.Empty;
        if(null != m_Effect)
        {
            m_Effect.SetActive(false);
        }

        CUtil.DeleteAllChildren(m_nowSlot);
        CUtil.DeleteAllChildren(m_materialSlot);
    }

    [SerializeField]
    UILabel m_pItemStrengthLvl;

    [SerializeField]
    UILabel m_pItemFight;

    /// <summary>
    /// Write-only setters that skip the update when the label is not assigned.
    /// </summary>
    private string PItemStrengthLvl
    {
        set 
        {
            if (null != m_pItemStrengthLvl)
            {
                m_pItemStrengthLvl.text = value;
            }
        }
    }

    private string PItemFight
    {
        set 
        {
            if (null != m_pItemFight)
            {
                m_pItemFight.text = value;
            }
        }
    }

    IcMakeItemManage m_pItemManage;

    public void UpdateItem(IcMakeItemManage pItemManage, CIsObject pItem, IcRole pRole)
    {
        // Clearing first means any failed check below leaves the panel blank with no item
        // selected.
        ClearItem();

        if (null == pItemManage || pItem == null || pItem.QueryData() == null || pItem.QueryItem() == null)
        {
            return;
        }
        // Items whose definition fails TryEquip are not shown.
        if (!pItem.QueryItem().TryEquip())
        {
            return;
        }

        m_pItemManage = pItemManage;
        m_pNowItem = pItem;
        m_pNowRole = pRole;

        GameObject cur = NGUITools.AddChild(m_nowSlot, pItemManage.m_slot);
        IcSlot curSlot = cur.GetComponent<IcSlot>();
        if (null != curSlot)
        {
            curSlot.ServedObj = m_pNowItem;
        }

        int attr = -1;
        int iNowStrengthLvl = m_pNowItem.QueryData().GetAttr(1);
        PItemStrengthLvl = iNowStrengthLvl.ToString();
        PItemFight = m_pNowItem.GetZhanLi().ToString();
        CIsItem pIs = m_pNowItem.QueryItem();
        for (int i = 0; i < MAX_STRENGTH_NUM; ++i )
        {
            // Column 0 shows "+level" with the current values, and column 1 shows "+level+1" with
            // the values after one more level.
            AddStrengText(i, iNowStrengthLvl + i);
            if(i == 0)//左边是最原始的
            {
                attr = m_pNowItem.QueryItem().m_iRoleAttr1;
                // When the first attribute is speed and the second is add-speed, the two are shown
                // as one value equal to half the attribute sum, so a sum of 300 shows 150.
                if (attr == (int)ERoleAttr.ERA_Speed && m_pNowItem.QueryItem().m_iRoleAttr2 == (int)ERoleAttr.ERA_AddSpeed)
                {
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(attr) + ":" + (m_pNowItem.QueryData().GetAttrSum() / 2).ToString();
                }
                else
                {
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(attr) + ":" + m_pNowItem.QueryData().GetAttr(2).ToString();
                    attr = m_pNowItem.QueryItem().m_iRoleAttr2;
                    if (attr > 0)
                    {
                        m_oRoleAttr2[i].text = CRoleDefine.GetRoleAttrString(attr) + ":" + m_pNowItem.QueryData().GetAttr(3).ToString();
                    }
                }
            }
            else//右边是强化后的
            {
                attr = m_pNowItem.QueryItem().m_iRoleAttr1;
                if (attr == (int)ERoleAttr.ERA_Speed && m_pNowItem.QueryItem().m_iRoleAttr2 == (int)ERoleAttr.ERA_AddSpeed)
                {
                    // In the combined case, the after-value adds the enhance sum before halving: a
                    // sum of 300 and an enhance sum of 40 show 170 with "(+20)".
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(attr) + ":" + ((m_pNowItem.QueryData().GetAttrSum() + pItem.QueryData().GetEnhanceSum()) / 2).ToString()
                                            + IcColorDB.GetColorFormatStr(IcColorDB.green, string.Format("(+{0})", pItem.QueryData().GetEnhanceSum() / 2));
                }
                else
                {
                    // Attributes 4 and 5 are divided by 100 and added to attributes 2 and 3; e.g.
                    // attribute 2 of 500 and attribute 4 of 2550 show 525 with "(+25)".
                    int percentAttr = pItem.QueryData().GetAttr(4) / 100;
                    m_oRoleAttr1[i].text = CRoleDefine.GetRoleAttrString(m_pNowItem.QueryItem().m_iRoleAttr1) + ":" + (pItem.QueryData().GetAttr(2) + percentAttr).ToString() +
                        IcColorDB.GetColorFormatStr(IcColorDB.green, string.Format("(+{0})", percentAttr));
                    attr = m_pNowItem.QueryItem().m_iRoleAttr2;
                    if (attr > 0)
                    {
                        percentAttr = pItem.QueryData().GetAttr(5) / 100;
                        m_oRoleAttr2[i].text = CRoleDefine.GetRoleAttrString(attr) + ":" +  (pItem.QueryData().GetAttr(3) + percentAttr).ToString() +
                        IcColorDB.GetColorFormatStr(IcColorDB.green, string.Format("(+{0})", percentAttr));
                    }
                }
            }
        }

		if (pIs != null) 
		{
            CItemManager itemMgr = CGameWorld.GetItemManager();
			// Enhance info for the current level supplies the cost coefficient, the base success
			// rate and the material.
			stNewEnhanceInfo enhanceInfo = itemMgr.GetNewEnhanceInfo (pIs, m_pNowItem.QueryData().GetAttr(1));
			if (enhanceInfo != null)
			{
                if (enhanceInfo.m_iCoef > 0)
                {
                    // Cost is (level + 1) × coefficient, e.g. level 4 with coefficient 100 costs
                    // 500. It is shown green when the held amount covers it and red otherwise, and
                    // no cost text appears when the coefficient is 0 or less.
                    int need = (iNowStrengthLvl + 1) * enhanceInfo.m_iCoef;
                    if(need <= CGameWorld.MainRole().GetSaveAttr((short)ESaveAttrIndex.ESaveAttrIndex_Tongban))
                    {
					    m_NeedMoney.text = string.Format ("[00ff00]{0}[-]", need);
                    }
                    else
                    {
					    m_NeedMoney.text = string.Format ("[ff0000]{0}[-]", need);
                    }
                }
				
				m_SucceedRate.text = string.Format ("{0}%", enhanceInfo.m_iBaseLuck);

				CIsItem pItemMatieral = null;
                int addItemCnt = enhanceInfo.m_iItemCount;
                // Purple-quality items of a strength type take their material count from m_iValue
                // instead of m_iItemCount.
                if (CItemDefine.IsStrengthType(pIs.m_eType) && pIs.m_eQLvl == EIsQuality.EIS_Purple)
                {
                    addItemCnt = enhanceInfo.m_iValue;
                }

                if (enhanceInfo.m_iItemId > 0 && addItemCnt > 0)
                {
                    pItemMatieral = itemMgr.Search(enhanceInfo.m_iItemId);
                    // An unknown material id leaves the material slot empty, while the labels
                    // above are already filled.
                    if(pItemMatieral == null)
                    {
                        return;
                    }

                    GameObject pNeed = NGUITools.AddChild(m_materialSlot, pItemManage.m_slot);
                    IcSlot pNeedSlot = pNeed.GetComponent<IcSlot>();
                    if (null != pNeedSlot)
                    {
                        pNeedSlot.ServedObj = pItemMatieral;
                        // The slot name reads as name x count, and NumZero gets the held count of
                        // that material.
                        pNeedSlot.Name = string.Format ("{0}x{1}", pItemMatieral.QualityName, addItemCnt);
                        pNeedSlot.NumZero = CGameWorld.MainRole().GetBackPack().Count(enhanceInfo.m_iItemId);
                    }
                }
			}
		}
    }

    /// <summary>
    /// Writes "+num" into the strength label of the given column; indices outside 0..1 and
    /// unassigned labels are ignored.
    /// </summary>
    public void AddStrengText(int iIndex, int num)
    {
        if(iIndex < 0 || iIndex >= MAX_STRENGTH_NUM)
        {
            return;
        }

        UILabel pLab = m_oScreenText[iIndex];
        if (null != pLab)
        {
            pLab.text = string.Format("+{0}", num);
        }
    }

    /// <summary>
    /// BaoWu types map to index 1 and no-prop types to 3 for TeShu and 2 otherwise; every other
    /// type maps to 0.
    /// </summary>
    int GetPrefabIndex(EIsType type)
    {
        int index = 0;
        if(CItemDefine.IsBaoWuType(type))
        {
            index = IcStrengthUi.BAOWU_PREFAB_INDEX;
        }
        else if(CItemDefine.IsNoPropType(type))
        {
            if(type == EIsType.EIS_TeShu)
            {
                index = IcStrengthUi.TESHU_PREFAB_INDEX;
            }
            else
            {
                index = IcStrengthUi.PROPS_PREFAB_INDEX;
            }
        }
        return index;
    }

    /// <summary>
    /// Replaces everything under m_materialDefaultParent, including a default-material panel opened
    /// by CheckStrength, with an info panel for the selected item chosen by GetPrefabIndex.
    /// Payloads that are not a CIsObject, and missing prefabs, are ignored.
    /// </summary>
    void OnSelectedSlot(GameObject go, object pObj)
    {
        if (pObj == null)
        {
            return;
        }

        CIsObject obj = pObj as CIsObject;
        if (obj == null)
        {
            return;
        }

        int index = GetPrefabIndex(obj.QueryItem().m_eType);
        if (m_materialDefaultParent == null || m_prefabs[index] == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_materialDefaultParent);
        GameObject parent = CUtil.AddChild(m_materialDefaultParent, m_prefabs[index]);
        switch(index)
        {
            case IcStrengthUi.BAOWU_PREFAB_INDEX:
                IcEquipItemInfoUi equipItem = parent.GetComponent<IcEquipItemInfoUi>();
                // The equipment info panel needs a role, so with no role selected it is left
                // uninitialised.
                if (equipItem != null && m_pNowRole != null)
                {
                    equipItem.InitData(obj, m_pNowRole, true);
                }
                break;
            case IcStrengthUi.PROPS_PREFAB_INDEX:
                IcPropItemUI itemUI = parent.GetComponent<IcPropItemUI>();
                if (itemUI != null)
                {
                    itemUI.SetInfo(obj);
                }
                break;
            case IcStrengthUi.TESHU_PREFAB_INDEX:
                IcFixedBoxItemInfo fixedItem = parent.GetComponent<IcFixedBoxItemInfo>();
                if (fixedItem != null)
                {
                    fixedItem.SetInfo(obj);
                }
                break;
            default:
                IcEquipItemInfoUi defaultItem = parent.GetComponent<IcEquipItemInfoUi>();
                if (defaultItem != null && m_pNowRole != null)
                {
                    defaultItem.InitData(obj, m_pNowRole, true);
                }
                break;


        }
    }

    Dictionary<int, int> m_newDict = new Dictionary<int, int>();
    /// <summary>
    /// Builds the floating stat lines for an upgrade of iAddLvl levels from attributes 4 and 5
    /// using integer division, e.g. attribute 4 of 250 over 2 levels gives 250*2/100 = 5.
    /// </summary>
    void SetAttrEffect(CIsObject cObj, int iAddLvl)
    {
        // Cleared first so only this call's gains are listed; an entry is merged when both
        // attributes map to the same key.
        m_newDict.Clear();
        if(cObj !=null)
        {
            CIsData data = cObj.QueryData();
            int firAttr = data.GetAttr(4) * iAddLvl / 100;
            int secAttr = data.GetAttr(5) * iAddLvl / 100;
            int attr = cObj.m_pItem.m_iRoleAttr1;
            // Items with speed plus add-speed get one line under the first attribute, with the two
            // gains averaged, e.g. 5 and 7 give 6.
            if (cObj.m_pItem.m_iRoleAttr1 == (int)ERoleAttr.ERA_Speed && cObj.m_pItem.m_iRoleAttr2 == (int)ERoleAttr.ERA_AddSpeed)
            {
                if(m_newDict.ContainsKey(attr))
                {
                    m_newDict[attr] += (firAttr + secAttr) / 2;
                }
                else
                {
                    m_newDict.Add(attr, (firAttr + secAttr) / 2);
                }
            }
            else
            {
                if (m_newDict.ContainsKey(attr))
                {
                    m_newDict[attr] += firAttr;
                }
                else
                {
                    m_newDict.Add(attr, firAttr);
                }

                // The second attribute's line is added only when attribute 3 is positive.
                if (cObj.QueryData().GetAttr(3) > 0)
                {
                    attr = cObj.m_pItem.m_iRoleAttr2;
                    if (m_newDict.ContainsKey(attr))
                    {
                        m_newDict[attr] += secAttr;
                    }
                    else
                    {
                        m_newDict.Add(attr, secAttr);
                    }
                }
            }
        }

		// Each entry becomes a green "name: +value" line; with a null object the list is empty but
		// is still passed on.
		List<string> newEffectString = new List<string> ();
		foreach(KeyValuePair<int,int> de in m_newDict)
        {
            Color colour = Color.green;
			string name = string.Format ("{0}: +{1}", CRoleDefine.GetRoleAttrString (de.Key), de.Value);
			newEffectString.Add (IcColorDB.GetColorFormatStr(colour, name));
		}

		if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
			IcCommonUIManager.Instance.TextEffectUIManage.SetEffect (newEffectString);
		}
    }
}
