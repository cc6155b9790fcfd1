/*
 * Runs the activity hub panel, where five tab buttons each show one of five panels. Sub-activities
 * open through OnObjDelegate, which checks level, daily count, weekday or time window and then
 * creates a child UI under m_activityParent, changes map, sends a request or opens another window.
 * Start registers the component with IcCommonUIManager, wires the tab and close buttons, opens the
 * tab and entry named by gotoTarget, and fills the count and level labels. After that, Update
 * refreshes the red tip sprites whenever m_unloadUnusedBossHP reports ready. Some created child
 * UIs are cached in fields, so public methods can pass updates and server replies on to them.
 */
using UnityEngine;

/// <summary>
/// Fields use two separate index spaces: tab slots 0 to 4 and sub-activity slots 0 to 18. Using a
/// constant from the wrong space quietly addresses another button, label or tip.
/// </summary>
public class IcActivityPanelManager : MonoBehaviour {
    //-------------------------------子按钮类型-------------------------------
    const int ACTIVITY_BUJI_HUODONG     =  0;   //活动副本
    const int ACTIVITY_FUMO_ZHENGTU     =  1;   //付魔镇图
    const int ACTIVITY_HERO_SHILIAN     =  2;   //英雄试炼
    const int ACTIVITY_JINJI_TUANZHAN   =  3;   //竞技团战
    const int ACTIVITY_COURAGE_READ     =  4;   //胆气远航
    /// <summary>
    /// ACTIVITY_MAX_NUM is the tab count and the exclusive upper bound for OnTriggerMenuActivity,
    /// TriggerActivityButtonEvent and InitButtons. A new tab needs a constant below it, a larger
    /// maximum, and matching m_selButtons and m_selPanels entries.
    /// </summary>
    const int ACTIVITY_MAX_NUM          =  5;
    //------------------------------按钮子类型---------------------------------
    const int TILI_ACTIVITY_NUM         = 0;    //体力
    const int TIAOZHAN_ACTIVITY_NUM     = 1;    //挑战
    const int HUSONG_ACTIVITY_NUM       = 2;    //护送
    const int JINGJI_ACTIVITY_NUM       = 3;    //竞技
    const int FUMO_ACTIVITY_NUM         = 4;    //付魔
    const int SHILIAN_ACTIVITY_NUM      = 5;    //试炼
    const int BAOXIANG_ACTIVITY_NUM     = 6;    //宝箱
    const int WUGONGMAINYI_ACTVITY_NUM  = 7;    //武功秘义
    const int MOFAMIANYI_ACTIVITY_NUM   = 8;    //魔法秘义
    const int HEROQIYUAN_ACTIVITY_NUM   = 9;    //英雄奇缘
    const int SHISILIANMENG_ACTIVITY_NUM= 10;   //试炼盟
    const int YONGCHUANGLIANYU_ACTIVITY_NUM=11; //勇闯炼狱
    const int TEAM_ACTIVITY_NUM         = 12;   //组队
    const int WORLDBOSS01_ACTIVITY_NUM  = 13;   //世界BOSS
    const int WORLDBOSS02_ACTIVITY_NUM  = 14;   //国战
    const int SHOUHU_NVSHEN             = 15;   //守护女神
    const int COURAGE_SEA_ACTIVITY_NUM  = 16;   //胆气海
    const int ARENA_TOWER_ACTIVITY_NUM  = 17;   //竞技场
    const int ZHANZHENG_ACTIVITY_NUM    = 18;   //水晶战争
    /// <summary>
    /// Sizes the per-sub-activity label and tip arrays and bounds OnObjDelegate's index check. It
    /// is larger than the highest named slot, 18, so index 19 passes the check and reaches the
    /// default case.
    /// </summary>
    const int All_ACTIVITY_NUM          = 20;
    /// <summary>
    /// These counts size the group arrays below. InitTrigger and SetEffect use fixed indexes into
    /// those arrays, such as m_shiLianActivitys[3] and m_buJiActivitys[3], so the counts must stay
    /// above them.
    /// </summary>
    const int BUJI_ACTIVITY_COUNT       = 4;    //活动副本按钮个数
    const int FUMO_ACTIVITY_COUNT       = 3;    //挑战按钮个数
    const int SHILIAN_ACTIVITY_COUNT    = 4;    //试炼按钮个数
    const int TUANZHAN_ACTIVITY_COUNT   = 4;    //团战按钮个数
    const int COURATE_ACTIVITY_COUNT    = 4;    //胆气按钮个数

    //-------------------------------MAIN CHILD UI-------------------------------------
    [SerializeField]
    private GameObject   m_fumoPrefab;          //付魔镇图UI
    [SerializeField]
    private GameObject   m_jinJiChangPrefab;    //竞技场UI
    [SerializeField]
    private GameObject   m_shiLianPrefab;       //试练UI
    [SerializeField]
    private GameObject   m_teamPrefab;          //团战UI
    [SerializeField]
    private GameObject   m_yuanZhengPrefab;     //勇闯炼狱
    [SerializeField]
    private GameObject   m_lueduoPrefab;        //掠夺预览
    [SerializeField]
    private GameObject   m_shouhuNvshenPrefab;  //守护女神
    [SerializeField]
    private GameObject   m_qiYuanPrefab;        //英雄奇缘
    //----------------------------------------------------------------------
    [SerializeField]
    private GameObject   m_closeButton;         //返回按钮
    /// <summary>
    /// The background and effect sprites are reparented onto whichever button is selected.
    /// OnTriggerMenuActivity and TriggerActivityButtonEvent return early when either one is
    /// unassigned.
    /// </summary>
    [SerializeField]
    private UISprite     m_selBg;               //选中按钮背景 
    [SerializeField]
    private UISprite     m_selEffect;           //选中按钮特效 
    /// <summary>
    /// Parent for every child UI created by AddNewChild and TriggerShouHuNvShen; AddNewChild
    /// returns null when this is unassigned.
    /// </summary>
    [SerializeField]
    private GameObject   m_activityParent;      //活动节点父节点
    /// <summary>
    /// The last child created by AddNewChild, which GetChallengeUI reads. Children created
    /// elsewhere, such as by TriggerShouHuNvShen, do not update it.
    /// </summary>
    private GameObject   m_pNowParent;          //当前的UI
    private IcMapSetting m_mapSetting;
    [SerializeField]
    private GameObject[] m_selButtons = new GameObject[ACTIVITY_MAX_NUM];   //选中按钮集合
    [SerializeField]
    private GameObject[] m_selPanels = new GameObject[ACTIVITY_MAX_NUM];    //选中面板集合
    /// <summary>
    /// -1 means no tab is selected yet, so the first OnTriggerMenuActivity call for any valid tab
    /// passes the same-index check.
    /// </summary>
    private int          m_selIndex = -1;       //现在选择的SIZE
    /// <summary>
    /// The last m_selIndex value that TriggerActivityButtonEvent applied. It is kept apart from
    /// m_selIndex so that method acts once per selection change.
    /// </summary>
    private int          m_compareIndex = -1;   //对比使用
    [SerializeField]
    private UILabel[]    m_activityLimitLvls = new UILabel[All_ACTIVITY_NUM];     //有等级限制的等级tip集合
    [SerializeField]
    private UILabel[]    m_activityConditions = new UILabel[All_ACTIVITY_NUM];    //有天数限制的限制条件集合
    [SerializeField]
    private GameObject[] m_buJiActivitys = new GameObject[BUJI_ACTIVITY_COUNT];  //镇图集合
    [SerializeField]
    private UILabel      m_shiLianTip;
    [SerializeField]
    private UILabel      m_huSongTip;
    [SerializeField]
    private UILabel      m_baoXiangTip;
	[SerializeField]
	private GameObject   m_effectPrefab;        //界面特效
    //----------------------------------------------------------------------
    [SerializeField]
    private GameObject[] m_fuMoActivitys = new GameObject[FUMO_ACTIVITY_COUNT];      //副本集合
    [SerializeField]
    private GameObject[] m_shiLianActivitys = new GameObject[SHILIAN_ACTIVITY_COUNT];//试炼集合
    [SerializeField]
    private GameObject[] m_tuanZhanActivitys = new GameObject[TUANZHAN_ACTIVITY_COUNT];//团战集合
    [SerializeField]
    private GameObject[] m_courageReadActivitys = new GameObject[COURATE_ACTIVITY_COUNT];//胆气集合
    //----------------------------------------------------------------------
    [SerializeField]
    private UISprite[] m_activityClassifyTips = new UISprite[ACTIVITY_MAX_NUM];//大按钮红色提示符号（UISprite,两个精灵可直接获取）
    /// <summary>
    /// Width and height passed to every effect instance SetEffect creates.
    /// </summary>
    int m_width = 418;
    int m_height = 228;

