/*
 * Runs the shop window: a row of tab buttons picks one of several shop pages, and a buy popup lets
 * the player choose a quantity and send a purchase. Awake wires the close, add-gem, buy and tab
 * buttons. Start opens the page requested through the shared gotoTarget, then subscribes to slot
 * selection and draws the VIP progress header. TriggerPanelShopButton is the single path for
 * switching pages: it loads the page's goods list, shows only that page, highlights its tab and
 * rebuilds the rows in UpdateInfo. A row click fills the popup through OnClickShopItem, and the
 * buy buttons then adjust and send the quantity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class IcShopPanelManager : MonoBehaviour {
    /// <summary>
    /// The order of these values is the index each buy button is registered with in InitBuyButtons
    /// and the index into m_buyButtons, so the inspector array must follow it.
    /// </summary>
    private enum ESysBuyBtn
    {
        ESys_AddOne,
        ESys_AddTen,
        ESys_DelOne,
        ESys_DelTen,
        ESys_BuyOk,
        ESys_BuyCancel,
        Esys_Max
    };
    private const int MAX_UI_NUM = 5;
    private const int MAX_VIP_BUTTON_NUM = 5;
    /// <summary>
    /// Y position the two draggable lists are moved back toward in UpdateInfo whenever a page is
    /// rebuilt.
    /// </summary>
    private const float m_sourcePanelPosY = 112.6f;
    /// <summary>
    /// Taken in Start from the FengMoShi page, then refreshed by TriggerPanelShopButton for every
    /// page index that IsHeiShiUIPanel accepts.
    /// </summary>
    private IcActivityYuanZhengShopUI m_yuanzhengshopui;
    /// <summary>
    /// Tab order. ClickPanelBtn passes this index straight on as an EShopUiIndex, and the highlight
    /// loop compares it with the page index, so both numberings must line up.
    /// </summary>
    private enum ESysVipBtn
    {
        ESys_Shop,
        ESys_YongYu,
        ESys_YuanZheng,
        ESys_Guild,
        ESys_CourageSea,
        ESys_Max
    }

    [SerializeField]
    private GameObject[] m_allShopUI = new GameObject[5];
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo;
    /// <summary>
    /// Page currently shown; IsInVipShop and OnClosePanel read it.
    /// </summary>
    private EShopUiIndex m_iNowUiIndex;
    [SerializeField]
    private GameObject m_addGem;
    [SerializeField]
    private GameObject[] m_SysVipBtns = new GameObject[(int)ESysVipBtn.ESys_Max];
    /// <summary>
    /// Filled in InitPanelButtons from each tab's first child sprite; a null entry means that tab
    /// has no button and is skipped when highlighting.
    /// </summary>
    private UISprite[] m_buttonSprites = new UISprite[(int)ESysVipBtn.ESys_Max];
    private Color m_normalColor = new Color(0.45f, 0.45f, 0.45f);
    private Color m_selectColor = new Color(1, 1, 1);
    [SerializeField]
    private UISprite m_selectFlagSprite;
    [SerializeField]
    private UIDraggablePanel m_dragPanel;
    [SerializeField]
    private UIDraggablePanel m_dragVipPanel;
    [SerializeField]
    private GameObject m_allShopItems;
    [SerializeField]
    private GameObject m_allItems;
    /// <summary>
    /// Goods for the current page. It is reloaded only for the Vip and RongYu pages; other pages
    /// keep the old list, but UpdateInfo creates no rows for them.
    /// </summary>
    private List<stVipShopData> m_pList = new List<stVipShopData>();
    [SerializeField]
    private GameObject m_shopItemTemplate;
    [SerializeField]
    private UIDragPanelContents m_vipContents;
    [SerializeField]
    private UIDragPanelContents m_rongyuContents;
    private GameObject m_itemParent;
    /// <summary>
    /// The selected tab sprite sits at m_selectPos, 3.5 units higher than unselected tabs at
    /// m_normalPos.
    /// </summary>
    private Vector3 m_normalPos = new Vector3(0.5f, 0.5f, 0);
    private Vector3 m_selectPos = new Vector3(0.5f, 4.0f, 0);
    [SerializeField]
    private GameObject[] m_buyButtons = new GameObject[(int)ESysBuyBtn.Esys_Max];
    [SerializeField]
    private GameObject m_BuySelect;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_item;
    [SerializeField]
    private UILabel m_szItemName;
    [SerializeField]
    private UILabel m_szItemInfo;
    [SerializeField]
    private UISprite m_MoneyIcon;
    [SerializeField]
    private UILabel m_Mondy;
    [SerializeField]
    private UILabel m_BuyNum;
    /// <summary>
    /// Slot built inside the popup to preview the goods; its count follows the chosen quantity.
    /// </summary>
    private IcSlot m_nowBuyItem;
    /// <summary>
    /// Chosen quantity, kept between 1 and m_iCanBuyMax by UpdateBuyNum.
    /// </summary>
    private int m_iNowBuyNum;
    /// <summary>
    /// Upper bound for m_iNowBuyNum, worked out in OnClickShopItem.
    /// </summary>
    private int m_iCanBuyMax;
    private IcShopItem m_pNowShopItem;
    private stVipShopData m_pNowData;
    /// <summary>
    /// Indexes into m_prefabs, as returned by GetPrefabIndex and used by OnSelectedSlot.
    /// </summary>
    private const int EQUIP_PREFAB_INDEX = 0;
    private const int BAOWU_PREFAB_INDEX = 1;
    private const int PROPS_PREFAB_INDEX = 2;
    private const int TESHU_PREFAB_INDEX = 3;
    private const int SELL_PREFAB_INDEX = 4;
    private const int MAX_PREFAB_INDEX = 5;
    [SerializeField]
    private GameObject[] m_prefabs = new GameObject[MAX_PREFAB_INDEX];
    [SerializeField]
    private GameObject m_levelTwoParent;
    [SerializeField]
    private GameObject m_tequanButton;
    [SerializeField]
    private GameObject m_vipConfig;
    [SerializeField]
    private UILabel m_myVip_fillRate;
    [SerializeField]
    private UISlider m_vip_progress;
    [SerializeField]
    private GameObject m_myVip_root;
    [SerializeField]
    private UISprite m_myVip_num0;
    [SerializeField]
    private UISprite m_myVip_num1;
    private const int MAX_BUY_BUTTON_NUM = 6;
	// Use this for initialization
	void Awake ()
    {
        // Button callbacks are attached here and removed in OnDestroy; the slot-selected
        // subscription is made later, in Start.
        InitCloseButton();
        InitAddGemButton();
        InitBuyButtons();
        InitPanelButtons();
    }

    void OnDestroy()
    {
        // Balances the subscription made in Start, so the shared manager does not keep calling
        // into a destroyed panel.
        IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        DestoryCloseButton();
        DestoryAddGemButton();
        DestoryPanelButtons();
    }

    void Start()
    {
        // The add-on component lives on the FengMoShi page object, so m_allShopUI needs that entry
        // set in the inspector.
        m_yuanzhengshopui = m_allShopUI[(int)EShopUiIndex.ESysUi_FengMoShi].GetComponent<IcActivityYuanZhengShopUI>();
        // gotoTarget is a one-shot request from whoever opened this window; it is cleared below so
        // a later opening falls back to the Vip page.
        EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
        switch (gotoTarget)
        {
            case EMaterialDefault.EMD_ShopRongYu:
                {
                    // Arriving at the RongYu page also closes the arena window; OnClosePanel
                    // reopens the activity window on the way back.
                    IcCommonUIManager.Instance.DeleteWindow("arenapanel");
                    ShowShopUI(EShopUiIndex.ESysUi_RongYu);
                }
                break;
            case EMaterialDefault.EMD_FengMoshiShop:
                {
                    ShowShopUI(EShopUiIndex.ESysUi_FengMoShi);
                }
                break;
            case EMaterialDefault.EMD_GuildShop:
                {
                    ShowShopUI(EShopUiIndex.ESysUi_guild);
                }
                break;
            case EMaterialDefault.EMD_CourageSea:
                {
                    ShowShopUI(EShopUiIndex.ESysUi_couragesea);
                }
                break;
            default:
                {
                    ShowShopUI(EShopUiIndex.ESysUi_Vip);
                }
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
        InitTeQuanButton();
        SetCurVipLvl();
    }

    void InitTitle()
    {
        m_title.text = Language.Get("Text_Shop");
    }

    void InitCloseButton()
    {
        UIEventListener.Get(m_closeButton).onClick += OnClosePanel;
    }

    void DestoryCloseButton()
    {
        UIEventListener.Get(m_closeButton).onClick -= OnClosePanel;
    }

    void InitAddGemButton()
    {
        UIEventListener.Get(m_addGem).onClick += OnTriggerAddGemButton;
    }

    void DestoryAddGemButton()
    {
        UIEventListener.Get(m_addGem).onClick -= OnTriggerAddGemButton;
    }

    void OnClosePanel(GameObject go)
    {
        // The RongYu page returns to the activity window and sets gotoTarget so that window opens
        // on its JinjiChang part; every other page is closed through the UI data manager.
        IcCommonUIManager.Instance.DeleteWindow("shoppanel");
        if (m_iNowUiIndex == EShopUiIndex.ESysUi_RongYu)
        {
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
        }
        else CGameWorld.GetUIDataManager().CloseShowPanel("shoppanel");
    }

    void UpdateMoney()
    {
        if (null != m_moneyInfo)
        {
            m_moneyInfo.UpdateMoney();
        }
    }

    public void ShowShopUI(EShopUiIndex iIndex)
    {
        // Out-of-range indexes are ignored here and checked again in TriggerPanelShopButton.
        if (iIndex >= 0 && iIndex < (EShopUiIndex.ESysUi_Max))
        {
            TriggerPanelShopButton((int)iIndex);
        }
    }

    void InitPanelButtons()
    {
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; i++)
        {
            GameObject temp = m_SysVipBtns[i];
            if (null != temp)
            {
                m_buttonSprites[i] = temp.GetComponentInChildren<UISprite>();
                // Each tab is registered with its own index, which ClickPanelBtn receives as
                // iIndex.
                UIEventListener.Get(temp, i).onClickIndex += ClickPanelBtn;
            }
        }
    }

    void OnTriggerAddGemButton(GameObject go)
    {
        // check open time
        if(IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi) == false)
        {
            // The charge window is not opened while the recharge activity is closed; the player
            // only gets a message.
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        // Records the current map type before opening the charge window, and sets gotoTarget so
        // that window opens on its FuLi part.
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType());
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    void DestoryPanelButtons()
    {
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; i++)
        {
            UIEventListener.Get(m_SysVipBtns[i]).onClickIndex -= ClickPanelBtn;// delete mouse callback
        }
    }
    void ClickPanelBtn(GameObject pGo, int iIndex)
    {
        TriggerPanelShopButton(iIndex);
    }
    bool IsHeiShiUIPanel(int index)
    {
        // Page indexes 2, 3 and 4 are the ones that share m_yuanzhengshopui and get its panel and
        // icon refreshed.
        if (index == 2 || index == 3 || index == 4) return true;
        return false;
    }

    void TriggerPanelShopButton(int iIndex)
    {
        // Page switch: load data for the page, show only its root, refresh the shared add-on page,
        // restyle the tabs, then rebuild rows. Any int outside the EShopUiIndex range does
        // nothing.
        if (iIndex < 0 || iIndex >= (int)EShopUiIndex.ESysUi_Max)
        {
            return;
        }

        m_iNowUiIndex = (EShopUiIndex)iIndex;
        switch (iIndex)
        {
            case (int)EShopUiIndex.ESysUi_Vip:
                {
                    // Vip and RongYu pages differ only by the money type used to fetch the goods
                    // list.
                    m_pList = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_VipMoney);
                }
                break;
            case (int)EShopUiIndex.ESysUi_RongYu:
                {
                    m_pList = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_RongYu);
                }
                break;
            case (int)EShopUiIndex.ESysUi_FengMoShi:
                {
                    // These pages get no list here; their type is stored on the UI data manager,
                    // where the add-on page can read it.
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_YuanZheng;
                }
                break;
            case (int)EShopUiIndex.ESysUi_guild:
                {
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Guild;
                }
                break;
            case (int)EShopUiIndex.ESysUi_couragesea:
                {
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Courage;
                }
                break;
        }

        // Hide every page first so only one stays visible after the next line.
        for (int i = 0; i < (int)EShopUiIndex.ESysUi_Max; i++)
        {
            if (null != m_allShopUI[i])
            {
                m_allShopUI[i].SetActive(false);
            }
        }
         m_allShopUI[iIndex].SetActive(true);
          if(IsHeiShiUIPanel(iIndex) && m_yuanzhengshopui != null)
          {
              m_yuanzhengshopui.ReSetDraggablePanel();
              m_yuanzhengshopui.SetShopIconSprite();
          }
        // The selected tab gets sprite icon_008, a taller scale (58 instead of 51) and the raised
        // position; all other tabs are reset, so repeating a click is harmless.
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; i++)
        {
            if (m_buttonSprites[i] != null)
            {
                if (i == iIndex)
                {
                    m_buttonSprites[i].spriteName="icon_008";
                    m_buttonSprites[i].cachedTransform.localScale = new Vector3(125,58,0);
                    m_buttonSprites[i].cachedTransform.localPosition = m_selectPos;
                }
                else
                {
                    m_buttonSprites[i].spriteName = "icon_007";
                    m_buttonSprites[i].cachedTransform.localScale = new Vector3(125, 51, 0);
                    m_buttonSprites[i].cachedTransform.localPosition = m_normalPos;
                }
            }
        }
        UpdateInfo(iIndex);
    }
    void UpdateInfo(int iIndex)
    {
        // Cleared before the empty check, so an empty or null list leaves the page with no rows
        // and the buy popup closed.
        ClearInfo();
        if (null == m_pList || m_pList.Count < 1)
        {
            return;
        }
        if (m_dragPanel != null)
        {
            // The offset is taken from the panel's position before ResetPosition. For example, a
            // panel at y = 80 gives 112.6 − 80 = 32.6, which is then applied after the reset.
            float currenty = m_dragPanel.transform.localPosition.y;
            currenty = m_sourcePanelPosY - currenty; // offset to normal y axis
            m_dragPanel.ResetPosition();
            m_dragPanel.MoveRelative(new Vector3(0, currenty, 0));
        }
        if (m_dragVipPanel != null)
        {
            float currenty = m_dragVipPanel.transform.localPosition.y;
            currenty = m_sourcePanelPosY - currenty; // offset to normal y axis
            m_dragVipPanel.ResetPosition();
            m_dragVipPanel.MoveRelative(new Vector3(0, currenty, 0));
        }
        stVipShopData pData = null;
        for (int i = 0; i < m_pList.Count; i++)
        {
            pData = m_pList[i];
            // Entries with m_iItemId equal to 1 are never listed.
            if (pData.m_iItemId == 1)
            {
                continue;
            }
            if (pData != null)
            {
                // Limited goods disappear once the player's counter is above m_iBuyPremise: with a
                // premise of 3, a count of 3 still shows the row and 4 hides it.
                if (pData.m_iBuyPremise > 0)
                {
                    int iCnt = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);
                    if (iCnt > pData.m_iBuyPremise)
                    {
                        continue;
                    }
                }
                GameObject pShopItem = null;
                // Vip rows go under m_allShopItems and RongYu rows under m_allItems; other pages
                // create no rows here.
                switch (iIndex)
                {
                    case (int)EShopUiIndex.ESysUi_Vip:
                        {
                            pShopItem = NGUITools.AddChild(m_allShopItems, m_shopItemTemplate);
                        }
                        break;
                    case (int)EShopUiIndex.ESysUi_RongYu:
                        {
                            pShopItem = NGUITools.AddChild(m_allItems, m_shopItemTemplate);
                        }
                        break;
                    default:
                        break;
                }
                if (null != pShopItem)
                {
                    IcShopItem pTemp = pShopItem.GetComponent<IcShopItem>();
                    if (null == pTemp)
                    {
                        IcLog.LogError("IcShopItem component can not be found in the template.");
                        // A template without IcShopItem stops the whole rebuild, so the grid is
                        // not repositioned and money is not refreshed.
                        return;
                    }
                    pTemp.UpdateInfo(pData, this);
                }
            }
        }
        // Without both content roots, the visibility switch and the money refresh below are
        // skipped.
        if (null == m_vipContents || null == m_rongyuContents)
        {
            return;
        }

        if (IsInVipShop())
        {
            // The grid has to be repositioned after the rows are added, or new rows overlap.
            m_allShopItems.GetComponent<UIGrid>().Reposition();
            m_vipContents.gameObject.SetActive(true);
            m_rongyuContents.gameObject.SetActive(false);
        }
        else
        {
            m_allItems.GetComponent<UIGrid>().Reposition();
            m_vipContents.gameObject.SetActive(false);
            m_rongyuContents.gameObject.SetActive(true);
        }

        UpdateMoney();
    }

    private bool IsInVipShop()
    {
        if (m_iNowUiIndex == EShopUiIndex.ESysUi_Vip)
        {
            return true;
        }
        return false;
    }
    void ClearInfo()
    {
        // Hides the buy popup and deletes the rows of both lists, whichever page is shown.
        m_BuySelect.SetActive(false);
        CUtil.DeleteAllChildren(m_allItems);
        CUtil.DeleteAllChildren(m_allShopItems);
    }
    /// <summary>
    /// Maps a currency to its icon name; any type not listed falls back to the VipMoney icon.
    /// </summary>
    public static string GetMoneyIcon(EShopMoneyType iType)
    {
        switch (iType)
        {
            case EShopMoneyType.EShopMoneyType_VipMoney:
                {
                    return "icon_016";
                }
            case EShopMoneyType.EShopMoneyType_RongYu:
                {
                    return "icon_037";
                }
            case EShopMoneyType.EShopMoneyType_FengMoShi:
                {
                    return "icon_047";
                }
            case EShopMoneyType.EShopMoneyType_GongXian:
                {
                    return "icon_048";
                }
        }
        return "icon_016";
    }
    #region 购买部分
    void InitBuyButtons()
    {
        for (int i = 0; i < (int)ESysBuyBtn.Esys_Max; i++)
        {
            if (null != m_buyButtons[i])
            {
                // Each button sends its ESysBuyBtn index to ClickBuyButton.
                UIEventListener.Get(m_buyButtons[i], i).onClickIndex += ClickBuyButton;
            }
        }
    }
    /// <summary>
    /// Fills the buy popup for a row: keeps the row and its data, rebuilds the preview slot, works
    /// out the purchase limit, and resets the quantity to 1.
    /// </summary>
    public void OnClickShopItem(IcShopItem pShop)
    {
        if (null == pShop || pShop.m_pInfo == null)
        {
            IcMessageQueue.PushMessage("stVipShopData is null !");
            return;
        }
        m_pNowShopItem = pShop;
        m_pNowData = pShop.m_pInfo;
        m_BuySelect.SetActive(true);
        //清空物品
        CUtil.DeleteAllChildren(m_item);
        // The preview slot, name and limit are only rebuilt when the entry has a nonzero id and a
        // positive count.
        if ((m_pNowData.m_iItemId != 0) && (m_pNowData.m_iNum > 0))
        {
            string szName = string.Empty;
            GameObject pSlot = NGUITools.AddChild(m_item, m_templateSlot);
            m_nowBuyItem = pSlot.GetComponent<IcSlot>();
            if (null != m_nowBuyItem)
            {
                // A positive id is an award type and a negative id is an item id stored negated,
                // so −1005 is searched as item 1005. For the hero award, m_iNum is the creature
                // template id, not a count.
                if (m_pNowData.m_iItemId > 0)
                {
                    if (m_pNowData.m_iItemId == (int)EAwardType.eAward_Hero)
                    {
                        IcRoleInfo pNpc = CGameWorld.GetRoleManager().FindCreatureTP(m_pNowData.m_iNum);
                        if (null != pNpc)
                        {
                            m_nowBuyItem.ServedObj = pNpc;
                            szName = pNpc.GetName();
                        }
                    }
                     else
                    {
                        m_nowBuyItem.SetAwardSlot((EAwardType)m_pNowData.m_iItemId, m_pNowData.m_iNum, false);
                        szName = IcSlot.GetAwardName((EAwardType)m_pNowData.m_iItemId);
                    }
                }
                else
                {
                    CIsItem pIs = CGameWorld.GetItemManager().Search(-m_pNowData.m_iItemId);
                    if (null != pIs)
                    {
                        m_nowBuyItem.ServedObj = pIs;
                        szName = pIs.QualityName;
                    }
                }
                // Heroes show no stack count, since their m_iNum is a template id.
                if (m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero)
                {
                    m_nowBuyItem.Num = m_pNowData.m_iNum;
                }
                m_nowBuyItem.IsEnable = false;
            }

            m_szItemName.text = szName;
            // Without a VIP-based limit the cap is 999. With a limit, the cap is that limit minus
            // the player's counter: a limit of 5 with 3 already bought allows 2.
            m_iCanBuyMax = 999;
            int iMax1 = m_pNowData.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
            if (iMax1 > 0)
            {
                m_iCanBuyMax = iMax1 - CGameWorld.MainRole().GetCheckPlayerVarDec(m_pNowData.m_iValueIndex, m_pNowData.m_iVarNumIndex);
            }
        }
        m_szItemInfo.text = m_pNowData.m_strInfo;
        m_MoneyIcon.spriteName = GetMoneyIcon(m_pNowData.m_iMoneyType);
        // With a cap of 1 or less the increase buttons are disabled; the decrease buttons stay
        // active and are clamped by UpdateBuyNum.
        if (m_iCanBuyMax <= 1)
        {
            m_buyButtons[(int)ESysBuyBtn.ESys_AddOne].GetComponent<UIButton>().isEnabled = false;
            m_buyButtons[(int)ESysBuyBtn.ESys_AddTen].GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            m_buyButtons[(int)ESysBuyBtn.ESys_AddOne].GetComponent<UIButton>().isEnabled = true;
            m_buyButtons[(int)ESysBuyBtn.ESys_AddTen].GetComponent<UIButton>().isEnabled = true;
        }
        m_iNowBuyNum = 1;
        UpdateBuyNum();
    }
    /// <summary>
    /// Clamps the quantity and redraws the slot count, the quantity label and the total price.
    /// </summary>
    void UpdateBuyNum()
    {
        if (null == m_pNowData)
        {
            return;
        }
        // The upper clamp runs before the lower one, so a cap of 0 or below still leaves a
        // quantity of 1.
        if (m_iNowBuyNum > m_iCanBuyMax)
        {
            m_iNowBuyNum = m_iCanBuyMax;
        }
        if (m_iNowBuyNum < 1)
        {
            m_iNowBuyNum = 1;
        }
        // The slot shows total units: buying 3 of a bundle of 10 shows 30. A single unit bought
        // once keeps the count set in OnClickShopItem.
        if (m_iNowBuyNum > 1 || m_pNowData.m_iNum > 1)
        {
            if (null != m_nowBuyItem)
            {
                m_nowBuyItem.Num = m_iNowBuyNum * m_pNowData.m_iNum;
            }
        }
        m_BuyNum.text = m_iNowBuyNum.ToString();
        // Total price label: 3 purchases at 20 each shows "x60".
        m_Mondy.text = string.Format("x{0}", m_iNowBuyNum * m_pNowData.m_iNeedMoney);
    }
    void ClickBuyButton(GameObject go, int iIndex)
    {
        switch (iIndex)
        {
            case (int)ESysBuyBtn.ESys_AddOne:
                {
                    // The step is applied without bounds here; UpdateBuyNum clamps it, so +10 with
                    // 4 left lands on the cap.
                    m_iNowBuyNum += 1;
                    UpdateBuyNum();
                }
                break;
            case (int)ESysBuyBtn.ESys_AddTen:
                {
                    m_iNowBuyNum += 10;
                    UpdateBuyNum();
                }
                break;
            case (int)ESysBuyBtn.ESys_DelOne:
                {
                    m_iNowBuyNum -= 1;
                    UpdateBuyNum();
                }
                break;
            case (int)ESysBuyBtn.ESys_DelTen:
                {
                    m_iNowBuyNum -= 10;
                    UpdateBuyNum();
                }
                break;
            case (int)ESysBuyBtn.ESys_BuyOk:
                {
                    // Ignored while CGameWorld blocks clicks.
                    if (!CGameWorld.CanClick)
                    {
                        return;
                    }
                    //没有剩余空间message
                    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
                    {
                        // A purchase needs at least one free backpack slot, whatever quantity is
                        // chosen.
                        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.
                                SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "shoppanel", EMaterialDefault.EMD_Back);
                        }
                        return;
                    }

                    // The VIP level is checked on the client before sending.
                    if (CGameWorld.MainRole().GetVipLv() < m_pNowData.m_iNeedLv)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_VipLvl);
                        return;
                    }


                    // If sending fails the popup stays open with the same quantity.
                    if (m_pNowData.SendBuyVipShopItem(m_iNowBuyNum) == false)
                    {
                        return;
                    }
                    OnClickCancelBuy();
                }
                break;
            case (int)ESysBuyBtn.ESys_BuyCancel:
                {
                    OnClickCancelBuy();
                }
                break;
        }
    }
    void OnClickCancelBuy()
    {
        m_BuySelect.SetActive(false);
    }
    /// <summary>
    /// Redraws the money bar and the row last opened in the popup, using the data kept in
    /// m_pNowData.
    /// </summary>
    public void UpdateNowShopItem()
    {
        UpdateMoney();
        if (null == m_pNowShopItem)
        {
            return;
        }
        m_pNowShopItem.UpdateInfo(m_pNowData, this);
    }
    #endregion

    /// <summary>
    /// Picks the detail view for an item type: servant debris → props; BaoWu or own SuiPian types →
    /// BaoWu; no-prop types → TeShu for EIS_TeShu, otherwise props; every other type → equipment.
    /// SELL_PREFAB_INDEX is never returned.
    /// </summary>
    int GetPrefabIndex(EIsType type)
    {
        int nRetIndex = EQUIP_PREFAB_INDEX;
        if (type == EIsType.EIS_SEVANT_DEBRIS)
        { 
            nRetIndex = PROPS_PREFAB_INDEX;    
        }
        else if (CItemDefine.IsBaoWuType(type) || CItemDefine.IsOwnSuiPianType(type))
        {
            nRetIndex = BAOWU_PREFAB_INDEX;
        }
        else if (CItemDefine.IsNoPropType(type))
        {
            if (type == EIsType.EIS_TeShu)
            {
                nRetIndex = TESHU_PREFAB_INDEX;
            }
            else
            {
                nRetIndex = PROPS_PREFAB_INDEX;
            }
        }

        return nRetIndex;
    }

    /// <summary>
    /// Shows a detail view under m_levelTwoParent for an item selected anywhere through the common
    /// UI manager. Null objects, objects that are not CIsItem, and items with m_pTaoZhuang set are
    /// ignored.
    /// </summary>
    void OnSelectedSlot(GameObject go, System.Object pObj)
    {
        if (pObj == null)
            return;

        CIsItem pItem = pObj as CIsItem;
        if (pItem == null)
            return;

        if (pItem.m_pTaoZhuang != null)
            return;

        // 如果选中是碎片  不改变显示 用合成后的碎片显示
        if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
        {
            // Debris is shown as the item whose id is stored in m_iVNum0.
            pItem = CGameWorld.GetItemManager().Search((int)pItem.m_iVNum0);
        }

        int nIndex = GetPrefabIndex(pItem.m_eType);

        if (m_levelTwoParent == null || m_prefabs[nIndex] == null)
            return;

        // Only one detail view is kept: the previous one is deleted before the new one is added.
        CUtil.DeleteAllChildren(m_levelTwoParent);

        GameObject pItemUi = null;
        IcEquipItemInfoUi pEquip;
        switch (nIndex)
        {
            case BAOWU_PREFAB_INDEX:
                pItemUi = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
                pEquip = pItemUi.GetComponent<IcEquipItemInfoUi>();
                if (pEquip != null)
                {
                    pEquip.InitItemData(pItem, true, false, false, false, null);
                }
                break;
            case PROPS_PREFAB_INDEX:
                // Props with a nonzero m_iLifeXiangGuan show equipment instead. Their description
                // holds up to three ids split by ';' or '；', one per class. For example,
                // "101;102;103" with METIER 2 gives nJob 1 and shows item 102.
                if (pItem.m_iLifeXiangGuan == 0)
                {
                    pItemUi = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
                    IcPropItemUI pProp = pItemUi.GetComponent<IcPropItemUI>();
                    if (pProp != null)
                    {
                        pProp.SetInfo(pItem, 1, EHeiShiType.EHS_HeiShi_YuanZheng);
                    }
                }
                else
                {
                    pItemUi = CUtil.AddChild(m_levelTwoParent, m_prefabs[BAOWU_PREFAB_INDEX]);
                    string[] strList = new string[3];
                    string str = pItem.Description;

                    string[] tempArray = str.Split(new char[] { ';' , '；'});
                    for (int i = 0; i < 3; i++)
                    {
                        if (i < tempArray.Length)
                            strList[i] = tempArray[i];
                        else
                            strList[i] = string.Empty;
                    }

                    int nJob = CGameWorld.MainRole().GetAttr((int)IPD.METIER) - 1;
                    // With an out-of-range class or an id that does not parse, the view stays
                    // empty, but it is still positioned below.
                    if (nJob < 0 || nJob > 2)
                        break;
                    
                    int nID;
                    if (!int.TryParse(strList[nJob], out nID))
                        break;
                    CIsItem pEquipNext = CGameWorld.GetItemManager().Search(nID);
                    if (pEquipNext != null)
                    {
                        pEquip = pItemUi.GetComponent<IcEquipItemInfoUi>();
                        if (pEquip != null)
                        {
                            pEquip.InitItemData(pEquipNext, true, false, false, false, null);
                        }
                    }
                }
                break;
            case TESHU_PREFAB_INDEX:
                pItemUi = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
                IcFixedBoxItemInfo pBox = pItemUi.GetComponent<IcFixedBoxItemInfo>();
                if (pBox != null)
                {
                    pBox.SetInfo(pItem, 1);
                }
                break;
            default:
                pItemUi = CUtil.AddChild(m_levelTwoParent, m_prefabs[nIndex]);
                IcEquipItemInfoUi pEquip2 = pItemUi.GetComponent<IcEquipItemInfoUi>();
                if (pEquip2 != null)
                {
                    pEquip2.InitItemData(pItem, true, false, false, true, pItem);
                }
                break;
        }

        if (pItemUi != null)
        {
            // The z of −30 places the detail view in front of the shop content.
            pItemUi.transform.localPosition = new Vector3(0, 0, -30);
        }
    }

    #region 特权部分
 
    void InitTeQuanButton()
    {
        if (m_tequanButton != null)
        {
            // Assigns with = instead of +=, so any earlier click handler on this button is
            // replaced.
            UIEventListener.Get(m_tequanButton).onClick = TriggerTeQuanButton;
        }
    }

    void TriggerTeQuanButton(GameObject go)
    {
        if (m_levelTwoParent == null || m_vipConfig == null)
        {
            return;
        }

        // The privilege view uses the same parent as item details, so opening it replaces any open
        // detail view.
        CUtil.DeleteAllChildren(m_levelTwoParent);
        CUtil.AddChild(m_levelTwoParent, m_vipConfig);
    }
    #endregion

    #region vip特权
    /// <summary>
    /// Draws the VIP header: progress toward the next level, or the max-level text, then the level
    /// as one or two digit sprites.
    /// </summary>
    void SetCurVipLvl()
    {
        int curVipLvl = CGameWorld.MainRole().GetVipLv();

        int nextVipLvl = curVipLvl + 1;

        // 满级vip ID=14
        if (nextVipLvl <= 14)
        {
            // Progress needs the next level's data; without it the method logs and returns before
            // the digit sprites are set.
            stVipLevel stPower = CGameWorld.GetItemManager().GetVipPower(nextVipLvl);
            if (stPower == null)
            {
                IcLog.LogError(String.Format("Vip power data of level {0} not found.", nextVipLvl));
                return;
            }

            // Both values are shown times 10. A stored value of 35 against a requirement of 50
            // shows "350/500" with the slider at 0.7.
            int curValue = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.VipMoneyVar) * 10;
            int nextNeedValue = stPower.m_iMoney * 10;
            int lack = nextNeedValue - curValue;

            if (m_myVip_fillRate != null)
            {
                m_myVip_fillRate.text = string.Format("{0}/{1}",
                    curValue, nextNeedValue);
            }

            if (m_vip_progress != null)
            {
                m_vip_progress.sliderValue = (float)curValue / (float)nextNeedValue;
            }
        }
        else // 满级VIP
        {
            // At the top level the raw stored value is shown, without the ×10 scaling.
            int curValue = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.VipMoneyVar);
            if (m_myVip_fillRate != null)
            {
                m_myVip_fillRate.text = string.Format(Language.Get("FormatVipReachMaxLvl"), curValue);
            }

            if (m_vip_progress != null)
            {
                m_vip_progress.sliderValue = 1.0f;
            }
        }

        if (m_myVip_root == null)
        {
            IcLog.LogError("MyVip root -> null reference.");
            return;
        }
        if (curVipLvl >= 0)
        {
            m_myVip_root.SetActive(true);

            // Level 12 gives tens digit 1, so num0 shows vipFlag_1 and num1 shows vipFlag_2. Level
            // 7 shows vipFlag_7 on num0 and hides num1.
            int tensPlace = curVipLvl / 10;
            if (tensPlace > 0)
            {
                if (m_myVip_num0 != null)
                {
                    m_myVip_num0.enabled = true;
                    m_myVip_num0.spriteName = string.Format("vipFlag_{0}", tensPlace);
                }

                if (m_myVip_num1 != null)
                {
                    m_myVip_num1.enabled = true;
                    m_myVip_num1.spriteName = string.Format("vipFlag_{0}", curVipLvl - 10 * tensPlace);
                }
            }
            else
            {
                if (m_myVip_num0 != null)
                {
                    m_myVip_num0.enabled = true;
                    m_myVip_num0.spriteName = string.Format("vipFlag_{0}", curVipLvl);
                }
                if (m_myVip_num1 != null)
                {
                    m_myVip_num1.enabled = false;
                }
            }
        }
        else
        {
            // A negative level hides the whole level display.
            m_myVip_root.SetActive(false);
        }
    }
    #endregion
}
