/*
 * Fills an item-information popup from one of two sources. The first is an item template, through
 * InitItemData, or through InitDebrisData and InitVipDebrisData, which first swap a fragment for
 * the item that m_iVNum0 names. The second is an owned object, through InitData, which runs
 * InitItemData and then overwrites the labels with instance values from CIsData. The init methods
 * store the shown item, object, role and shop data, plus the m_itemIndex and m_fenJieOrSellIndex
 * selectors; the click handlers wired in OnEnable and Start read these later. Button visibility is
 * settled in stages: HandleItemDataForButton, then HandleDebrisEvent or HandleHeiShiEvent, and
 * JudgeIsEquip for owned objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IcEquipItemInfoUi : MonoBehaviour 
{
    #region 常量

    /// <summary>
    /// Indices into m_oItemLabel. ClearAll loops up to MAX_ID_TXT_ITEM_NUM (5), so any new label
    /// index must stay below it.
    /// </summary>
    private const int ID_TXT_ITEM_NAME      = 0;

    private const int ID_TXT_ITEM_ZHANLI    = 1;

    private const int ID_TXT_ITEM_TUIJIAN   = 2;

    private const int ID_TXT_ITEM_METIRE    = 3;

    private const int ID_TXT_ITEM_MINGKE = 4;

    private const int MAX_ID_TXT_ITEM_NUM   = 5;

    /// <summary>
    /// Two base-attribute lines live in m_oAttrLabel. Twice this value (4) is how many
    /// m_oEndAttrLabel entries ClearDataAttr and the unknown-attribute loop touch.
    /// </summary>
    private const int MAX_ITEM_ATTR_NUM     = 2;

    /// <summary>
    /// Values for m_hechengOrQiangDuoIndex, set by HandleDebrisEvent and read by
    /// OnTriggerHeChengButton. The field starts at -1, which matches neither value, so a click
    /// before HandleDebrisEvent runs does nothing.
    /// </summary>
    private const int HECHENG_INDEX = 0;

    private const int QIANGDUO_INDEX = 1;

    /// <summary>
    /// Values for m_itemIndex, chosen in JudgeIsEquip. TriggetEquipButton rejects anything outside
    /// 0..2 and switches on these values to equip, use or combine.
    /// </summary>
    private const int EQUIP_WEAPON_NUM = 0;

    private const int EQUIP_PROPS_NUM = 1;

    private const int EQUIP_DEBRIS_NUM = 2;

    //<----for button
    private const int EQUIP_BUTTON_NUM      = 0;

    private const int MAKE_BUTTON_NUM       = 1;

    private const int SHOW_BUTTON_NUM       = 2;

    private const int SELL_BUTTON_NUM       = 3;

    /// <summary>
    /// IsOperateButtonsNull uses COLLIDER_NUM as its loop bound, so it null-checks only slots 0 to
    /// 3.
    /// </summary>
    private const int COLLIDER_NUM          = 4;

    private const int CHUCHU_01             = 5;

    private const int CHUCHU_02             = 6;

    private const int CHUCHU_03             = 7;

    private const int CHUCHU_CLOSE          = 8;

    /// <summary>
    /// Sizes m_operateButtons and bounds JudgeIsEquip's reactivation loop over all nine entries.
    /// </summary>
    private const int MAX_BUTTON_NUM        = 9;

    /// <summary>
    /// Sizes m_chuchuLabs and m_chuchustr. SetChuChuInfo fills exactly three entries of each.
    /// </summary>
    private const int MAX_CHUCHU_NUM        = 3;

    #endregion

    #region inspector 连接
    [SerializeField]
    private GameObject m_templateSlot = null;

    [SerializeField]
    private GameObject m_nowSlot = null;

    /// <summary>
    /// Component on the slot cloned from m_templateSlot under m_nowSlot. It stays null until the
    /// first InitItemData creates it, and is reused afterwards.
    /// </summary>
    private IcSlot m_nowItemSlot = null;

    [SerializeField]
    private UILabel[] m_oItemLabel  = new UILabel[MAX_ID_TXT_ITEM_NUM];

    [SerializeField]
    private UILabel[] m_oAttrLabel  = new UILabel[MAX_ITEM_ATTR_NUM];

    /// <summary>
    /// Extra-attribute lines. ClearDataAttr clears indices 0..3, so the linked array needs at least
    /// four entries.
    /// </summary>
    [SerializeField]
    private UILabel[] m_oEndAttrLabel = new UILabel[4];

    private int m_hechengOrQiangDuoIndex = -1;

    /// <summary>
    /// Mode byte written into the packet that TriggerSellButton sends. JudgeIsEquip sets it to 3 or
    /// 2, and the sell handler refuses any other value, including the initial -1.
    /// </summary>
    private sbyte m_fenJieOrSellIndex = -1;

    /// <summary>
    /// The item the panel acts on. For a fragment this is the fragment itself, not the item it
    /// builds, so HandleDebrisEvent, OnTriggerHeChengButton, SetChuChuInfo and TriggerBuyButton all
    /// work on the fragment.
    /// </summary>
    private CIsItem m_pNowItem = null;

    /// <summary>
    /// Set only by InitData, after InitItemData has cleared it. JudgeIsEquip and the equip, make,
    /// show, sell and soul handlers read it.
    /// </summary>
    private CIsObject m_pNowObject = null;

    /// <summary>
    /// 是否要销毁
    /// </summary>
    private bool m_isDestory;

    private Color m_pCol = new Color(0.94f, 0.05f, 0.05f, 1.0f);

    /// <summary>
    /// -1 until JudgeIsEquip assigns it. TriggetEquipButton ignores clicks while the value is
    /// outside 0..2.
    /// </summary>
    private int m_itemIndex = -1;

    /// <summary>
    /// Nine buttons, indexed by the *_BUTTON_NUM, COLLIDER_NUM and CHUCHU_* constants.
    /// </summary>
    [SerializeField]
    private GameObject[] m_operateButtons = new GameObject[MAX_BUTTON_NUM];

    [SerializeField]
    private GameObject m_normalInfo = null;

    [SerializeField]
    private GameObject m_jiHuoInfo = null;

    [SerializeField]
    private GameObject m_taoZhuangInfo = null;

    [SerializeField]
    private UILabel m_itemType = null;

    [SerializeField]
    private GameObject m_heChengButton = null;

    [SerializeField]
    private BoxCollider m_heChengCollider = null;

    [SerializeField]
    private UISprite m_heChengBg = null;

    [SerializeField]
    private UILabel m_hechengOrqiangduo = null;

    [SerializeField]
    private GameObject m_heiShiPart = null;

    /// <summary>
    /// Shop type passed in by the debris init methods. TriggerBuyButton writes it as a short into
    /// the purchase packet and compares it with EHS_HeiShi_XianGou on the VIP path.
    /// </summary>
    EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_YuanZheng;

	[SerializeField]
	private GameObject m_pCloseButton = null;

	/// <summary>
    /// 缓存 role和data
    /// </summary>
    IcRole m_pNowRole = null;

    /// <summary>
    /// Each debris init sets one of m_yzShopData and m_vipShopData and nulls the other.
    /// TriggerBuyButton picks its purchase path by whichever one is non-null.
    /// </summary>
    stYuanZhengShopData m_yzShopData = null;

    stVipShopData m_vipShopData = null;

    [SerializeField]
    private GameObject m_buyButton = null;

    /// <summary>
    /// Shop slot index from InitDebrisData, written as a byte into the purchase packet. It is -1
    /// when no index was given; InitVipDebrisData leaves it unchanged.
    /// </summary>
    int m_index = -1;
    #endregion

    #region 清理

    /// <summary>
    /// Blanks every text label and drops the item, role and object references, so a reused panel
    /// keeps nothing from the previous init. InitItemData calls this before its null check, so a
    /// null item leaves a blank panel.
    /// </summary>
    private void ClearAll()
    {
        for (int i = 0; i < MAX_ID_TXT_ITEM_NUM; ++i)
        {
            m_oItemLabel[i].text = string.Empty;
        }

        for (int i = 0; i < MAX_ITEM_ATTR_NUM; ++i)
        {
            m_oAttrLabel[i].text = string.Empty;
        }

        ClearDataAttr();

        m_pNowItem = null;
        m_pNowRole = null;
        m_pNowObject = null;
    }

    /// <summary>
    /// Clears only the first MAX_ITEM_ATTR_NUM * 2 (4) extra-attribute labels, even if the linked
    /// array is longer.
    /// </summary>
    private void ClearDataAttr()
    {
        for (int i = 0; i < MAX_ITEM_ATTR_NUM * 2; ++i)
        {
            m_oEndAttrLabel[i].text = string.Empty;
        }
    }

    #endregion

    #region 碎片初始化数据
    /// <summary>
    /// 碎片初始化数据
    /// </summary>
    /// <param name="pItem"></param>
    /// <param name="isDestory"></param>
    /// <param name="bIsLueDuo">是否是掠夺碎片 </param>
    public void InitDebrisData(CIsItem pItem, bool isDestory = true, bool bIsLueDuo = false, bool bIsHeiShi = false, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, int iBuyIndex = -1, stYuanZhengShopData data = null)
    {
        // Shop context is stored before the item is displayed, so TriggerBuyButton later sends the
        // right type and index. The VIP record is cleared so a leftover VIP record from an earlier
        // init doesn't also trigger a VIP purchase.
        m_heishiType = type;
        m_index = iBuyIndex;
        m_yzShopData = data;
        m_vipShopData = null;
        bool isDebris = false;
        int itemVnum = 0;
        if (pItem.IsDebris())
        {
            isDebris = true;
            itemVnum = pItem.m_iItemID;
            // A fragment's m_iVNum0 is the id of the item it builds. That item is displayed, while
            // the fragment goes in as debrisItem so m_pNowItem and the combine counter still refer
            // to the fragment. If Search finds nothing, InitItemData blanks the panel and returns.
            CIsItem item = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
            InitItemData(item, isDestory, bIsLueDuo, bIsHeiShi, isDebris, pItem);
        }
        else
        {
            InitItemData(pItem, isDestory, bIsLueDuo, bIsHeiShi);
        }

    }

    /// <summary>
    /// 碎片初始化数据。仙宗商店
    /// </summary>
    /// <param name="pItem"></param>
    /// <param name="isDestory"></param>
    /// <param name="bIsLueDuo"></param>
    /// <param name="bIsHeiShi"></param>
    /// <param name="type"></param>
    /// <param name="data"></param>
    public void InitVipDebrisData(CIsItem pItem, bool isDestory = true, bool bIsLueDuo = false, bool bIsHeiShi = false, 
        EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, stVipShopData data = null)
    {
        // Same flow as InitDebrisData, except the VIP shop record is kept and the other one is
        // cleared; m_index is not touched.
        m_heishiType = type;

        m_vipShopData = data;

        m_yzShopData = null;

        bool isDebris = false;

        int itemVnum = 0;

        if (pItem.IsDebris())
        {
            isDebris = true;

            itemVnum = pItem.m_iItemID;

            CIsItem item = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);

            InitItemData(item, isDestory, bIsLueDuo, bIsHeiShi, isDebris, pItem);
        }
        else
        {
            InitItemData(pItem, isDestory, bIsLueDuo, bIsHeiShi);
        }
    }
    #endregion


    #region 初始化道具信息

	/// <summary>
	/// Shared display path. It resets the panel, shows template values (name, requirement, power,
	/// growth, maximum engraving, base and extra attributes) and then picks the button mode from
	/// bIsLueDuo and bIsHeiShi. InitData runs it first and then overwrites several labels with
	/// instance values.
	/// </summary>
	public void InitItemData(CIsItem pItem, bool isDestory = true, bool bIsLueDuo = false, bool bIsHeiShi = false, bool isDebris = false, CIsItem debrisItem = null)
    {
        m_isDestory = isDestory;

        ClearAll();

        if (pItem == null)
        {
            return;
        }

        // Hides the equip, show and make buttons. HandleDebrisEvent or JudgeIsEquip may turn them
        // back on later.
        HandleItemDataForButton(false);

		//为了处理碎片需要修改的代码，碎片的变动较大，对一些数据进行了保留
		if (!isDebris)
		{
			m_pNowItem = pItem;
		}
		else
		{
			// With isDebris set, m_pNowItem keeps the fragment (or pItem when no fragment was
			// passed), while every label below describes pItem.
			m_pNowItem = debrisItem != null ? debrisItem : pItem;
		}

        // The slot is instantiated only once per panel lifetime. Later inits reuse it and only
        // refresh ServedObj.
        if (null == m_nowItemSlot && null != m_nowSlot && null != m_templateSlot)
        {
            CUtil.DeleteAllChildren(m_nowSlot);
            GameObject go = CUtil.AddChild(m_nowSlot, m_templateSlot);
            m_nowItemSlot = go.GetComponent<IcSlot>();

            if (null != m_nowItemSlot)
            {
                m_nowItemSlot.ServedObj = pItem;
                m_nowItemSlot.IsEnable = false;
            }
        }
        else if (null != m_nowItemSlot)
        {
            // On reuse only the served object changes. IsEnable was already set to false when the
            // slot was created.
            m_nowItemSlot.ServedObj = pItem;
        }

        m_oItemLabel[ID_TXT_ITEM_NAME].text = pItem.QualityName;

        m_oItemLabel[ID_TXT_ITEM_METIRE].text = CItemDefine.GetItemMetireString(pItem, null);

        m_oItemLabel[ID_TXT_ITEM_ZHANLI].text = string.Format(": {0}", pItem.GetZhanLi());

        // F2 formatting keeps two decimals: a growth of 1.5 shows as 1.50.
        m_oItemLabel[ID_TXT_ITEM_TUIJIAN].text = string.Format(Language.Get("FormatChengZhang"), pItem.GetChengZhang().ToString("F2"));

        m_oItemLabel[ID_TXT_ITEM_MINGKE].text = string.Format(Language.Get("FormatMingKeMax"), pItem.m_iMingKeMax);

        UpdateBaseAttr(pItem, null);

        Color col = IcColorDB.GetColor(70, 70, 70);

        // 武将、宝物、灵兽的评价显示未知
        if (CItemDefine.IsStrengthType(pItem.m_eType) || pItem.m_pTaoZhuang != null)
        {
            // Each non-null entry goes to the label with the same index, so the list must not be
            // longer than m_oEndAttrLabel.
            List<stOtherAttr> otherAttrs = CGameWorld.GetItemManager().GetEnhanceOther(pItem.m_iItemID);
            
            if (otherAttrs != null && otherAttrs.Count > 0)
            {
                for (int i = 0; i < otherAttrs.Count; ++i)
                {
                    if (otherAttrs[i] != null)
                    {
                        m_oEndAttrLabel[i].text = otherAttrs[i].GetStrInfo();
                    }
                }

				// Combine counter, placed in the label right after the last extra attribute. count
				// is what DebrisManage reports for the fragment and vnum is the fragment's
				// m_iVNum1. If debrisItem is not itself a fragment, GetNeedDebrisId supplies the
				// fragment id; when Search finds nothing, both stay 0 and the counter reads 0/0.
				if (debrisItem != null)
				{
					int count = 0;     //背包拥有的碎片数目
					int vnum = 0;       //合成需要碎片的数目

					if (debrisItem.IsDebris())
					{
						count = CGameWorld.GetDebrisManage().GetDebrisCount(debrisItem.m_iItemID);
						vnum = debrisItem.m_iVNum1;
					}
					else
					{
						int debrisId = CGameWorld.GetItemManager().GetNeedDebrisId(debrisItem.m_iItemID);
						CIsItem debris = CGameWorld.GetItemManager().Search(debrisId);
						if (debris != null)
						{
							count = CGameWorld.GetDebrisManage().GetDebrisCount(debrisId);

							vnum = debris.m_iVNum1;
						}
					}
					
					if (m_oEndAttrLabel.Length > 3)
					{
						// The counter is green when enough fragments are held and red otherwise.
						// Example: 3 held of 5 needed gives a red "3/5", while 5 of 5 gives green;
						// 0/0 also counts as enough.
						if (count >= vnum)
						{
							m_oEndAttrLabel[otherAttrs.Count].text = string.Format("[00FF00]{0} {1}/{2}[-]", Language.Get("Hero_Compound"), count, vnum);
						}
						else
						{
							m_oEndAttrLabel[otherAttrs.Count].text = string.Format("[FF0000]{0} {1}/{2}[-]", Language.Get("Hero_Compound"), count, vnum);
						}
					}
				}
            }
        }
        else
        {
            for (int i = 0; i < MAX_ITEM_ATTR_NUM * 2; ++i)
            {
                // The condition doesn't depend on i, so either all four labels get the
                // unknown-attribute text or none of them do.
                if (CItemDefine.IsOwnEquipType(pItem.m_eType) && pItem.m_eQLvl != EIsQuality.EIS_White )
                {
                    m_oEndAttrLabel[i].text = Language.Get("TextUnknowAttr");
                }
            }

			// Same counter rule as in the strength branch, but the text goes to the fixed label
			// index 4.
			if (debrisItem != null)
			{
				int count = 0;     //背包拥有的碎片数目
				int vnum = 0;       //合成需要碎片的数目

				if (debrisItem.IsDebris())
				{
					count = CGameWorld.GetDebrisManage().GetDebrisCount(debrisItem.m_iItemID);
					vnum = debrisItem.m_iVNum1;
				}
				else
				{
					int debrisId = CGameWorld.GetItemManager().GetNeedDebrisId(debrisItem.m_iItemID);
					CIsItem debris = CGameWorld.GetItemManager().Search(debrisId);
					if (debris != null)
					{
						count = CGameWorld.GetDebrisManage().GetDebrisCount(debrisId);

						vnum = debris.m_iVNum1;
					}
				}

				if (m_oEndAttrLabel.Length > 3)
				{
					if (count >= vnum)
					{
						m_oEndAttrLabel[4].text = string.Format("[00FF00]{0} {1}/{2}[-]", Language.Get("Hero_Compound"), count, vnum);
					}
					else
					{
						m_oEndAttrLabel[4].text = string.Format("[FF0000]{0} {1}/{2}[-]", Language.Get("Hero_Compound"), count, vnum);
					}
				}
			}
        }


        //套装 + 武将信息
        if (pItem.m_pTaoZhuang != null)
        {
            if (m_normalInfo != null && m_taoZhuangInfo != null)
            {
                m_normalInfo.SetActive(true);
                m_taoZhuangInfo.SetActive(true);

                m_normalInfo.transform.localPosition = new Vector3(160, 0, 0);
                m_taoZhuangInfo.transform.localPosition = new Vector3(-195, 0, 0);

                IcTaoZhuangItemUI tScr = m_taoZhuangInfo.GetComponent<IcTaoZhuangItemUI>();

                if (tScr != null)
                {                    
                    tScr.UpdateTaoZhuang(pItem);
                }
            }
        }
        else
        {
            m_normalInfo.SetActive(true);
            m_normalInfo.transform.localPosition = Vector3.zero;

            if (null != m_taoZhuangInfo)
            {
                m_taoZhuangInfo.SetActive(false);
            }
        }

        // After display, exactly one follow-up mode runs: the fragment combine/raid button, the
        // shop purchase part, or the drop-source button.
        if (bIsLueDuo)
        {
            HandleDebrisEvent();
        }
        else if (bIsHeiShi)
        {
            HandleHeiShiEvent();
        }
        else
        {
            if (m_chuChuButton != null)
            {
                m_chuChuButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Fills the two base-attribute labels from the template numbers, or from pData when it is
    /// given. pData's GetAttr(2) and GetAttr(3) supply the first and second values. An attribute id
    /// of 0 or below leaves its label empty.
    /// </summary>
    void UpdateBaseAttr(CIsItem pItem, CIsData pData = null)
    {
        for (int i = 0; i < MAX_ITEM_ATTR_NUM; ++i)
        {
            m_oAttrLabel[i].text = string.Empty;
        }

        // Attribute ids 20 and 21, in either order, collapse into one line: the first attribute's
        // name with the integer average of both values. Example: 100 and 151 give +125, because
        // 251 / 2 truncates.
        if ((pItem.m_iRoleAttr1 == 20 && pItem.m_iRoleAttr2 == 21) ||
            (pItem.m_iRoleAttr2 == 20 && pItem.m_iRoleAttr1 == 21))
        {
            if (pData == null)
            {
                m_oAttrLabel[0].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), (pItem.m_iAttrNum1 + pItem.m_iAttrNum2) / 2);
            }
            else
            {
                int judgeiAttr = (pData.GetAttr(2) + pData.GetAttr(3)) / 2;

                m_oAttrLabel[0].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), judgeiAttr);
            }
        }
        else
        {
            if (pData == null)
            {
                if (pItem.m_iRoleAttr1 > 0)
                {
                    m_oAttrLabel[0].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), pItem.m_iAttrNum1);
                }

                if (pItem.m_iRoleAttr2 > 0)
                {
                    m_oAttrLabel[1].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), pItem.m_iAttrNum2);
                }
            }
            else
            {
                if (pItem.m_iRoleAttr1 > 0)
                {
                    m_oAttrLabel[0].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), pData.GetAttr(2));
                }

                if (pItem.m_iRoleAttr2 > 0)
                {
                    m_oAttrLabel[1].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), pData.GetAttr(3));
                }
            }
        }
    }

    #endregion

    #region 初始化物件信息

    /// <summary>
    /// 初始化物件信息
    /// </summary>
    /// <param name="pObject"></param>
    /// <param name="isDestory"></param>
    public void InitData(CIsObject pObject, IcRole role = null, bool isDestory = true)
    {
        // For an owned object, a null object or a missing item or data returns at once. ClearAll
        // is not called first, so the previous display stays on screen.
        m_isDestory = isDestory;

        if (pObject == null)
        {
            return;
        }

        CIsItem pItem = pObject.QueryItem();

        CIsData  pData = pObject.QueryData();

        if (pItem == null || pData == null)
        {
            return;
        }

        // Fragments take the fragment path with its combine/raid button. InitDebrisData returns
        // early here, before m_pNowObject is set, so equip/sell handlers will see null.
        if (pItem.IsDebris())
        {
            InitDebrisData(pItem, isDestory, true);
            return;
        }

        // InitItemData clears m_pNowObject and m_pNowRole through ClearAll, so both must be
        // assigned after this call.
        InitItemData(pItem, isDestory);
		
        // Turns the equip, show and make buttons back on. JudgeIsEquip at the end decides the
        // final set.
        HandleItemDataForButton(true);

        m_pNowObject = pObject;
		m_pNowRole = role;

        if (null != m_nowItemSlot)
        {
            // From here the slot serves the owned instance instead of the template item.
            m_nowItemSlot.ServedObj = pObject;
        }

        if(role != null)
        {
            m_oItemLabel[ID_TXT_ITEM_METIRE].text = CItemDefine.GetItemMetireString(pItem, role);
        }
        
        m_oItemLabel[ID_TXT_ITEM_ZHANLI].text = string.Format(":{0}", pObject.GetZhanLi());
        // Engraving fill percentage = current count / maximum * 100, shown with no decimals.
        // Example: 3 of 4 shows 75.
        string str = (((float)pData.m_iMingKeNum/ (float)pItem.m_iMingKeMax) * 100f).ToString("F0");
        m_oItemLabel[ID_TXT_ITEM_MINGKE].text = string.Format(Language.Get("FormatMingKe"), pObject.QueryData().m_iMingKeNum, str);
        

        m_oItemLabel[ID_TXT_ITEM_TUIJIAN].text = string.Format(Language.Get("FormatChengZhang"), pObject.GetChengZhang().ToString("F2"));

        // Wipes the template or placeholder text that InitItemData put in the extra-attribute
        // lines before the instance values go in.
        ClearDataAttr();

        UpdateBaseAttr(pItem, pData);
               
        
        // i ends up as the number of opened extra attributes, so the unopened ones from
        // GetNotOpenOtherAttr follow straight after. Example: with 2 opened, the first unopened
        // one lands on label 2.
        int i = 0;
        if (pData.m_iCountEndAttr > 0)
        {
            i = 0;
            for (; i < pData.m_iCountEndAttr; ++i)
            {
                m_oEndAttrLabel[i].text = pData.m_endAttr[i].GetStrInfo();
            }
        }

		if (CItemDefine.IsStrengthType(pItem.m_eType))
        {
            List<stOtherAttr> otherAttrs = CGameWorld.GetItemManager().GetNotOpenOtherAttr(pItem.m_iItemID, pData.GetAttr(1));

            if (otherAttrs != null && otherAttrs.Count > 0)
            {
                for (int k = 0; k < otherAttrs.Count; ++k)
                {
                    if (otherAttrs[k] != null)
                    {
                        m_oEndAttrLabel[i + k].text = otherAttrs[k].GetStrInfo();
                    }
                }
            }
        }

        // Same two-column layout as InitItemData. The set panel is given the role only when
        // GetItemUsePort finds the object on that role (index >= 0); otherwise it gets null.
        // Without a role, UpdateTaoZhuang is not called here.
        if (pItem.m_pTaoZhuang != null)
        {
            m_normalInfo.SetActive(true);
            m_taoZhuangInfo.SetActive(true);

            m_normalInfo.transform.localPosition = new Vector3(160, 0, 0);
            m_taoZhuangInfo.transform.localPosition = new Vector3(-195, 0, 0);
            if (role != null)
            {
                bool haveIndex = role.GetItemUsePort(pObject) >= 0;

                IcTaoZhuangItemUI tScr = m_taoZhuangInfo.GetComponent<IcTaoZhuangItemUI>();

                if (tScr != null)
                {
                    tScr.UpdateTaoZhuang(pObject.QueryItem(), haveIndex ? role : null);
                }
            }
        }

        // Must run last, because it reads m_pNowObject, which was assigned above.
        JudgeIsEquip();
    }
    #endregion
    #region 竞魂金 显示
    /// <summary>
    /// Write-only property; writes are ignored when no type label is linked.
    /// </summary>
    private string ItemType
    {
        set
        {
            if (m_itemType != null)
            {
                m_itemType.text = value;
            }
        }
    }

    /// <summary>
    /// Clears the type label. Unless bNoMeter is set, it then shows the required class, coloured
    /// green when bSameMeter is true and red otherwise.
    /// </summary>
    private void SetJiHuoInfo(bool bNoMeter, bool bSameMeter, int metre)
    {
        ItemType = string.Empty;
        if (!bNoMeter)
        {
            string isJiHuo = bSameMeter ? Language.Get("TextIsJiHuo") : Language.Get("TextIsNoJiHuo");
            Color color = GetColor(bSameMeter);
            ItemType = IcColorDB.GetColorFormatStr(color, string.Format(Language.Get("FormatMeterInfo"),CRoleDefine.GetRoleMetierString(metre)));
        }
    }

    private Color GetColor(bool bSameMeter)
    {
        return bSameMeter ? IcColorDB.green : IcColorDB.red;
    }
    #endregion 
    #region 按钮显示

    
    /// <summary>
    /// 切换没有数据 与有数据的 按钮显示 
    /// </summary>
    /// <param name="isHasData"></param>
    private void HandleItemDataForButton(bool isHasData)
    {
        // If any of the three linked buttons is missing, nothing is toggled.
        if ( m_operateButtons[EQUIP_BUTTON_NUM] == null || m_operateButtons[SHOW_BUTTON_NUM] == null || m_operateButtons[MAKE_BUTTON_NUM] == null)
        {
            return;
        }
        m_operateButtons[EQUIP_BUTTON_NUM].SetActive(isHasData);
        m_operateButtons[SHOW_BUTTON_NUM].SetActive(isHasData);
        m_operateButtons[MAKE_BUTTON_NUM].SetActive(isHasData);
    }

    /// <summary>
    /// 切换显示碎片 或者 非碎片
    /// </summary>
    private void HandleDebrisEvent()
    {
		// Relies on InitItemData having set m_pNowItem before this runs.
		if (m_pNowItem == null)
		{
			return;
		}
        if (m_operateButtons[EQUIP_BUTTON_NUM] == null || m_operateButtons[SHOW_BUTTON_NUM] == null || m_operateButtons[MAKE_BUTTON_NUM] == null || m_heChengButton == null)
        {
            return;
        }

        if (m_heChengCollider == null)
        {
            return;
        }

        // For a fragment, the three normal buttons give way to a single button whose label and
        // action depend on stock. count >= m_iVNum1 selects combine (index 0); otherwise it
        // selects raid (index 1). Example: 4 held with 6 needed selects raid.
        if (m_pNowItem.IsDebris())
        {
            if (m_heChengBg != null)
            {
                CGameWorld.GetUIDataManager().SetAtlas(m_heChengBg.atlas);
            }

            m_heChengButton.SetActive(true);
            m_operateButtons[EQUIP_BUTTON_NUM].SetActive(false);
            m_operateButtons[SHOW_BUTTON_NUM].SetActive(false);
            m_operateButtons[MAKE_BUTTON_NUM].SetActive(false);
			int count = CGameWorld.GetDebrisManage().GetDebrisCount(m_pNowItem.m_iItemID);
			if (count >= m_pNowItem.m_iVNum1)
			{
				m_hechengOrQiangDuoIndex = 0;
				if (m_hechengOrqiangduo != null)
				{
                    m_hechengOrqiangduo.text = Language.Get("EquipItemButton_2");
				}
			}
			else
			{
				m_hechengOrQiangDuoIndex = 1;
				if (m_hechengOrqiangduo != null)
				{
					m_hechengOrqiangduo.text = Language.Get("TextDuoBaoQiangDuo");
				}
			}

            // Assigning onClick replaces the previous handler, so repeated inits don't stack
            // listeners.
            UIEventListener.Get(m_heChengButton).onClick = OnTriggerHeChengButton;
        }
        else
        {
            m_heChengButton.SetActive(false);
            m_operateButtons[EQUIP_BUTTON_NUM].SetActive(true);
            m_operateButtons[SHOW_BUTTON_NUM].SetActive(true);
            m_operateButtons[MAKE_BUTTON_NUM].SetActive(true);
        }
    }


    private void OnTriggerHeChengButton(GameObject go)
    {
        // Combining needs at least one empty bag slot; without one, a bag-full notice is shown and
        // nothing is sent. When CompoundItem returns true, both manager windows start waiting and
        // the panel closes. When it returns false, the panel stays open.
        if (m_pNowItem == null)
        {
            return;
        }

		if (m_hechengOrQiangDuoIndex == HECHENG_INDEX)
		{
			if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
			{
				if (IcCommonUIManager.Instance.TextEffectUIManage != null)
				{
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(
                        Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
				}

				return;
			}

			if (CGameWorld.MainRole().CompoundItem(m_pNowItem))
			{
				if (IcCommonUIManager.Instance.HeroEquipManage)
				{
					IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
				}

                if (IcCommonUIManager.Instance.ActivityManage)
                {
                    IcCommonUIManager.Instance.ActivityManage.BeginWait();
                }

				ClosePanel(null);
			}
		}
		else if (m_hechengOrQiangDuoIndex == QIANGDUO_INDEX)
		{
			// Raid path: finds the raid entry for the fragment's id and requests its plunder list.
			// With no entry, nothing is sent and the panel stays open.
			stLueDuoInfo lueDuo = CGameWorld.GetItemManager().GetLueDuoByItemId(m_pNowItem.m_iItemID);
			if (lueDuo != null)
			{                

				CGameWorld.GetArenaDataManage().SendGetPlunderList(lueDuo.m_iId);

				ClosePanel(null);
			}
		}
    }

    /// <summary>
    /// Only reveals the shop part. The buy button's handler is attached in Start.
    /// </summary>
    private void HandleHeiShiEvent()
    {
        if (m_heiShiPart != null)
        {
            m_heiShiPart.SetActive(true);
        }
    }
    
    /// <summary>
    /// Final button layout for an owned object. It hides equip, make and show, and stops there when
    /// no hero equip manager exists. Non-fragment types then reactivate every inactive button
    /// except sell, while fragment types show only the drop-source button and return. The equip
    /// label and m_itemIndex depend on IsEquipIn; m_fenJieOrSellIndex depends on type and quality.
    /// </summary>
    public void JudgeIsEquip()
    {
        if (m_operateButtons[EQUIP_BUTTON_NUM] == null || m_operateButtons[SELL_BUTTON_NUM] == null || m_operateButtons[MAKE_BUTTON_NUM] == null)
        {
            return;
        }
        m_operateButtons[EQUIP_BUTTON_NUM].SetActive(false);
        m_operateButtons[MAKE_BUTTON_NUM].SetActive(false);
        m_operateButtons[SHOW_BUTTON_NUM].SetActive(false);

        if (null == IcCommonUIManager.Instance.HeroEquipManage)
        {
            return;
        }

        if (m_chuChuButton != null)
        {
            m_chuChuButton.SetActive(false);
        }


        if (!CItemDefine.IsOwnSuiPianType(m_pNowObject.QueryItem().m_eType))
        {
            // The loop covers all nine entries, so the collider and the drop-source sub-panel
            // buttons are switched on here too.
            for (int i = 0; i < MAX_BUTTON_NUM; i++)
            {
                if (m_operateButtons[i].activeSelf == false && i != SELL_BUTTON_NUM)
                {
                    m_operateButtons[i].SetActive(true);
                }
            }
        }
        else
        {
            if (m_chuChuButton != null)
            {
                m_chuChuButton.SetActive(true);
            }
            return;
        }

        // When IsEquipIn holds: equipment and baowu types get Hero_Equip with index 0, the debris
        // type gets Hero_Compound with index 2, and anything else gets Hero_Use with index 1.
        // Otherwise the label becomes Hero_Get with index 0.
        if (IcCommonUIManager.Instance.HeroEquipManage.IsEquipIn(m_pNowObject))
        {
            if (CItemDefine.IsOwnEquipType(m_pNowObject.m_pItem.m_eType) || CItemDefine.IsBaoWuType(m_pNowObject.m_pItem.m_eType))
            {
                m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Equip");
                m_itemIndex = EQUIP_WEAPON_NUM;
            }
            else if (m_pNowObject.m_pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Compound");
                m_itemIndex = EQUIP_DEBRIS_NUM;
            }
            else
            {
                m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Use");//"使用";
                m_itemIndex = EQUIP_PROPS_NUM;
            }
        }
        else
        {
            m_itemIndex = 0;
			m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Get");//"装备";
        }

        // At EIS_Max quality or above, m_fenJieOrSellIndex keeps its previous value. On a fresh
        // panel that is -1, so selling is refused.
        if (m_pNowObject.m_pItem.m_eQLvl >= EIsQuality.EIS_Max)
        {
            return;
        }

        // Own-equip items of any quality other than white or green get mode 3; everything else
        // gets mode 2.
        if (CItemDefine.IsOwnEquipType(m_pNowObject.m_pItem.m_eType) && m_pNowObject.m_pItem.m_eQLvl != EIsQuality.EIS_White &&
                m_pNowObject.m_pItem.m_eQLvl != EIsQuality.EIS_Green)
        {
            m_fenJieOrSellIndex = 3;
        }
        else
        {
            m_fenJieOrSellIndex = 2;
        }
    }

    /// <summary>
    /// 获取属性差值
    /// </summary>
    /// <param name="attr"></param>
    /// <param name="roleAttr"></param>
    /// <returns></returns>
    private string GetColorText(int attr, int roleAttr)
    {
        // Formats attr - roleAttr as a coloured difference. It returns empty when roleAttr is 0 or
        // the values are equal, red "(n)" when attr is lower, and green "(+n)" when higher.
        // Example: 120 against 100 gives a green "(+20)".
        string strColor = string.Empty;
        if (roleAttr == 0)
        {
            return strColor;
        }
        int index = attr - roleAttr;
        if (index != 0)
        {
            if (index < 0)
            {
                strColor = IcColorDB.GetColorFormatStr(Color.red, string.Format("({0})", index));
            }
            else
            {
                strColor = IcColorDB.GetColorFormatStr(Color.green, string.Format("(+{0})", index));
            }
        }
        return strColor;
    }

    /// <summary>
    /// 获取物品属性值
    /// </summary>
    /// <param name="roleObj"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private int GetRoleAttr(CIsObject roleObj, int index)
    {
        // Returns GetAttr(index) from the object's data, or 0 when the object or data is missing.
        // A real 0 can't be told apart from a missing object.
        if (roleObj == null)
        {
            return 0;
        }

        CIsData data = roleObj.QueryData();

        if (data == null)
        {
            return 0;
        }

        int i = data.GetAttr(index);

        return i;
    }

    /// <summary>
    /// Searches the object's extra attributes in order for one whose m_pAttr.m_iIndex equals index,
    /// and returns its m_iValid. It returns 0 when there is no object, no data or no match.
    /// </summary>
    private int GetRoleEndAttr(CIsObject roleObj, int index)
    {
        if (roleObj == null)
        {
            return 0;
        }

        CIsData data = roleObj.QueryData();

        if (data == null)
        {
            return 0;
        }

        if (data.m_iCountEndAttr > 0)
        {
            for (int i = 0; i < data.m_iCountEndAttr; ++i)
            {
                CIsAttrData attrData = data.m_endAttr[i];

                if (attrData.m_pAttr.m_iIndex == index)
                {
                    return attrData.m_iValid;
                }
            }
        }

        return 0;
    }

    #endregion

    #region 按钮事件

    /// <summary>
    /// Handlers are reattached on every enable. onClick is assigned, not added to, so re-enabling
    /// doesn't duplicate them.
    /// </summary>
    void OnEnable()
    {
        InitOperateButtons();

    }

    void InitOperateButtons()
    {
        //<---------close button
        if (null != m_pCloseButton)
        {
            // The close button is wired before the null check, so it still closes the panel when
            // an operate button is missing.
            UIEventListener.Get(m_pCloseButton).onClick = ClosePanel;
        }
        if (IsOperateButtonsNull())
        {
            return;
        }

        UIEventListener.Get(m_operateButtons[EQUIP_BUTTON_NUM]).onClick = TriggetEquipButton;
        UIEventListener.Get(m_operateButtons[MAKE_BUTTON_NUM]).onClick = TriggerMakeButton;
        UIEventListener.Get(m_operateButtons[SHOW_BUTTON_NUM]).onClick = TriggerShowButton;
        UIEventListener.Get(m_operateButtons[SELL_BUTTON_NUM]).onClick = TriggerSellButton;
        // The COLLIDER_NUM slot carries the soul handler.
        UIEventListener.Get(m_operateButtons[COLLIDER_NUM]).onClick = TriggerSoulButton;
        UIEventListener.Get(m_operateButtons[CHUCHU_01]).onClick = TriggerChuChu01Button;
        UIEventListener.Get(m_operateButtons[CHUCHU_02]).onClick = TriggerChuChu02Button;
        UIEventListener.Get(m_operateButtons[CHUCHU_03]).onClick = TriggerChuChu03Button;
        UIEventListener.Get(m_operateButtons[CHUCHU_CLOSE]).onClick = TriggerChuChuCloseButton;


        if (m_chuChuButton != null)
        {
            UIEventListener.Get(m_chuChuButton).onClick = TriggerChuChuButton;
        }
    }

    /// <summary>
    /// 觉醒: the item goes to the equipment window's awakening page (IcSoulUi).
    /// </summary>
    private void TriggerSoulButton(GameObject go)
    {
        // Without a hero equip manager, the click is ignored and the panel stays open.
        if (IcCommonUIManager.Instance.HeroEquipManage == null)
        {
            return;
        }
        IcCommonUIManager.Instance.HeroEquipManage.ShowSoul(m_pNowObject);
        ClosePanel(null);
    }

    private bool IsOperateButtonsNull()
    {
        for (int i = 0; i < COLLIDER_NUM; i++)
        {
            if (m_operateButtons[i] == null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 装备按钮
    /// </summary>
    /// <param name="go"></param>
    private void TriggetEquipButton(GameObject go)
    {
        // Ignores clicks while CGameWorld.CanClick is false, and while JudgeIsEquip has not yet
        // set a valid m_itemIndex.
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_itemIndex < EQUIP_WEAPON_NUM || m_itemIndex > EQUIP_DEBRIS_NUM)
        {
            return;
        }
        if (m_pNowObject != null)
        {
            switch (m_itemIndex)
            {
                // Index 0 hands the object to the hero equip manager, which decides what equipping
                // means, and then closes.
                case EQUIP_WEAPON_NUM:
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateItemByOperateClick(m_pNowObject);
                    ClosePanel(null);
                    break;
                case EQUIP_PROPS_NUM:
                    {
                        CIsItem pItem = m_pNowObject.m_pItem;
                        if (null == pItem)
                        {
                            return;
                        }
                        // The panel closes before the type switch, so every branch below runs
                        // after ClosePanel.
                        ClosePanel(null);

                        switch (pItem.m_eType)
                        {
                            case EIsType.EIS_FAVOR:
                                {
                                    int roleMeiLiLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleMeiLi);
                                    // Favor items require the main role to reach the level limit
                                    // of the RoleMeiLi panel. Below that level, only a message
                                    // naming the level is shown.
                                    if (CGameWorld.MainRole().GetLevel() < roleMeiLiLevel)
                                    {
                                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MeiLi_Level"), roleMeiLiLevel));
                                    }
                                    else
                                    {
                                        IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                        IcCommonUIManager.Instance.ShowWindow("peiyangpanel");                                       
                                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleMeiLi; 
                                    }
                                    break;
                                }
                            case EIsType.EIS_STRENGTH:
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                                // Strength, polish and engraving items open the make panel and
                                // start MakeUiCoroutine with the cached role and object. The
                                // coroutine runs on the coroutine manager, not on this component.
                                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.MakeUiCoroutine(EIsType.EIS_STRENGTH,m_pNowRole,m_pNowObject));
                                break;
                            case EIsType.EIS_POLISHED:
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.MakeUiCoroutine(EIsType.EIS_POLISHED, m_pNowRole, m_pNowObject));
                                break;

                            case EIsType.EIS_MINGKE:
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                                CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.MakeUiCoroutine(EIsType.EIS_MINGKE,m_pNowRole,m_pNowObject));
                                break;
                            case EIsType.EIS_USE_EXP:
                                IcCommonUIManager.Instance.HeroEquipManage.ShowUseExpPanel(m_pNowObject);
                                break;
                            case EIsType.EIS_SEVANT_QUALITY:
                                IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                IcCommonUIManager.Instance.ShowWindow("attributepanel");
                                break;
                            default:
                                // A stack asks how many to use (IcUseItemNumber).
                                if (m_pNowObject.QueryData().GetAttr(0) > 1 && IcCommonUIManager.Instance.HeroEquipManage)
                                {
                                    IcCommonUIManager.Instance.HeroEquipManage.ShowUseNumberPanel(m_pNowObject, m_pNowObject.QueryData().GetAttr(0));
                                    break;
                                }
                                // A stack of one or fewer is used directly, without asking for a
                                // number.
                                CGameWorld.GetItemManager().UseItem(m_pNowObject);
                                break;
                        }

                        break;
                    }
                case EQUIP_DEBRIS_NUM:
                    {
                        // Combine check: data attribute 0 (held count) against m_iVNum1 (needed).
                        // Example: 3 held of 5 needed shows the not-enough message. The panel
                        // stays open in this branch either way.
                        int iRole = -1;
                        int iNeed = 0;
                        iNeed = m_pNowObject.m_pItem.m_iVNum1;
                        iRole = m_pNowObject.QueryData().GetAttr(0);
                        if (iRole < iNeed)
                        {
                            //小于碎片合成数量，不能使用
                            IcMessageQueue.PushMessage(Language.Get("TextNoCollectOk"));
                        }
                        else
                        {
                            //碎片合成完毕，等待服务器消息返回
                            if (CGameWorld.MainRole().CompoundItem(m_pNowObject.m_pItem))
                            {
                                if (IcCommonUIManager.Instance.HeroEquipManage)
                                {
                                    IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 强化
    /// </summary>
    /// <param name="go"></param>
    private void TriggerMakeButton(GameObject go)
    {
        // Refuses with a message when IsEquipIn reports the object, before any window changes.
        if (IcCommonUIManager.Instance.HeroEquipManage.IsEquipIn(m_pNowObject))
        {
            IcMessageQueue.PushMessage(Language.Get("TextStrengthInfo"));
            return;
        }

        CGameWorld.GetUIDataManager().DeleteGuideTipPanel();
        IcCommonUIManager.Instance.DeleteWindow("equippanel");
        IcCommonUIManager.Instance.ShowWindow("makenewpanel");
		// Role and object are stored on the UI data manager, where the make panel can read them
		// after equippanel is deleted.
		CGameWorld.GetUIDataManager().SelectRole = m_pNowRole;
        CGameWorld.GetUIDataManager().SelectItem = m_pNowObject;

        if (m_pNowObject != null)
        {
            // Parts from EEP_Wing upward (the holy items, slots 6 to 8) open the make panel on the
            // ShengWu tab.
            if (m_pNowObject.QueryItem().m_ePart >= EEquipPart.EEP_Wing)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeShengWu;
            }
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="go"></param>
    private void TriggerShowButton(GameObject go)
    {
        if (m_pNowObject != null)
        {
            // The object is queued into the outgoing chat data before the chat window opens.
            CGameWorld.GetUIManager().GetSendChatData().AddData(m_pNowObject);
        }

        CGameWorld.GetUIDataManager().DeleteGuideTipPanel();
        ClosePanel(null);
        IcCommonUIManager.Instance.DeleteWindow("equippanel");
        IcCommonUIManager.Instance.ShowWindow("citychat");
    }

    /// <summary>
    /// 出售
    /// </summary>
    /// <param name="go"></param>
    private void TriggerSellButton(GameObject go)
    {
        // Four gates: clicks allowed, an object present, not in fragment mode, and a sell mode of
        // 2 or 3 from JudgeIsEquip.
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_pNowObject == null)
        {
            return;
        }
        if (m_itemIndex == EQUIP_DEBRIS_NUM)
        {
            return;
        }
        if (m_fenJieOrSellIndex != 2 && m_fenJieOrSellIndex != 3)
        {
            return;
        }

        CNet pNet = CGameWorld.GetApp().MapNet;
		if (null != pNet)
		{
			CG_CmdPacket pCmd = pNet.BeginWrite();
			if (pCmd != null)
			{
                // Fields written in order: short 1016, int 0, the mode byte, a count byte of 1,
                // and the object's id as an int.
                pCmd.WriteShort(1016);
				pCmd.WriteInt(0);
                pCmd.WriteByte(m_fenJieOrSellIndex);
				pCmd.WriteByte((sbyte)1);//目前一次只能分解或出售一个物品
				pCmd.WriteInt((int)m_pNowObject.m_oId);
                // The equip window waits only when Send returns true. The panel closes afterwards
                // whether or not anything was sent.
                if (pNet.Send(pCmd))
                {
                    if (IcCommonUIManager.Instance.HeroEquipManage)
                    {
                        IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
                    }
                }
			}
		}

        ClosePanel(null);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    void ClosePanel(GameObject go)
    {
        // m_isDestory comes from the last init call. false hides the panel for reuse; true
        // destroys it.
        if (!m_isDestory)
        {
            gameObject.SetActive(false);
        }
        else
        {
            CUtil.Destroy(gameObject);
        }
    }

    #endregion

    #region 更积极的start函数
    /// <summary>
    /// 更积极的Start函数 
    /// </summary>
    void Start()
    {
        // The buy button is wired once, in Start, unlike the operate buttons, which are rewired on
        // every enable.
        if (m_buyButton != null)
        {
            UIEventListener.Get(m_buyButton).onClick = TriggerBuyButton;
        }
    }

    private void TriggerBuyButton(GameObject go)
    {
        if (m_pNowItem == null)
        {
            return;
        }

        // Only non-fragment purchases require a free bag slot; both fragment types skip that
        // check.
        if (m_pNowItem.m_eType != EIsType.EIS_ITEM_DEBRIS && m_pNowItem.m_eType != EIsType.EIS_SEVANT_DEBRIS && CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);

            return;
        }

        if (m_yzShopData != null)
        {
            string str = string.Empty;

            // m_iHuoBiType is cast to CoinType to choose which balance is checked against
            // m_iPrice; unlisted types fall through to the default balance. A shortfall shows a
            // message and returns before any packet is built.
            CoinType cType = (CoinType)m_yzShopData.m_iHuoBiType;

            switch (cType)
            {
                case CoinType.ECT_JingBi:
                    int jingBi = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban);

                    if (jingBi < m_yzShopData.m_iPrice)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"),Language.Get("Gold")));
                        return;
                    }

                    str = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
                    break;
                case CoinType.ECT_FengMoShi:
                    int fengmo = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_FengMoShi);

                    if (fengmo < m_yzShopData.m_iPrice)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("FengMoShi")));
                        return;
                    }

                    str = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
                    break;
                case CoinType.ECT_YongQiZhi:
                    int yongqizhi = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Courage);

                    if (yongqizhi < m_yzShopData.m_iPrice)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_CourageMoney);
                        return;
                    }
                    str = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("Gold"));
                    break;
                case CoinType.ECT_ZhuanShi:
                    int zhuanShi = CGameWorld.MainRole().GetVipMoney();

                    if (zhuanShi < m_yzShopData.m_iPrice)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                        return;
                    }
                    str = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("VIP_MONEY"));
                    break;

                default:
                    int gongxian = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_GongXian);

                    if (gongxian < m_yzShopData.m_iPrice)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("GongXian")));
                        return;
                    }

                    str = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("GongXian"));
                    break;
            }

            CNet pNet = CGameWorld.GetApp().MapNet;

            if (null != pNet)
            {
                CG_CmdPacket pCmd = pNet.BeginWrite();

                if (pCmd != null)
                {
                    // Fields written in order: short 1030, byte -71, the shop type as a short, and
                    // m_index as a byte.
                    pCmd.WriteShort(1030);

                    pCmd.WriteByte((sbyte)-71);

                    pCmd.WriteShort((short)m_heishiType);

                    pCmd.WriteByte((byte)m_index);

                    // The result of Send is not checked, and the panel stays open after buying.
                    pNet.Send(pCmd);
                }
            }                
        }

        // On the VIP path, only the XianGou shop checks the VIP-currency balance locally.
        // SendVipBuy is always asked for a quantity of 1.
        if (m_vipShopData != null)
        {
            string str = string.Empty;

            if (m_heishiType == EHeiShiType.EHS_HeiShi_XianGou)
            {
                int zhuanShi = CGameWorld.MainRole().GetVipMoney();

                if (zhuanShi < m_vipShopData.m_iNeedMoney)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                    return;
                }
            }

            CGameWorld.GetItemManager().SendVipBuy(m_vipShopData,1);
        }
    }

    #endregion

    #region 触发处触碎片逻辑 + 显示逻辑
    /// <summary>
    /// Drop-source sub-panel. m_chuchustr keeps the parsed Description parts, so the three row
    /// buttons act on the same entries SetChuChuInfo displayed.
    /// </summary>
    [SerializeField]
    private GameObject m_chuChuButton = null;

    [SerializeField]
    private GameObject m_chuchuPart = null;

    [SerializeField]
    private UILabel m_suiPianName = null;

    [SerializeField]
    private UISprite m_suiPianIcon = null;

    [SerializeField]
    private UILabel[] m_chuchuLabs = new UILabel[MAX_CHUCHU_NUM];

    [SerializeField]
    private GameObject m_chuChuSlotParent = null;

    /// <summary>
    /// Filled only by SetChuChuInfo. Until the sub-panel has been opened, every entry is null and
    /// the row buttons return at once.
    /// </summary>
    private string[] m_chuchustr = new string[MAX_CHUCHU_NUM];

    /// <summary>
    /// Shows the sub-panel and rebuilds its rows from m_pNowItem each time.
    /// </summary>
    private void TriggerChuChuButton(GameObject go)
    {
        if (m_chuchuPart != null)
        {
            m_chuchuPart.SetActive(true);
        }

        SetChuChuInfo();
    }

    private string SuiPianName
    {
        set
        {
            if (m_suiPianName != null)
            {
                m_suiPianName.text = value;
            }
        }
    }

    private string SuiPianIcon
    {
        set
        {
            if (m_suiPianIcon != null)
            {
                m_suiPianIcon.spriteName = value;
            }
        }
    }

    private void SetChuChuInfo()
    {
        if (m_pNowItem == null)
        {
            return;
        }

        SuiPianName = m_pNowItem.QualityName;

        if(m_chuChuSlotParent != null)
        {
            // Each call adds a new slot under m_chuChuSlotParent, showing m_pNowItem with IsOnInfo
            // off.
            GameObject go = CUtil.AddChild(m_chuChuSlotParent,m_templateSlot);

            if(go != null)
            {
                IcSlot slot = go.GetComponent<IcSlot>();
                slot.ServedObj = m_pNowItem;
                slot.IsOnInfo = false;
            }
        }       

        string des = m_pNowItem.Description;

        if (string.IsNullOrEmpty(des))
        {
            return;
        }

        // Description is split on ASCII or full-width semicolons, and the first three parts are
        // kept; missing parts become empty. Example: "1001;abc" gives "1001", "abc" and "". If
        // Description is empty, m_chuchustr keeps its previous contents.
        string[] strs = des.Split(new char[] { ';', '；' });

        for (int i = 0; i < 3; i++)
        {
            if (i < strs.Length)
            {
                m_chuchustr[i] = strs[i];
            }
            else
            {
                m_chuchustr[i] = string.Empty;
            }
            
        }

        for (int i = 0; i < 3; i++)
        {
            if (m_chuchuLabs[i] != null)
            {
                if (string.IsNullOrEmpty(m_chuchustr[i]))
                {
                    m_chuchuLabs[i].text = string.Empty;
                    continue;
                }
                int mapid = 0;

                // A part that doesn't parse as an int is shown verbatim. A numeric part is treated
                // as a map id.
                if (!int.TryParse(m_chuchustr[i], out mapid))
                {
                    m_chuchuLabs[i].text = m_chuchustr[i];
                    continue;
                }
                IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapid);

                if (pMapSetting != null)
                {
                    string name = string.Empty;

                    // A map with zero stars gets the not-open text. A map with an attempt limit
                    // shows remaining/limit. Example: limitNum 10 with 3 used shows (7/10).
                    if (CGameWorld.MainRole().GetGuanStar((short)mapid) == 0)
                    {
                        name = Language.Get("TextNoOpen");
                    }                    
                    else if (pMapSetting.limitNum > 0)
                    {
                        //挑战次数
                        int iFreeTimes = CGameWorld.MainRole().GetGuanNum((short)pMapSetting.id);

                        name = string.Format("({0}/{1})", pMapSetting.limitNum - iFreeTimes, pMapSetting.limitNum);
                    }

                    //副本所属地名
                    int levelId = IcWorldMap.instance.GetLandIdByMapId(mapid);

                    // Difficulty 0 uses the normal text; any other value uses the hard text.
                    string nandu = (pMapSetting.dungeonDifficulty == 0) ? Language.Get("TextNormal") : Language.Get("TextKunNan"); 
                    
                    stMapNodeTrace mt = IcWorldMap.instance.FindLevelTrace(levelId);

                    // Without a land trace, the row shows the trimmed map name, plus difficulty
                    // and status when a status exists. With a trace, the land name is prefixed in
                    // colour markup.
                    if (mt == null)
                    {
                        if (string.IsNullOrEmpty(name))
                        {
                            m_chuchuLabs[i].text = pMapSetting.trimName;
                        }
                        else
                        {
                            m_chuchuLabs[i].text = string.Format("{0} {1} {2}", pMapSetting.trimName, nandu, name);
                        }
                        continue;
                    }
                    else
                    {
                        //欢乐谷_过关斩将 普通（0/10）

                        string tempName = string.Format("[ffae00]{0}[-]_{1}", mt.name, pMapSetting.trimName);

                        if (string.IsNullOrEmpty(name))
                        {
                            m_chuchuLabs[i].text = tempName;
                        }
                        else
                        {
                            m_chuchuLabs[i].text = string.Format("{0} {1} {2}", tempName, nandu, name);
                        }
                    }
                }
            }
        }
    }

    private void TriggerChuChuCloseButton(GameObject go)
    {
        if (m_chuchuPart != null)
        {
            m_chuchuPart.SetActive(false);
        }
    }

    private void TriggerChuChu01Button(GameObject go)
    {
        TriggerChuChuButton(0);
    }

    private void TriggerChuChu02Button(GameObject go)
    {
        TriggerChuChuButton(1);
    }

    private void TriggerChuChu03Button(GameObject go)
    {
        TriggerChuChuButton(2);
    }

    /// <summary>
    /// Jumps to the chosen drop map only when the part parses as a map id, the map setting exists,
    /// the map has at least one star and, for limited maps, attempts remain. Any failed check
    /// returns silently.
    /// </summary>
    private void TriggerChuChuButton(int index)
    {
        if (index < 0 || index > 3)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_chuchustr[index]))
        {
            return;
        }

        int mapid = 0;

        if (!int.TryParse(m_chuchustr[index], out mapid))
        {
            return;

        }

        IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapid);

        if (pMapSetting == null)
        {
            return;
        }

        if (CGameWorld.MainRole().GetGuanStar((short)mapid) == 0)
        {
            return;
        }

        if (pMapSetting.limitNum > 0)
        {
            //挑战次数
            int iFreeTimes = CGameWorld.MainRole().GetGuanNum((short)pMapSetting.id);


            if (pMapSetting.limitNum - iFreeTimes <= 0 )
            {
                return ;
            }
        }


        // The open host window (equippanel or shoppanel) is recorded in closeType and deleted,
        // this panel is destroyed, and equippanel is set as the window to return to. Only then
        // does the world map open.
        if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
        {
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_EquipPanel;
            IcCommonUIManager.Instance.DeleteWindow("equippanel");
            UnityEngine.GameObject.Destroy(gameObject);
            IcCommonUIManager.Instance.SetWindow("equippanel");
        }
        else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
        {
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ShopPanel;
            IcCommonUIManager.Instance.DeleteWindow("shoppanel");
            UnityEngine.GameObject.Destroy(gameObject);
            IcCommonUIManager.Instance.SetWindow("equippanel");
        }


        CGameWorld.GetUIDataManager().IsTask = false;
        IcCommonUIManager.Instance.ShowWindow("worldmapui");

        //查找关卡
        IcCommonUIManager.Instance.SetGameBackground(0f, false);
        // TaskMapId and IsOpenWorldMap are set before IcWorldMap.instance.Open() is called.
        IcCommonUIManager.Instance.TaskMapId = mapid;
        IcCommonUIManager.Instance.IsOpenWorldMap = true;
        IcWorldMap.instance.Open();
        
    }
    #endregion
}
