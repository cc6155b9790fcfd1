/*
 * Drives the main-city HUD. Start creates the refresh regulator and role-info cache, wires the
 * stamina plus button and spaces the experience-bar ticks. Each frame, Update rebuilds the tracked
 * task text when it changes, mirrors the shared chat-tip flag and writes the clock. Whenever the
 * regulator reports ready, it also pushes hero stats and experience into the widgets. Every widget
 * is written through a private setter property that skips an unassigned reference, and most values
 * are compared against the cached CityUIRoleInfo so labels change only when the game value
 * differs. OnEnable resets the shown task id and publishes this component through the static
 * Instance, which OnDisable clears.
 */
using System.Text;
using UnityEngine;

// 主城界面管理器
public class IcCityUIManager : MonoBehaviour
{
    /// <summary>
    /// Number of tick sprites on the experience bar. SetExpSpace places them at tenths of the bar
    /// width, so nine ticks split it into ten equal parts.
    /// </summary>
    private const int SPACE_NUM = 9;

    /// <summary>
    /// Set in OnEnable and set back to null in OnDisable, so other code sees null while this HUD is
    /// disabled.
    /// </summary>
    public static IcCityUIManager Instance;              // 实例

    private float m_scaleW;
    private float m_ScaleH;

    /// <summary>
    /// Cache of the last values written to the hero widgets. It is created together with the
    /// regulator in InitBaseInfo, and UpdateInfo only reaches UpdateHeroInfo once the regulator
    /// exists.
    /// </summary>
    private CityUIRoleInfo m_info;
    [SerializeField]
    private UILabel m_serverTime;

    private Vector3 m_rolePosition;
    private int m_serverX;
    private int m_serverZ;

    #region 任务UI

    public GameObject m_taskParent;
    public GameObject m_taskPrefab;
    [SerializeField]
    private UILabel m_taskName;
    [SerializeField]
    private UILabel m_taskKill;
    [SerializeField]
    private IcRichText m_taskTarget;

    /// <summary>
    /// Re-read on every frame from the SecondTask slot of the task manager's current tasks.
    /// </summary>
    private IcTask pNowTask;
    /// <summary>
    /// Last NPC name or task state used as the target text. It persists across frames, so a branch
    /// of UpdateTaskShow that assigns nothing reuses the previous value, and TriggerNormalTask acts
    /// only when it is non-empty.
    /// </summary>
    private string roleText;

    #endregion

    #region 角色选择面板

    [SerializeField]
    private GameObject m_roleSelectedPanel;

    #endregion

    #region 最终主任务界面

    [SerializeField]
    private GameObject m_taskZuiZong;

    [SerializeField]
    private UISprite m_taskIcon;
    /// <summary>
    /// Id of the task whose target text was last built. The -1 set by OnCityUiEnable makes the next
    /// real task id compare as different, which forces a rebuild.
    /// </summary>
    private int m_taskId = -1;
    /// <summary>
    /// Tracker toggle state, flipped by IsShowTaskButton. True means the tracker is at its shown
    /// position with the default icon.
    /// </summary>
    private bool isClickTaskButton = true;

    #endregion

    #region 聊天提示

    /// <summary>
    /// Last ChatTip value copied from IcCommonUIManager, so the sprite and twinkle are reset only
    /// when that flag changes.
    /// </summary>
    private bool m_privateChatTip;
    [SerializeField]
    private UISprite m_chatTip;
    [SerializeField]
    private IcMessageQueue m_chatQueue;

    #endregion

    #region 玩家基本信息

    [SerializeField]
    private UILabel m_heroName;

    [SerializeField]
    private UILabel m_heroLevel;

    [SerializeField]
    private UISprite m_heroIcon;

    [SerializeField]
    private UISlider m_TiLiSlider;

    [SerializeField]
    private UILabel m_TiLiValue;

    [SerializeField]
    private UISlider m_nailiSlider;

    [SerializeField]
    private UILabel m_nailiValue;

    [SerializeField]
    private UISprite m_vipLvl;

    [SerializeField]
    private UILabel m_roleFight;

    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo;

    private IcRole m_fightRole;
    private IcPlayer m_mainRole;
    private IcRegulator m_refreshRoleInfoTime;
    private StringBuilder sb = new StringBuilder(16);

    #endregion

