/*
 * Runs the operating-activity window: a column of category buttons, each switching to one panel
 * that a per-category builder fills from item-manager and main-role data. Awake wires clicks and
 * registers the instance with IcCommonUIManager; Start lays out the listed buttons, opens the
 * first category through InitTrigger and creates the one-second regulator that Update uses to
 * refresh red-dot tips. ClickClassifyButton stores m_classifyIndex, lets OnTriggerClassifyButton
 * swap panels, then runs the category's builder; some builders only send a request, and the public
 * Update… and On… methods redraw when replies arrive. m_classifyIndex is the state most methods
 * check first, and the static m_ActivityUI holds open flags shared across instances.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class IcOpActivityManager : MonoBehaviour {
    /// <summary>
    /// Number of slots on the fortune wheel. Each spin step turns the fan 36 degrees, so ten steps
    /// make one full 360-degree lap; RotateCoroutine uses it both as the lap length and to wrap
    /// negative slot distances.
    /// </summary>
    private const int COUNT_PER_CERCLE = 10;

    /// <summary>
    /// Both arrays are indexed by (int)eOperatingActivity. Awake, InitButtons and
    /// OnTriggerClassifyButton loop up to TotalNumber, so that count must not exceed the array
    /// length of 14; unused entries may stay null and are skipped.
    /// </summary>
    [SerializeField] private GameObject[] m_classifyButtons = new GameObject[14];
    [SerializeField] private GameObject[] m_classifyPanel = new GameObject[14];
    [SerializeField] private GameObject m_closeButton;

    [SerializeField] private UISprite m_activityTitle;
    [SerializeField] private UILabel m_remainTime;
    [SerializeField] private GameObject m_tipGo;
    [SerializeField] private UILabel m_tip;
    /// <summary>
    /// Category whose panel is currently shown. Starting at -1 means the first
    /// OnTriggerClassifyButton call can never match it and always does the full panel switch.
    /// </summary>
    private int m_comPareIndex = -1;
    /// <summary>
    /// Currently selected category, written before OnTriggerClassifyButton runs because that method
    /// and most builders read it rather than taking a parameter.
    /// </summary>
    private int m_classifyIndex;

    [SerializeField] private GameObject m_effect;

    //OnlineGifts
    [SerializeField] private GameObject m_onlineGifts;
    [SerializeField] private GameObject m_onlineGiftTemplate;
    /// <summary>
    /// One entry per online gift, indexed by gift index; null until UpdateOnlineGifts builds it,
    /// which lets UpdateOnlineGift ignore calls made before the list exists.
    /// </summary>
    private IcOnlineGiftItem[] m_onlineGiftList;


    //FortuneWheelInMap
    [SerializeField] private GameObject m_itemRoot;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private GameObject m_startButton;
    [SerializeField] private GameObject m_chargeButton;
    [SerializeField] private UISprite m_fan;
    [SerializeField] private UILabel m_remainDiamond;
    [SerializeField] private UILabel m_remainChance;
    [SerializeField] private GameObject m_free;
    [SerializeField] private GameObject m_cost;
    [SerializeField] private UILabel m_costDiamond;

    // gm test int
    public int m_diamondPerOnce = 20;

    /// <summary>
    /// Slot the fan points at after the last spin, starting at 0. RotateCoroutine measures the next
    /// spin from here, and OnSwitch uses it to snap the fan to its final pose.
    /// </summary>
    private int m_startIndex;

    /// <summary>
    /// Wheel rewards in slot order, as placed by ShowWheelItems; the slot index returned by the
    /// server indexes this list when the award is shown.
    /// </summary>
    private List<stYuanZhengShopData> m_itemList;
    /// <summary>
    /// True while RotateCoroutine is animating; OnSwitch only stops coroutines and finishes the
    /// spin when this is set.
    /// </summary>
    private bool isPlaying;

    //MallQuota
    [SerializeField] private GameObject m_mallQuotaParent;
    [SerializeField] private GameObject m_mallQuotaPrefab;
    [SerializeField] private UIGrid m_mallQuotaGrid;

    [SerializeField] private GameObject m_parent;
    [SerializeField] private GameObject m_infoChild;
    [SerializeField] private GameObject m_propChild;

    //DailyConsume
    [SerializeField] private GameObject m_dailyConsumeAwards;
    [SerializeField] private GameObject m_dailyConsumeAwardTemplate;
    [SerializeField] private UILabel m_dailyConsumeAccum;
    private IcDailyConsumeAwardItem[] m_dailyConsumeAwardList;

    //NoticeBoard
    private CConfig m_pCurConfig;
    [SerializeField]
    private GameObject m_anchorTopLeft;
    [SerializeField]
    private GameObject m_anchorDownRight;
    /// <summary>
    /// Created once by InitWebView on the first notice-board visit; later visits only toggle its
    /// visibility.
    /// </summary>
    private WebViewObject webViewObject;
    /// <summary>
    /// Pixel margins for the web view. These starting values are replaced by InitMargin, which
    /// measures them from the two anchor objects before the view is created.
    /// </summary>
    private int m_margin_left = 205;
    private int m_margin_top = 140;
    private int m_margin_right = 214;
    private int m_margin_bottom = 65;
    private stWebFig m_pInfo;

    //DailyCharge
    [SerializeField] private GameObject m_dailyChargeAwards;
    [SerializeField] private GameObject m_dailyChargeAwardTemplate0;
    [SerializeField] private GameObject m_dailyChargeAwardTemplate1;
    [SerializeField] private UILabel m_dailyChargeAccum;
    [SerializeField] private UISprite m_tag;
    [SerializeField] private UISprite m_progress;
    [SerializeField] private GameObject m_charge;
    [SerializeField] private GameObject m_growChongZhi;
    /// <summary>
    /// Daily-charge award rows keyed by award index (0, 1, 2, 4, 6), not by row position.
    /// ClearDailyChargeAwards empties it before each rebuild, which keeps the Add calls in
    /// UpdateDailyCharge from hitting duplicate keys.
    /// </summary>
    private Dictionary<int, IcDailyChargeAwardItem> m_dailyChargeAwardDict = new Dictionary<int, IcDailyChargeAwardItem>();
    private int m_accum = -1;

    //GrowthPlan
    [SerializeField] private GameObject m_growthPlanAwards;
    [SerializeField] private GameObject m_growthPlanAwardTemplate;
    [SerializeField] private GameObject m_growthPlanAward_Top;
    [SerializeField] private UILabel m_growthPlanAccum;

    private IcGrowthPlanAwardItem[] m_growthPlanAwardList;

    //OngoingBuy
    private IcOpActivityConBuy m_pConBuy;

    //CollectingExchange
    [SerializeField] private GameObject m_colExchangeParent;
    [SerializeField] private GameObject m_colExchangePrefab;

    //StarReviews
    [SerializeField] private GameObject m_itemParent;
    [SerializeField] private GameObject m_itemSlot;
    [SerializeField] private UILabel m_pingJiaLab;
    [SerializeField] private GameObject m_pingJiaButton;

    //Onecharge OneAccumulative ManyDaysCharge
    [SerializeField] private GameObject m_ActivityDailyChargeAwards_4;
    [SerializeField] private GameObject m_ActivityDailyChargeAwards_5;
    [SerializeField] private GameObject m_ActivityDailyChargeAwards_6;
    [SerializeField] private GameObject m_ActivityDailyChargeAwardTemplate;
    [SerializeField] private UILabel m_ActivityOnechargelabel;
    [SerializeField] private UILabel m_ActivityOneAccumulativelabel;
    [SerializeField] private UILabel m_ActivityManyDaysChargelabel;
    
    
    /// <summary>
    /// Rows of the current one-charge, accumulative or many-days panel, keyed by row index and
    /// cleared before each rebuild.
    /// </summary>
    private Dictionary<int, IcActivityDailyChargeAwardItem> m_ActivityDailyChargeAwardDict = new Dictionary<int, IcActivityDailyChargeAwardItem>();
    [HideInInspector]
    public ActivityDaliyType activityType;

    /// <summary>
    /// Static map from UI type to an open count, shared across every instance and kept after the
    /// window closes. IsOpenUI reads it as a flag, GetActivityUIState as a number.
    /// </summary>
    private static Dictionary<EActivityUIType, int> m_ActivityUI = new Dictionary<EActivityUIType, int>();
    /// <summary>
    /// Throttle for the red-dot refresh: created in Start with 1f, and Update calls SetOperateTip
    /// whenever IsReady reports true.
    /// </summary>
    IcRegulator m_regulator;

    /// <summary>
    /// Red-dot sprites indexed by category; SetOperateTip enables each one from its activity's
    /// award state.
    /// </summary>
    [SerializeField] private UISprite[] m_opActivityTips = new UISprite[14];

    /// <summary>
    /// Wires every category button to ClickClassifyButton, passing the button's index so one
    /// handler serves all of them. The other buttons use -1 because their handlers ignore the
    /// index. The registration lets other code reach this window while it exists; OnDestroy removes
    /// it again. activityType starts at None so SetTip writes the generic tip text.
    /// </summary>
    private void Awake() {
        for (int i = 0; i < (int) eOperatingActivity.TotalNumber; i++) {
            if (null != m_classifyButtons[i]) {
                // The index given to UIEventListener.Get comes back as iIndex in
                // ClickClassifyButton, so it must equal the category's enum value.
                UIEventListener.Get(m_classifyButtons[i], i).onClickIndex += ClickClassifyButton;
            }
        }

        if (m_startButton != null) {
            UIEventListener.Get(m_startButton, -1).onClick = OnClickStart;
        }

        if (m_chargeButton != null) {
            UIEventListener.Get(m_chargeButton, -1).onClick = OnClickCharge;
        }

        if (m_pingJiaButton != null) {
            UIEventListener.Get(m_pingJiaButton, -1).onClick = OnClickPingJia;
        }

        InitDailyChargeButton();

        IcCommonUIManager.Instance.OpActivityManage = this;

        activityType = ActivityDaliyType.None;
    }

    /// <summary>
    /// Drops the registration made in Awake so the UI manager does not keep a reference to a
    /// destroyed window.
    /// </summary>
    private void OnDestroy() {
        IcCommonUIManager.Instance.OpActivityManage = null;
    }

    /// <summary>
    /// Order matters: m_classifyIndex is set before OnTriggerClassifyButton, which reads it to
    /// choose the panel, and the builder runs after the panel is active. The builder runs even when
    /// the same button is clicked again, though OnTriggerClassifyButton then returns early.
    /// </summary>
    private void ClickClassifyButton(GameObject go, int iIndex) {
        if (iIndex == (int) eOperatingActivity.FortuneWheel) {
            CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_ZhuanPan;
        }

        m_classifyIndex = iIndex;
        OnTriggerClassifyButton(go);
        switch ((eOperatingActivity) iIndex) {
            case eOperatingActivity.OnlineGift: {
                    UpdateOnlineGifts();
                }
                break;
            case eOperatingActivity.FortuneWheel: {
                    UpdateDiamond();
                    UpdateChance();
                }
                break;
            case eOperatingActivity.DailyConsume: {
                    UpdateDailyConsume();
                }
                break;
            case eOperatingActivity.MallQuota: {
                    CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_XianGou;
                    ShowMallQuotaItems();
                }
                break;
            case eOperatingActivity.DailyCharge: {
                    // OnTriggerClassifyButton has just shown the tip through SetTip; daily charge,
                    // growth plan, star reviews and notice board hide it again.
                    if (m_tipGo != null) {
                        m_tipGo.SetActive(false);
                    }
                    UpdateDailyCharge();
                }
                break;
            case eOperatingActivity.GrowthPlan: {
                    if (m_tipGo != null) {
                        m_tipGo.SetActive(false);
                    }
                    UpdateGrowthPlan();
                }
                break;
            case eOperatingActivity.OngoingBuy: {
                    // The component is cached so UpdateConBuy can refresh the same panel when a
                    // purchase reply arrives.
                    m_pConBuy = m_classifyPanel[m_classifyIndex].GetComponent<IcOpActivityConBuy>();
                    if (null != m_pConBuy) {
                        m_pConBuy.UpdateInfo();
                    }
                }
                break;
            case eOperatingActivity.CollectingExchange: {
                    ShowCollExchangeItems();
                }
                break;
            case eOperatingActivity.StarReviews: {
                    if (m_tipGo != null) {
                        m_tipGo.SetActive(false);
                    }
                    ShowStarReviews();
                }
                break;
            case eOperatingActivity.Onecharge: {
                    if (m_tipGo != null) {
                        // These three keep the tip visible because ActivityTime writes the
                        // activity's date range into it once the server reply rebuilds the panel.
                        m_tipGo.SetActive(true);
                    }

                    // 4, 5 and 6 are cast to ActivityDaliyType in SendToServer and match the
                    // values SetOperateTip passes to HasActivityDailyCharge for the same
                    // categories.
                    SendToServer(4);
                }
                break;
            case eOperatingActivity.OneAccumulative: {
                    if (m_tipGo != null) {
                        m_tipGo.SetActive(true);
                    }
                    SendToServer(5);
                }
                break;
            case eOperatingActivity.ManyDaysCharge: {
                    if (m_tipGo != null) {
                        m_tipGo.SetActive(true);
                    }
                    SendToServer(6);
                }
                break;
            case eOperatingActivity.NoticeBoard: {
                    if (m_tipGo != null) {
                        m_tipGo.SetActive(false);
                    }
                    // Marks the notice as read, so the next SetOperateTip pass hides the
                    // notice-board red dot.
                    IcPlayer.b_IsReadNoticeBoard = true;
                   
                }
                break;
            
            case eOperatingActivity.HeroHuoYue: {
                    UpdateHeroHuoYue();
                }
                break;
            default:
                break;
        }
    }

    // Use this for initialization
    void Start() {
        InitButtons();
        InitTrigger();
        SetOperateTip();
        m_regulator = new IcRegulator(1f);
    }

    /// <summary>
    /// gotoTarget is read before DeleteWindow and then reset. If the window was opened for the
    /// growth plan, closing it goes to the charge panel with the map window passed false; otherwise
    /// the map window is restored with true and OnSwitch finishes any spin still running.
    /// </summary>
    private void OnTriggerCloseButton(GameObject go) {
        EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        if (gotoTarget == EMaterialDefault.EMD_GrowPlan) {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);
        } else {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            OnSwitch();
        }
    }

    /// <summary>
    /// With a goto target set, the matching category opens and the method returns early, leaving
    /// gotoTarget set for OnTriggerCloseButton to read. Otherwise it opens the category at index
    /// (int)gotoTarget - 60 when that lands inside the button array, or else the first activity
    /// IcOpActivityData lists.
    /// </summary>
    private void InitTrigger() {
        EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
        if (gotoTarget != EMaterialDefault.EMD_None) {
            switch (gotoTarget) {
                case EMaterialDefault.EMD_GrowPlan: {
                        // OnTriggerClassifyButton does not read its GameObject argument, so which
                        // button is passed here does not change the result.
                        OnClickGrowthPlan(m_classifyButtons[(int) eOperatingActivity.OnlineGift]);
                    }
                    break;
                case EMaterialDefault.EMD_MallQuota: {
                        int index = (int) eOperatingActivity.MallQuota;
                        GameObject obj = m_classifyButtons[index];
                        if (obj != null) {
                            ClickClassifyButton(obj, index);
                        }
                    }
                    break;
                case EMaterialDefault.EMD_HeroHuoYue: {
                        int index = (int)eOperatingActivity.HeroHuoYue;
                        GameObject obj = m_classifyButtons[index];
                        if (obj != null) {
                            ClickClassifyButton(obj, index);
                        }
                        break;
                    }
                default:
                    break;
            }
            // Returning skips the reset below, so a growth-plan target survives until the window
            // is closed.
            return;
        } else {
            int iIndex = (int)IcCommonUIManager.Instance.gotoTarget - 60;
            if (iIndex >= 0 && iIndex < m_classifyButtons.Length) {
                ClickClassifyButton(m_classifyButtons[iIndex], iIndex);
            } else {
                eOperatingActivity eActivityCategory;
                // Falls back to the first activity in the server list; nothing opens if
                // GetAcivityAt reports failure.
                if (IcOpActivityData.GetAcivityAt(0, out eActivityCategory)) {
                    int nIndex = (int)eActivityCategory;
                    ClickClassifyButton(m_classifyButtons[nIndex], nIndex);
                }
            }
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Hides every category button, then shows only the listed ones, stacked by list position
    /// rather than by category: y = -50 - i * 88, so the first sits at -50 and the third at -226.
    /// The loop stops at the first position GetAcivityAt cannot resolve. Each label reads its text
    /// from the key "opActivity_&lt;category number&gt;".
    /// </summary>
    private void InitButtons() {
        for (int i = 0; i < (int) eOperatingActivity.TotalNumber; ++i) {
            if (null != m_classifyButtons[i]) {
                m_classifyButtons[i].SetActive(false);
            }
        }
        int iCount = IcOpActivityData.Count();

        if (iCount > 0) {
            for (int i = 0; i < iCount; ++i) {
                eOperatingActivity eActivityCategory;
                if (!IcOpActivityData.GetAcivityAt(i, out eActivityCategory)) {
                    break;
                }
                // The button is chosen by category value, while its position comes from the list
                // index i.
                GameObject button = m_classifyButtons[(int) eActivityCategory];
                if (button != null) {
                    button.SetActive(true);
                    button.transform.localPosition = new Vector3(150f, -50 - i * 88, 0f);
                    GameObject label = CUtil.FindInChildren(button, "Label", true);
                    if (label != null) {
                        UILabel uiLabel = label.GetComponent<UILabel>();
                        if (uiLabel != null) {
                            uiLabel.text = Language.Get(string.Format("{0}_{1}", "opActivity", (int) eActivityCategory));
                        }
                    }
                }
            }
        }
        
        if (m_closeButton != null) {
            UIEventListener.Get(m_closeButton, -1).onClick = OnTriggerCloseButton;
        }
    }

    /// <summary>
    /// True only when a category is selected and it equals classifyIndex.
    /// </summary>
    public bool IsTrigger(int classifyIndex) {
        return (m_classifyIndex >= 0 && m_classifyIndex == classifyIndex);
    }

    /// <summary>
    /// Does the work that depends on which panel is shown and returns early when the category has
    /// not changed. It starts or stops the online-gift countdown, finishes a wheel spin when
    /// leaving for another category, shows or hides the web view, sets the tip and title, moves the
    /// highlight effect to the selected button and activates only the matching panel.
    /// </summary>
    void OnTriggerClassifyButton(GameObject go) {
        if (m_comPareIndex == m_classifyIndex) {
            return;
        }

        m_comPareIndex = m_classifyIndex;

        if (m_classifyIndex == (int) eOperatingActivity.OnlineGift) {
            // Calls LoopRefresh by name at once and then every second; the string must match the
            // method name.
            InvokeRepeating("LoopRefresh", 0, 1.0f);
        } else {
            if (m_remainTime != null) {
                CancelInvoke("LoopRefresh");
            }
        }

        // Every category except the wheel calls OnSwitch, so leaving the wheel mid-spin stops the
        // coroutine and hands out the award at once.
        if (m_classifyIndex != (int) eOperatingActivity.FortuneWheel) {
            OnSwitch();
        }

        // The web view is built on the first notice-board visit through UpdateNoticeBoard and only
        // shown or hidden afterwards, because it is not part of the panel hierarchy toggled below.
        if (m_classifyIndex == (int) eOperatingActivity.NoticeBoard) {
            if (webViewObject != null) {
                webViewObject.SetVisibility(true);
            } else {
                UpdateNoticeBoard();
            }
        } else {
            if (webViewObject != null) {
                webViewObject.SetVisibility(false);
            }
        }
        SetTip();

        if (m_activityTitle != null) {
            // Title sprite names follow "opActivity_title<category number>".
            string iconName = string.Format("{0}_title{1}", "opActivity", m_classifyIndex);
            m_activityTitle.spriteName = iconName;
        }
        if (m_effect != null) {
            GameObject button = m_classifyButtons[m_classifyIndex];
            if (button != null) {
                m_effect.transform.localPosition = button.transform.localPosition;
            }
        }
        // Only the selected panel is active; SetActive is called only when the state actually
        // changes.
        for (int i = 0; i < (int) eOperatingActivity.TotalNumber; i++) {
            if (i == m_classifyIndex) {
                if (m_classifyPanel[i] != null && !m_classifyPanel[i].activeSelf) {
                    m_classifyPanel[i].SetActive(true);
                }
            } else {
                if (m_classifyPanel[i] != null && m_classifyPanel[i].activeSelf) {
                    m_classifyPanel[i].SetActive(false);
                }
            }
        }
    }

    #region added for config
    /// <summary>
    /// Reports a UI type as open only when it has been stored with a non-zero count; unknown types
    /// count as closed.
    /// </summary>
    public static bool IsOpenUI(EActivityUIType iType)
    {
        int iNum = 0;
        if (m_ActivityUI.TryGetValue(iType, out iNum))
        {
            return (0 == iNum) ? false : true;
        }

        return false;
    }

    public static void ClearActivityUIState()
    {
        m_ActivityUI.Clear();
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so ClearActivityUIState must run before the states
    /// are reloaded.
    /// </summary>
    public static void AddActivityUIState(EActivityUIType iType, int iNum)
    {
        m_ActivityUI.Add(iType, iNum);
    }

    /// <summary>
    /// Returns the stored count, but never less than 1. TryGetValue sets iNum to 0 when the key is
    /// missing, so the clamp matters: a missing key or a stored -3 gives 1, while a stored 5 gives
    /// 5.
    /// </summary>
    public static int GetActivityUIState(EActivityUIType iType)
    {
        int iNum = 1;
        m_ActivityUI.TryGetValue(iType, out iNum);
        iNum = (iNum > 0) ? iNum : 1;

        return iNum;
    }
    #endregion

    #region OnlineGifts
    /// <summary>
    /// Returns the pending gift index once the elapsed time, serverTime minus onlineGiftGetTime,
    /// reaches that gift's iNeedTime; otherwise it returns -1. For example, with iNeedTime 300 an
    /// elapsed value of 320 returns the index and 250 returns -1.
    /// </summary>
    private int GetCurrentOnlineGift() {
        int giftIndex = IcOpActivityData.onlineGiftIndex;
        stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(giftIndex);

        if (onlineGift != null) {
            int passMSeconds = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            if (passMSeconds >= onlineGift.iNeedTime) {
                return giftIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// Rebuilds the gift rows, creating the claimable gift first and then the rest in ascending
    /// order. With five gifts and gift 2 ready, the loop creates 2, jumps back to 0, creates 0 and
    /// 1, skips 2 because it already exists, then creates 3 and 4. The list entries end up indexed
    /// by gift index whatever the creation order.
    /// </summary>
    public void UpdateOnlineGifts() {
        ClearOnlineGifts();

        if (null == m_onlineGiftTemplate || null == m_onlineGifts) {
            return;
        }
        CItemManager itemManager = CGameWorld.GetItemManager();
        int giftCount = itemManager.GetOnlineGiftCount();
        m_onlineGiftList = new IcOnlineGiftItem[giftCount];

        int giftIndex = GetCurrentOnlineGift();
        if (giftIndex == -1) {
            giftIndex = 0;
        }
        bool bLook = false; // flags to show which not to take

        do {
            // Reached when the ascending sweep comes to the gift that was created first.
            if (m_onlineGiftList[giftIndex] != null) {
                giftIndex++;
                continue;
            }
            GameObject item = NGUITools.AddChild(m_onlineGifts, m_onlineGiftTemplate);

            IcOnlineGiftItem onlineItem = item.GetComponent<IcOnlineGiftItem>();
            if (onlineItem == null) {
                // Returning here leaves the remaining gifts uncreated and their list entries null,
                // which UpdateOnlineGift tolerates.
                IcLog.LogError("IcOnlineGiftItem component can not be found in the template.");
                return;
            }
            onlineItem.UpdateData(giftIndex);

            m_onlineGiftList[giftIndex] = onlineItem;

            if (!bLook) {               
                // After the first created gift the sweep restarts from 0; if that first gift was 0
                // itself it just moves on to 1.
                giftIndex = giftIndex > 0 ? 0 : ++giftIndex;
                bLook = true;
            } else {
                giftIndex++;
            }

        } while (giftIndex < giftCount);

        UIGrid grid = m_onlineGifts.GetComponent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Refreshes one row after its gift is received. Indexes outside the list, or entries that were
    /// never created, are ignored.
    /// </summary>
    public void UpdateOnlineGift(int index) {
        if (m_onlineGiftList != null) {
            if (index >= 0 && index < m_onlineGiftList.Length && m_onlineGiftList[index] != null) {
                m_onlineGiftList[index].UpdateOnReceive();
            }
        }
    }

    private void ClearOnlineGifts() {
        CUtil.DeleteAllChildren(m_onlineGifts.gameObject);
        m_onlineGiftList = null;
    }
    #endregion

    /// <summary>
    /// Turns the tip on first, then leaves the text alone for the three charge categories because
    /// ActivityTime writes it. activityType is only changed by SendToServer, so once a charge
    /// category has been opened in this window the generic "OpAct_Tip&lt;category&gt;" text is no
    /// longer written.
    /// </summary>
    void SetTip() {
        if (m_tipGo != null) {
            m_tipGo.SetActive(true);
        }
        if (m_classifyIndex == (int)eOperatingActivity.Onecharge || m_classifyIndex == (int)eOperatingActivity.OneAccumulative || m_classifyIndex == (int)eOperatingActivity.ManyDaysCharge) {
            return;
        }

        if (m_tip != null && activityType != ActivityDaliyType.Onecharge && activityType != ActivityDaliyType.OneAccumulative && activityType != ActivityDaliyType.ManyDaysCharge) {
            string tipString = string.Format("{0}_Tip{1}", "OpAct", m_classifyIndex);
            m_tip.text = Language.Get(tipString);
        }
    }

    /// <summary>
    /// Runs every second while the online-gift panel is shown. Remaining time is iNeedTime minus
    /// elapsed, with elapsed clamped at 0 and the result clamped at 0: iNeedTime 600 and elapsed
    /// 450 give 150, formatted by CUtil.GetFromTimeNum, while a remainder of 0 or a missing gift
    /// shows 00:00:00.
    /// </summary>
    public void LoopRefresh() {
        if (m_classifyIndex == (int) eOperatingActivity.OnlineGift) {
            if (m_remainTime == null) {
                return;
            }

            string timeString = string.Format(Language.Get("Format_RemainTime"), "00:00:00");
            stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);

            timeString = string.Format(Language.Get("Format_RemainTime"), "00:00:00");
            if (onlineGift != null) {
                int passMSeconds = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
                passMSeconds = Mathf.Max(0, passMSeconds);
                int remainTime = onlineGift.iNeedTime - passMSeconds;
                remainTime = Mathf.Max(0, remainTime);
                if (remainTime > 0) {
                    string times = CUtil.GetFromTimeNum(remainTime, false);
                    timeString = string.Format(Language.Get("Format_RemainTime"), times);
                }
            }
            m_remainTime.text = timeString;
        }
    }

    #region FortuneWheelInMap
    /// <summary>
    /// Shows the diamond balance, then shows the free marker when a free spin is left and otherwise
    /// the paid marker with m_diamondPerOnce as the price.
    /// </summary>
    private void UpdateDiamond() {
        int diamond = CGameWorld.MainRole().GetVipMoney();
        if (m_remainDiamond != null) {
            m_remainDiamond.text = diamond.ToString();
        }
        int freeChance = CGameWorld.MainRole().GetFreeFortuneWheelChance();
        if (freeChance > 0) {
            if (m_free != null) {
                m_free.SetActive(true);
            }
            if (m_cost != null) {
                m_cost.SetActive(false);
            }
        } else {
            if (m_free != null) {
                m_free.SetActive(false);
            }
            if (m_cost != null) {
                m_cost.SetActive(true);
                if (m_costDiamond != null) {
                    m_costDiamond.text = m_diamondPerOnce.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Fills the free-spin count into the localized "TodayFreeChance" format.
    /// </summary>
    private void UpdateChance() {
        int freeChance = CGameWorld.MainRole().GetFreeFortuneWheelChance();
        string str = string.Format(Language.Get("TodayFreeChance"), freeChance);
        if (m_remainChance != null) {
            m_remainChance.text = str;
        }
    }

    // event of start button
    private void OnClickStart(GameObject go) {
        SendPlayFortune();
    }

    // event of charge button
    private void OnClickCharge(GameObject go) {
        // Without the charge UI open only a message is shown. Otherwise the running spin is
        // finished first, because DeleteWindow then removes this window, and EMD_FuLi is left in
        // gotoTarget.
        if (!IsOpenUI(EActivityUIType.EOpenChongZhi)) {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        else {
            OnSwitch();
            IcCommonUIManager.Instance.DeleteWindow("opActivity");
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
        }
    }

    /// <summary>
    /// The first byte is a status: non-zero is shown as a client message, and zero is followed by a
    /// short holding the winning slot, which starts a spin of COUNT_PER_CERCLE full laps. The
    /// diamond and free-spin labels are refreshed in both cases.
    /// </summary>
    public void OnReceivePlayFortuneResult(CG_CmdPacket pPacket) {
        int flag = pPacket.ReadByte();
        if (flag != 0) {
            string toClientMsg = Language.GetToClientMsg((EToClientMsg) flag);
            IcMessageQueue.PushMessage(toClientMsg);
        } else {
            int index = pPacket.ReadShort();
            StartCoroutine(RotateCoroutine(index, COUNT_PER_CERCLE));
        }
        UpdateDiamond();
        UpdateChance();
    }

    /// <summary>
    /// Places one slot per reward on a circle of radius 135 around the start button. Slot i sits at
    /// -18 - 36 * i degrees from straight up, so slot 0 is at -18, slot 3 at -126, and ten slots
    /// cover the circle. Every call replaces the earlier slots and keeps dataList for the award
    /// lookup after a spin.
    /// </summary>
    public void ShowWheelItems(List<stYuanZhengShopData> dataList) {
        if (m_itemRoot != null && dataList != null) {
            m_itemList = dataList;
            CUtil.DeleteAllChildren(m_itemRoot);
            if (m_startButton != null) {
                Vector3 bigStartPos = m_startButton.transform.localPosition;
                Vector3 directionNormal = Vector3.up * 135f;
                directionNormal = Quaternion.Euler(0, 0, -18) * directionNormal;
                for (int i = 0; i < dataList.Count; i++) {
                    stYuanZhengShopData data = dataList[i];
                    if (data != null && m_templateSlot != null) {
                        int itemId = data.m_iItemId;
                        int itemCount = data.m_iItemNum;

                        GameObject slot = CUtil.AddChild(m_itemRoot, m_templateSlot);
                        if (null != slot) {
                            Vector3 rotate = Quaternion.Euler(0, 0, -36 * i) * directionNormal;
                            slot.transform.localPosition = bigStartPos + rotate;

                            IcSlot icslot = slot.GetComponent<IcSlot>();

                            if (null != icslot) {
                                icslot.SetScale(0.7f);
                                icslot.ShowName(false);
                                // Reward id mapping shared with RotateCoroutine and OnSwitch: a
                                // negative item id becomes 3, any other id is negated before being
                                // used as an award type. The three places must stay identical or
                                // the shown award will differ from the slot.
                                if (itemId < 0) {
                                    itemId = 3;//铜钱
                                } else {
                                    itemId = -itemId;
                                }
                                if (!icslot.SetAwardSlot((EAwardType) itemId, itemCount, true)) {
                                    // A slot whose award cannot be displayed is hidden but keeps
                                    // its angle, so the later slots stay in their places.
                                    slot.SetActive(false);
                                }
                                // A positive m_iBuyNum turns on the slot's highlight effect.
                                if (data.m_iBuyNum > 0) {
                                    icslot.ShowEffect = true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Blocks the spin only when there is no free chance and the diamonds are below the cost, so a
    /// free spin needs no diamonds. A full bag also blocks it. The request carries just the
    /// category and opcode, and WaitStart covers the time until OnReceivePlayFortuneResult arrives.
    /// </summary>
    private void SendPlayFortune() {
        if (CGameWorld.MainRole().GetFreeFortuneWheelChance() < 1 && CGameWorld.MainRole().GetVipMoney() < m_diamondPerOnce) {
            string diamondText = string.Format(Language.Get("DiamondLessThan"), m_diamondPerOnce);
            IcMessageQueue.PushMessage(diamondText);

            return;
        }

        if (CGameWorld.MainRole().GetEmptyItemCount() < 1) {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null) {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "opActivity", EMaterialDefault.EMD_Back);
            }
            return;
        }
        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null) {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null) {
                packet.WriteShort((short) EProtoCategary.ECategary_Cstm);
                packet.WriteByte((sbyte) EClientToLogin.Client_Login_YuanZhengChou);
            }
            net.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFortuneWheel, null);
        }
    }

    /// <summary>
    /// Steps the fan 36 degrees at a time around the start button, for |round| full laps plus the
    /// distance from m_startIndex to targetIndex. With start slot 7, target 2 and round 10, the
    /// interval -5 wraps to 5 and the count is 105 steps, ending on slot 2. A negative round turns
    /// the other way and measures the interval in reverse. The start button is disabled during the
    /// spin.
    /// </summary>
    IEnumerator RotateCoroutine(int targetIndex, int round) {
        if (m_startButton == null || m_fan == null) {
            yield break;
        }

        // disable button
        UIButton button = m_startButton.GetComponent<UIButton>();
        if (button != null) {
            button.isEnabled = false;
        }

        // Start position
        Vector3 startPos = m_fan.cachedTransform.localPosition;

        // Rotate center
        Vector3 btnLocal = m_startButton.transform.localPosition;
        Vector3 btnWorld = m_startButton.transform.position;
        Vector3 dir = startPos - btnLocal;

        int offset = 0;
        // Slot distance in the turning direction, wrapped into 0..9 by adding one lap when
        // negative.
        int interval = (round > 0) ? (targetIndex - m_startIndex) : (m_startIndex - targetIndex);
        if (interval < 0) {
            interval += COUNT_PER_CERCLE;
        }
        // m_startIndex is moved to the target before the animation, so an interrupted spin can
        // still be snapped to the right slot by OnSwitch.
        m_startIndex = targetIndex;
        int count = Mathf.Abs(round) * COUNT_PER_CERCLE + interval;

        float wait = 0f;

        isPlaying = true;
        float angle = (round > 0) ? -36f : 36f;
        while (offset < count) {
            m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, angle);

            // The first 11 steps speed up from 0.1 s to 0.02 s (offset 5 waits 0.06 s).
            if (offset < 11) {
                wait = 0.1f - 0.008f * offset;
            } else if (count - offset < 21) {
                int remain = count - offset;
                wait = 0.02f + (10 * 2 - remain) * 0.01f;
            } else {
                wait = 0.02f;
            }

            IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("FortuneWheel"), 1.0f, false, eAudioType.SoundUI);
            yield return new WaitForSeconds(wait);
            offset++;
        }
        if (button != null) {
            button.isEnabled = true;
        }

        // The award popup appears only if the wheel is still the selected category and the target
        // indexes the reward list. When another category is chosen first, OnSwitch stops this
        // coroutine and shows the award itself.
        if (m_classifyIndex == (int) eOperatingActivity.FortuneWheel && m_itemList != null && (targetIndex >= 0) && (targetIndex < m_itemList.Count)) {
            stYuanZhengShopData pData = m_itemList[targetIndex];
            if (pData != null) {
                IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                if (getAward != null) {
                    int itemId = pData.m_iItemId;
                    if (itemId < 0) {
                        itemId = 3;//铜钱
                    } else {
                        itemId = -itemId;
                    }

                    getAward.SetAward(0, itemId, pData.m_iItemNum);
                    getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);

                    IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1.0f, false, eAudioType.SoundUI);
                }
            }
        }
        isPlaying = false;
    }

    /// <summary>
    /// Finishes an interrupted spin at once. StopAllCoroutines stops every coroutine on this
    /// component, including a notice-board download if one is running. It re-enables the start
    /// button, puts the fan at its fixed start pose and turns it 36 degrees per slot to
    /// m_startIndex, then shows the same award the spin would have shown. Nothing happens when no
    /// spin is running.
    /// </summary>
    private void OnSwitch() {
        if (isPlaying) {
            StopAllCoroutines();

            if (m_startButton != null) {
                UIButton button = m_startButton.GetComponent<UIButton>();
                if (button != null) {
                    button.isEnabled = true;
                }
            }
            if (m_startButton != null && m_fan != null) {
                // Base pose matching slot 0: local position (212, 63) with a -18 degree tilt, the
                // same starting angle ShowWheelItems gives slot 0. For m_startIndex 3 the fan is
                // then turned a further -108 degrees.
                Vector3 startPos = new Vector3(212, 63, 0);
                Vector3 btnLocal = m_startButton.transform.localPosition;
                Vector3 btnWorld = m_startButton.transform.position;
                Vector3 dir = startPos - btnLocal;

                m_fan.cachedTransform.localPosition = startPos;
                m_fan.cachedTransform.localRotation = Quaternion.Euler(0, 0, -18f);
                m_fan.cachedTransform.RotateAround(btnWorld, Vector3.forward, -36f * m_startIndex);

                if ((m_itemList != null) && (m_startIndex >= 0) && (m_startIndex < m_itemList.Count)) {
                    stYuanZhengShopData pData = m_itemList[m_startIndex];
                    if (pData != null) {
                        IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                        if (getAward != null) {
                            int itemId = pData.m_iItemId;
                            if (itemId < 0) {
                                itemId = 3;//铜钱
                            } else {
                                itemId = -itemId;
                            }
                            getAward.SetAward(0, itemId, pData.m_iItemNum);
                            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);

                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FortuneAward"), 1.0f, false, eAudioType.SoundUI);
                        }
                    }
                }
            }
            isPlaying = false;
        }
    }

    #endregion

    #region EverydayGift
    /// <summary>
    /// Asks the server for the limited-shop list: the category, an int of 0, then the opcode, in
    /// that order.
    /// </summary>
    private void SendGetMallQuotaData() {
        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null) {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null) {
                packet.WriteShort((short) EProtoCategary.ECategary_Vip);
                packet.WriteInt(0);
                packet.WriteByte((sbyte) EClientToLogin.Client_Login_GetVipLimitShop);
                net.Send(packet);
            }
        }
    }

    /// <summary>
    /// Rebuilds the limited-shop rows from the item manager's current data, one 0.9-scaled row per
    /// entry, passing each row its index and this manager, then re-lays out the grid.
    /// </summary>
    public void ShowMallQuotaItems() {
        if (m_mallQuotaParent == null || m_mallQuotaPrefab == null) {
            return;
        }
        CUtil.DeleteAllChildren(m_mallQuotaParent);

        List<stVipShopData> list = CGameWorld.GetItemManager().GetAllLimitShopData();

        for (int i = 0; i < list.Count; i++) {
            GameObject child = CUtil.AddChild(m_mallQuotaParent, m_mallQuotaPrefab);
            child.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
            IcActivityYZShopItemUI item = child.GetComponent<IcActivityYZShopItemUI>();
            if (item != null) {
                item.SetInfo(list[i], i, this);
            }
        }

        if (m_mallQuotaGrid != null) {
            m_mallQuotaGrid.Reposition();
        }
    }

    /// <summary>
    /// Opens an item detail popup under m_parent for a selected shop slot. Non-prop types and
    /// servant debris use the prop popup; every other item uses the equipment info popup. The
    /// popups stay until ClearinfoParent removes them.
    /// </summary>
    public void OnSlotSelectedEvent(object cobj, EHeiShiType type, stVipShopData data) {
        if (m_parent == null) {
            return;
        }

        CIsItem pItem = cobj as CIsItem;
        if (pItem == null) {
            return;
        }

        if (CItemDefine.IsNoPropType(pItem.m_eType) || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS) {
            if (m_propChild != null) {
                GameObject child = CUtil.AddChild(m_parent, m_propChild);
                IcPropItemUI item = child.GetComponent<IcPropItemUI>();
                if (item != null) {
                    item.SetVipInfo(pItem, 1, type, data);
                }
            }
        } else {
            if (m_infoChild != null) {
                GameObject child = CUtil.AddChild(m_parent, m_infoChild);
                IcEquipItemInfoUi item = child.GetComponent<IcEquipItemInfoUi>();
                if (item != null) {
                    item.InitVipDebrisData(pItem, true, false, true, type, data);
                }
            }
        }
    }

    public void ClearinfoParent() {
        if (m_parent != null) {
            CUtil.DeleteAllChildren(m_parent);
        }
    }

    /// <summary>
    /// Rebuilds the whole limited-shop list rather than a single row.
    /// </summary>
    public void UpdateShop() {
        ShowMallQuotaItems();
    }

    #endregion EverydayGift

    #region DailyConsume
    /// <summary>
    /// The accumulation label is refreshed before the template check, so it updates even when the
    /// rows cannot be built. Rows are rebuilt one per daily-consume entry, each row reading its own
    /// data by index.
    /// </summary>
    public void UpdateDailyConsume() {
        ClearDailyConsumeAwards();

        UpdateDailyConsumeAccum();

        if (null == m_dailyConsumeAwardTemplate || null == m_dailyConsumeAwards) {
            return;
        }

        CItemManager itemManager = CGameWorld.GetItemManager();
        int awardCount = itemManager.GetDayConsumeDataCount();

        m_dailyConsumeAwardList = new IcDailyConsumeAwardItem[awardCount];

        for (int i = 0; i < awardCount; ++i) {
            GameObject item = NGUITools.AddChild(m_dailyConsumeAwards, m_dailyConsumeAwardTemplate);

            IcDailyConsumeAwardItem consumeItem = item.GetComponent<IcDailyConsumeAwardItem>();
            if (consumeItem == null) {
                // Returning here leaves later slots null, which UpdateDailyConsumeAward skips.
                IcLog.LogError("IcDailyConsumeAwardItem component can not be found in the template.");
                return;
            }

            consumeItem.UpdateData(i);

            m_dailyConsumeAwardList[i] = consumeItem;
        }

        UIGrid grid = m_dailyConsumeAwards.GetComponent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Refreshes one reward row after it has been claimed; out-of-range or missing rows are
    /// ignored.
    /// </summary>
    public void UpdateDailyConsumeAward(int index) {
        if (m_dailyConsumeAwardList != null) {
            if (index >= 0 && index < m_dailyConsumeAwardList.Length && m_dailyConsumeAwardList[index] != null) {
                m_dailyConsumeAwardList[index].UpdateOnReceive();
            }
        }
    }

    private void ClearDailyConsumeAwards() {
        CUtil.DeleteAllChildren(m_dailyConsumeAwards.gameObject);

        m_dailyConsumeAwardList = null;
    }

    /// <summary>
    /// Shows today's total consumption, read from the role variable DayConsumeAwardVar, in the
    /// "Format_DailyConsume" format.
    /// </summary>
    public void UpdateDailyConsumeAccum() {
        if (m_dailyConsumeAccum == null) {
            return;
        }

        int daConsumeToday = GetTodayAccumConsume();

        m_dailyConsumeAccum.text = string.Format(Language.Get("Format_DailyConsume"), daConsumeToday);
    }

    private int GetTodayAccumConsume() {
        return CGameWorld.MainRole().GetPlayerVar((int) EVarIndex.DayConsumeAwardVar);
    }
    #endregion

    #region NoticeBoard
    /// <summary>
    /// Does nothing in the Windows editor, or when no game config is loaded. Otherwise it builds
    /// the notice-menu request from the config's area string, its notice id and the server id, and
    /// downloads it in a coroutine.
    /// </summary>
    private void UpdateNoticeBoard() {
        if(Application.platform == RuntimePlatform.WindowsEditor) {
            return;
        }
        m_pCurConfig = CGameWorld.GetGameConfig().GetCurConfig();
        string strArea = CGameWorld.GetApp().ServerId.ToString();
        if (m_pCurConfig == null) {
            return;
        }
		string url = string.Format("http://notice.example/activity/lyyx/notice_menu.aspx?fgame={0}&id={1}&areaid={2}", m_pCurConfig.m_strUrlArea, m_pCurConfig.m_iNoticeId, strArea);

		StartCoroutine(WWWWebFig(url));
    }

    /// <summary>
    /// Waits for the download; on a network error it logs a warning and stops, with no web view
    /// created.
    /// </summary>
    private IEnumerator WWWWebFig(string strUrl) {
        WWW www = new WWW(strUrl);
        yield return www;
        if (www.error != null) {
            IcLog.LogWarning("WWWWebFig error is :" + www.error.ToString());
            yield break;
        }

        onNoticeBoardComplete(www.text);
    }

    /// <summary>
    /// Margins must be measured before InitWebView, because that method hands the current margin
    /// fields to SetMargins.
    /// </summary>
    void onNoticeBoardComplete(string result) {
        ParseWebFig(result);
        if(Application.platform == RuntimePlatform.WindowsEditor) {
            return;
        }
        InitMargin();
        InitWebView();
        ShowWebView();        
    }

    /// <summary>
    /// Reads the downloaded notice data as CSV. Indented lines are first pulled back to the start
    /// of the line. It then skips to the keyword, reads a count on the following line, and reads
    /// the page address and name as the next two words into a new m_pInfo. It returns false at the
    /// first field that cannot be read.
    /// </summary>
    bool ParseWebFig(string result) {
        result = result.Replace("\n ", "\n");
        IcCSVFile pCSV = new IcCSVFile(result);
        if (pCSV == null) {
            return false;
        }

        if (false == pCSV.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD)) {
            return false;
        }

        int iCount = 0;
        if (false == pCSV.TextGetInt(out iCount, IcCSVFile.NEXTLINE)) {
            return false;
        }

        int i = 0;
        m_pInfo = new stWebFig();
        if (false == pCSV.TextGetString(out m_pInfo.strUrl, IcCSVFile.NEXTWORD)) {
            return false;
        }

        if (false == pCSV.TextGetString(out m_pInfo.szName, IcCSVFile.NEXTWORD)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Measures the panel area in screen pixels from the two anchors. Screen y grows upward, so top
    /// and right are measured from the far edges. On a 1280x720 screen, a top-left anchor at (200,
    /// 600) gives left 200 and top 120, and a bottom-right anchor at (1070, 70) gives right 210 and
    /// bottom 70. If an anchor or the UI camera is missing, the defaults stay.
    /// </summary>
    void InitMargin() {
        Camera pCamera = CGameWorld.GetCameraManager().uiCamera;
        if (m_anchorTopLeft == null || m_anchorDownRight == null || pCamera == null) {
            return;
        }
        Vector3 topLeftPoint = pCamera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 downRightPoint = pCamera.WorldToScreenPoint(m_anchorDownRight.transform.position);

        m_margin_left = (int) topLeftPoint.x;
        m_margin_top = Screen.height - (int) topLeftPoint.y;
        m_margin_right = Screen.width - (int) downRightPoint.x;
        m_margin_bottom = (int) downRightPoint.y;
    }

    /// <summary>
    /// Adds the web view as a component of this window's GameObject, so it is destroyed with the
    /// window. It gets no message callback, the measured margins, a transparent background and a z
    /// of -10.
    /// </summary>
    void InitWebView() {
        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.Init((Action<string>) null);
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();

        Vector3 vPos = webViewObject.transform.localPosition;
        webViewObject.transform.localPosition = new Vector3(vPos.x, vPos.y, -10);
    }

    void ShowWebView() {
        LoadWebView(m_pInfo);
    }

    /// <summary>
    /// Loads the parsed page address only on the platforms listed; on any other platform the view
    /// stays empty.
    /// </summary>
    void LoadWebView(stWebFig webFig) {
        if (null == webViewObject) {
            return;
        }
        string strUrl = webFig.strUrl;

        switch (Application.platform) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                webViewObject.LoadURL(strUrl);
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                webViewObject.LoadURL(strUrl);
                break;
            default:
                break;
        }
    }

    #endregion NoticeBoard

    #region DailyCharge
    /// <summary>
    /// The daily-charge charge button and the growth-plan charge button share one handler.
    /// </summary>
    private void InitDailyChargeButton() {
        if (m_charge != null) {
            UIEventListener.Get(m_charge, -1).onClick = OnClickDailyChargeButton;
        }

        if (m_growChongZhi != null) {
            UIEventListener.Get(m_growChongZhi, -1).onClick = OnClickDailyChargeButton;
        }
    }

    /// <summary>
    /// The same gate and charge-panel switch as OnClickCharge, without first finishing a wheel
    /// spin.
    /// </summary>
    void OnClickDailyChargeButton(GameObject go) {
        if (!IsOpenUI(EActivityUIType.EOpenChongZhi)) {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        IcCommonUIManager.Instance.DeleteWindow("opActivity");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_LeftUp, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    /// <summary>
    /// Builds five rows for the fixed award indices 0, 1, 2, 4 and 6. The first row uses template0
    /// and the rest use template1. The progress bar is updated before the template check, so it is
    /// refreshed even when the rows cannot be built.
    /// </summary>
    public void UpdateDailyCharge() {
        ClearDailyChargeAwards();
        UpdateProgress();
        if (null == m_dailyChargeAwardTemplate0 || null == m_dailyChargeAwardTemplate1 || null == m_dailyChargeAwards) {
            return;
        }
        int[] indexArray = new int[] { 0, 1, 2, 4, 6 };
        int count = (indexArray == null ? 0 : indexArray.Length);
        for (int i = 0; i < count; i++) {
            GameObject temp = i == 0 ? m_dailyChargeAwardTemplate0 : m_dailyChargeAwardTemplate1;
            GameObject item = NGUITools.AddChild(m_dailyChargeAwards, temp);

            IcDailyChargeAwardItem chargeItem = item.GetComponent<IcDailyChargeAwardItem>();
            if (chargeItem == null) {
                IcLog.LogError("IcDailyChargeAwardItem component can not be found in the template.");
                return;
            }

            chargeItem.UpdateData(indexArray[i]);

            m_dailyChargeAwardDict.Add(indexArray[i], chargeItem);
        }

        UIGrid grid = m_dailyChargeAwards.GetComponent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Refreshes a row by its award index (for example 4), not by its position in the grid.
    /// </summary>
    public void UpdateDailyChargeAward(int index) {
        IcDailyChargeAwardItem value;
        if(m_dailyChargeAwardDict.TryGetValue(index, out value)) {
            value.UpdateOnReceive();
        }
    }

    private void ClearDailyChargeAwards() {
        CUtil.DeleteAllChildren(m_dailyChargeAwards.gameObject);

        m_dailyChargeAwardDict.Clear();
    }

    /// <summary>
    /// The progress bar spans seven days: fill = day / 7, and the tag sits at x = -194 + day * 48.
    /// Day 3 gives a fill of about 0.43 and x = -50; day 7 gives 1.0 and x = 142.
    /// </summary>
    void UpdateProgress() {
        int day = CGameWorld.MainRole().GetDailyChargeAccumDay();

        if (m_progress != null) {
            float fillAmount = day / 7f;
            m_progress.fillAmount = fillAmount;
        }

        if (m_tag != null) {
            float leftMarginScale = -194.0f;
            float rightMarginScale = 48.0f;

            Vector3 pos = m_tag.cachedTransform.localPosition;
            pos.x = leftMarginScale + day * rightMarginScale;

            m_tag.cachedTransform.localPosition = pos;
        }
    }

    #endregion DailyCharge

    #region GrowthPlan
    /// <summary>
    /// Rebuilds the growth-plan panel: a header showing the sum of every plan's
    /// iNeedConsumeVipMoney, then one row per plan entry placed by hand. Rows start at y = -172 and
    /// step down 104, so rows 0, 1 and 2 sit at -172, -276 and -380. The header total walks
    /// m_growthPlanDataList directly, while the row count comes from GetGrowthPlanDataCount.
    /// </summary>
    public void UpdateGrowthPlan() {
        ClearGrowthPlanAwards();

        UpdateGrowthPlanAccum();

        if (null == m_growthPlanAwardTemplate || null == m_growthPlanAwards) {
            return;
        }
        CItemManager itemManager = CGameWorld.GetItemManager();
        int awardCount = itemManager.GetGrowthPlanDataCount();
        m_growthPlanAwardList = new IcGrowthPlanAwardItem[awardCount];
        int build = 0;
        for (int j = 0; j < itemManager.m_growthPlanDataList.Count; j++) {
            build += itemManager.m_growthPlanDataList[j].iNeedConsumeVipMoney;
        }

        GameObject gobj = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAward_Top);
        gobj.transform.localPosition = new Vector3(0, 0, 0);
        IcGrowthPlanAwardItem itemInfo = gobj.GetComponent<IcGrowthPlanAwardItem>();
        // Hands the summed cost to the header row.
        itemInfo.SumDiamont(build);

        float height = -172.0f * 1;
        for (int i = 0; i < awardCount; ++i) {
            GameObject item = NGUITools.AddChild(m_growthPlanAwards, m_growthPlanAwardTemplate);
            item.transform.localPosition = new Vector3(0, height, 0);
            height += -104.0f;

            IcGrowthPlanAwardItem gnowthItem = item.GetComponent<IcGrowthPlanAwardItem>();
            if (gnowthItem == null) {
                IcLog.LogError("IcGrowthPlanAwardItem component can not be found in the template.");
                return;
            }
            gnowthItem.UpdateData(i);
            m_growthPlanAwardList[i] = gnowthItem;

        }
    }

    public void UpdateGrowthPlanAward(int index) {
        if (m_growthPlanAwardList != null) {
            if (index >= 0 && index < m_growthPlanAwardList.Length && m_growthPlanAwardList[index] != null) {
                m_growthPlanAwardList[index].UpdateOnReceive();
            }
        }
    }

    private void ClearGrowthPlanAwards() {
        CUtil.DeleteAllChildren(m_growthPlanAwards.gameObject);

        m_growthPlanAwardList = null;
    }

    public void UpdateGrowthPlanAccum() {
        if (m_growthPlanAccum == null) {
            return;
        }
        m_growthPlanAccum.text = Language.Get("GrowthPlanTip");
    }

    /// <summary>
    /// Opens the growth plan the same way the category button does, but without the HeiShiType
    /// step; InitTrigger uses it for the growth-plan goto target.
    /// </summary>
    void OnClickGrowthPlan(GameObject go) {
        m_classifyIndex = (int) eOperatingActivity.GrowthPlan;
        OnTriggerClassifyButton(go);
        if (m_tipGo != null) {
            m_tipGo.SetActive(false);
        }
        UpdateGrowthPlan();
    }
    #endregion GrowthPlan

    #region OngoingBuy
    /// <summary>
    /// Refreshes the cached continuous-buy panel, then plays an award popup for the bought tier.
    /// iIndex is 1-based, so iIndex 1 reads m_conBuyItems[0]. At most the first four award items
    /// are shown.
    /// </summary>
    public void UpdateConBuy(int iIndex) {
        if (null != m_pConBuy) {
            m_pConBuy.UpdateInfo();
        }

        stConBuyInfo pInfo = CGameWorld.GetItemManager().m_conBuyItems[iIndex - 1];
        IcGetAward getAward = IcGetAward.CreateInstance();

        if (getAward != null) {
            for (int i = 0; i < 4 && i < pInfo.m_awardItems.Count; ++i) {
                getAward.SetAward(i, pInfo.m_awardItems[i].m_iItemId, pInfo.m_awardItems[i].m_iItemNum);
            }
            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }
    }
    #endregion OngoingBuy

    #region CollectingExchange
    /// <summary>
    /// Rebuilds the exchange rows, stacking them 130 units apart from y = 0 (row 2 sits at -260).
    /// </summary>
    public void ShowCollExchangeItems() {
        if (m_colExchangeParent == null || m_colExchangePrefab == null) {
            return;
        }

        CUtil.DeleteAllChildren(m_colExchangeParent);

        List<stCollExchangeInfo> pList = CGameWorld.GetItemManager().m_collExchangeItems;
        int iCount = pList.Count;
        for (int i = 0; i < iCount; i++) {
            GameObject gameObj = CUtil.AddChild(m_colExchangeParent, m_colExchangePrefab);
            if (gameObj != null) {
                gameObj.transform.localPosition = new Vector3(0, i * -130, 0);

                IcOpActivityCollectingItem pItem = gameObj.GetComponent<IcOpActivityCollectingItem>();
                if (pItem != null) {
                    pItem.SetInfo(pList[i]);
                }
            }
        }
    }
    #endregion CollectingExchange

    #region StarReviews
    /// <summary>
    /// Updates the review button state first, so it runs even without slot templates, then shows
    /// the reward item for the fixed id in a single slot when the item manager finds it.
    /// </summary>
    public void ShowStarReviews() {
        UpdateStarReview();

        if (m_itemParent == null || m_itemSlot == null) {
            return;
        }

        CUtil.DeleteAllChildren(m_itemParent);

        int dItemID = 22287;
        CIsItem sItem = CGameWorld.GetItemManager().Search(dItemID);
        if (sItem != null) {
            GameObject gameObj = CUtil.AddChild(m_itemParent, m_itemSlot);
            IcSlot pSlot = gameObj.GetComponent<IcSlot>();
            if (pSlot != null) {
                pSlot.ServedObj = sItem;
            }
        }
    }

    /// <summary>
    /// Shows a confirm box; only the confirm choice has a callback.
    /// </summary>
    private void OnClickPingJia(GameObject gameobj) {
        IcMessageBox.ShowMessage(Language.Get("TextPingJiaText"), Language.Get("TextPingJiaOk"), Language.Get("TextPingJiaRefuse"), OnClickOk, null, new object[0]);
    }

    /// <summary>
    /// Opens the external review page, then tells the server the review step was done: the
    /// category, the opcode, and then roleId, which is set to 1 here. WaitStart covers the wait
    /// until the reply updates the state.
    /// </summary>
    private void OnClickOk(object[] args) {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.rennotia.en.soulraider");

        int roleId = 1;
        CNet netPtr = CGameWorld.GetApp().MapNet;

        if (netPtr != null) {
            CG_CmdPacket packet = netPtr.BeginWrite();
            if (packet != null) {
                packet.WriteShort((short) EProtoCategary.ECategary_Cstm);
                packet.WriteByte((sbyte) EClientToLogin.Client_Login_YinKu);
                packet.WriteInt(roleId);
            }
            netPtr.Send(packet);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeStarReview, null);
        }
    }

    /// <summary>
    /// Write-only helper; it does nothing when the label is not assigned.
    /// </summary>
    private string PingJiaLab {
        set {
            if (m_pingJiaLab != null) {
                m_pingJiaLab.text = value;
            }
        }
    }

    /// <summary>
    /// Once the reward is taken the label reads "Got" and the button's BoxCollider is disabled so
    /// it cannot be clicked; otherwise the prompt text is shown and clicks are enabled.
    /// </summary>
    public void UpdateStarReview() {
        bool bTake = IcOpActivityData.IsStarReviewTaken();
        if (m_pingJiaButton != null) {
            if (bTake) {
                PingJiaLab = Language.Get("Got");
                m_pingJiaButton.GetComponent<BoxCollider>().enabled = false;
            } else {
                PingJiaLab = Language.Get("TextToPingJia");
                m_pingJiaButton.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }
    #endregion StarReviews

    #region Onecharge OneAccumulative ManyDaysCharge
    /// <summary>
    /// activityType is set before the request goes out, because the reply is handled by
    /// UpdateActivityDailyCharge, which reads it to choose which panel to fill. The type travels as
    /// a single byte after the opcode.
    /// </summary>
    public void SendToServer(int type) {
        activityType = (ActivityDaliyType)type;

        CNet net = CGameWorld.GetApp().MapNet;

        if (net != null) {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null) {
                packet.WriteShort((short)EProtoCategary.ECategary_Cstm);
                packet.WriteByte((sbyte)EClientToLogin.Client_Login_ReActivityDailyCharge);
                packet.WriteByte((byte)type);
                net.Send(packet);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDailyCharge, null);
            }
        }
    }

    /// <summary>
    /// Picks the container and header label for the current activityType, clears its rows, writes
    /// the date range, then builds one row per activity entry. The accumulated amount comes from
    /// DailyChargeVar and the day count from DailyChargeDayVar.
    /// </summary>
    public void UpdateActivityDailyCharge() {

        GameObject m_ActivityDailyChargeAwards = null;
        switch(activityType) {
            case ActivityDaliyType.Onecharge: {
                    m_ActivityDailyChargeAwards = m_ActivityDailyChargeAwards_4;
                    m_ActivityOnechargelabel.text = Language.Get("TextOnecharge");
                }
                break;
            case ActivityDaliyType.OneAccumulative: {
                    m_ActivityDailyChargeAwards = m_ActivityDailyChargeAwards_5;
                    int iDaliyCharge = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.DailyChargeVar);
                    m_ActivityOneAccumulativelabel.text = string.Format(Language.Get("TextOneAccumulative"), iDaliyCharge);
                }
                break;
            case ActivityDaliyType.ManyDaysCharge: {
                    m_ActivityDailyChargeAwards = m_ActivityDailyChargeAwards_6;
                    int iManyDay = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.DailyChargeDayVar);
                    m_ActivityManyDaysChargelabel.text = string.Format(Language.Get("TextManyDaysCharge"), iManyDay);
                }
                break;
        }
       
        ClearActivityDailyChargeAwards(m_ActivityDailyChargeAwards);
        ActivityTime();
        if (null == m_ActivityDailyChargeAwardTemplate || null == m_ActivityDailyChargeAwards) {
            return;
        }

        CItemManager itemManager = CGameWorld.GetItemManager();
        int count = itemManager.GetActivityDailyChargeCount();
        for (int i = 0; i < count; i++) {
            GameObject temp = m_ActivityDailyChargeAwardTemplate;
            GameObject item = NGUITools.AddChild(m_ActivityDailyChargeAwards, temp);

            IcActivityDailyChargeAwardItem chargeItem = item.GetComponent<IcActivityDailyChargeAwardItem>();
            if (chargeItem == null) {
                IcLog.LogError("IcDailyChargeAwardItem component can not be found in the template.");
                return;
            }

            chargeItem.UpdateData(i, activityType);

            // Indexer assignment replaces any existing key, where Add would throw.
            m_ActivityDailyChargeAwardDict[i] = chargeItem;
        }

        UIGrid grid = m_ActivityDailyChargeAwards.GetComponent<UIGrid>();
        if (grid != null) {
            grid.Reposition();
        }
    }

    public void UpdateActivityDailyChargeAward(int index) {
        IcActivityDailyChargeAwardItem value;
        if (m_ActivityDailyChargeAwardDict.TryGetValue(index, out value)) {
            value.UpdateOnReceive();
        }
    }

    private void ClearActivityDailyChargeAwards(GameObject m_ActivityDailyChargeAwards) {
        CUtil.DeleteAllChildren(m_ActivityDailyChargeAwards.gameObject);

        m_ActivityDailyChargeAwardDict.Clear();
    }

    /// <summary>
    /// Only for the three charge categories: it writes "label start~end" dates into m_tip, or null
    /// when the first activity entry is missing or has a zero start or end time. The times are
    /// treated as seconds after 1970-01-01, shifted to local time.
    /// </summary>
    public void ActivityTime() {
        if (m_classifyIndex == (int)eOperatingActivity.Onecharge || m_classifyIndex == (int)eOperatingActivity.OneAccumulative || m_classifyIndex == (int)eOperatingActivity.ManyDaysCharge) {
            if(m_remainTime == null) {
                return;
            }
            string timeString = null;
            stActivityDailyCharge acticityDaliy = CGameWorld.GetItemManager().GetActivityDailyChargeData(0);
            if (acticityDaliy != null && acticityDaliy.startTime > 0 && acticityDaliy.endTime > 0) {
                System.DateTime dt = new System.DateTime(1970, 1, 1);

                dt = System.TimeZone.CurrentTimeZone.ToLocalTime(dt);
                // Appending seven zeros to the decimal text multiplies by 10^7, turning seconds
                // into 100-nanosecond TimeSpan ticks: a startTime of 86400 becomes 864000000000
                // ticks, exactly one day after the epoch.
                long iStartVal = long.Parse(acticityDaliy.startTime + "0000000");

                System.TimeSpan toNow_start = new System.TimeSpan(iStartVal);
                System.DateTime dt_start = dt.Add(toNow_start);

                long iEndVal = long.Parse(acticityDaliy.endTime + "0000000");
                System.TimeSpan toNow_end = new System.TimeSpan(iEndVal);
                System.DateTime dt_end = dt.Add(toNow_end);

                string dateStart = dt_start.ToString("yyyy-MM-dd");
                string dateEnd = dt_end.ToString("yyyy-MM-dd");

                timeString = string.Format("{0} {1}~{2}", Language.Get("TextActivityDailyTime"), dateStart, dateEnd);

            }
            m_tip.text = timeString;
        }
    }
    #endregion

    #region nbuy
    /// <summary>
    /// Delegates the refresh to the HeroHuoYue panel's own component.
    /// </summary>
    public void UpdateHeroHuoYue() {
        IcOpActivityHeroHuoYue componet = m_classifyPanel[(int)eOperatingActivity.HeroHuoYue].GetComponent<IcOpActivityHeroHuoYue>();
        if(null != componet) {
            componet.UpdateInfo();
        }
    }
    #endregion

    /// <summary>
    /// Refreshes the red dots about once per regulator period instead of every frame.
    /// </summary>
    void Update() {
        if (m_regulator != null && m_regulator.IsReady()) {
            SetOperateTip();
        }
    }

    #region OperateTip
    /// <summary>
    /// Sets each category's red dot from its activity state. The daily-consume dot is kept off, and
    /// the notice-board dot stays lit until the board has been opened once.
    /// </summary>
    void SetOperateTip() {
        if (m_opActivityTips[(int)eOperatingActivity.OnlineGift] != null) {
            m_opActivityTips[(int)eOperatingActivity.OnlineGift].enabled = IcOpActivityData.HasOnlineGift();
        }
        if (m_opActivityTips[(int)eOperatingActivity.FortuneWheel] != null) {
            m_opActivityTips[(int)eOperatingActivity.FortuneWheel].enabled = CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0;
        }
        if (m_opActivityTips[(int)eOperatingActivity.DailyConsume] != null) {
            m_opActivityTips[(int)eOperatingActivity.DailyConsume].enabled = false;
        }
        if (m_opActivityTips[(int)eOperatingActivity.DailyCharge] != null) {
            m_opActivityTips[(int)eOperatingActivity.DailyCharge].enabled = CGameWorld.MainRole().HasDailyChargeAward();
        }
        if (m_opActivityTips[(int)eOperatingActivity.GrowthPlan] != null) {
            m_opActivityTips[(int)eOperatingActivity.GrowthPlan].enabled = CGameWorld.MainRole().HasGrowthPlanAward();
        }
        if (m_opActivityTips[(int)eOperatingActivity.NoticeBoard] != null) {
            m_opActivityTips[(int)eOperatingActivity.NoticeBoard].enabled = !IcPlayer.b_IsReadNoticeBoard;
        }
        if (m_opActivityTips[(int)eOperatingActivity.Onecharge] != null) {
            m_opActivityTips[(int)eOperatingActivity.Onecharge].enabled = CGameWorld.MainRole().HasActivityDailyCharge(4);
        }
        if (m_opActivityTips[(int)eOperatingActivity.OneAccumulative] != null) {
            m_opActivityTips[(int)eOperatingActivity.OneAccumulative].enabled = CGameWorld.MainRole().HasActivityDailyCharge(5);
        }
        if (m_opActivityTips[(int)eOperatingActivity.ManyDaysCharge] != null) {
            m_opActivityTips[(int)eOperatingActivity.ManyDaysCharge].enabled = CGameWorld.MainRole().HasActivityDailyCharge(6);
        }
        if (m_opActivityTips[(int)eOperatingActivity.HeroHuoYue] != null) {
            m_opActivityTips[(int)eOperatingActivity.HeroHuoYue].enabled = CGameWorld.GetHuoYueData().IsHaveHeroHuoYueAward();
        }
    }
    #endregion
}