	/// <summary>
	/// Sub-activity tip sprites indexed by sub-activity constant. Each is refreshed only while its
	/// tab's entry in m_activityClassifyTips exists.
	/// </summary>
	[SerializeField]
	private UISprite[] m_activityTips = new UISprite[All_ACTIVITY_NUM];//子按钮红色提示符号（UISprite,两个精灵可直接获取）
	//-------------------------------------end------------------------------

    private IcActivityYuanZhengUI m_yuanZhengUI;
    /// <summary>
    /// These cached child UIs are set when OnObjDelegate opens the matching entry, and the
    /// forwarding methods near the end read them. m_shiLianUI is shared by the WUGONGMAINYI and
    /// MOFAMIANYI entries, so it holds whichever of the two was opened last.
    /// </summary>
    private IcActivityHeroUI m_shiLianUI;
    private IcActivityQiYuanUI m_qiYuanUI;
    private IcCourageSeaPanel m_courageSeaUI;

    #region 对外接口
    /// <summary>
    /// Starts an activity-type wait through the app and registers EndWait as its callback, so an
    /// end through that callback closes the whole panel. The matching close is CloseWait, which
    /// ReceTiaoZhan and CompoundPanel call.
    /// </summary>
    public void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeActivity, new IcWaitConnect.EndWait(EndWait));
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
    }

    private void EndWait()
    {
        ClosePanel();
    }

    /// <summary>
    /// Deletes this window by its registered name and re-shows the window for the current map type.
    /// EndWait and RunToNpc use this, while the close button takes a different path.
    /// </summary>
    private void ClosePanel()
    {
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    #region 挑战
    public void TriggerActivityTiaoZhan(GameObject go)
    {
    }

    /// <summary>
    /// The reply only ends the wait; the packet is not read here.
    /// </summary>
    public void ReceTiaoZhan(CG_CmdPacket pPacket)
    {
        CloseWait();
    }

    /// <summary>
    /// Looks for the first active IcActivityTiaoZhanUI anywhere under this panel, so it works
    /// whichever entry created it, and does nothing when none is open.
    /// </summary>
    public void UpdateLueDuoList()
    {
        IcActivityTiaoZhanUI activityTiaoZhanUI = base.GetComponentInChildren<IcActivityTiaoZhanUI>();
        if (activityTiaoZhanUI != null)
        {
            activityTiaoZhanUI.UpdateLueDuoList();
        }
    }
    #endregion
    #endregion

    #region 系统函数
    /// <summary>
    /// ActivityManage is set first so outside code can reach this panel. InitTrigger may already
    /// open a sub-activity, and SetTip and SetTipN fill the labels and tips before the first
    /// Update. m_unloadUnusedBossHP is created last, and Update skips its work while the field is
    /// null.
    /// </summary>
    void Start()
    {
        IcCommonUIManager.Instance.ActivityManage = this;
        InitButtons();
        InitTrigger();
		SetTip();
		SetTipN();
        // Subscribes OnObjDelegate to the manager's onRole event, so entries raised through it go
        // through the same gates as the ones InitTrigger opens.
        IcCommonUIManager.Instance.onRole += new IcCommonUIManager.RoleDelegate(OnObjDelegate);
        m_unloadUnusedBossHP = new IcRegulator(1.0f);
    }

    void OnDestroy()
    {
        // Removing a newly built delegate works because delegate equality compares target and
        // method. Without this line the manager's event would still hold and call this destroyed
        // component.
        IcCommonUIManager.Instance.onRole -= new IcCommonUIManager.RoleDelegate(OnObjDelegate);
        IcCommonUIManager.Instance.ActivityManage = null;
    }

    /// <summary>
    /// Maps the manager's gotoTarget to a tab and, for most targets, a sub-activity.
    /// OnTriggerMenuActivity picks the tab, then OnObjDelegate opens the entry with the same level,
    /// count and time gates a click applies, so a blocked entry only shows its message while the
    /// tab stays selected. Targets without a case, EMD_None included, open the first tab.
    /// </summary>
    void InitTrigger()
    {
        // gotoTarget is reset at the end unless a case turns this off. The YuanZhengAward and
        // LueDuoAward targets keep it set after this method returns.
        bool isClearPanel = true;
        EMaterialDefault openType = IcCommonUIManager.Instance.gotoTarget;
        switch (openType)
        {
            case EMaterialDefault.EMD_ActivityHuSong:
                // The escort target only selects the first tab; no entry is opened.
                OnTriggerMenuActivity(m_selButtons[0], ACTIVITY_BUJI_HUODONG);
                break;
            case EMaterialDefault.EMD_Task:
                OnTriggerMenuActivity(m_selButtons[1], ACTIVITY_FUMO_ZHENGTU);
				if (m_fumoPrefab != null)
				{
					OnObjDelegate(FUMO_ACTIVITY_NUM, m_fumoPrefab);
				}
                break;
            case EMaterialDefault.EMD_ActivityTiaoZhan:
                OnTriggerMenuActivity(m_selButtons[0], ACTIVITY_BUJI_HUODONG);
				if (m_lueduoPrefab != null)
				{
					OnObjDelegate(TIAOZHAN_ACTIVITY_NUM, m_lueduoPrefab);
				}
                break;
            case EMaterialDefault.EMD_JinjiChang:
                OnTriggerMenuActivity(m_selButtons[3], ACTIVITY_JINJI_TUANZHAN);
				if (m_jinJiChangPrefab != null)
				{
					OnObjDelegate(JINGJI_ACTIVITY_NUM, m_jinJiChangPrefab);
				}
                break;
            case EMaterialDefault.EMD_ActivityShiLian:
                OnTriggerMenuActivity(m_selButtons[1], ACTIVITY_FUMO_ZHENGTU);
				if (m_shiLianPrefab != null)
				{
					OnObjDelegate(SHILIAN_ACTIVITY_NUM, m_shiLianPrefab);
				}
                break;
            case EMaterialDefault.EMD_Team:
                OnTriggerMenuActivity(m_selButtons[3], ACTIVITY_JINJI_TUANZHAN);
                if (m_teamPrefab != null)
                {
                    // The null check and the level limit both use the team entry, so a missing
                    // team prefab never reaches OnObjDelegate.
                    OnObjDelegate(TEAM_ACTIVITY_NUM, m_teamPrefab);
                }
                break;
            // Only selects the tab; no world boss entry is triggered from here.
            case EMaterialDefault.EMD_WorldBoss:
                OnTriggerMenuActivity(m_selButtons[3], ACTIVITY_JINJI_TUANZHAN);
                break;
            case EMaterialDefault.EMD_YuanZhengAward:
                OnTriggerMenuActivity(m_selButtons[1], ACTIVITY_FUMO_ZHENGTU);
				if (m_yuanZhengPrefab != null)
				{
					OnObjDelegate(YONGCHUANGLIANYU_ACTIVITY_NUM, m_yuanZhengPrefab);
				}
				isClearPanel = false;
                break;
            case EMaterialDefault.EMD_LueDuoAward_OK:
            case EMaterialDefault.EMD_LueDuoAward_FAIL:
                OnTriggerMenuActivity(m_selButtons[0], ACTIVITY_BUJI_HUODONG);
				if (m_lueduoPrefab != null)
				{
					OnObjDelegate(TIAOZHAN_ACTIVITY_NUM, m_lueduoPrefab);
				}
				isClearPanel = false;
                break;
            case EMaterialDefault.EMD_HeroShiLian:
                OnTriggerMenuActivity(m_selButtons[2], ACTIVITY_HERO_SHILIAN);
                break;
            case EMaterialDefault.EMD_YongChuangLianYu:
                OnTriggerMenuActivity(m_selButtons[1], ACTIVITY_FUMO_ZHENGTU);
                if (m_yuanZhengPrefab != null)
                {
                    OnObjDelegate(YONGCHUANGLIANYU_ACTIVITY_NUM, m_yuanZhengPrefab);
                }
                break;
            // The prefab passed here is not used, because the SHOUHU_NVSHEN case calls
            // TriggerShouHuNvShen, which instantiates m_shouhuNvshenPrefab itself. The null check
            // still decides whether that path runs at all.
            case EMaterialDefault.EMD_ShouHuNvShen:
                OnTriggerMenuActivity(m_selButtons[1], ACTIVITY_FUMO_ZHENGTU);
                if (m_shouhuNvshenPrefab != null)
                {
                    OnObjDelegate(SHOUHU_NVSHEN, m_shouhuNvshenPrefab);
                }
                break;
            case EMaterialDefault.EMD_HeroQiYuan:
                OnTriggerMenuActivity(m_selButtons[2], ACTIVITY_HERO_SHILIAN);
                if (m_qiYuanPrefab != null)
                {
                    OnObjDelegate(HEROQIYUAN_ACTIVITY_NUM, m_qiYuanPrefab);
                }
                break;
            case EMaterialDefault.EMD_Challenge:
                // This case and the two below take the prefab from a sub-button's
                // IcTriggerButtonEvent instead of a serialized field, and the fixed index 3 must
                // stay below SHILIAN_ACTIVITY_COUNT.
                OnTriggerMenuActivity(m_selButtons[ACTIVITY_HERO_SHILIAN], ACTIVITY_HERO_SHILIAN);
                IcTriggerButtonEvent challengeEvent = m_shiLianActivitys[3].GetComponent<IcTriggerButtonEvent>();
                if (null != challengeEvent)
                {
                    OnObjDelegate(SHISILIANMENG_ACTIVITY_NUM, challengeEvent.GetPrefab());
                }
                break;
            case EMaterialDefault.EMD_CourageSea:
                OnTriggerMenuActivity(m_selButtons[ACTIVITY_COURAGE_READ], ACTIVITY_COURAGE_READ);
                // Courage sea and arena tower are entries 0 and 1 of m_courageReadActivitys.
                IcTriggerButtonEvent courageseaEvent = m_courageReadActivitys[0].GetComponent<IcTriggerButtonEvent>();
                if (null != courageseaEvent)
                {
                    OnObjDelegate(COURAGE_SEA_ACTIVITY_NUM, courageseaEvent.GetPrefab());
                }
                break;
            case EMaterialDefault.EMD_ArenaTower:
                OnTriggerMenuActivity(m_selButtons[ACTIVITY_COURAGE_READ], ACTIVITY_COURAGE_READ);
                // The arena case in OnObjDelegate opens through IcArenaTower and never uses the
                // prefab fetched here.
                IcTriggerButtonEvent arenaTowerEvent = m_courageReadActivitys[1].GetComponent<IcTriggerButtonEvent>();
                if (null != arenaTowerEvent)
                {
                    OnObjDelegate(ARENA_TOWER_ACTIVITY_NUM, arenaTowerEvent.GetPrefab());
                }
                break;
            default:
                OnTriggerMenuActivity(m_selButtons[ACTIVITY_BUJI_HUODONG], ACTIVITY_BUJI_HUODONG);
                break;
        }
        if (isClearPanel)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
    }

    /// <summary>
    /// Registers each tab button with its slot index i, which OnTriggerMenuActivity receives as
    /// iIndex. With a serialized array of the wrong length, the method returns before registering
    /// any listener, the close button's included.
    /// </summary>
    void InitButtons()
    {
        if (m_selButtons.Length != ACTIVITY_MAX_NUM)
        {
            return;
        }

        for (int i = ACTIVITY_BUJI_HUODONG; i < ACTIVITY_MAX_NUM; i++)
        {
            if (m_selButtons[i] != null)
            {
                UIEventListener.Get(m_selButtons[i], i).onClickIndex = OnTriggerMenuActivity;
            }
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton, -1).onClick = OnTriggerCloseButton;
        }
    }

    /// <summary>
    /// Rejects indexes outside 0 to 4, does nothing without both highlight sprites, and ignores a
    /// click on the tab already selected. Otherwise it reparents the highlight onto the clicked
    /// button, shows the matching panel and hides the rest. The panel loop returns at the first
    /// null panel, so panels after it keep their current state.
    /// </summary>
    void OnTriggerMenuActivity(GameObject go, int iIndex)
    {
        if (iIndex < ACTIVITY_BUJI_HUODONG || iIndex >= ACTIVITY_MAX_NUM)
        {
            return;
        }
        if (m_selBg == null || m_selEffect == null)
        {
            return;
        }
        if (iIndex == m_selIndex)
        {
            return;
        }
        m_selIndex = iIndex;
        // Local position and scale are set after reparenting because they are relative to the new
        // parent button.
        m_selBg.cachedTransform.parent = go.transform;
        m_selBg.cachedTransform.localPosition = new Vector3(1f, 5f, 0);
        m_selBg.cachedTransform.localScale = new Vector3(125f, 85f, 1);
        m_selEffect.cachedTransform.parent = go.transform;
        m_selEffect.cachedTransform.localPosition = new Vector3(0.5f, 3f, 0);
        for (int i = 0; i < ACTIVITY_MAX_NUM; i++)
        {
            if (m_selPanels[i] == null)
            {
                return;
            }
            if (i == m_selIndex)
            {
                // Checking activeSelf first avoids calling SetActive when the state already
                // matches.
                if (!m_selPanels[i].activeSelf)
                {
                    m_selPanels[i].SetActive(true);
                }
            }
            else
            {
                if (m_selPanels[i].activeSelf)
                {
                    m_selPanels[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moves the highlight like OnTriggerMenuActivity, but it uses the stored m_selIndex rather
    /// than an argument and is guarded by m_compareIndex. It acts once after each change of
    /// m_selIndex and then returns early until the selection changes again. The background sits at
    /// y 5.5 here, against 5 there.
    /// </summary>
    void TriggerActivityButtonEvent(GameObject go)
    {
        if (m_selIndex < ACTIVITY_BUJI_HUODONG || m_selIndex >= ACTIVITY_MAX_NUM)
        {
            return;
        }
        if (m_selBg == null || m_selEffect == null)
        {
            return;
        }
        if (m_compareIndex == m_selIndex)
        {
            return;
        }
        m_compareIndex = m_selIndex;
        m_selBg.cachedTransform.parent = go.transform;
        m_selBg.cachedTransform.localPosition = new Vector3(1f, 5.5f, 0);
        m_selBg.cachedTransform.localScale = new Vector3(125f, 85f, 1);
        m_selEffect.cachedTransform.parent = go.transform;
        m_selEffect.cachedTransform.localPosition = new Vector3(0.5f, 3f, 0);
        for (int i = 0; i < ACTIVITY_MAX_NUM; i++)
        {
            if (m_selPanels[i] == null)
            {
                return;
            }
            if (i == m_selIndex)
            {
                if (!m_selPanels[i].activeSelf)
                {
                    m_selPanels[i].SetActive(true);
                }
            }
            else
            {
                if (m_selPanels[i].activeSelf)
                {
                    m_selPanels[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Deletes this window and asks the UI data manager to close its show entry under the same
    /// name. Unlike ClosePanel, it does not re-show the map window.
    /// </summary>
    void OnTriggerCloseButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        CGameWorld.GetUIDataManager().CloseShowPanel("activitypanel");
    }

    /// <summary>
    /// Returns when clicks are globally blocked or the index is outside 0 to 19. Each case then
    /// runs its own gates in order, pushing a message and returning at the first failure. On
    /// success a case creates obj under m_activityParent, changes map, sends a request or opens
    /// another window; cases that never call AddNewChild ignore obj.
    /// </summary>
    void OnObjDelegate(int index, GameObject obj)
    {
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (index < TILI_ACTIVITY_NUM || index >= All_ACTIVITY_NUM)
        {
            return;
        }
        // Holds the required level for the message text; each case that uses it sets it first.
        int index_Limit = 0;
        switch (index)
        {
            case TILI_ACTIVITY_NUM:
                {
                    // TILI has no level gate; TakeTiLi chooses its request from the current time
                    // window.
                    TakeTiLi();
                }
                break;
            case TIAOZHAN_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TiaoZhan_Level"), index_Limit));
                        return;
                    }
                    AddNewChild(obj);
                }
                break;
            case HUSONG_ACTIVITY_NUM:
                {
                    // The role level is read once and reused for both the gate and the map choice.
                    int roleLvl = CGameWorld.MainRole().GetLevel();
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong);
                    if (roleLvl < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HuSong_Level"), index_Limit));
                        return;
                    }
                    int huSongValue = CGameWorld.MainRole().GetDoEven(9, 1);
                    if (huSongValue <= 0)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoHuSong);
                        return;
                    }
                    // Level bands pick the map: 40 and above, 30 to 39, and below 30 each have
                    // their own id. A level-35 role gets 2121, and a level-29 role gets 2003.
                    int iMapId = 2003;
                    if (roleLvl >= 40)
                    {
                        iMapId = 2122;
                    }
                    else if (roleLvl >= 30)
                    {
                        iMapId = 2121;
                    }
                    else
                    {
                        iMapId = 2003;
                    }

                    // Online, the fight data is saved before the server-driven map change;
                    // offline, the scene manager switches locally.
                    if (CGameWorld.IsGameOnline())
                    {
                        IcCommonUIManager.Instance.SaveOldFightData(false);
                        CGameWorld.GetSceneManager().ChangeToMapServer(iMapId);
                    }
                    else
                    {
                        CGameWorld.GetSceneManager().ChangeToMap(iMapId, false, false);
                    }
                }
                break;
            case JINGJI_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), index_Limit));
                        return;
                    }
                    AddNewChild(obj);
                }
                break;
            case FUMO_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Task_Level"), index_Limit));
                        return;
                    }
                    // Reads slot 1 of the current task list, where an m_id above 0 means a task is
                    // held. A finished task is handed in and an unfinished one added, and a false
                    // return from either stops before the child UI opens. With no task held, only
                    // the daily count must be positive.
                    IcTask nowTask = CGameWorld.GetTaskManager().m_nowTasks[1];
                    if (nowTask.m_id > 0)
                    {
                        if (nowTask.CheckFinished())
                        {
                            if (!CGameWorld.GetTaskManager().AwardFuMoTask(nowTask.m_id))
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (!CGameWorld.GetTaskManager().AddFuMoTask(nowTask.m_id))
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        int iFuMoTaskNum = CGameWorld.MainRole().GetDoEven(8, 3);
                        if (iFuMoTaskNum <= 0)
                        {
                            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
                            return;
                        }
                    }
                    AddNewChild(obj);
                }
                break;
            case SHILIAN_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShiLian_Level"), index_Limit));
                        return;
                    }
                    AddNewChild(obj);
                }
                break;
            case BAOXIANG_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox);
                    int iRoleLvl = CGameWorld.MainRole().GetLevel();
                    if (iRoleLvl < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_BaoXiang_Level"), index_Limit));
                        return;
                    }
                    int iBaoXiangNum = CGameWorld.MainRole().GetDoEven(9, 8);
                    if (iBaoXiangNum <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextDayNoBaoXiang"));
                        return;
                    }
                    int iMapId = 2034;
                    // Uses the same three level bands as the escort case, 40 and above, 30 to 39,
                    // and below 30, with this activity's own map ids.
                    if (iRoleLvl >= 40)
                    {
                        iMapId = 2036;
                    }
                    else if (iRoleLvl >= 30)
                    {
                        iMapId = 2035;
                    }
                    else
                    {
                        iMapId = 2034;
                    }

                    if (CGameWorld.IsGameOnline())
                    {
                        CGameWorld.GetSceneManager().ChangeToMapServer(iMapId);
                    }
                    else
                    {
                        CGameWorld.GetSceneManager().ChangeToMap(2034, false, false);
                    }
                }
                break;
            case WUGONGMAINYI_ACTVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TieXue_Level"), index_Limit));
                        return;
                    }

                    // Uses server time, not the device clock. DayOfWeek numbers Sunday as 0, so
                    // this entry opens on Sunday, Monday, Wednesday and Friday. MOFAMIANYI below
                    // opens on Sunday, Tuesday, Thursday and Saturday, so both are open only on
                    // Sunday.
                    System.DateTime dateTimer = CGameWorld.GetApp().GetServerTime();
					int num = System.Convert.ToInt32(dateTimer.DayOfWeek);
					if (num != 0 && num != 1 && num != 3 && num != 5)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Date_Zhan"), index_Limit));
                        return;
                    }
                    int wugongMiYiValue = CGameWorld.MainRole().GetDoEven(8, 4);
                    if (wugongMiYiValue <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
                        return;
                    }
                    // The child is configured after creation. SetBaseInfo(0) here and
                    // SetBaseInfo(1) in the next case tell the two entries apart on the shared
                    // IcActivityHeroUI, which is cached for AddRoleToFightList.
                    GameObject childObject = AddNewChild(obj);
                    if (null != childObject)
                    {
                        m_shiLianUI = childObject.GetComponent<IcActivityHeroUI>();
                        if (m_shiLianUI != null)
                        {
                            m_shiLianUI.SetBaseInfo(0);
                        }
                    }
                }
                break;
            case MOFAMIANYI_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_LieShou_Level"), index_Limit));
                        return;
                    }
                    System.DateTime dateTimer = CGameWorld.GetApp().GetServerTime();
					int num = System.Convert.ToInt32(dateTimer.DayOfWeek);
					if (num != 0 && num != 2 && num != 4 && num != 6)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Date_Gong"), index_Limit));
                        return;
                    }
                    int mofaMiYiValue = CGameWorld.MainRole().GetDoEven(8, 5);
                    if (mofaMiYiValue <= 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("EToClientMsg_35"));
                        return;
                    }
                    GameObject childObject = AddNewChild(obj);
                    if (null != childObject)
                    {
                        m_shiLianUI = childObject.GetComponent<IcActivityHeroUI>();
                        if (m_shiLianUI != null)
                        {
                            m_shiLianUI.SetBaseInfo(1);
                        }
                    }
                }
                break;
            case HEROQIYUAN_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_HeroQiYuan_Level"), index_Limit));
                        return;
                    }
                    // Caches the created IcActivityQiYuanUI for UpdateSelectQiYuan and ReadQiYuan.
                    m_qiYuanUI = AddNewChild(obj).GetComponent<IcActivityQiYuanUI>();
                }
                break;
            case SHISILIANMENG_ACTIVITY_NUM:
                {
                    // The gates run in a fixed order: at least 3 servants, the challenge activity
                    // opened, the level limit, then IsChallengeTime. The first failure decides
                    // which message shows.
                    if (CGameWorld.MainRole().GetServantCount() < 3)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatChallengeNeed"), 3));
                        return;
                    }
                    if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EChallenge))
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                        return;
                    }
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Challenge_Level"), index_Limit));
                        return;
                    }
                    if (!IsChallengeTime())
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextNoChallengeTime"));
                        return;
                    }
                    AddNewChild(obj);
                }
                break;
            case YONGCHUANGLIANYU_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_YuanZheng_Level"), index_Limit));
                        return;
                    }
                    // Caches the created IcActivityYuanZhengUI so UpdateYuanZhengInfo,
                    // ShowYuanZhengSelect and AddRoleToFightList can reach it.
                    m_yuanZhengUI = AddNewChild(obj).GetComponent<IcActivityYuanZhengUI>();
                }
                break;
            case TEAM_ACTIVITY_NUM:
                {
                    index_Limit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Team_Level"), index_Limit));
                        return;
                    }
                    AddNewChild(obj);
                }
                break;
            case WORLDBOSS01_ACTIVITY_NUM:
                {
                    // This case and the next use a fixed level 30 rather than the per-panel table,
                    // and differ only in the id passed to IntoTuanZhan, 101 or 100. SetTip shows
                    // the same 30 on their labels.
                    index_Limit = 30;
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_WorldBoss_Level"), index_Limit));
                        return;
                    }
                    IntoTuanZhan(101);
                }
                break;
            case WORLDBOSS02_ACTIVITY_NUM:
                {
                    index_Limit = 30;
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GuoZhan_Level"), index_Limit));
                        return;
                    }
                    IntoTuanZhan(100);
                }
                break;
            case SHOUHU_NVSHEN:
                {
                    // Fixed level 35, the same value SetTip writes on this slot's label.
                    index_Limit = 35;
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShouHuNvShen_Level"), index_Limit));
                        return;
                    }
                    TriggerShouHuNvShen();
                }
                break;
            case COURAGE_SEA_ACTIVITY_NUM:
                {
                    // For courage sea and arena tower the opening check comes before the level
                    // check, so a closed activity reports that even to low-level roles.
                    if (!IcOpActivityManager.IsOpenUI(EActivityUIType.ECourageSea))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Msg_CourageSeaNotOpen"));
                        return;
                    }
                    index_Limit = 30;
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_CourageSea_Level"), index_Limit));
                        return;
                    }
                    m_courageSeaUI = AddNewChild(obj).GetComponent<IcCourageSeaPanel>();
                }
                break;
            case ARENA_TOWER_ACTIVITY_NUM:
                {
                    if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EArenaTom))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Msg_ArenaTomNotOpen"));
                        return;
                    }
                    index_Limit = 50;
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ArenaTower_Level"), index_Limit));
                        return;
                    }
                    IcArenaTower.Instance.OpenArenaTower();
                }
                break;
            case ZHANZHENG_ACTIVITY_NUM:
                {
                    // The level comes from the UI data manager's team-battle table under id 103.
                    // On success this panel is deleted before the other window is shown.
                    index_Limit = CGameWorld.GetUIDataManager().GetTuanZhanLvl(103);
                    if (CGameWorld.MainRole().GetLevel() < index_Limit)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ZhanZheng_Level"), index_Limit));
                        return;
                    }
                    IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                    IcCommonUIManager.Instance.ShowWindow("crystalContention", EWindowOpenType.EWT_None, false);
                }
                break;
            default:
                // Any in-range index without its own case, such as 19, just creates obj with no
                // gate.
                AddNewChild(obj);
                break;
        }
    }

    /// <summary>
    /// Returns null without side effects when either the parent or the prefab is missing. Otherwise
    /// the new instance replaces m_pNowParent; earlier children are not removed here.
    /// </summary>
    GameObject AddNewChild(GameObject obj)
    {
        if (m_activityParent == null || obj == null)
        {
            return null;
        }
        m_pNowParent = CUtil.AddChild(m_activityParent, obj);
        return m_pNowParent;
    }

    #region 功能函数
    /// <summary>
    /// Request 0 is sent from 12:00 to 14:00 and request 1 from 18:00 to 20:00, both ends inclusive
    /// at minute precision. At 14:01 or 17:59 the no-time message shows instead. The remaining-time
    /// output is not used.
    /// </summary>
    void TakeTiLi()
    {
        int iRemainBase = 0;
        if (IsInLimitTime(1200, 1400, out iRemainBase))
        {
            CGameWorld.GetRoleManager().SendGetFreeTiLi(0);
        }
        else if (IsInLimitTime(1800, 2000, out iRemainBase))
        {
            CGameWorld.GetRoleManager().SendGetFreeTiLi(1);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoGetTiLiTime"));
        }
    }

    //判断是否是挑战的开放时间
    public static bool IsChallengeTime()
    {
        // The open windows are 11:30 to 14:00 and 20:30 to 23:00 server time, both inclusive.
        // Because the method is static, it can be called without an open panel.
        int iRemainBase = 0;
        if (IsInLimitTime(1130, 1400, out iRemainBase))
        {
            return true;
        }
        if (IsInLimitTime(2030, 2300, out iRemainBase))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks up the battle by id, and an unknown id does nothing without a message. Inside the
    /// window it closes the panel through RunToNpc and sets BActivityWorldBoss. Outside the window
    /// the message shows the seconds from IsInLimitTime, formatted by CUtil.GetChineseTime.
    /// </summary>
    void IntoTuanZhan(int iId)
    {
        stTuanZhanInfo pTuanZhan = CGameWorld.GetSceneManager().FindTuanZhanInfo(iId);
        if (pTuanZhan != null)
        {
            int iRemain = 0;
            if (IsInLimitTime(pTuanZhan.iBeginTime, pTuanZhan.iEndTime, out iRemain))
            {
                RunToNpc();
                CGameWorld.GetUIDataManager().BActivityWorldBoss = true;
            }
            else
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("TextLeftTime"), CUtil.GetChineseTime(iRemain, false)));
            }
        }
    }

    /// <summary>
    /// Compares the server clock as an HHMM integer, hour times 100 plus minute, against an
    /// inclusive range, so 10:45 becomes 1045. Before the start, leftTime is the seconds until it:
    /// for start 1200 that is (12 - 10) * 3600 + (0 - 45) * 60 = 4500. Inside the range, leftTime
    /// stays 0.
    /// </summary>
    static bool IsInLimitTime(int startTime, int endTime, out int leftTime)
    {
        leftTime = 0;
        System.DateTime dateTimer = CGameWorld.GetApp().GetServerTime();
        int iHour = dateTimer.Hour;
        int iMinute = dateTimer.Minute;
        int iTime = iHour * 100 + iMinute;
        if (iTime >= startTime && iTime <= endTime)
        {
            return true;
        }
        else if (iTime < startTime)
        {
            // Hour and minute differences are taken separately, so a negative minute part is
            // offset by the hour part, as in 2 * 3600 - 45 * 60.
            leftTime = (startTime / 100 - iTime / 100) * 3600 + (startTime % 100 - iTime % 100) * 60;
        }
        else if (iTime > endTime)
        {
            // After the end, 2400 is added to endTime, so the count runs to endTime on the next
            // day. For end 1400 at 15:30 this gives (38 - 15) * 3600 + (0 - 30) * 60 = 81000.
            leftTime = ((endTime + 2400) / 100 - iTime / 100) * 3600 + ((endTime + 2400) % 100 - iTime % 100) * 60;
        }

        return false;
    }

    /// <summary>
    /// The gates run in order: boss id 5 must be known, its map setting must exist, the daily count
    /// must be at least 1, and SendAddBigBoss must return true. Only then is m_shouhuNvshenPrefab
    /// created directly with CUtil.AddChild, so m_pNowParent stays unchanged, and its
    /// IcTeamSelectedUI is initialised with the boss info.
    /// </summary>
    void TriggerShouHuNvShen()
    {
        int iId = 5;
        CBigBossBaseInfo bossInfo = CGameWorld.GetSceneManager().FindBigBoss(iId);
        if (bossInfo == null)
        {
            return;
        }
        int iMapId = bossInfo.m_iMapId;
        IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(iMapId);
        if (setting == null)
        {
            return;
        }
        if (CGameWorld.MainRole().GetDoEven(9, 3) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return;
        }
        if (!CGameWorld.GetTeamManager().SendAddBigBoss((short)bossInfo.m_iId))
        {
            return;
        }
        if (m_shouhuNvshenPrefab != null)
        {
            GameObject childObject = CUtil.AddChild(m_activityParent, m_shouhuNvshenPrefab);
            IcTeamSelectedUI teamSele = childObject.GetComponent<IcTeamSelectedUI>();
            if (teamSele != null)
            {
                teamSele.InitDate(1, bossInfo, true, true);
            }
        }
    }

    //判断活动副本是否还有剩余次数
    private bool IsHasUsedUPTime(IcMapSetting mapsetting, out int num)
    {
        // Returns false with num 0 for a null setting or when a positive limitNum has been
        // reached. Otherwise num is limitNum minus the used count, so a limit of 5 with 2 used
        // gives 3. A limitNum of 0 or less skips the reached check, so the method returns true and
        // num can be zero or negative.
        num = 0;
        if (mapsetting == null)
            return false;
        IcRole pRole = CGameWorld.MainRole();
        if (mapsetting.limitNum > 0 && pRole.GetGuanNum((short)mapsetting.id) >= mapsetting.limitNum)
        {
            num = 0;
            return false;
        }
        num = mapsetting.limitNum - pRole.GetGuanNum((short)mapsetting.id);
        return true;
    }

    /// <summary>
    /// These three write-only setters ignore the value when their label is not assigned, so SetTip
    /// can run with any of the labels missing.
    /// </summary>
    string ShiLianTip
    {
        set
        {
            if (m_shiLianTip != null)
            {
                m_shiLianTip.text = value;
            }
        }
    }

    string HuSongTip
    {
        set
        {
            if (m_huSongTip != null)
            {
                m_huSongTip.text = value;
            }
        }
    }

    string BaoXiangTip
    {
        set
        {
            if (m_baoXiangTip != null)
            {
                m_baoXiangTip.text = value;
            }
        }
    }

    /// <summary>
    /// Fills the count and level labels from the role's daily counters and the per-panel level
    /// limits. Start calls it once, and the labels do not change again unless it is called again. A
    /// positive count shows the count text with the number; zero or less shows the used-up text.
    /// </summary>
    public void SetTip()//设置活动副本提示
    {
        int iResidueNum = CGameWorld.MainRole().GetDoEven(8, 6);
        if (iResidueNum > 0)
        {
            ShiLianTip = string.Format(Language.Get("FormatDayResetMap"), iResidueNum);
        }
        else
        {
            ShiLianTip = Language.Get("TextDayDoResetMap");
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(9, 1);
        if (iResidueNum > 0)
        {
            HuSongTip = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
        }
        else
        {
            HuSongTip = Language.Get("TextDayNoHuSong");
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(9, 8);
        if (iResidueNum > 0)
        {
            BaoXiangTip = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
        }
        else
        {
            BaoXiangTip = Language.Get("TextDayNoBaoXiang");
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(8, 3);
        if (m_activityConditions[FUMO_ACTIVITY_NUM] != null)
        {
            if (iResidueNum > 0)
            {
                m_activityConditions[FUMO_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
            }
            else
            {
                m_activityConditions[FUMO_ACTIVITY_NUM].text = Language.Get("EToClientMsg_35");
            }
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(9, 3);
        if (m_activityConditions[SHOUHU_NVSHEN] != null)
        {
            if (iResidueNum > 0)
            {
                m_activityConditions[SHOUHU_NVSHEN].text = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
            }
            else
            {
                m_activityConditions[SHOUHU_NVSHEN].text = Language.Get("EToClientMsg_35");
            }
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(9, 6);
        if (m_activityConditions[TEAM_ACTIVITY_NUM] != null)
        {
            if (iResidueNum > 0)
            {
                m_activityConditions[TEAM_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
            }
            else
            {
                m_activityConditions[TEAM_ACTIVITY_NUM].text = Language.Get("EToClientMsg_35");
            }
        }
        // Remaining uses are 3 minus the tens digit of saved attribute 12. A value of 1234 gives
        // 34, then 3, so none remain and the day-limit message shows.
        int iQiYuanBase = CGameWorld.MainRole().GetSaveAttr(12);
        iResidueNum = 3 - iQiYuanBase % 100 / 10;
        // Index 9 is HEROQIYUAN_ACTIVITY_NUM, and indexes 7 and 8 below are WUGONGMAINYI and
        // MOFAMIANYI. These literal indexes must follow the constants if the constants change.
        if (m_activityConditions[9] != null)
        {
            if (iResidueNum > 0)
            {
                m_activityConditions[9].text = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
            }
            else
            {
                m_activityConditions[9].text = Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            }
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(8, 4);
        if (m_activityConditions[7] != null)
        {
            // On a closed weekday the opening-day text replaces the count, even when uses remain.
            // The weekday sets are the same ones OnObjDelegate checks.
            System.DateTime dateTimer = CGameWorld.GetApp().GetServerTime();
			int num = System.Convert.ToInt32(dateTimer.DayOfWeek);
			if (num != 0 && num != 1 && num != 3 && num != 5)
            {
                m_activityConditions[7].text = Language.Get("Open_Date_Zhan");
            }
            else if (iResidueNum > 0)
            {
                m_activityConditions[7].text = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
            }
            else
            {
                m_activityConditions[7].text = Language.Get("EToClientMsg_35");
            }
        }
        iResidueNum = CGameWorld.MainRole().GetDoEven(8, 5);
        if (m_activityConditions[8] != null)
        {
            System.DateTime dateTimer = CGameWorld.GetApp().GetServerTime();
			int num = System.Convert.ToInt32(dateTimer.DayOfWeek);
			if (num != 0 && num != 2 && num != 4 && num != 6)
            {
                m_activityConditions[8].text = Language.Get("Open_Date_Gong");
            }
            else if (iResidueNum > 0)
            {
                m_activityConditions[8].text = string.Format(Language.Get("FormatDaySurplus"), iResidueNum);
            }
            else
            {
                m_activityConditions[8].text = Language.Get("EToClientMsg_35");
            }
        }
        // The world boss labels show opening hours instead of counts; SetWorldBossCondition fills
        // them.
        SetWorldBossCondition();
        // Most level labels read the per-panel limit with the same EMaterialDefault key
        // OnObjDelegate checks, and the last five use the same fixed levels as those cases. A
        // changed gate needs the matching label changed here too.
        if (m_activityLimitLvls[1] != null)
        {
            m_activityLimitLvls[1].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan));
        }
        if (m_activityLimitLvls[2] != null)
        {
            m_activityLimitLvls[2].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong));
        }
        if (m_activityLimitLvls[3] != null)
        {
            m_activityLimitLvls[3].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang));
        }
        if (m_activityLimitLvls[TEAM_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[TEAM_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Team));
        }
        if (m_activityLimitLvls[6] != null)
        {
            m_activityLimitLvls[6].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox));
        }
        if (m_activityLimitLvls[4] != null)
        {
            m_activityLimitLvls[4].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Task));
        }
        if (m_activityLimitLvls[5] != null)
        {
            m_activityLimitLvls[5].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian));
        }
        if (m_activityLimitLvls[7] != null)
        {
            m_activityLimitLvls[7].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
        }
        if (m_activityLimitLvls[8] != null)
        {
            m_activityLimitLvls[8].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
        }
        if (m_activityLimitLvls[9] != null)
        {
            m_activityLimitLvls[9].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroQiYuan));
        }
        if (m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian));
        }
        // This second write to the same label overwrites the first one, so the label shows the
        // EMD_Challenge limit.
        if (m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[SHISILIANMENG_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_Challenge));
        }
        if (m_activityLimitLvls[YONGCHUANGLIANYU_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[YONGCHUANGLIANYU_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu));
        } 
        if (m_activityLimitLvls[WORLDBOSS01_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[WORLDBOSS01_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), 30);
        }
        if (m_activityLimitLvls[WORLDBOSS02_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[WORLDBOSS02_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), 30);
        }
        if (m_activityLimitLvls[SHOUHU_NVSHEN] != null)
        {
            m_activityLimitLvls[SHOUHU_NVSHEN].text = string.Format(Language.Get("FormatLvlOpen"), 35);
        }
        if (m_activityLimitLvls[COURAGE_SEA_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[COURAGE_SEA_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), 30);
        }
        if (m_activityLimitLvls[ARENA_TOWER_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[ARENA_TOWER_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), 50);
        }
        if (m_activityLimitLvls[ARENA_TOWER_ACTIVITY_NUM] != null)
        {
            m_activityLimitLvls[ARENA_TOWER_ACTIVITY_NUM].text = string.Format(Language.Get("FormatLvlOpen"), 50);
        }
    }

    /// <summary>
    /// Splits each battle's HHMM begin and end into hour and zero-padded minute, so 1905 becomes 19
    /// and "05". A battle that is not found leaves its label unchanged.
    /// </summary>
    void SetWorldBossCondition()
    {
        stTuanZhanInfo pTuanZhan = CGameWorld.GetSceneManager().FindTuanZhanInfo(101);
        if (pTuanZhan != null && m_activityConditions[WORLDBOSS01_ACTIVITY_NUM] != null)
        {
            m_activityConditions[WORLDBOSS01_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDayOpen"), pTuanZhan.iBeginTime / 100, string.Format("{0:D2}", pTuanZhan.iBeginTime % 100), pTuanZhan.iEndTime / 100, string.Format("{0:D2}", pTuanZhan.iEndTime % 100));
        }
        pTuanZhan = CGameWorld.GetSceneManager().FindTuanZhanInfo(100);
        if (pTuanZhan != null && m_activityConditions[WORLDBOSS02_ACTIVITY_NUM] != null)
        {
            m_activityConditions[WORLDBOSS02_ACTIVITY_NUM].text = string.Format(Language.Get("FormatDayOpen"), pTuanZhan.iBeginTime / 100, string.Format("{0:D2}", pTuanZhan.iBeginTime % 100), pTuanZhan.iEndTime / 100, string.Format("{0:D2}", pTuanZhan.iEndTime % 100));
        }
    }

    /// <summary>
    /// Refreshes the TiaoZhan child's info if one is open, then ends the activity wait whether or
    /// not a child was found.
    /// </summary>
    public void CompoundPanel()
    {
        IcActivityTiaoZhanUI activityTiaoZhanUI = base.GetComponentInChildren<IcActivityTiaoZhanUI>();
        if (activityTiaoZhanUI != null)
        {
            activityTiaoZhanUI.UpdateFuWenInfo();
        }
        CloseWait();
    }
    /// <summary>
    /// Adds a new effect instance under one m_buJiActivitys entry: index 0 goes to entry 0, 3 to
    /// entry 2, and 4 to entry 3, with last SetEffect arguments 2, 2 and 3. Other indexes, or a
    /// missing effect prefab, do nothing. Each call adds another instance, since nothing here
    /// removes earlier ones.
    /// </summary>
    public void SetEffect(int index)//特殊标记
	{
		if (m_effectPrefab == null)
		{
			return;
		}
		switch (index)
		{
			case 0:
				if (m_buJiActivitys[0] != null)
				{
					GameObject effect = CUtil.AddChild(m_buJiActivitys[0],m_effectPrefab);
					IcSelectedIdentificationUI effection = effect.GetComponent<IcSelectedIdentificationUI>();
					effection.SetEffect( m_width , m_height, 2 );
				}
				break;
            case 3:
                if (m_buJiActivitys[2] != null)
                {
                    GameObject effect = CUtil.AddChild(m_buJiActivitys[2], m_effectPrefab);
                    IcSelectedIdentificationUI effection = effect.GetComponent<IcSelectedIdentificationUI>();
                    effection.SetEffect(m_width, m_height, 2);
                }
                break;
            case 4:
                if (m_buJiActivitys[3] != null)
                {
                    GameObject effect = CUtil.AddChild(m_buJiActivitys[3], m_effectPrefab);
                    IcSelectedIdentificationUI effection = effect.GetComponent<IcSelectedIdentificationUI>();
                    effection.SetEffect(m_width, m_height, 3);
                }
                break;
			default:
				break;
		}
	}
    /// <summary>
    /// 快速试炼
    /// </summary>
    public void QuickShiLian(int low)
    { 
        // Passes the value to the first active IcTrialMain under this panel, if there is one.
        IcTrialMain ObjI = base.GetComponentInChildren<IcTrialMain>();
        if (ObjI != null)
        {
            ObjI.SetQuickShiLianEffect(low);
        }
    }
    #endregion

    /// <summary>
    /// Closes the panel before navigating, then sets BActivityTuanZhan. It sets a navigation target
    /// to NPC 2028's position only when the role manager has position data holding that entry;
    /// otherwise it stops without a message.
    /// </summary>
    void RunToNpc()
    {
        ClosePanel();
        CGameWorld.GetUIDataManager().BActivityTuanZhan = true;
        NpcPosInfoData pData = CGameWorld.GetRoleManager().GetTaskNpcPos();
        if (pData != null)
        {
            NPCPOSINFO info;
            int iId = 2028;
            if (pData.Get(iId, out info))
            {
                IcNavigationSystem.SetTarget(info);
            }
        }
    }

	/// <summary>
	/// Created in Start with 1.0f. Update polls IsReady and refreshes the red tips whenever it
	/// reports ready, instead of doing so every frame.
	/// </summary>
	IcRegulator m_unloadUnusedBossHP;
	void Update()
	{
		if (m_unloadUnusedBossHP != null && m_unloadUnusedBossHP.IsReady())
		{
			SetTipN();
		}
	}

    /// <summary>
    /// Refreshes the BuJi, fumo, hero and jinji tab tips. SetFumoTip sets nothing, and no tip of
    /// the courage tab is touched here.
    /// </summary>
    void SetTipN()
    {
        SetBuJiTip();
        SetFumoTip();
        SetHeroTip();
        SetJinjiTip();
    }

    void SetBuJiTip()
    {
        // The sub tips sit inside the tab tip's null check, so a missing tab sprite also stops the
        // TILI and TIAOZHAN tips from updating.
        if (m_activityClassifyTips[ACTIVITY_BUJI_HUODONG] != null)
        {
            m_activityClassifyTips[0].enabled = CGameWorld.GetUIDataManager().IsContainBuJiTip();
            if (m_activityTips[TILI_ACTIVITY_NUM] != null)
            {
                m_activityTips[TILI_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainBuChongTiLi();
            }
            if (m_activityTips[TIAOZHAN_ACTIVITY_NUM] != null)
            {
                m_activityTips[TIAOZHAN_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainCanHeCheng();
            }
        }
    }

    void SetFumoTip()
    {
    }

    void SetHeroTip()
    {
        if (m_activityClassifyTips[ACTIVITY_HERO_SHILIAN] != null)
        {
            // The tab tip and the QiYuan sub tip use the same query, so each refresh gives them
            // the same state.
            m_activityClassifyTips[ACTIVITY_HERO_SHILIAN].enabled = CGameWorld.GetUIDataManager().IsContainQiYuanTip();
            if (m_activityTips[HEROQIYUAN_ACTIVITY_NUM] != null)
            {
                m_activityTips[HEROQIYUAN_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainQiYuanTip();
            }
        }
    }

    void SetJinjiTip()
    {
        if (m_activityClassifyTips[ACTIVITY_JINJI_TUANZHAN] != null)
        {
            // The tab tip has its own query, separate from the three sub tips, so the tab can show
            // while all three are hidden, or the reverse.
            bool visible = CGameWorld.GetUIDataManager().IsContainJinjiTip();
            m_activityClassifyTips[ACTIVITY_JINJI_TUANZHAN].enabled = visible;
            if (m_activityTips[WORLDBOSS01_ACTIVITY_NUM] != null)
            {
                m_activityTips[WORLDBOSS01_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainTuanZhan(101);
            }
            if (m_activityTips[WORLDBOSS02_ACTIVITY_NUM] != null)
            {
                m_activityTips[WORLDBOSS02_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainTuanZhan(100);
            }
            if (m_activityTips[JINGJI_ACTIVITY_NUM] != null)
            {
                m_activityTips[JINGJI_ACTIVITY_NUM].enabled = CGameWorld.GetUIDataManager().IsContainJingjiChangTip();
            }
        }
    }

    /// <summary>
    /// This forwarder and the ones below do nothing until OnObjDelegate has created and cached the
    /// matching child.
    /// </summary>
    public void UpdateYuanZhengInfo()
    {
        if(null != m_yuanZhengUI)
        {
            m_yuanZhengUI.UpdateLvlInfo();
        }
    }

    /// <summary>
    /// Sends a chosen role to the cached child for the given type. A type without a branch, or a
    /// child not yet created, is ignored. The ShiLian branch goes to whichever hero entry last set
    /// m_shiLianUI.
    /// </summary>
    public void AddRoleToFightList(IcRole pRole, ESelectMecenaryType iType)
    {
        if(ESelectMecenaryType.Type_YuanZheng == iType)
        {
            if(null != m_yuanZhengUI)
            {
                m_yuanZhengUI.AddRoleToFightList(pRole);
            }
        }
        else if (ESelectMecenaryType.Type_ShiLian == iType)
        {
            if (null != m_shiLianUI)
            {
                m_shiLianUI.AddRoleToFightList(pRole);
            }
        }
        else if (ESelectMecenaryType.Type_CourageSea == iType)
        {
            if (null != m_courageSeaUI)
            {
                m_courageSeaUI.GetCourateSeaMecenaryOk(pRole);
            }
        }
    }

    public void ShowYuanZhengSelect()
    {
        if (null != m_yuanZhengUI)
        {
            m_yuanZhengUI.ShowYuanZhengSelect();
        }
    }

    public void UpdateSelectQiYuan()
    {
        if (null != m_qiYuanUI)
        {
            m_qiYuanUI.UpdateSelectedRole();
        }
    }

    public void ReadQiYuan(CG_CmdPacket pPacket)
    {
        // Reads a signed-byte result code first; a nonzero code shows that message and leaves the
        // rest unread. On zero it reads two more signed bytes in order and passes them to the
        // cached QiYuan UI, so the read order must match the packet layout.
        EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
        if (eMsg != 0)
        {
            Language.ShowToClientMsg(eMsg);
            return;
        }
        int iFirst = pPacket.ReadSByte();
        int iSecond = pPacket.ReadSByte();
        if (null != m_qiYuanUI)
        {
            m_qiYuanUI.QiYuanReturn(iFirst, iSecond);
        }
    }

    IcChallengePanel m_pChallenge;
    /// <summary>
    /// Returns null until a child exists. The first IcChallengePanel found on m_pNowParent is
    /// cached and returned from then on, even after AddNewChild replaces m_pNowParent. A lookup
    /// that finds none is tried again on the next call.
    /// </summary>
    public IcChallengePanel GetChallengeUI()
    {
        if (null == m_pNowParent)
        {
            return null;
        }
        if (null == m_pChallenge)
        {
            m_pChallenge = m_pNowParent.GetComponent<IcChallengePanel>();
        }
        return m_pChallenge;
    }

    public void CloseChallenge()
    {
        // GetChallengeUI is called twice; once the first call has found a panel, the second
        // returns that same cached panel.
        if (null != GetChallengeUI())
        {
            GetChallengeUI().ClosePanel();
        }
    }
    #endregion
}