    #region 体力、耐力加号

    [SerializeField]
    private GameObject m_addButton;

    [SerializeField]
    private GameObject m_addTiliNaili;

    #endregion

    #region 经验条

    [SerializeField]
    private UISlider m_expSlider;

    [SerializeField]
    private UISprite m_expBackbg;

    /// <summary>
    /// Slots may be left unassigned; SetExpSpace skips null entries.
    /// </summary>
    [SerializeField]
    private UISprite[] m_spaceSprites = new UISprite[SPACE_NUM];

    #endregion

    /// <summary>
    /// Until InitBaseInfo has run here, UpdateInfo does nothing because its regulator is still
    /// null.
    /// </summary>
    private void Start()
    {
        InitBaseInfo();
        InitAddButton();
        SetExpSpace();
    }

    private void Update()
    {
        UpdateTaskShow();
        SetChatTip();
        UpdateInfo();

        if (m_serverTime != null)
        {
            // Rewritten every frame in 24-hour form, for example 09:05:03.
            m_serverTime.text = CGameWorld.GetApp().GetServerTime().ToString("HH:mm:ss");
        }
    }

    #region 任务

    /// <summary>
    /// Replaces all children of m_taskParent with one fresh instance of m_taskPrefab bound to the
    /// given task, then resets that instance to the parent's local origin.
    /// </summary>
    private void CreateTaskList(IcTask task)
    {
        if (m_taskParent == null && m_taskPrefab == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_taskParent);
        GameObject child = CUtil.AddChild(m_taskParent, m_taskPrefab);
        IcTaskUIText uiText = child.GetComponent<IcTaskUIText>();
        if (uiText != null)
        {
            uiText.m_oTask = task;
            uiText.SetText();
        }

        child.transform.localPosition = Vector3.zero;
    }

    private void OnEnable()
    {
        // Resetting m_taskId makes the task target text rebuild after the HUD is re-enabled, even
        // if the tracked task is unchanged.
        OnCityUiEnable();
        Instance = this;
    }

    private void OnDisable()
    {
        Instance = null;
    }

    /// <summary>
    /// Like the other write-only properties in this class, the setter drops the value when its
    /// widget is unassigned.
    /// </summary>
    private string TaskName
    {
        set
        {
            if (null != m_taskName)
            {
                m_taskName.text = value;
            }
        }
    }

    private string TaskKillText
    {
        set
        {
            if (null != m_taskKill)
            {
                m_taskKill.text = value;
            }
        }
    }

    private string TaskTargetText
    {
        set
        {
            if (null != m_taskTarget)
            {
                m_taskTarget.text = value;
            }
        }
    }

    public void OnCityUiEnable()
    {
        m_taskId = -1;
    }

