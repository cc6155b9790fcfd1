/*
 * Runs a game's main button menu in Unity: a horizontal row and a vertical column of buttons, plus
 * activity buttons, two third buttons and a system button. The role manager's button-guide lists
 * decide which buttons sit in the row and the column, and in what order. Clicks arrive through
 * UIEventListener carrying the slot index, which the trigger methods cast to an enum and turn into
 * window calls on IcCommonUIManager. SetSpreadButtons and SetShrinkButtons animate between the
 * spread and shrunk layouts with iTween, and the rotation callbacks then settle m_isClick,
 * ShrinkMenuEnable and button visibility. SetAddButtonEffect makes room for a newly unlocked
 * button and flies it in, and coroutines remove the effects afterwards. Start wires the listeners;
 * then Update's first successful login check calls InitGameData, which schedules SetInitState one
 * frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Attached to the menu root. The layout maths uses this object's own local position as the anchor,
/// and Start publishes the singleton reference.
/// </summary>
public class IcDynamicMenu : MonoBehaviour 
{
    /// <summary>
    /// Slot indices for m_allButtons. UIEventListener hands the same index back to TriggerButtons,
    /// so the inspector array order must follow this order.
    /// </summary>
    private enum Button_Type
    {
        BT_JueSe = 0,
        BT_BeiBao ,
        BT_QiangHua ,
        BT_BeiZhan ,
        BT_Shop ,
        BT_ZhaoHuan ,
        BT_HuoDong ,
        BT_SheJiao,
        BT_GongHui,
        /// <summary>
        /// Not a button: its value, 9, is the count that sizes m_allButtons, m_allButtonVets and
        /// both effect arrays.
        /// </summary>
        BT_MaxNum
    }

    /// <summary>
    /// Slot indices for m_allOthersButtons. SetDyButtonPos walks these values in declaration order,
    /// so reordering them changes which icons count before the OBT_Surprise slot.
    /// </summary>
    private enum Other_Button_Type
    {
        OBT_HuoYue,
        OBT_JingJi,
        OBT_PaiMing,
        OBT_OnlineGift,
        OBT_ChongZhi,
        OBT_Chat,
        OBT_OpActivity,
        OBT_QiRiActivity,
        OBT_HeroGift,
        OBT_XiaoZhuShou,
        OBT_GongGao,
        OBT_RedEnvelope,
        OBT_Surprise,
        OBT_Recruit,
        /// <summary>
        /// Count value, 14, that sizes m_allOthersButtons and the offset table in SetDyButtonPos.
        /// </summary>
        OBT_MAX_NUM
    }
    
    /// <summary>
    /// Slot indices for m_allThridButtons. In the shrunk layout slot i sits (2 - i) vertical steps
    /// above the anchor, so TBT_Shop is the higher of the two.
    /// </summary>
    private enum Thrid_Button_Type
    {
        TBT_Shop = 0,
        TBT_System,
        TBT_MAX_NUM
    }
    
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_MaxNum;
    private const int MAX_OBT_BUTTON_NUM = (int)Other_Button_Type.OBT_MAX_NUM;
    private const int MAX_THR_BUTTON_NUM = (int)Thrid_Button_Type.TBT_MAX_NUM;

    /// <summary>
    /// Distance between neighbouring slots of the horizontal row. Slots grow leftwards from the
    /// anchor, so slot k sits at MainPos.x - 95 * k.
    /// </summary>
    private const int HORIZONTAL_INTERVAL = 95;
    /// <summary>
    /// Distance between neighbouring slots of the vertical column and of the stacked third buttons.
    /// Slots grow upwards from the anchor.
    /// </summary>
    private const int VERTICAL_INTERVAL = 100;
    /// <summary>
    /// Animation time per slot of travel. A button moving three slots takes 3 * 0.05 = 0.15
    /// seconds, so every guide button moves at the same speed.
    /// </summary>
    private const float TIME_INTERVAL = 0.05f;
    [SerializeField]
    int ICON_SPACING = 70; // 脚底UI图标间距
    /// <summary>
    /// Set only in Start, so M_IcDynamic returns null until this component's Start has run.
    /// </summary>
    static IcDynamicMenu _IcDynamic;
    public static IcDynamicMenu M_IcDynamic()
    {
        return _IcDynamic;
    }

    /// <summary>
    /// Set once InitGameData gets past the app readiness check. Later calls return at once, so the
    /// button guides are initialised one time per component.
    /// </summary>
    bool isInit;
    /// <summary>
    /// Lets Update forward only the first frame on which LoginAllOk is seen.
    /// </summary>
    bool isLoginOk;
    // 初始化游戏所显示数据
    public void InitGameData()
    {
        // Returning here leaves isInit unset, so a later call, for example through CallBack, can
        // still run the setup.
        if (!CGameWorld.GetApp().init) return;
        if(isInit) return;
        isInit = true;

        // Button guides are rebuilt for the current level before SetDyButtonPos lays out the
        // activity icons. SetInitState reads those guide lists a frame later.
        int iLvl = CGameWorld.MainRole().GetLevel();
        CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
        CGameWorld.GetUIDataManager().IsSaveButtonGuide = true;
        SetDyButtonPos();
        // SetInitState waits one frame through the coroutine, by which time the guide state and
        // flags set just above are in place.
        StartCoroutine(SetInitStateNextFrame());
    }

    IEnumerator SetInitStateNextFrame()
    {
        // Yielding 0 resumes on the next frame.
        yield return 0;
        SetInitState(); 
    }


    void Update()
    {
        // Checked every frame. isLoginOk turns the first frame with LoginAllOk into a one-time
        // call, even when InitGameData returns early.
        if (CGameWorld.GetApp().LoginAllOk && !isLoginOk) {
            InitGameData();
            isLoginOk = true;
        }

        // A non-zero SaveButtonGUide is a pending guide id. Once IsContainGuideButtonId no longer
        // reports it, the button for the current level is animated in and the id is cleared to 0,
        // so the effect plays once per pending id.
        if(CGameWorld.GetUIDataManager().SaveButtonGUide != 0)
        {
            if(!CGameWorld.GetUIDataManager().IsContainGuideButtonId(CGameWorld.GetUIDataManager().SaveButtonGUide))
            {
                int iLvl = CGameWorld.MainRole().GetLevel();
                // At level 1 no animation plays, but the pending id is still cleared below.
                if(iLvl > 1)
                {
                    SetAddButtonEffect(iLvl);
                }
                CGameWorld.GetUIDataManager().SaveButtonGUide = 0;
            }
        }

        UpdateButtonShow();
    }

    /// <summary>
    /// 显示按钮效果
    /// </summary>
    private void UpdateButtonShow()
    {
        // The level check below runs only when m_newRegulator exists and its IsReady returns true.
        if (null != m_newRegulator &&
            true == m_newRegulator.IsReady())
        {
            int iRoleLevelParam = CGameWorld.MainRole().GetLevel();

            // Levels below 21 stop here; for those levels the new-button animation comes only from
            // the SaveButtonGUide check in Update.
            if (iRoleLevelParam < 21) return;

            // m_iOldLvl starts at -1, so the first ready check at level 21 or higher always plays
            // SetAddButtonEffect for the current level. After that it plays only when the level
            // changes, for example from 25 to 26.
            if (m_iOldLvl != iRoleLevelParam)
            {
                m_iOldLvl = iRoleLevelParam;

                SetAddButtonEffect(m_iOldLvl);
            }
        }
    }

    private IEnumerator SetSetButtonNextFrame()
    {
        yield return 0;
    }

    void Start()
    {
        // Starts from the spread state. SetInitState and OnEnable read this flag, where false
        // means spread and true means shrunk.
        CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
        // Listeners are attached before the first tick or click can arrive.
        InitButtons();
        // Both countdowns tick once per second, starting now. Each tick method cancels its own
        // repeat when its activity or gift is gone, and nothing in this class restarts them.
        InvokeRepeating("TickOnlineGift", 0, 1.0f);
        InvokeRepeating("TickHeroGift", 0, 1.0f);

        // Uses = rather than +=, so this replaces any onClick handler already on the Facebook
        // button.
        if (null != m_faceBook) { UIEventListener.Get(m_faceBook).onClick = FaceBookBtn; }
        _IcDynamic = this;
    }

    /// <summary>
    /// Delegates to InitGameData, so the app readiness and isInit guards still apply; args is
    /// ignored.
    /// </summary>
    void CallBack(object[] args)
    {
        InitGameData();
    }

    // 设置菜单初始状态
    void SetInitState()
    {
        // Stops tweens on guide-listed buttons first, so an animation still running cannot move a
        // button after the positions below are assigned.
        StopAllItween();
        if (CGameWorld.GetUIDataManager() != null)
        {
            // The shrink flag lives in the UI data manager, so the menu resumes the state it was
            // last left in. Without the manager, m_isClick keeps its current value.
            m_isClick = CGameWorld.GetUIDataManager().ShrinkMenuEnable;
            IsMakeClick = m_isClick;
        }

        // Shrunk layout: every guide button is stacked on the anchor, the system button one step
        // above, and the two third buttons 200 and 100 above.
        if (m_isClick)
        {
            int iMaxNum = HoriontalButtonGuide.Count;
            for (int i = 0; i < iMaxNum; ++i)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }
            iMaxNum = VerticalButtonGuide.Count;
            for (int i = 0; i < iMaxNum; ++i)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = MainPos;
            }

            if (null != m_systemButton) { m_systemButton.transform.localPosition = new Vector3(MainPos.x, VERTICAL_INTERVAL + MainPos.y, MainPos.z); }
            for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
            {
                if (null != m_allThridButtons[i]) { m_allThridButtons[i].transform.localPosition = new Vector3(MainPos.x, (MAX_THR_BUTTON_NUM - i) * VERTICAL_INTERVAL + MainPos.y, MainPos.z); }
            }

            // Applies the shrunk end state at once, with no animation: guide buttons hidden, third
            // and system buttons shown, rotate object at 0 degrees.
            OnCompleteFalseRotate();

        }
        else
        {
            // Applies the spread end state at once: m_isClick false, rotate object at 180 degrees,
            // third buttons hidden.
            OnCompleteTrueRotate();

            // When online, every main button is hidden first, so that only the buttons in the
            // guide lists reappear below.
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; ++i)
                {
                    m_allButtons[i].SetActive(false);
                }
            }

            int iMaxNum = HoriontalButtonGuide.Count;
            for (int i = 0; i < iMaxNum; ++i)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // Entry i of n sits n - i slots left of the anchor, so the first entry is farthest
                // out. With n = 3 the x offsets are -285, -190 and -95.
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3
                 (
                    MainPos.x - Math.Abs(iMaxNum - i) * HORIZONTAL_INTERVAL,
                    MainPos.y,
                    MainPos.z
                 );
            }
            iMaxNum = VerticalButtonGuide.Count;
            for (int i = 0; i < iMaxNum; ++i)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
                // Same scheme upwards: with n = 2 the entries sit 200 and 100 above the anchor.
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3
                (
                   MainPos.x,
                   MainPos.y + Mathf.Abs(iMaxNum - i) * VERTICAL_INTERVAL,
                   MainPos.z
                );
            }

            // In the spread layout the system and third buttons are hidden and parked on the
            // anchor, ready to rise when the menu shrinks.
            if (null != m_systemButton)
            {
                m_systemButton.SetActive(false);
                m_systemButton.transform.localPosition = MainPos;
            }
            for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
            {
                if (null != m_allThridButtons[i])
                {
                    m_allThridButtons[i].SetActive(false);
                    m_allThridButtons[i].transform.localPosition = MainPos;
                }
            }

            // Records the BT_QiangHua button's spread position and collider in the Make
            // properties.
            MakePosition = m_allButtons[(int)Button_Type.BT_QiangHua].transform.localPosition;
            MakeCollider = m_allButtons[(int)Button_Type.BT_QiangHua].GetComponent<BoxCollider>();

            // Snapshots each button's spread position as its resting spot. SetAddButtonEffect
            // shifts buttons from these saved spots rather than from positions a tween may still
            // be changing.
            for (int i = 0; i < MAX_BUTTON_NUM; ++i)
            {
                if (null != m_allButtons[i])
                {
                    m_allButtonVets[i] = m_allButtons[i].transform.localPosition;
                }
            }
        }
    }

    /// <summary>
    /// Looks up the transform on first use and reuses it afterwards.
    /// </summary>
    Transform CacheMainTrans
    {
        get 
		{ 
			if( m_mainTransform == null ){ m_mainTransform = transform; }
			return m_mainTransform; 
		}
    }

    /// <summary>
    /// Anchor for every layout in this class: all slot positions are offsets from this object's
    /// local position.
    /// </summary>
    Vector3 MainPos
    {
        get { return CacheMainTrans.localPosition; }
    }

    // 初始化界面按钮
    void InitButtons()
    {
        // Passing i to UIEventListener.Get makes onClickIndex report i, which TriggerButtons casts
        // to Button_Type. Null slots are skipped and get no handler.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (null != m_allButtons[i]) { UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons; }
        }
        for (int i = 0; i < MAX_OBT_BUTTON_NUM; ++i)
        {
            if (null != m_allOthersButtons[i]) { UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex += TriggerOtherButtons; }
        }
        // Activity buttons start visible only when their activity is open. The online-gift and
        // hero-gift buttons are then kept current by the per-second ticks.
        GameObject pActBtn = m_allOthersButtons[(int)Other_Button_Type.OBT_OpActivity];
        if (null != pActBtn)
        {
            // Shown only when IcOpActivityData.Count() is above zero.
            pActBtn.SetActive(IcOpActivityData.Count() > 0);
        }
        GameObject pQiRi = m_allOthersButtons[(int)Other_Button_Type.OBT_QiRiActivity];
        if (pQiRi != null)
        {
            pQiRi.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) && CGameWorld.MainRole().IsNew7Day());
        }
        GameObject pHeroGift = m_allOthersButtons[(int)Other_Button_Type.OBT_HeroGift];
        if (pHeroGift != null)
        {
            // Needs all four conditions: the QiRi activity UI open, IsNew7Day true, the JiHuo
            // state set and the LiBao_0 state not set. TickHeroGift checks the same states again
            // each second.
            pHeroGift.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) && CGameWorld.MainRole().IsNew7Day() && 
                                CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo) &&
                                !CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0));  
        }
        GameObject pRedEnvelope = m_allOthersButtons[(int)Other_Button_Type.OBT_RedEnvelope];
        if (pRedEnvelope != null)
        {
            pRedEnvelope.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.ERedEnvelope));
        }
        GameObject GongGao = m_allOthersButtons[(int)Other_Button_Type.OBT_GongGao];
        if (GongGao != null)
        {
            GongGao.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.EGongGao));
        }
        // The Facebook button follows the FaceBook activity switch; its click handler was set in
        // Start.
        if (null != m_faceBook) { m_faceBook.SetActive(IcOpActivityManager.IsOpenUI(EActivityUIType.FaceBook)); }

        for (int i = 0; i<MAX_THR_BUTTON_NUM; ++i )
        {
            // Third buttons get the same indexed wiring, and TriggerThridButton casts the index to
            // Thrid_Button_Type.
            if (null != m_allThridButtons[i]) { UIEventListener.Get(m_allThridButtons[i], i).onClickIndex += TriggerThridButton; }
        }
        // The system button uses the plain onClick, without an index.
        if (null != m_systemButton) { UIEventListener.Get(m_systemButton).onClick += TriggerSystemButton; }
    }

    /// <summary>
    /// Removes each handler added in InitButtons, using the same slot index, and stops both
    /// repeating ticks, so none of them fires on a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (null != m_allButtons[i]) { UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons; }
        }
        for (int i = 0; i < MAX_OBT_BUTTON_NUM; ++i)
        {
            if (null != m_allOthersButtons[i]) { UIEventListener.Get(m_allOthersButtons[i], i).onClickIndex -= TriggerOtherButtons; }
        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (null != m_allThridButtons[i]) { UIEventListener.Get(m_allThridButtons[i], i).onClickIndex -= TriggerThridButton; }
        }
        if (null != m_systemButton) { UIEventListener.Get(m_systemButton).onClick -= TriggerSystemButton; }

        CancelInvoke("TickOnlineGift");
        CancelInvoke("TickHeroGift");
    }

    /// <summary>
    /// Routes a main-button click by slot index. Most cases first call SetWindow with GetMapType()
    /// and false, then ShowWindow with the panel name, then let the new-player guide advance
    /// through HandleGuild.
    /// </summary>
    void TriggerButtons(GameObject go, int iIndex)
    {
        // Every main button is ignored while CGameWorld.CanLongerClick is false. The other, third
        // and system buttons have no such gate.
        if (!CGameWorld.CanLongerClick)
        {
            return;
        }
		
		Button_Type currentType = (Button_Type)iIndex;
        switch (currentType)
        {
            case Button_Type.BT_JueSe:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("zhaohuanpanel");
                    // The Instance null test comes first in this condition, so it guards the
                    // IsInNewGuild read that follows.
                    if(IcNewGuideManagerUI.Instance != null && IcNewGuideManagerUI.Instance.IsInNewGuild)
                        IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_BeiBao:
                {
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("equippanel");

                    if (IcNewGuideManagerUI.Instance != null)
                        IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_QiangHua:
            {
                    IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    // IsCanStrength picks the first servant in formation slots 0 to 2 that can be
                    // strengthened. When one exists, it is stored as SelectRole before the panel
                    // is shown.
                    IcRole role = null;
                    if (IsCanStrength(out role))
                    {
                        CGameWorld.GetUIDataManager().SelectRole = role;
                        IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                    }
                    if (IcNewGuideManagerUI.Instance != null)
                        IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_BeiZhan:
                {
			    	IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
			    	IcCommonUIManager.Instance.ShowWindow ("zhenpanel");

                    if (IcNewGuideManagerUI.Instance != null)
                        IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_Shop:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("shoppanel");
                }
                break;
            case Button_Type.BT_ZhaoHuan:
                {
                    // Any lottery manager that already exists is deleted first, so ShowWindow is
                    // called with no lottery window present.
                    if (null != IcCommonUIManager.Instance.LotteryUIManage)
                    {
                        IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
                    }
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("lotterypanel");
                    if (IcNewGuideManagerUI.Instance != null)
                        IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Button_Type.BT_HuoDong:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel");
                }
                break;
            case Button_Type.BT_SheJiao:
                {

                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("socialitypanel");
                }
                break;
            case Button_Type.BT_GongHui:
                {
                    // Level gate: below the panel's level limit, a formatted message naming that
                    // limit is queued and the click ends before any window changes.
                    int limitLv = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
                    if (CGameWorld.MainRole().GetLevel() < limitLv)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GongHui_Level"), limitLv));
                        return;
                    }
                    // A guild id below 1 counts as having no guild; that opens guildpanel and sets
                    // BGuildFirstTime to false. Otherwise myguildpanel opens.
                    if (CGameWorld.MainRole().m_iGuildId < 1)
                    {
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                        IcCommonUIManager.Instance.ShowWindow("guildpanel");
                        CGameWorld.GetUIDataManager().BGuildFirstTime = false;
                    }
                    else
                    {
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                        IcCommonUIManager.Instance.ShowWindow("myguildpanel");
                    }
                }
                break;
			default:
				break;
        }
    }

    /// <summary>
    /// Routes activity and side-button clicks by slot index. Every declared button has a case, so
    /// only an out-of-range index such as OBT_MAX_NUM falls through and does nothing.
    /// </summary>
    void TriggerOtherButtons(GameObject go, int iIndex)
    {
        Other_Button_Type currentType = (Other_Button_Type)iIndex;
        switch (currentType)
        {
            case Other_Button_Type.OBT_HuoYue:
                {
                    // Same level gate as the guild button, keyed here on EMD_HuoYue. gotoTarget is
                    // set before the libao panel opens.
                    int limitLv = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HuoYue);
                    if (CGameWorld.MainRole().GetLevel() < limitLv)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuoYue_Level"), limitLv));
                        return;
                    }
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HuoYue;
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("libaopanel");
                }
                break;
            case Other_Button_Type.OBT_JingJi:
                {
                    int limitLv = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
                    if (CGameWorld.MainRole().GetLevel() < limitLv)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), limitLv));
                        return;
                    }
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("activitypanel");
                    // Here gotoTarget is assigned after the activity panel is shown.
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                }
                break;
            case Other_Button_Type.OBT_PaiMing:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("rankingpanel");

                }
                break;

            case Other_Button_Type.OBT_OnlineGift:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("opActivity");
                }
                break;
            case Other_Button_Type.OBT_ChongZhi:
                {

                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("chargepanel");
                }
                break;
            case Other_Button_Type.OBT_OpActivity:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("opActivity");
                }
                break;
            // Both the QiRi activity button and the hero gift button open the QiRiActivity window.
            case Other_Button_Type.OBT_QiRiActivity:
            case Other_Button_Type.OBT_HeroGift:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("QiRiActivity");  
                }
                break;
            case Other_Button_Type.OBT_Chat:
                {

                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("citychat");
                }
                break;
            case Other_Button_Type.OBT_XiaoZhuShou:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("aidepanel");
                    if (IcNewGuideManagerUI.Instance != null)
                        IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case Other_Button_Type.OBT_GongGao:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("announcepanel");
                }
                break;
            case Other_Button_Type.OBT_RedEnvelope:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("redenvelopePanel");
                }
                break;
			case Other_Button_Type.OBT_Surprise:
				{
				    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
				    IcCommonUIManager.Instance.ShowWindow("godgivesurprise");
				}
				break;
            case Other_Button_Type.OBT_Recruit:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("recruitpanel");
                }
                break;
        }
    }
    /// <summary>
    /// Handles the two third buttons: TBT_Shop opens the same shop window as BT_Shop, and
    /// TBT_System opens the same system window as the system button.
    /// </summary>
    void TriggerThridButton(GameObject go, int iIndex)
    {
        Thrid_Button_Type currentType = (Thrid_Button_Type)iIndex;
        switch (currentType)
        {
            case Thrid_Button_Type.TBT_Shop:
                {
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("shoppanel");
                }
                break;
            case Thrid_Button_Type.TBT_System:
                {
				    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("systempanel");
                }
                break;
        }
    }
    /// <summary>
    /// Opens the system window the same way as TBT_System.
    /// </summary>
    void TriggerSystemButton(GameObject go)
    {
	    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("systempanel");
    }
#region 设置头像上开启功能的红点

    // 根据当前等级设置添加按钮
    public void SetAddButtonEffect(int ilvl)
    {
        IcButtonGuide btn = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(ilvl);
        if (btn != null)
        {
            // Running tweens are stopped before positions are read, so the saved spots below are
            // used from a standstill.
            StopAllItween();
            bool bShowHoriontal = false;
            IcButtonGuide maxIdBtn = CGameWorld.GetRoleManager().GetMaxGuideIdButtonBaseLvl(ilvl, out bShowHoriontal);
            Vector3 v3 = Vector3.zero;
            if(maxIdBtn != null)
            {
                // The new button takes over the current position of the button with the highest
                // guide id for this level.
                v3 = m_allButtons[maxIdBtn.m_iButtonIndex].transform.localPosition;

                if (bShowHoriontal)
                {
                    int iMaxNum = HoriontalButtonGuide.Count;
                    for (int i = 0; i < iMaxNum; ++i)
                    {
                        // Each row button with a guide id up to maxIdBtn's is snapped to its saved
                        // spot, and its saved spot moves one slot further left. It then tweens
                        // there in 0.2 seconds: a button saved at MainPos.x - 190 ends at
                        // MainPos.x - 285.
                        if (HoriontalButtonGuide[i].m_iGuideId <= maxIdBtn.m_iGuideId)
                        {
                            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex];
                            m_allButtonVets[HoriontalButtonGuide[i].m_iButtonIndex] = new Vector3
                             (
                                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL,
                                MainPos.y,
                                MainPos.z
                             );

							iTween.MoveTo( m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash( "x", m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition.x - HORIZONTAL_INTERVAL, 
							                                                                                  "time", 0.2f,
							                                                                                  "islocal", true,
							                                                                                  "easetype", iTween.EaseType.linear));
                        }
                    }
                }
                else
                {
					int iMaxNum = VerticalButtonGuide.Count;
					for (int i = 0; i < iMaxNum; ++i)
					{
						// Column version: buttons with guide ids up to maxIdBtn's move one slot
						// up, for example from 100 to 200 above the anchor.
						if (VerticalButtonGuide[i].m_iGuideId <= maxIdBtn.m_iGuideId)
						{
							m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = m_allButtonVets[VerticalButtonGuide[i].m_iButtonIndex];
							m_allButtonVets[VerticalButtonGuide[i].m_iButtonIndex] = new Vector3
							(
								MainPos.x,
								m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition.y + VERTICAL_INTERVAL,
								MainPos.z
							);

							iTween.MoveTo( m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash( "y", m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition.y + VERTICAL_INTERVAL, 
							                                                                                 "time", 0.2f,
							                                                                                 "islocal", true,
							                                                                                 "easetype", iTween.EaseType.linear));
						}
					}
                }
            }
            else
            {
                StopAllItween();
                if (bShowHoriontal)
                {
                    // No slot to take, so the button goes one place beyond the current count. With
                    // 3 row buttons, x = MainPos.x - 95 * 4 = MainPos.x - 380.
                    int iIndex = HoriontalButtonGuide.Count + 1;
                    v3 = new Vector3
                    (
                       MainPos.x - HORIZONTAL_INTERVAL * iIndex,
                       MainPos.y,
                       MainPos.z
                    );
                }
                else
                {
                    int iIndex = VerticalButtonGuide.Count + 1;
                    v3 = new Vector3
                    (
                       MainPos.x,
                       VERTICAL_INTERVAL * iIndex + MainPos.y,
                       MainPos.z
                    );
                }
            }
            // Saved as the new button's resting spot, so a later SetAddButtonEffect shifts it from
            // there.
            m_allButtonVets[btn.m_iButtonIndex] = v3;

            SetDynamicButton(m_allButtons[btn.m_iButtonIndex], btn.m_iButtonIndex, v3);

            CGameWorld.GetRoleManager().SetCurrentLvlButtonGuide(CGameWorld.MainRole().GetLevel());
        }
    }

    /// <summary>
    /// Only guide-listed buttons are stopped; tweens on the system button, the third buttons and
    /// the rotate object keep running.
    /// </summary>
    void StopAllItween()
    {
        int iMaxNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            iTween.Stop(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex]);
        }
        iMaxNum = VerticalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            iTween.Stop(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex]);
        }
    }

    /// <summary>
    /// Starts the fly-in coroutine. When a dynamic effect prefab is set, it also spawns that effect
    /// under the button's parent at the target position, scaled 100 by 100, and schedules
    /// DeleteEffect to remove it. The effect is kept in m_buttonEffect so OnEnable can remove a
    /// leftover one.
    /// </summary>
    void SetDynamicButton(GameObject go, int iIndex, Vector3 v)
    {
        StartCoroutine(MoveButton(iIndex, v));
        SetButtonBg(true);
        if (null != m_dynamicButtonEffect)
        {
            m_buttonEffect[iIndex] = CUtil.AddChild(go.transform.parent.gameObject, m_dynamicButtonEffect);
            m_buttonEffect[iIndex].transform.localPosition = v;
            m_buttonEffect[iIndex].transform.localScale = new Vector3(100, 100, 1);
            StartCoroutine(DeleteEffect(m_buttonEffect[iIndex], iIndex, v));
        }

        // While the new-player guide is active, the first IcGuideSpriteUI found on the button or
        // under it is switched into its guide state.
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            IcGuideSpriteUI icButtonSprite = go.GetComponentInChildren<IcGuideSpriteUI>();
            if (icButtonSprite != null)
            {
                icButtonSprite.SetNewGuide();
            }
        }
    } 

    /// <summary>
    /// Flies a button in: it is activated and placed at a start point built from GetScreenVector;
    /// for (1280, 720) that point is (-585, 435, -10). The button is held there for one second,
    /// then tweened to v over one second. Counting from the start, the move begins at 1 s, arrives
    /// at 2 s, and the move effect is removed at 2.5 s.
    /// </summary>
    IEnumerator MoveButton(int iIndex, Vector3 v)
    {
        GameObject moveEffect = null;
        if (null != m_moveEffect)
        {
            // The move effect is attached under the button so it travels with it. It is also
            // stored in m_buttonMoveEffect so OnEnable can clean it up.
            moveEffect = CUtil.AddChild(m_allButtons[iIndex], m_moveEffect);
            m_buttonMoveEffect[iIndex] = moveEffect;
        }

        m_allButtons[iIndex].SetActive(true);

		Vector2 v2 = CGameWorld.GetUIDataManager().GetScreenVector();

        m_allButtons[iIndex].transform.localPosition = new Vector3(-v2.x / 2.0f + 55.0f, v2.y / 2.0f + 75.0f, -10.0f);

        yield return new WaitForSeconds(1f);

        iTween.MoveTo( m_allButtons[iIndex],
        iTween.Hash("position", v,
        "time", 1f,
        "islocal", true,
        "easetype", iTween.EaseType.linear));

        StartCoroutine(DeleteMoveEffect(moveEffect, iIndex));

    }

    /// <summary>
    /// Runs alongside MoveButton. At 2.01 s, just after the 2 s arrival, the button is forced
    /// active at v. At 2.81 s the effect is destroyed and SetButtonBg(false) is called.
    /// </summary>
    IEnumerator DeleteEffect(GameObject effect, int iIndex, Vector3 v)
    {
        yield return new WaitForSeconds(2.01f); // 这里改了相关特效 和 总体播放过程时长，需要对应修改

        m_allButtons[iIndex].SetActive(true);
        m_allButtons[iIndex].transform.localPosition = v;
        yield return new WaitForSeconds(0.8f);
        if (null != effect)
        {
            CUtil.Destroy(effect);
        }
        SetButtonBg(false);
    }

    /// <summary>
    /// Destroys the move effect 1.5 s after the tween starts, which is 0.5 s after arrival. Nothing
    /// is destroyed when no move effect prefab was set.
    /// </summary>
    IEnumerator DeleteMoveEffect(GameObject moveEffect, int iIndex)
    {
        yield return new WaitForSeconds(1.5f); // 这里改了相关特效 和 总体播放过程时长，需要对应修改
        if (null != moveEffect)
        {
            CUtil.Destroy(moveEffect);
            CUtil.Destroy(m_buttonMoveEffect[iIndex]);
        }
    }
#endregion

    /// <summary>
    /// Re-enabling rebuilds guide state, clears leftover effect objects and lays the menu out again
    /// in the spread form.
    /// </summary>
    void OnEnable()
    {
        if (CGameWorld.MainRole() != null)
        {
            // Outside the new-player guide, the guides are rebuilt when the level is above 20 or
            // the role manager has no guide for the current level.
            if (!IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                int iLvl = CGameWorld.MainRole().GetLevel();
                if (iLvl > 20 || null == CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(iLvl))
                {
                    CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
                }
            }
        }

        SetButtonBg(false);
        // Destroys any effect objects still recorded from an earlier fly-in.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (null != m_buttonEffect[i]) CUtil.Destroy(m_buttonEffect[i]);
            if (null != m_buttonMoveEffect[i]) CUtil.Destroy(m_buttonMoveEffect[i]);
        }

        // A shrunk menu is reset by clearing the flag first, so the SetInitState run a frame later
        // takes the spread branch. Either way, the menu comes back spread.
        if (CGameWorld.GetUIDataManager().ShrinkMenuEnable)
        {
            CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;

            StartCoroutine(SetInitStateNextFrame());
        }
        else
        {
            // Same spread layout as in SetInitState, applied immediately.
            if (CGameWorld.IsGameOnline())
            {
                for (int i = 0; i < MAX_BUTTON_NUM; ++i)
                {
                    m_allButtons[i].SetActive(false);
                }
            }

            int iMaxNum = HoriontalButtonGuide.Count;
            for (int i = 0; i < iMaxNum; ++i)
            {
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3
                 (
                    MainPos.x - Math.Abs(iMaxNum - i) * HORIZONTAL_INTERVAL,
                    MainPos.y,
                    MainPos.z
                 );
            }
            iMaxNum = VerticalButtonGuide.Count;
            for (int i = 0; i < iMaxNum; ++i)
            {
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
                m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].transform.localPosition = new Vector3
                (
                   MainPos.x,
                   MainPos.y + Mathf.Abs(iMaxNum - i) * VERTICAL_INTERVAL,
                   MainPos.z
                );
            }
        }

        // 激活上线显示领取物品按钮
        ShowGodGiveBtn();

    }

    void OnDisable()
    { }

    /// <summary>
    /// Read live from the role manager on every access, so counts can differ between calls once the
    /// guides are rebuilt.
    /// </summary>
    List<IcButtonGuide> HoriontalButtonGuide
    {
        get { return CGameWorld.GetRoleManager().HorizontalButtonGuides; }
    }
    List<IcButtonGuide> VerticalButtonGuide
    {
        get { return CGameWorld.GetRoleManager().VerticalButtonGuides; }
    }
    /// <summary>
    /// Toggles the menu. While it is shrunk (m_isClick true), the guides are rebuilt for the
    /// current level and the buttons spread; otherwise they shrink.
    /// </summary>
    void OnClick()
    {
        if (m_isClick)
        {
            if (CGameWorld.MainRole() != null)
            {
                int iLvl = CGameWorld.MainRole().GetLevel();
                CGameWorld.GetRoleManager().SetInitButtonGuide(iLvl);
            }
            SetSpreadButtons();
        }
        else
        {
            SetShrinkButtons();
        }
    }

    /// <summary>
    /// Tweens every guide button out to its spread slot, with time growing with distance. With 3
    /// row buttons, entry 0 travels 285 in 0.15 s and entry 2 travels 95 in 0.05 s.
    /// </summary>
    void SetSpreadButtons()
    {
        int iMaxNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x - Math.Abs(iMaxNum - i) * HORIZONTAL_INTERVAL,
                                                                                   "time", Math.Abs(iMaxNum - i) * TIME_INTERVAL,
                                                                                   "islocal", true,
                                                                                   "easetype", iTween.EaseType.linear));
            }
        }
        iMaxNum = VerticalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            if (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", MainPos.y + Math.Abs(iMaxNum - i) * VERTICAL_INTERVAL,
                                                                                   "time", Math.Abs(iMaxNum - i) * TIME_INTERVAL,
                                                                                   "islocal", true,
                                                                                   "easetype", iTween.EaseType.linear));
            }
        }
        // iMaxNum now holds the column count, so the rotation lasts 0.05 s per column button, or 0
        // s when the column is empty. Its callbacks are looked up by name on this GameObject, so
        // renaming OnStartTrueRotate or OnCompleteTrueRotate breaks the spread.
        iTween.RotateTo(m_rotateObj,
                        iTween.Hash("z", 180f,
                                    "islocal", true,
                                    "time", TIME_INTERVAL * iMaxNum,
                                    "onstart", "OnStartTrueRotate",
                                    "onstarttarget", gameObject,
                                    "oncomplete", "OnCompleteTrueRotate",
                                    "oncompletetarget", gameObject));

        if (null != m_systemButton)
        {
            // Keeps the duration at one step (0.05 s) when the column is empty.
            int iBiggerNum = (iMaxNum == 0) ? 1 : iMaxNum;
            iTween.MoveTo(m_systemButton, iTween.Hash("y", MainPos.y,
                                               "time", iBiggerNum * TIME_INTERVAL,
                                               "islocal", true,
                                               "easetype", iTween.EaseType.linear));
        }
        // Third buttons drop to the anchor. Slot 0 moves for 0.1 s from the start, and slot 1
        // moves for 0.05 s after a 0.05 s delay, so both land at 0.1 s.
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (null != m_allThridButtons[i])
            {
                const int iBig = MAX_THR_BUTTON_NUM;
                iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", MainPos.y,
                                                  "time", (iBig - i) * TIME_INTERVAL,
                                                  "delay", i * TIME_INTERVAL,
                                                  "islocal", true,
                                                  "easetype", iTween.EaseType.linear));
            }
        }
    }

    /// <summary>
    /// True while the menu is shrunk.
    /// </summary>
    public bool IsClick
    { get { return m_isClick; } }
    Vector3 MakePosition
    { get; set; }
    BoxCollider MakeCollider
    { get; set; }
    bool IsMakeClick
    { get; set; }

    /// <summary>
    /// Start of the spread rotation. The cover collider stays enabled until a completion callback
    /// disables it, guide buttons become visible before they travel, and the system button is
    /// hidden.
    /// </summary>
    void OnStartTrueRotate()
    {
        m_covercollider.enabled = true;
        int iMaxNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }
        iMaxNum = VerticalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(true);
        }
        if (null != m_systemButton) m_systemButton.SetActive(false);
    }

    /// <summary>
    /// End state of the spread. SetInitState also calls it directly, so it must not rely on a tween
    /// having run.
    /// </summary>
    void OnCompleteTrueRotate()
    {
        m_isClick = false;
        IsMakeClick = m_isClick;
        MakePosition = m_allButtons[(int)Button_Type.BT_QiangHua].transform.localPosition;
        MakeCollider = m_allButtons[(int)Button_Type.BT_QiangHua].GetComponent<BoxCollider>();
        if (CGameWorld.GetUIDataManager() != null) CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        // Sets the final angle explicitly, which also covers a zero-length rotation.
        m_rotateObj.transform.localEulerAngles = new Vector3(0, 0, 180);
        m_covercollider.enabled = false;

        // The city hand UI, when present, refreshes its operate tip for the new state.
        if (null != IcCommonUIManager.Instance.CityHandUIManage) IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();

        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (null != m_allThridButtons[i]) m_allThridButtons[i].SetActive(false);
        }
    }

    void OnStartFalseRotate()
    {
        m_covercollider.enabled = true;
    }

    /// <summary>
    /// End state of the shrink, also called directly from SetInitState: guide buttons hidden, third
    /// and system buttons shown.
    /// </summary>
    void OnCompleteFalseRotate()
    {
        m_isClick = true;
        IsMakeClick = m_isClick;
        if (CGameWorld.GetUIDataManager() != null) CGameWorld.GetUIDataManager().ShrinkMenuEnable = m_isClick;
        m_rotateObj.transform.localEulerAngles = new Vector3(0, 0, 0);
        int iMaxNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }
        iMaxNum = VerticalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            m_allButtons[VerticalButtonGuide[i].m_iButtonIndex].SetActive(false);
        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            if (null != m_allThridButtons[i]) m_allThridButtons[i].SetActive(true);
        }
        if (null != m_systemButton) m_systemButton.SetActive(true);
        m_covercollider.enabled = false;
        if (null != IcCommonUIManager.Instance.CityHandUIManage) IcCommonUIManager.Instance.CityHandUIManage.SetOperateTip();
    }

    /// <summary>
    /// Tweens every guide button back to the anchor. Entry i starts i steps late and moves for n -
    /// i steps, so all arrive together: with n = 3, entry 0 runs 0.15 s, and entry 2 waits 0.1 s
    /// then runs 0.05 s.
    /// </summary>
    void SetShrinkButtons()
    {
        // IsMakeClick is set to true and TriggerStrengthButton then flips it. Because IsClick is
        // still false here, m_strengthFortyLvlParent is hidden and IsMakeClick becomes false until
        // OnCompleteFalseRotate sets it true.
        IsMakeClick = true;
        TriggerStrengthButton();
        int iMaxNum = HoriontalButtonGuide.Count;
        for (int i = 0; i < iMaxNum; ++i)
        {
            if (m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[HoriontalButtonGuide[i].m_iButtonIndex], iTween.Hash("x", MainPos.x,
                                                                "time", Math.Abs(iMaxNum - i) * TIME_INTERVAL,
                                                                "delay", i * TIME_INTERVAL,
                                                                "islocal", true,
                                                                "easetype", iTween.EaseType.linear));
            }
        }
        int iVerticalNum = VerticalButtonGuide.Count;
        for (int i = 0; i < iVerticalNum; ++i)
        {
            if (m_allButtons[VerticalButtonGuide[i].m_iButtonIndex] != null)
            {
                iTween.MoveTo(m_allButtons[VerticalButtonGuide[i].m_iButtonIndex], iTween.Hash("y", MainPos.y,
                                                                "time", Math.Abs(iVerticalNum - i) * TIME_INTERVAL,
                                                                "delay", i * TIME_INTERVAL,
                                                                "islocal", true,
                                                                "easetype", iTween.EaseType.linear));
            }
        }
        // This rotation takes its length from the row count and turns to 0 degrees;
        // OnCompleteFalseRotate then finalises the shrunk state.
        iTween.RotateTo(m_rotateObj,
                        iTween.Hash("z", 0f,
                                    "islocal", true,
                                    "time", TIME_INTERVAL * iMaxNum,
                                    "onstart", "OnStartFalseRotate",
                                    "onstarttarget", gameObject,
                                    "oncomplete", "OnCompleteFalseRotate",
                                    "oncompletetarget", gameObject));
        if (null != m_systemButton)
        {
            // At least one step long; the system button rises to one step above the anchor.
            int iBiggerNum = (iVerticalNum == 0) ? 1 : iVerticalNum;
            iTween.MoveTo(m_systemButton, iTween.Hash("y",  VERTICAL_INTERVAL + MainPos.y,
                                               "time", iBiggerNum * TIME_INTERVAL,
                                               "islocal", true,
                                               "easetype", iTween.EaseType.linear));
        }
        for (int i = 0; i < MAX_THR_BUTTON_NUM; ++i)
        {
            const int iBigger = MAX_THR_BUTTON_NUM;
            // Third buttons rise to their stacked slots, 200 above the anchor for slot 0 and 100
            // for slot 1, each taking 0.05 s per step.
            if (null != m_allThridButtons[i]) iTween.MoveTo(m_allThridButtons[i], iTween.Hash("y", VERTICAL_INTERVAL * (MAX_THR_BUTTON_NUM - i ) + MainPos.y,
                                                 "time", (iBigger - i) * TIME_INTERVAL,
                                                 "islocal", true,
                                                 "easetype", iTween.EaseType.linear));
        }
    }

    /// <summary>
    /// Checks formation slots 0, 1 and 2 and returns the first servant that can be strengthened.
    /// pRole stays null when none can.
    /// </summary>
    bool IsCanStrength(out IcRole pRole)
    {
        pRole = null;
        for (int i = 0; i < 3; i++)
        {
            IcRole R = CGameWorld.MainRole().GetZhenServant(i);
            if (R != null && R.IsCanStrength())
            {
                pRole = R;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing while shrunk. Otherwise it shows m_strengthFortyLvlParent when IsMakeClick was
    /// false, hides it when true, and then flips IsMakeClick.
    /// </summary>
    void TriggerStrengthButton()
    {
        if (IsClick) return;
        if (null != m_strengthFortyLvlParent) m_strengthFortyLvlParent.SetActive(!IsMakeClick);
        IsMakeClick = !IsMakeClick;
    }

    /// <summary>
    /// Shows the TBT_Shop third button only when IsButtonGuideShow(5) is true; the other third slot
    /// is left alone.
    /// </summary>
    public void SetThridShop()
    {
        if (null != m_allThridButtons[0])
        {
            bool bIsShow = CGameWorld.GetRoleManager().IsButtonGuideShow(5);
            m_allThridButtons[0].SetActive(bIsShow);
        }
    }
    #region IcDynamicMenu inspector set

    /// <summary>
    /// Indexed by Button_Type and by guide entries' m_iButtonIndex. Because it is serialized, the
    /// inspector array replaces this default.
    /// </summary>
    [SerializeField]
    GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Indexed by Other_Button_Type. Null slots get no handler, and the ticks return early when
    /// their slot is null.
    /// </summary>
    [SerializeField]
    GameObject[] m_allOthersButtons = new GameObject[MAX_OBT_BUTTON_NUM];

    /// <summary>
    /// Indexed by Thrid_Button_Type; null slots are skipped everywhere.
    /// </summary>
    [SerializeField]
    GameObject[] m_allThridButtons = new GameObject[MAX_THR_BUTTON_NUM];

    /// <summary>
    /// Resting spot of each main button: SetInitState's spread branch fills it and
    /// SetAddButtonEffect moves it. It is not serialized.
    /// </summary>
    Vector3[] m_allButtonVets = new Vector3[MAX_BUTTON_NUM];

    /// <summary>
    /// Enabled by a rotation's start callback and disabled again by its completion callback.
    /// </summary>
    [SerializeField]
    BoxCollider m_covercollider;
    /// <summary>
    /// True while shrunk, false while spread; the completion callbacks copy it into
    /// ShrinkMenuEnable.
    /// </summary>
    bool m_isClick;
    bool m_isMakeClick;
    Transform m_mainTransform;
    [SerializeField]
    GameObject m_systemButton;
    [SerializeField]
    GameObject m_rotateObj;
    [SerializeField]
    GameObject m_dynamicButtonEffect;

    [SerializeField]
    GameObject m_moveEffect;

    /// <summary>
    /// Effect objects spawned per button slot by SetDynamicButton and MoveButton, kept so the
    /// delete coroutines and OnEnable can destroy them.
    /// </summary>
    GameObject[] m_buttonEffect = new GameObject[MAX_BUTTON_NUM];
    GameObject[] m_buttonMoveEffect = new GameObject[MAX_BUTTON_NUM];
    /// <summary>
    /// Gates UpdateButtonShow through IsReady; created with the argument 2.0f.
    /// </summary>
    IcRegulator m_newRegulator = new IcRegulator(2.0f);

    /// <summary>
    /// -1 means no level seen yet, so the first ready check at level 21 or above counts as a
    /// change.
    /// </summary>
    int m_iOldLvl = -1;

    /// <summary>
    /// Shown or hidden by TriggerStrengthButton.
    /// </summary>
    [SerializeField]
    GameObject m_strengthFortyLvlParent;

	[SerializeField]
	UILabel m_timeOnlineGift; //倒计时Label

	[SerializeField]
	UILabel m_timeHeroGift; //倒计时Label

	/// <summary>
	/// Hidden by FaceBookBtn and toggled by SetFacebookActive.
	/// </summary>
	[SerializeField]
	UISprite m_buttonBg; //底图

	[SerializeField]
	GameObject m_faceBook;

	#endregion IcDynamicMenu inspector set

    /// <summary>
    /// Updates the online-gift button and its countdown once per second. The remaining time is
    /// iNeedTime minus the time since onlineGiftGetTime, each clamped at 0. With iNeedTime 600, a
    /// get time of 1000 and a server time of 1250, 350 seconds remain and show in green.
    /// </summary>
    void TickOnlineGift()
    {
        if (null == m_timeOnlineGift)
        {
            return;
        }
        GameObject goItem = m_allOthersButtons[(int)Other_Button_Type.OBT_OnlineGift];
        if (null == goItem)
        {
            return;
        }
        // With no online-gift activity the button is hidden and the repeat is cancelled for good,
        // since only Start invokes it.
        if (!IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift))
        { // 没有在线领取活动时，不显示按钮
            if (goItem.activeSelf)
            {
                goItem.SetActive(false);
            }
            CancelInvoke("TickOnlineGift");
            return;
        }
        string strTime = "00:00:00";
        stOnlineGift pData = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
        if (null != pData)
        {
            if (!goItem.activeSelf)
                goItem.SetActive(true);
            int iTime = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
            // A server time earlier than the get time counts as 0 elapsed, so the full iNeedTime
            // is shown.
            iTime = Mathf.Max(0, iTime);
            int iRes = pData.iNeedTime - iTime;
            iRes = Mathf.Max(0, iRes);
            if (iRes > 0)
            { // 在线领取倒计时中
                m_timeOnlineGift.enabled = true;
                strTime = CUtil.GetFromTimeNum(iRes);
                m_timeOnlineGift.color = Color.green;
                m_timeOnlineGift.text = strTime;
            }
            else
            { // 倒计时结束
                // At 0 the label is hidden, but the button stays visible.
                m_timeOnlineGift.enabled = false;
            }
        }
        else
        { // 没有活动时，不显示按钮
            // Missing gift data for onlineGiftIndex hides the button but keeps ticking, so the
            // button can reappear once data exists.
            if (goItem.activeSelf)
            {
                goItem.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keeps the hero-gift button and its label current. Failed preconditions return without
    /// cancelling, so the check repeats each second; only the LiBao_0 state hides the button and
    /// cancels the repeat.
    /// </summary>
    void TickHeroGift()
    {
        if (null == m_timeHeroGift)
        {
            return;
        }
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity)) return;
        if (!CGameWorld.MainRole().IsNew7Day()) return;
        if (!CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo)) return;
        GameObject goItem = m_allOthersButtons[(int)Other_Button_Type.OBT_HeroGift];
        if (null == goItem)
        {
            return;
        }
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
        { // 已领取
            if (goItem.activeSelf)
            {
                goItem.SetActive(false);
            }
            CancelInvoke("TickHeroGift");
            return;
        }
        if ( !goItem.activeSelf )
        {
            goItem.SetActive(true);
        }

        // When LiBao_0_Can is set the label is cleared; otherwise it shows the time formatted from
        // CUtil.GetDistanceZeroTime(true).
        if (CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can))
            m_timeHeroGift.text = string.Empty;
        else
            m_timeHeroGift.text = CUtil.GetFromTimeNum(CUtil.GetDistanceZeroTime(true)); 
    }

	private void SetButtonBg(bool bShow)
	{

    }

    /// <summary>
    /// Calls the SDK manager when present, then sets IsActive to "0" and hides m_buttonBg, which
    /// matches what SetFacebookActive shows for that value.
    /// </summary>
    void FaceBookBtn(GameObject go)             
    {
        if (CGameWorld.GetSDKManager() != null)
        {
            CGameWorld.GetSDKManager().DoFaceBook();
        }
        SDKCallback.IsActive = "0";
        m_buttonBg.gameObject.SetActive(false);
    }

	/// <summary>
	/// 设置Facebook红点提示激活状态
	/// </summary> 
	public void SetFacebookActive()
    { 
		if (m_buttonBg != null) 
		{		                
			if(SDKCallback.IsActive=="0")
			{	
				m_buttonBg.gameObject.SetActive(false);	
			}else
			{	
				m_buttonBg.gameObject.SetActive(true);	
			}
		}	
	}

    /// <summary>
    /// Builds x offsets -160 - ICON_SPACING * i and counts the activity icons ahead of
    /// OBT_Surprise. OBT_HuoYue and OBT_OpActivity always count; OBT_QiRiActivity and
    /// OBT_RedEnvelope count only when present and open. Only OBT_Surprise is moved, to
    /// vecNum[index] at y -112: with spacing 70, QiRi open and RedEnvelope closed, index is 3 and x
    /// = -370.
    /// </summary>
    void SetDyButtonPos()
    {
        int[] vecNum = new int[MAX_OBT_BUTTON_NUM];
        for (int i = 0; i < MAX_OBT_BUTTON_NUM; ++i)
        {
            vecNum[i] = -160 - ICON_SPACING * i;
        }
        int index = 0;
        {
            GameObject goItem = null;
            for (int i = 0; i < MAX_OBT_BUTTON_NUM; ++i)
            {
                Other_Button_Type currentType = (Other_Button_Type)i;

                switch (currentType)
                {
                    case Other_Button_Type.OBT_HuoYue:
                        {
                            goItem = m_allOthersButtons[i];
                            ++index;
                        }
                        break;
                    case Other_Button_Type.OBT_OpActivity:
                        {
                            goItem = m_allOthersButtons[i];

                            ++index;
                        }
                        break;
                    case Other_Button_Type.OBT_QiRiActivity:
                        {
                            goItem = m_allOthersButtons[i];
                            if (null != goItem)
                            {
                                bool isOpen = IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) && CGameWorld.MainRole().IsNew7Day();
                                goItem.SetActive(isOpen);
                                if (isOpen)
                                {
                                    ++index;
                                }
                            }
                        }
                        break;
                    case Other_Button_Type.OBT_RedEnvelope:
                        {
                            goItem = m_allOthersButtons[i];
                            if (null != goItem)
                            {
                                bool isOpen = IcOpActivityManager.IsOpenUI(EActivityUIType.ERedEnvelope);
                                goItem.SetActive(isOpen);
                                if (isOpen)
                                {
                                    ++index;
                                }
                            }
                        }
                        break;
                    case Other_Button_Type.OBT_Surprise:
                        {
                            goItem = m_allOthersButtons[i];

                            if (null != goItem)
                            {
                                // Open until the server time passes overdueTime; an overdueTime of
                                // 0 means no offer at all.
                                bool isOpen = overdueTime - CGameWorld.GetApp().serverTime >= 0;
                                if (overdueTime == 0)
                                {
                                    isOpen = false;
                                }
                                goItem.SetActive(isOpen);
                                if (isOpen)
                                {
                                    goItem.transform.localPosition = new Vector3(vecNum[index], -112f, 0f);
                                    ++index;
                                }
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Expiry time for the surprise offer, compared with serverTime. Being static, it is shared by
    /// every instance and kept across instances.
    /// </summary>
    public static int overdueTime;
    /// <summary>
    /// Set from the packet's byte in ReadStateGodGiveSurprise.
    /// </summary>
    public static int godSurpriseState = 1;
    /// <summary>
    /// Reads an int expiry, a byte state and two more ints, in that order, which must match the
    /// packet layout. It then lays out the activity icons again.
    /// </summary>
    public void ReadStateGodGiveSurprise(CG_CmdPacket pPacket)
    {
        overdueTime = pPacket.ReadInt();
        godSurpriseState = pPacket.ReadByte();
        int sendBuyTimes = pPacket.ReadInt();
        int sendRoom = pPacket.ReadInt();
        SetDyButtonPos();
        // An expired or zero offer deletes the godGiveKey preference, so ShowGodGiveBtn finds it
        // missing when a later offer opens.
        if (overdueTime - CGameWorld.GetApp().serverTime < 0 || overdueTime == 0)
        {
            if (PlayerPrefs.HasKey("godGiveKey"))
            {
                PlayerPrefs.DeleteKey("godGiveKey");
            }
        }
    }

    /// <summary>
    /// For an open offer with no godGiveKey preference, asks the UI data manager to start the
    /// EGT_GodGive guide at the level-guide stage.
    /// </summary>
    public void ShowGodGiveBtn()
    {
        bool isOpen = overdueTime - CGameWorld.GetApp().serverTime >= 0;
        if (overdueTime == 0)
        {
            isOpen = false;
        }
        if (isOpen)
        {
            bool havaKey = PlayerPrefs.HasKey("godGiveKey");
            if (!havaKey)
            {

                CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_GodGive,Guide_State.EGS_LvlGuide);
            }
        }
    }
}