    /// <summary>
    /// 更新并显示当前任务
    /// </summary>
    public void UpdateTaskShow()
    {
        // The target text is rebuilt only when this task's id differs from m_taskId, or when the
        // common UI has flagged a level-up that may lift the level gate below.
        pNowTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)IcTask.TaskIdentity.SecondTask];

        if ((pNowTask != null && pNowTask.m_id != m_taskId) || IcCommonUIManager.Instance.IsRoleLevelUp)
        {
            // The level-up flag is consumed before the null check, so a level-up with no current
            // task clears the flag and changes nothing else.
            IcCommonUIManager.Instance.IsRoleLevelUp = false;
            if (pNowTask == null)
            {
                return;
            }
            // Recording the id before the level gate means the gated text also counts as shown.
            // For example, a task needing level 20 with the role at 18 shows the level hint, which
            // stays until IsRoleLevelUp is raised again or the task changes.
            m_taskId = pNowTask.m_id;
            IcRoleInfo roleBaseInfo = null;

            int level = CGameWorld.MainRole().GetLevel();
            if (level < pNowTask.m_level)
            {
                TaskTargetText = string.Format(Language.Get("FormatNewMainTask"), pNowTask.m_level);
                return;
            }

            // If the task is not yet accepted, the start NPC's name is shown. If it is accepted
            // and finished, the end NPC's name is shown. If it is accepted and unfinished, only
            // intelligence-data-show tasks supply their state text; other accepted tasks keep the
            // previous roleText.
            if (!CGameWorld.GetTaskManager().IsNowTask(pNowTask.m_id))
            {
                roleBaseInfo = CGameWorld.GetRoleManager().FindCreatureTP(pNowTask.m_startNpc);
                if (roleBaseInfo != null)
                {
                    roleText = roleBaseInfo.GetName();
                }
            }
            else if (pNowTask.CheckFinished())
            {
                roleBaseInfo = CGameWorld.GetRoleManager().FindCreatureTP(pNowTask.m_endNpc);
                if (roleBaseInfo != null)
                {
                    roleText = roleBaseInfo.GetName();
                }
            }
            else if (pNowTask.IsType((int)eNewTaskType.ENTT_IntelligenceDataShow1))
            {
                roleText = pNowTask.GetTaskState();
            }

            // Concatenation with a null roleText yields just the "#u2" prefix.
            TaskTargetText = "#u2" + roleText;
        }
    }

    /// <summary>
    /// Starts moving toward the NPC only when a target name has been shown, then calls the
    /// new-guide manager's HandleGuild.
    /// </summary>
    private void TriggerNormalTask()
    {
        if (!string.IsNullOrEmpty(roleText))
        {
            CGameWorld.GetTaskManager().GoToNpc();
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void GoToNPC(string str)
    {
    }

    #endregion

    #region 角色头像，地图传送，紧急任务按钮功能

    private void ClickHeroIconEvent()
    {
        // Hides the current map window before showing junxianPanel.
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("junxianPanel", EWindowOpenType.EWT_None, false);
    }

    private void ShowTempMapSelection()
    {
        // Every branch opens the same worldmapui. Only the guide branch with function id other
        // than 18 also sets TaskMapId before the call and gotoTarget after it.
        if (CGameWorld.GetUIDataManager().FunctionGuideType == EFunctionGuideType.EFT_MaoXian)
        {
            //新手打开世界地图
            if (CGameWorld.GetUIDataManager().INewFunctionId == 18)
            {
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
            }
            else
            {
                //打开世界地图
                IcCommonUIManager.Instance.TaskMapId = 1501;//默认1管卡的id,
                IcCommonUIManager.Instance.OpenWorldMap("worldmapui");

                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MapDIffMode;

            }
        }
        else//正常打开世界地图
        {
            IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
        }
    }

    public void RoleFunSelect()
    {
        if (null != m_roleSelectedPanel)
        {
            // The prefab is passed to CUtil.AddChild under the common UI object on each call; a
            // missing prefab is only logged.
            CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_roleSelectedPanel);
        }
        else
        {
            IcLog.LogError("role selectPanel is null !");
        }
    }

    /// <summary>
    /// 设置最终任务区的位置
    /// </summary>
    private Vector3 TaskZuiZongPosition
    {
        set
        {
            if (null != m_taskZuiZong)
            {
                // Slides the tracker to the given local position over 0.2 seconds.
                TweenPosition.Begin(m_taskZuiZong, 0.2f, value);
            }
        }
    }

    private string TaskIcon
    {
        set
        {
            if (null != m_taskIcon)
            {
                m_taskIcon.spriteName = value;
            }
        }
    }

    private Vector3 TaskIconPos
    {
        set
        {
            if (null != m_taskIcon)
            {
                TweenPosition.Begin(m_taskIcon.gameObject, 0.2f, value);
            }
        }
    }

    private void IsShowTaskButton(GameObject go)
    {
        // Clicks are ignored while the new-player guide is running, and the toggle state does not
        // flip.
        if (IcNewGuideManagerUI.Instance != null && IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            return;
        }
        // True slides the tracker to x 38 with the default icon; false slides it off to x -500
        // with the selected icon. The icon returns to (0, -28) in both states.
        isClickTaskButton = !isClickTaskButton;
        if (isClickTaskButton)
        {
            TaskIcon = "city_icon_mission_default";
            TaskZuiZongPosition = new Vector3(38, 53, 0);
            TaskIconPos = new Vector3(0, -28, 0);
        }
        else
        {
            TaskIcon = "city_icon_mission_select";
            TaskZuiZongPosition = new Vector3(-500, 53, 0);
            TaskIconPos = new Vector3(0, -28, 0);
        }
    }

    #endregion

    #region 聊天tip

    private void SetChatTip()
    {
        // Edge-triggered: the sprite and twinkle are touched only when the shared flag differs
        // from the copy kept here.
        if (m_privateChatTip != IcCommonUIManager.Instance.ChatTip)
        {
            m_privateChatTip = IcCommonUIManager.Instance.ChatTip;
            ChatTip = m_privateChatTip;
        }
    }

    public bool ChatTip
    {
        set
        {
            if (null != m_chatTip)
            {
                m_chatTip.enabled = value;
                // The twinkle component is initialised with the same flag, so it starts or stops
                // together with the sprite's visibility.
                IcToolsTwinkling toolScrip = m_chatTip.GetComponent<IcToolsTwinkling>();
                if (null != toolScrip)
                {
                    toolScrip.Init(value);
                }
            }
        }
    }

    public IcMessageQueue GetChatQueue()
    {
        return m_chatQueue;
    }

    #endregion

    #region 基本信息

    private string HeroNameText
    {
        set
        {
            if (null != m_heroName)
            {
                m_heroName.text = value;
            }
        }
    }

    private string HeroLevelText
    {
        set
        {
            if (null != m_heroLevel)
            {
                m_heroLevel.text = value;
            }
        }
    }

    private string HeroIconSpriteName
    {
        set
        {
            if (null != m_heroIcon)
            {
                m_heroIcon.spriteName = value;
            }
        }
    }

    private float TiLiSliderNum
    {
        set
        {
            if (null != m_TiLiSlider)
            {
                m_TiLiSlider.sliderValue = value;
            }
        }
    }

    private string TiLiValue
    {
        set
        {
            if (null != m_TiLiValue)
            {
                m_TiLiValue.text = value;
            }
        }
    }

    private float NaiLiSlider
    {
        set
        {
            if (null != m_nailiSlider)
            {
                m_nailiSlider.sliderValue = value;
            }
        }
    }

    private string NaiLiValue
    {
        set
        {
            if (null != m_nailiValue)
            {
                m_nailiValue.text = value;
            }
        }
    }

    private string RoleFight
    {
        set
        {
            if (m_roleFight != null)
            {
                m_roleFight.text = value;
            }
        }
    }

    public void UpdateHeroInfo()
    {
        // The fight role supplies the name, level and icon. The main role supplies stamina,
        // endurance, VIP level, money and combat power. Nothing is written if either role is
        // missing or the fight role is not a player.
        m_fightRole = CGameWorld.FightRole();
        m_mainRole = CGameWorld.MainRole();

        if (null == m_fightRole || null == m_mainRole)
        {
            return;
        }

        if (m_fightRole.GetPlayerType() != ERoleType.EROLE_PLAYER)
        {
            return;
        }

        // The name is rewritten on every refresh; the other widgets below change only when their
        // value differs from m_info.
        HeroNameText = m_fightRole.GetName();

        int value = m_fightRole.GetAttr((int)IPD.LEVEL);
        if (value != m_info.level)
        {
            HeroLevelText = value.ToString();
            // The icon sprite name is the fight role's type id as text, refreshed only together
            // with a level change.
            HeroIconSpriteName = m_fightRole.GetTypeId().ToString();
            m_info.level = value;
        }

        value = m_mainRole.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tili);
        if (value != m_info.currentTili)
        {
            // Stamina is shown against a fixed cap of 100: a value of 45 gives slider 0.45 and
            // text 45/100. The code does not clamp values above the cap.
            TiLiSliderNum = value / 100.0f;
            TiLiValue = string.Format("{0}/{1}", value, 100);
            m_info.currentTili = value;
        }

        value = m_mainRole.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili);
        if (value != m_info.currentNaili)
        {
            // Endurance is shown against a fixed cap of 30: a value of 12 gives slider 0.4 and
            // text 12/30.
            NaiLiSlider = value / 30.0f;
            NaiLiValue = string.Format("{0}/{1}", value, 30);
            m_info.currentNaili = value;
        }

        // The badge is enabled and its sprite set on a refresh where the VIP level changed; it
        // then stays as it is.
        if (m_vipLvl != null)
        {
            int vipLevel = m_mainRole.GetVipLv();
            if (vipLevel != m_info.vipLevel)
            {
                m_vipLvl.enabled = true;
                m_vipLvl.spriteName = string.Format("vipFlag_{0}", vipLevel);
                m_info.vipLevel = vipLevel;
            }
        }

        if (m_moneyInfo != null)
        {
            // Money is refreshed on every throttled tick without a change check.
            m_moneyInfo.UpdateMoney();
        }

        int iRoleFight = m_mainRole.GetAllZhanLi();
        if (iRoleFight != m_info.zhanli)
        {
            RoleFight = iRoleFight.ToString();
            m_info.zhanli = iRoleFight;
        }
    }

    #endregion

    #region 主角基本信息

    public void InitBaseInfo()
    {
        // The regulator built with 0.5f gates UpdateInfo. The cache is created at the same time,
        // so the two exist together.
        m_refreshRoleInfoTime = new IcRegulator(0.5f);
        m_info = new CityUIRoleInfo(-1);
    }

    public void UpdateInfo()
    {
        // One readiness check drives both refreshes, so hero stats and experience always update on
        // the same tick.
        if (m_refreshRoleInfoTime != null && m_refreshRoleInfoTime.IsReady())
        {
            UpdateHeroInfo();
            UpdateExp();
        }
    }

    #endregion

    #region 体力、耐力加号

    private void InitAddButton()
    {
        if (m_addButton != null)
        {
            // Clicking the plus button only activates the add-stamina panel.
            UIEventListener.Get(m_addButton).onClick = TriggerAddButton;
        }
    }

    private void TriggerAddButton(GameObject go)
    {
        if (m_addTiliNaili != null)
        {
            m_addTiliNaili.SetActive(true);
        }
    }

    public void UpdateAddTiliNaiLi()
    {
        // Forwards to the panel's IcAddTiLiUI only while the panel GameObject is active.
        if (m_addTiliNaili.active)
        {
            m_addTiliNaili.GetComponent<IcAddTiLiUI>().UpdateInfo();
        }
    }

    #endregion

    #region 经验

    private float ExpSlider
    {
        set
        {
            if (m_expSlider != null)
            {
                m_expSlider.sliderValue = value;
            }
        }
    }

    private void UpdateExp()
    {
        m_fightRole = CGameWorld.FightRole();
        if (null == m_fightRole)
        {
            return;
        }
        // Fill is the experience earned within the current level divided by that level's
        // requirement from the role manager. For example, 300 of 1200 gives 0.25. A requirement of
        // 0 leaves the slider unchanged, which avoids a division by zero.
        int level = m_fightRole.GetAttr((int)IPD.LEVEL);
        int mainExp = m_fightRole.GetAttr((int)IPD.LEVEL_EXP);
        if (CGameWorld.GetRoleManager().GetLevelExe(level) != 0)
        {
            ExpSlider = (float)(mainExp / (float)CGameWorld.GetRoleManager().GetLevelExe(level));
        }
    }

    private void SetExpSpace()
    {
        if (m_expBackbg == null)
        {
            return;
        }

        // The width is split into tenths and tick i sits at (i + 1) tenths. With a width of 960
        // the spacing is 96, so the ticks land at x 96, 192, and so on up to 864. This runs only
        // from Start.
        float width = GetScreenWidth();
        float space = width / 10;
        for (int i = 0; i < SPACE_NUM; i++)
        {
            if (m_spaceSprites[i] != null)
            {
                m_spaceSprites[i].cachedTransform.localPosition = new Vector3((i + 1) * space, 0);
            }
        }
    }

    private float GetScreenWidth()
    {
        // Starts from the UI camera's pixel width. When UIRoot's pixelSizeAdjustment is not 1 and
        // the height exceeds one pixel, the width is scaled by activeHeight over pixel height; for
        // example, 1920x1080 with activeHeight 720 gives a scale of about 0.667 and a width of
        // 1280. The result is then multiplied by the camera's orthographicSize.
        Rect camPix = CGameWorld.GetCameraManager().uiCamera.pixelRect;
        float adjustment = CGameWorld.GetUIManager().GetComponent<UIRoot>().pixelSizeAdjustment;
        float width = camPix.width;
        float height = camPix.height;

        if (adjustment != 1f && height > 1f)
        {
            float scale = CGameWorld.GetUIManager().GetComponent<UIRoot>().activeHeight / height;
            width *= scale;
            height *= scale;
        }
        width *= CGameWorld.GetCameraManager().uiCamera.orthographicSize;
        return width;
    }

    #endregion
}
