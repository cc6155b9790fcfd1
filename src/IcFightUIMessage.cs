/*
 * Drives the in-fight header UI. Each frame it refreshes the boss health bar, the six
 * fight-servant slots, team-mate health, the task target, the star-event panel, the timers and, on
 * world-boss maps, a mini-map of role dots. UpdateInfo is the per-map entry point: it reads the
 * current CBaseMap and sets up the countdown, servant slots, task, star events, go-to button and
 * auto-fight binding, after which Update polls CGameWorld state. Servant switching goes through
 * UpdateRole, which is also subscribed to IcCommonUIManager.onRole. Auto-fight is one toggle,
 * TriggerAutoFightButton, shared by the button and SetAutoFight. Coroutines run the exit
 * countdowns, the boss-bar drain animation and the alarm-frame fades, sharing flags such as
 * isBlink, isPause and isauto_exitfuben with Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗场景头部信息界面
/// </summary>
public class IcFightUIMessage : MonoBehaviour {

    /// <summary>
    /// Number of fight-servant slots; every per-slot loop and the bounds check in
    /// UpdateFightRoleInfo use it, and m_fightServantObj and m_servantAlive are sized to match.
    /// </summary>
    private const int MAX_ROLE_OBJ_NUM = 6;

    /// <summary>
    /// Sprite names for the boss bar rows; SetBossHpColor picks among them from the remaining row
    /// count and pairs each with the frame constant of the same colour name below.
    /// </summary>
    private const string COLOR_GREEN_HP = "icon_019";
    private const string COLOR_PURPLE_HP = "icon_020";
    private const string COLOR_RED_HP = "icon_017";
    private const string COLOR_ORANGE_HP = "icon_021";
    private const string COLOR_BLUE_HP = "icon_018";

    /// <summary>
    /// Frame sprite names written to m_bossHpSliderFrame alongside the matching _HP row sprite.
    /// </summary>
    private const string COLOR_GREEN_FRAME = "icon_014";
    private const string COLOR_PURPLE_FRAME = "icon_015";
    private const string COLOR_RED_FRAME = "icon_012";
    private const string COLOR_ORANGE_FRAME = "icon_016";
    private const string COLOR_BLUE_Frame = "icon_013";

    private const int FIRST_ROLE_INDEX = 0;

    /// <summary>
    /// Sprite names put on m_autoFightIcon by TriggerAutoFightButton: ICON_CANCEL_FIGHT while
    /// auto-fight is on, ICON_AUTO_FIGHT while it is off.
    /// </summary>
    private const string ICON_AUTO_FIGHT = "icon_fight_auto";
    private const string ICON_CANCEL_FIGHT = "icon_concel_auto";

    /// <summary>
    /// Number of team-mate widgets; UpdateTeamPlayer fills at most this many from the three team
    /// slots, skipping the player's own entry.
    /// </summary>
    private const int TEAM_PLAYER_COUNT = 2;

    private const float SCENCE_MAP_WITDH = 170f;
    private const float SCENCE_MAP_HEIGHT = 170f;
    /// <summary>
    /// InitMiniMap divides these by the scene bounds to get the world-to-mini-map scale.
    /// </summary>
    private const float MINI_MAP_WITDH = 512f;
    private const float MINI_MAP_HEIGHT = 512f;

    /// <summary>
    /// Mini-map dot sprites, chosen in SetRoleSprite: one for the fight role, one for roles in
    /// another camp and one for roles sharing the fight role's camp.
    /// </summary>
    private const string PLAYER_ICON_NAME = "bg_003";
    private const string ENEMY_ICON_NAME = "icon_028";
    private const string FRIEND_ICON_NAME = "icon_029";

    //boss 血条显示随从
    public GameObject m_servantParnter;
    public GameObject m_servantPrefab;

    public GameObject m_bossHpObj;
    public UISlider m_bossSlider;
    public UISprite[] m_sliderSprites;

    /// <summary>
    /// These are handed to IcStickBinder in InitStickBinder; the skill panel itself is refreshed
    /// through m_skillObjs.
    /// </summary>
    public IcFightSkillUI skill0;
    public IcFightSkillUI skill1;
    public IcFightSkillUI skill2;
    /// <summary>
    /// Three skill slots that InitSkill refreshes from the current role's active skills 0 to 2.
    /// </summary>
    [SerializeField]
    private IcFightSkillUI[] m_skillObjs = new IcFightSkillUI[3];

    /// <summary>
    /// One widget per fight-servant slot; index i always shows MainRole().GetFightServant(i).
    /// </summary>
    [SerializeField]
    private IcFightUIServant[] m_fightServantObj = new IcFightUIServant[6];

    public IcAttackOp attack;
    public UIButtonColor atkBtnColor;
    public UILabel m_daoJiShiLabel;
    public GameObject m_maskPanel;

    [SerializeField]
    private GameObject m_NotActivityUI;
    /// <summary>
    /// True on random (time-limited) maps. It enables the countdown in Update and makes
    /// UpdateFightServant leave the servant slots alone.
    /// </summary>
    private bool isActivityMap = false;

    [SerializeField]
    private UISprite m_wMapTouYing;
    [SerializeField]
    private UISprite m_crystalMapTouYing;
    private bool m_isWorldBossMap = false;
    private CBaseMap m_pNowMap;

    // 水晶战场特殊高度
    [SerializeField]
    private GameObject m_crystalFight;

    private List<IcRole> m_allRoles = new List<IcRole>();
    // Boss怪血条
    private CBaseCreature m_bossRole;
    [SerializeField]
    private UISprite m_bossIcon;
    [SerializeField]
    private UILabel m_bossName;
    [SerializeField]
    private UILabel m_bossDesc;
    [SerializeField]
    private UISprite m_bossHpCompare;
    /// <summary>
    /// Row number the bar showed at the last HP drop. It is compared with the current row to choose
    /// between a same-row drain and a multi-row UpdateServantExp animation.
    /// </summary>
    private int m_bossHpSliderNum = 0;
    /// <summary>
    /// Last boss HP seen; only a drop below it starts a trailing-bar animation.
    /// </summary>
    private int m_currectBossHp = 0;
    /// <summary>
    /// Rate gates built in Init: this one (0.5) paces ShowBossHpObj, and m_unLoadUnUsedWorldBoss
    /// (0.1) paces SetMiniMap.
    /// </summary>
    private IcRegulator m_unloadUnusedBossHP;
    private IcRegulator m_unLoadUnUsedWorldBoss;

    [SerializeField]
    private UISprite m_bossHpCompareEffect;
    /// <summary>
    /// Scratch values written by GetBossCountValue.
    /// </summary>
    private int val = 0;
    private float f1 = 0.0f;

    [SerializeField]
    private UISprite m_bossHpSliderFrame;
    private UISprite sprite;

    // 副本倒计时
    [SerializeField]
    private UILabel m_countDownText;
    /// <summary>
    /// Seconds left on a random map. SetCurrentMap starts it at limitTime + 1 and CalCountDown
    /// lowers it; m_allTime counts up until the fight is won.
    /// </summary>
    private float m_countDown;
    private float m_allTime;
    private string m_timeText = string.Empty;
    /// <summary>
    /// Set once the map reports loaded and InitMiniMap has run; SetMiniMap does nothing before
    /// that.
    /// </summary>
    private bool m_isEntityLoaded;

    [SerializeField]
    private UISprite m_pugongIcon;
    [SerializeField]
    private Transform m_buttonEffect;
    /// <summary>
    /// Slot index currently selected; UpdateRole ignores a request for the same index.
    /// </summary>
    private int m_selectIndex;

    /// <summary>
    /// Alive state of each slot as of the previous UpdateRoleInfo, so that a death is handled only
    /// once, on the frame it is first seen.
    /// </summary>
    private bool[] m_servantAlive = new bool[MAX_ROLE_OBJ_NUM];
    private bool m_musicLoop = false;
    /// <summary>
    /// Built with 60 in Init; while MusicLoop is true, each ready tick plays a random servant's
    /// dialog audio.
    /// </summary>
    private IcRegulator m_roleMusicRegulator = null;

    [SerializeField]
    private UILabel m_toSettlementTimeLab;
    /// <summary>
    /// State for DoToSettlementTime; isExecution lets ShowToSettlementTime start it only once.
    /// </summary>
    private float actTime = 0f;
    private int toSettlementTime;
    private bool isInWorldMap = true;
    private bool isExecution = true;
    private int tempTime = -1;

    [SerializeField]
    private GameObject m_autoFightButton;
    [SerializeField]
    private UISprite m_autoFightIcon;
    /// <summary>
    /// Current auto-fight state; it is changed only inside TriggerAutoFightButton.
    /// </summary>
    private bool m_autoFight;

    [SerializeField]
    private GameObject m_worldBossPlayers;
    [SerializeField]
    private GameObject m_dpsChild;
    private GameObject m_dpsUI;
    [SerializeField]
    private IcFightUITeamPlayer[] m_teamPlayers = new IcFightUITeamPlayer[2];
    /// <summary>
    /// True when UpdateTeamPlayer found at least one team-mate, which turns on the per-frame HP
    /// refresh.
    /// </summary>
    private bool m_bUpdateTeamPlayer;
    /// <summary>
    /// Scene roles matched by name to the team-mate widgets; UpdateTeamPlayerHp resolves them
    /// lazily and ClearTeamPlayer clears them.
    /// </summary>
    private IcRole[] m_playerRoles = new IcRole[2];
    
    [SerializeField]
    private GameObject m_gamePause;
    [SerializeField]
    private GameObject m_pauseContinue;
    [SerializeField]
    private GameObject m_pauseReturn;
    [SerializeField]
    private GameObject m_exitFuben;
    [SerializeField]
    private GameObject m_autoexitpanel;
    [SerializeField]
    private UILabel m_daojishi;

    /// <summary>
    /// Set by UpDataDaoJiTime when its countdown ends and consumed by the next Update.
    /// </summary>
    private bool isauto_exitfuben = false;

    private IcRegulator m_refreshInfoTime;

    [SerializeField]
    private  IcMessageQueue m_chatQueue;

    [SerializeField]
    private GameObject m_taskObject;
    [SerializeField]
    private GameObject m_finishedTask;
    [SerializeField]
    private IcRichText m_taskTargetName;
    [SerializeField]
    private BoxCollider m_fumoPathFindingCollider;
    private IcTask m_pNowTask;

    /// <summary>
    /// On world-boss maps, whether servant 0 is alive; TriggerPauseReturnButton does nothing while
    /// it is false.
    /// </summary>
    private bool m_isWorldAlive = true;

    [SerializeField]
    private GameObject m_worldBossMap;
    /// <summary>
    /// Mirrors the active state that WorldBossMapEnable last gave m_worldBossMap;
    /// ShowWorldBossDpsUI uses it to place and hide the DPS panel.
    /// </summary>
    private bool m_isGuoZhan;
    [SerializeField]
    private Transform m_miniParent;
    [SerializeField]
    private Transform m_dotParent;
    [SerializeField]
    private GameObject m_dpsButton;
    private LayerMask m_mask;
    private IcRole m_enemyRole;

    /// <summary>
    /// World-to-mini-map scale factors computed in InitMiniMap.
    /// </summary>
    private float m_scaleX = 1f;
    private float m_scaleY = 1f;
    private Vector3 m_fightRolePos = Vector3.zero;
    private Vector3 m_fightRoleRo = Vector3.zero;
    private Vector3 m_enemyPos = Vector3.zero;
    private bool m_dpsClick = false;
    /// <summary>
    /// One mini-map dot per role id. SetRoleSprite creates each dot once and none is removed here;
    /// SetSpriteEnable hides dots whose role has left.
    /// </summary>
    private Dictionary<long, UISprite> m_roleSprites = new Dictionary<long, UISprite>();
    [SerializeField]
    private UIAtlas m_fightUIAtlas;

    [SerializeField]
    private GameObject m_worldBossParent;
    [SerializeField]
    private GameObject m_worldBossMapPrefab;
    [SerializeField]
    private GameObject m_crystalMapPrefab;

    [SerializeField]
    private IcFightSkillHp m_addHpSkill;
    /// <summary>
    /// Full size of the trailing effect sprite; OnBossHpCompareUpdate scales its x by the fill
    /// value.
    /// </summary>
    private Vector3 m_BossHpSize = new Vector3(330,12, 1);

    [SerializeField]
    private GameObject m_starEventButton;
    [SerializeField]
    private GameObject m_showStarEvent;
    [SerializeField]
    private GameObject m_noShowStarEvent;
    [SerializeField]
    private GameObject[] m_starEventObjs = new GameObject[3];
    [SerializeField]
    private UILabel[] m_starEventLable = new UILabel[3];
    /// <summary>
    /// m_bEffect blocks ClickStarEvent while a slide animation runs; m_iWaitStarClick holds the
    /// time left before the panels are synced.
    /// </summary>
    private bool m_bShowStarEvent = false;
    private bool m_bEffect = false;
    private float m_iWaitStarClick = 0f;

    [SerializeField]
    private UILabel m_useTime;
    /// <summary>
    /// Seconds accumulated since UpdateUseTime last redrew the fight-time label.
    /// </summary>
    private float m_iTmpTime = 0f;

    [SerializeField]
    private GameObject m_gotoButton;

    [SerializeField]
    private UISprite m_alarmFrame;
    [SerializeField]
    private UIStretch m_alarmStretch;
    
    [SerializeField]
    private GameObject m_taskAssistant;
    [SerializeField]
    private UILabel m_assistantlbl;

    /// <summary>
    /// Filled by ShowServantRole with the servants in slots 1 and 2.
    /// </summary>
    private List<IcRole> m_servantList = new List<IcRole>();
    private bool m_isFirstRoleDialog = true;
    private int m_index = -1; //当前第几个对话

    /// <summary>
    /// Boss bar geometry: BossRowCount rows, each worth BossRowHpValue HP. The row value is max HP
    /// divided by the row count, or -1 when there are no rows.
    /// </summary>
    private float BossRowHpValue { get; set; }
    private int BossRowCount { get; set; }


    /// <summary>
    /// Copies the skill buttons, attack op and attack button colour into the shared IcStickBinder,
    /// if one exists.
    /// </summary>
    private void InitStickBinder()
    {
        IcStickBinder binder = IcStickBinder.Instance;
        if (null != binder)
        {
            binder.skill0 = skill0;
            binder.skill1 = skill1;
            binder.skill2 = skill2;
            binder.attack = attack;

            binder.atkBtnColor = atkBtnColor;
        }
    }

    private void Start()
    {
        // Init must come first: it hides the servant slots and subscribes UpdateRole before any
        // button or auto-fight setup can select a servant.
        Init();

        InitPauseButtons();
        InitStarEventButton();
        InitGoToButton();
        InitStickBinder();

        //加载随从TIPS
        AssisTant();

        m_refreshInfoTime = new IcRegulator(10);

        // Registers this instance so other systems can reach it through IcCommonUIManager;
        // OnDestroy clears it.
        IcCommonUIManager.Instance.FightUIMessageManage = this;

        if (!IcNewGuideManagerUI.Instance.IsInNewGuild)//不进行新手教程时
        {
            CBaseMap map = CGameWorld.GetMap();
            if (null != map)
            {
                // The saved auto-fight preference is re-applied only in client dungeons that are
                // neither skill-show nor new-guide maps, and not during the new-player guide.
                if (map.IsClientDungeonMap() && !(map.IsSkillShowMap() || map.IsNewGuideMap()))
                {
                    bool autoFight = IcSystemConfig.autoFight;
                    if (autoFight)
                    {
                        // The coroutine waits until all fight servants have loaded before enabling
                        // auto-fight.
                        StartCoroutine(InitAutoFight());
                    }
                }
            }
        }
    }

    private void OnEnable()
    {
        // Moves the selection effect onto the slot at the old m_selectIndex before the index is
        // reset to the first slot; the guard checks only slot 0.
        if (null != m_fightServantObj[0])
        {
            ClickHeroForSwitch(m_fightServantObj[m_selectIndex].gameObject);
        }
        m_selectIndex = FIRST_ROLE_INDEX;
        // Every slot starts as alive, so UpdateRoleInfo sees each later death as a change.
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            m_servantAlive[i] = true;
        }

        // Clears the win state and task map id for the fight being entered.
        IcCommonUIManager.Instance.IsWin = false;
        IcCommonUIManager.Instance.TaskMapId = 0;
    }

    private void Init()
    {
        m_maskPanel.SetActive(false);

        // Regulators for the boss-bar refresh (0.5), the world-boss mini-map refresh (0.1) and
        // servant dialog audio (60).
        m_unloadUnusedBossHP = new IcRegulator(0.5f);
        m_unLoadUnUsedWorldBoss = new IcRegulator(0.1f);
        m_roleMusicRegulator = new IcRegulator(60);

        InitFightServantInfo();
        InitTaskButton();
    }

    /// <summary>
    /// Applies per-map settings: the name label, the random-map countdown, the world-boss mini-map
    /// and DPS panel, and hiding auto-fight on skill-show and first-login show maps.
    /// </summary>
    private void SetCurrentMap()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (null != map)
        {
            IcMapSetting setting = map.m_setting;
            if(null != setting)
            {
                CountDown = setting.trimName;

                // 限时副本
                if (map.IsRandomMap())
                {
                    // The extra second makes the first label show the full limit: limitTime 300
                    // gives 301, and after one frame of about 0.016 s the (int) cast yields 300.
                    m_countDown = setting.limitTime + 1;
                    isActivityMap = true;

                    if (m_NotActivityUI != null)
                    {
                        m_NotActivityUI.SetActive(false);
                    }

                    // Random maps start with an empty item collection.
                    CGameWorld.GetItemCollection().Clear();
                }

                if (map.IsWorldBossMap())
                {
                    // Maps 501, 502 and 503 keep m_worldBossMap hidden; other world-boss maps show
                    // it.
                    if (map.m_iId == 501 || map.m_iId == 502 || map.m_iId == 503)
                    {
                        WorldBossMapEnable = false;
                    }
                    else
                    {
                        WorldBossMapEnable = true;
                    }
                    // Runs after WorldBossMapEnable because ShowWorldBossDpsUI reads m_isGuoZhan,
                    // which that setter writes.
                    ShowWorldBossDpsUI();
                    IsWorldBossMap = true;
                }
                else
                {
                    WorldBossMapEnable = false;
                }

                if (map.IsSkillShowMap() || map.IsFirstLoginShowMap())
                {
                    if ((null != m_autoFightButton))
                    {
                        m_autoFightButton.SetActive(false);
                    }
                }

            }
        }
    }

    private bool IsWorldBossMap
    {
        get
        {
            return m_isWorldBossMap;
        }
        // Setting true with both projection sprites present shows m_crystalMapTouYing on map 531
        // and m_wMapTouYing elsewhere. Setting false stores the flag and leaves the sprites as
        // they were.
        set
        {
            m_isWorldBossMap = value;
            if (null == m_wMapTouYing || null == m_crystalMapTouYing)
            {
                return;
            }

            if (m_isWorldBossMap && null != CGameWorld.GetMap())
            {
                if (CGameWorld.GetMap().m_iId == 531)
                {
                    m_wMapTouYing.enabled = false;
                    m_crystalMapTouYing.enabled = true;
                }
                else
                {
                    m_wMapTouYing.enabled = true;
                    m_crystalMapTouYing.enabled = false;
                }
            }
        }
    }

    private bool IsNormalMap
    {
        get
        {
            // False when no map is loaded.
            CBaseMap pMap = CGameWorld.GetMap();
            if (null != pMap)
                return pMap.IsNormalClientDungeonMap();

            return false;
        }
    }

    private bool IsOnlyFightRoleMap
    {
        get
        {
            CBaseMap pMap = CGameWorld.GetMap();
            if (null != pMap)
                return pMap.IsOnlyFightRoleMap();

            return false;
        }
    }

    /// <summary>
    /// Per-map entry point. Order matters here. SetCurrentMap sets isActivityMap before
    /// UpdateFightServant reads it, and UpdateFightServant's ClearTeamPlayer hides the add-HP skill
    /// before InitAddHpSkill may show it again.
    /// </summary>
    public void UpdateInfo(CBaseMap pMap)
    {
        if (null == pMap)
            return;

        m_pNowMap = pMap;

        SetCurrentMap();//设置当前地图条件
        UpdateFightServant(m_pNowMap.IsYuanZhengMap());
        InitTaskInfo();
        InitStarEvent();
        InitEscortGoTo();

        if (pMap.IsHpSkillMap())
        {
            InitAddHpSkill();
        }

        int level = CGameWorld.MainRole().GetLevel();
        int mapId = CGameWorld.GetMap().m_iId;
        // At level 1 on map 1011 with auto-fight off, the EGT_AutoFight guide entry is set to
        // EGS_None.
        if (level == 1 && mapId==1011 && !m_autoFight)
        {
            CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_AutoFight, Guide_State.EGS_None);
        }

        // onClick is assigned rather than added to, so repeated UpdateInfo calls leave a single
        // handler bound.
        InitAutoFightButton();

        SetCrystalMapInfo();
    }

    private void SetCrystalMapInfo()
    {
        // Only on map 531; each call adds a new instance of m_crystalFight under this object.
        if (m_pNowMap.m_iId == 531 && null != m_crystalFight)
        {
            CUtil.AddChild(this.gameObject, m_crystalFight);
        }
    }

    /// <summary>
    /// Re-shows every slot that has a servant and passes that servant to the widget's ResurreEvent.
    /// </summary>
    public void OnResurreEvent()
    {
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            IcRole servant = CGameWorld.MainRole().GetFightServant(i);
            if (null != servant && null != m_fightServantObj[i])
            {
                m_fightServantObj[i].gameObject.SetActive(true);
                m_fightServantObj[i].ResurreEvent(servant);
            }
        }
    }

    /// <summary>
    /// Picks the boss: the given creature, or else the first scene role whose extra data has
    /// slowMotion &gt; 0. It then fills the icon and name and sets up the row geometry.
    /// BossRowCount must be set before InitBoss, because the per-row value divides by it, and both
    /// before GetBossCountValue.
    /// </summary>
    public void InitBossInfo(CBaseCreature boss = null)
    {
        if(null == m_sliderSprites)
        {
            return;
        }

        m_allRoles = CGameWorld.GetRoleManager().GetSceneRole();

        m_bossRole = null == boss ? GetRoleBoss() : boss;
        if (null == m_bossHpObj)
        {
            return;
        }
        if (null == m_bossRole)
        {
            m_bossHpObj.SetActive(false);
        }
        else
        {
            m_bossHpObj.SetActive(true);

            BossIcon = m_bossRole.IconSprite;
            // A top-info string that is empty or a single space counts as absent; otherwise it is
            // shown in brackets after the name.
            if (string.IsNullOrEmpty(m_bossRole.GetTopInfo()) || m_bossRole.GetTopInfo() == " ")
            {
                BossName = m_bossRole.GetName();
            }
            else
            {
                BossName = string.Format("{0}({1})", m_bossRole.GetName(), m_bossRole.GetTopInfo());
            }
        }

        if (null != m_bossRole)
        {
            BossRowCount = m_bossRole.getHpSliderNum();
            InitBoss(m_bossRole);
            m_bossHpSliderNum = GetBossCountValue(m_bossRole);
            // Baseline HP; ShowBossHpObj animates only drops below this value.
            m_currectBossHp = m_bossRole.GetAttr((int)IPD.HP);
        }
    }

    private void InitBoss(CBaseCreature role)
    {
        BossRowHpValue = GetBossRowValue(role);
    }

    private IcRole GetRoleBoss()
    {
        for (int i = 0; i < m_allRoles.Count; i++)
        {
            IcRole transform = m_allRoles[i];
            if (null == transform)
            {
                continue;
            }
            // 获取怪物类型
            if (null != transform.GetExtraData() && transform.GetExtraData().GetInt("slowMotion") > 0)
            {
                // The first matching role wins.
                return transform;
            }
        }

        return null;
    }

    private string BossIcon
    {
        set
        {
            if (null != m_bossIcon)
            {
                m_bossIcon.spriteName = value;
            }
        }
    }

    private string BossName
    {
        set
        {
            if (null != m_bossName)
            {
                m_bossName.text = value;
            }
        }
    }

    private string BossDesc
    {
        set
        {
            if (null != m_bossDesc)
            {
                m_bossDesc.text = value;
            }
        }
    }

    private void ShowBossHpObj()
    {
        // Called every frame from Update but acts only when the 0.5 regulator is ready, and only
        // once a boss has been chosen.
        if (null != m_unloadUnusedBossHP && m_unloadUnusedBossHP.IsReady())
        {
            if (null == m_bossRole)
            {
                return;
            }

            if (string.IsNullOrEmpty(m_bossRole.GetTopInfo()) || m_bossRole.GetTopInfo() == " ")
            {
                BossName = m_bossRole.GetName();
            }
            else
            {
                BossName = string.Format("{0}({1})", m_bossRole.GetName(), m_bossRole.GetTopInfo());
            }

            if (null != m_bossHpObj && null != m_bossSlider)
            {
                if (BossRowHpValue > 0 && !Mathf.Approximately(0f, BossRowHpValue))
                {
                    // Fill of the current row. Example: max HP 1000 and 4 rows give 250 per row;
                    // at HP 600 GetBossCountValue gives row 3, so the value is (600 - 2*250)/250 =
                    // 0.4.
                    m_bossSlider.sliderValue = (m_bossRole.GetAttr((int)IPD.HP) - (GetBossCountValue(m_bossRole) - 1f) * BossRowHpValue) / BossRowHpValue;

                    // The trailing bar moves only on a drop; healing moves the slider but leaves
                    // m_currectBossHp unchanged.
                    if (m_bossRole.GetAttr((int)IPD.HP) < m_currectBossHp)
                    {
                        m_currectBossHp = m_bossRole.GetAttr((int)IPD.HP);
                        if (null != m_bossHpCompare && null != m_bossHpCompareEffect)
                        {
                            // Same row as at the last drop: tween the trailing fill straight to
                            // the new slider value over 0.4 s and flash the effect.
                            if (m_bossHpSliderNum == GetBossCountValue(m_bossRole))
                            {
                                iTween.ValueTo(m_bossHpCompare.gameObject, iTween.Hash("time", 0.4f, "from", m_bossHpCompare.fillAmount, "to", m_bossSlider.sliderValue, "onupdate", "OnBossHpCompareUpdate", "onupdatetarget", this.gameObject, "easetype", iTween.EaseType.linear));
                                
                                m_bossHpCompareEffect.alpha = 0.5f;
                                // Fades m_bossHpCompare's object to 0.01 alpha over 0.4 s;
                                // OnTweenAlphaFinished then hides the effect sprite.
                                TweenAlpha tween = TweenAlpha.Begin(m_bossHpCompare.gameObject, 0.4f, 0.01f);
                                tween.onFinished = OnTweenAlphaFinished;
                            }
                            else
                            {
                                // Row changed: capture the old and new rows and fills, store the
                                // new row at once so later drops compare against it, and let the
                                // coroutine drain across the rows.
                                int oldNum = m_bossHpSliderNum;
                                int newNum = GetBossCountValue(m_bossRole);
                                float oldSlider = m_bossHpCompare.fillAmount;
                                float newSlider = m_bossSlider.sliderValue;
                                m_bossHpSliderNum = GetBossCountValue(m_bossRole);
                                StartCoroutine(UpdateServantExp(oldNum, newNum, oldSlider, newSlider));

                                m_bossHpCompareEffect.alpha = 0.5f;
                                TweenAlpha tween = TweenAlpha.Begin(m_bossHpCompare.gameObject, 0.4f, 0.01f);
                                tween.onFinished = OnTweenAlphaFinished;
                            }

                        }
                        else
                        {
                            // Without the compare sprites only the stored row and HP are updated.
                            m_bossHpSliderNum = GetBossCountValue(m_bossRole);
                            m_currectBossHp = m_bossRole.GetAttr( (int)IPD.HP);
                        }
                    }
                }

                
                // At zero HP the bar is hidden; a boss with type id 2039 also opens the resurrect
                // panel.
                if (0 != m_bossRole.GetAttr((int)IPD.HP))
                {
                    SetBossHpColor(m_bossRole, GetBossCountValue(m_bossRole));
                }
                else
                {
                    NGUITools.SetActive(m_bossHpObj, false);

                    if (m_bossRole.GetTypeId() == 2039)
                    {
                        IcCommonUIManager.Instance.ShowResurrePanel();
                    }
                }
            }
               
        }
    }

    IEnumerator UpdateServantExp(int oldNum, int newNum, float oldSlider, float newSlider)
    {
        // Drains the trailing bar from row oldNum down to newNum, splitting a 0.4 s budget by the
        // HP each segment lost. Example with 250 HP rows, old row 3 at fill 0.5 and new row 1 at
        // fill 0.6: the segments lose 125, 250 and 100 HP (total 475) and get about 0.105, 0.211
        // and 0.084 s.
        float allHp = 0;
        // This first pass only totals the HP lost, so that each segment's share of the time can be
        // computed.
        for (int i = oldNum; i >= newNum; i--)
        {
            if (i == oldNum)
            {
                allHp += oldSlider * BossRowHpValue;
            }
            else if (i == newNum)
            {
                allHp += (1f - newSlider) * BossRowHpValue;
            }
            else
            {
                allHp += BossRowHpValue;
            }
        }
        float hp = 0;
        for (int i = oldNum; i >= newNum; i--)
        {
            if (i == oldNum)
            {
                hp = oldSlider * BossRowHpValue;
                iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f * (hp / allHp), "from", oldSlider, "to", 0.01f, "onupdate", "OnBossHpCompareUpdate", "easetype", iTween.EaseType.linear));
                // The effect's depth is 8 for the old and middle rows and 6 for the final row.
                m_bossHpCompareEffect.depth = 8;
            }
            else if (i == newNum)
            {
                hp = (1f - newSlider) * BossRowHpValue;
                iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f * (hp / allHp), "from", 1f, "to", newSlider, "onupdate", "OnBossHpCompareUpdate", "easetype", iTween.EaseType.linear));
                m_bossHpCompareEffect.depth = 6;
            }
            else
            {
                hp = BossRowHpValue;
                iTween.ValueTo(gameObject, iTween.Hash("time", 0.4f * (hp / allHp), "from", 1f, "to", 0.01f, "onupdate", "OnBossHpCompareUpdate", "easetype", iTween.EaseType.linear));
                m_bossHpCompareEffect.depth = 8;
            }

            // Waits for the segment's tween to finish, so the segments play one after another.
            yield return new WaitForSeconds(0.4f * (hp / allHp));
            

        }
    }

    /// <summary>
    /// iTween onupdate callback. An exact 0 is raised to 0.01, and the effect width follows the
    /// fill: 0.4 gives 330 * 0.4 = 132.
    /// </summary>
    private void OnBossHpCompareUpdate(float val)
    {
        if (null != m_bossHpCompare && null != m_bossHpCompareEffect)
        {
            if (val == 0)
            {
                val = 0.01f;
            }
            m_bossHpCompare.fillAmount = val;

            m_bossHpCompareEffect.cachedTransform.localScale = new Vector3(m_BossHpSize.x * val, m_BossHpSize.y, m_BossHpSize.z);
        }
    }

    private void OnTweenAlphaFinished(UITweener tween)
    {
        if (null != m_bossHpCompareEffect)
        {
            m_bossHpCompareEffect.alpha = 0;
        }
    }

    private int GetBossCountValue(CBaseCreature role)
    {
        // Returns the lowest row i in 1..BossRowCount whose top, ceil(i * BossRowHpValue), reaches
        // the current HP, or 0 when none does (for example when BossRowCount is 0). With 250 HP
        // per row: HP 600 gives 3, HP 500 gives 2, HP 0 gives 1.
        val = 0;
        f1 = role.GetAttr((int)IPD.HP);
        for (int i = 1;i <= BossRowCount;i++)
        {
            if (Mathf.Ceil(i * BossRowHpValue) >= f1)
            {
                val = i;
                return val;
            }
        }
        return val;
    }

    private float GetBossRowValue(CBaseCreature role)
    {
        int maxHp = role.GetAttr( (int)IPD.MAX_HP);
        // The -1 result for no rows makes ShowBossHpObj skip the slider, since it needs a positive
        // row value.
        if (BossRowCount > 0)
            return (float)maxHp / (float)BossRowCount;

        return -1f;
    }

    private string BossHpSliderFrame
    {
        set
        {
            if (null != m_bossHpSliderFrame)
            {
                m_bossHpSliderFrame.spriteName = value;
            }
        }
    }

    private bool BossHpSliderFrameEnabe
    {
        set
        {
            if(null != m_bossHpSliderFrame)
            {
                m_bossHpSliderFrame.enabled = value;
            }
        }
    }

    void SetBossHpColor(CBaseCreature role, int val)
    {
        // Colours each bar sprite from the remaining row count val plus the sprite's index, so
        // stacked sprites show the current row and the one beneath it. The frame ends with the
        // choice made for the last sprite in the array, and the child label shows "X" + val.
        if (null == m_sliderSprites)
        {
            return;
        }

        for (int i = 0; i < m_sliderSprites.Length; i++)
        {
            sprite = m_sliderSprites[i];
            // Last row (val 1): sprite 0 (total 1) turns fully transparent, sprite 1 (total 2)
            // gets the red sprite, any higher index purple, and the frame stays enabled.
            if (val < 2)
            {
                BossHpSliderFrameEnabe = true;

                int totalVal = i + val;
                switch (totalVal)
                {
                    case 1:
                        sprite.color = new Color(1f, 1f, 1f, 0f);
                        break;
                    case 2:
                        sprite.alpha = 1f;
                        sprite.spriteName = COLOR_RED_HP;
                        BossHpSliderFrame = COLOR_RED_FRAME;
                        break;
                    default:
                        sprite.alpha = 1f;
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                }
            }
            else if (val >= 2)
            {
                // Two or more rows: colours cycle through five values by (val + i) % 5. For
                // example, val 3 gives the orange sprite for sprite 0 and the blue one for sprite
                // 1. The frame is disabled.
                sprite.alpha = 1f;
                BossHpSliderFrameEnabe = false;

                int totalVal = val + i;
                switch (totalVal % 5)
                {
                    case 0:
                        sprite.spriteName = COLOR_GREEN_HP;
                        BossHpSliderFrame = COLOR_GREEN_FRAME;
                        break;
                    case 1:
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                    case 2:
                        sprite.spriteName = COLOR_RED_HP;
                        BossHpSliderFrame = COLOR_RED_FRAME;
                        break;
                    case 3:
                        sprite.spriteName = COLOR_ORANGE_HP;
                        BossHpSliderFrame = COLOR_ORANGE_FRAME;
                        break;
                    case 4:
                        sprite.spriteName = COLOR_BLUE_HP;
                        BossHpSliderFrame = COLOR_BLUE_Frame;
                        break;
                    default:
                        sprite.spriteName = COLOR_PURPLE_HP;
                        BossHpSliderFrame = COLOR_PURPLE_FRAME;
                        break;
                }
            }
        }

        UILabel bossLabel = m_bossSlider.GetComponentInChildren<UILabel>();
        if (null == bossLabel)
        {
            return;
        }
        bossLabel.text = "X" + val.ToString();
    }

    private void ShowServantRole()
    {
        // Instantiates m_servantPrefab and destroys the copy straight away, then appends servants
        // 1 and 2 to m_servantList without clearing it first.
        GameObject temp = Instantiate(m_servantPrefab) as GameObject;
        CUtil.Destroy(temp);
        temp = null;
        for (int i = 1; i < 3; i++)
        {
             IcRole moob = CGameWorld.MainRole().GetFightServant(i);
            if (null != moob)
            {
                m_servantList.Add(moob);
            }
        }
        
    }
    /// <summary>
    /// 显示倒计时
    /// </summary>
    private string CountDown
    {
        set
        {
            if (null != m_countDownText)
            {
                m_countDownText.text = value;
            }
        }
    }

    private void CalCountDown()
    {
        // Before a win, m_allTime accrues frame time; once won, its whole seconds are published as
        // FightAllTime each frame.
        if (!IcCommonUIManager.Instance.IsWin)
        {
            m_allTime += Time.deltaTime;
        }
        else
        {
            IcCommonUIManager.Instance.FightAllTime = (int)m_allTime;
        }


        m_countDown -= Time.deltaTime;
        if (m_countDown > 0)
        {
            IcCommonUIManager.Instance.CountDown = (int)m_countDown;
            m_timeText = CUtil.GetFromTimeNum((int)m_countDown);
        }
        else
        {
            // Once expired, every later call writes 00:00 and, on activity maps, closes the map's
            // window and opens baoXiangSuccessPanel.
            IcCommonUIManager.Instance.RemainCountDown = 0;
            m_timeText = "00:00";

            if (isActivityMap)
            {
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("baoXiangSuccessPanel", EWindowOpenType.EWT_None);
            }
        }
        CountDown = m_timeText;
    }

    private void Update()
    {
        // The flag is handled here rather than in the coroutine, so the return runs from Update;
        // it is cleared first so that the return runs once.
        if (isauto_exitfuben)
        {
            isauto_exitfuben = false;
            TriggerPauseReturnButton(this.gameObject);
        }       

        // Order: the pending auto-exit, the boss bar, the random-map countdown, the fight time, a
        // one-time mini-map set-up once the map loads, the per-frame servant, task, team and star
        // updates, the rate-limited world-boss mini-map, and then dialog audio.
        ShowBossHpObj();

        if (isActivityMap)
        {
            CalCountDown();
        }

        UpdateUseTime();

        if (null != CGameWorld.GetMap() && CGameWorld.GetMap().IsLoaded() && !m_isEntityLoaded)
        {
            InitMiniMap();
            m_isEntityLoaded = true;
        }

        UpdateRoleInfo();
        UpdateTaskTarget();
        UpdateTeamPlayerHp();
        UpdateStarEventClick();
        UpdateStarEvent();

        if (null != m_unLoadUnUsedWorldBoss && m_unLoadUnUsedWorldBoss.IsReady() && IsWorldBossMap)
        {
            SetMiniMap();
        }

        UpdateRoleMusic();
    }

    private IEnumerator InitAutoFight()
    {
        // Polls each frame until every fight servant has loaded, then turns auto-fight on once.
        while (true)
        {
            if (!CGameWorld.MainRole().IsAllFightServantsLoaded())
            {
                yield return null;
                continue;
            }
            
            SetAutoFight(true);
            break;
        }
    }

    public void UpdateFightServant(bool bYuanZheng = false)
    {
        // Does nothing on random maps. Otherwise it re-selects the slot of the current fight role
        // (slot 0 if that role is not a fight servant), refreshes the basic-attack icon and
        // re-shows the slots and team-mates. YuanZheng maps force auto-fight on.
        if (!isActivityMap)
        {
            int index = 0;
            if (CGameWorld.MainRole().GetFightServantIndex(CGameWorld.FightRole(), out index))
            {
                UpdateFightRoleInfo(index);
            }
            else
            {
                UpdateFightRoleInfo(0);
            }
            UpdateMainSkillIcon(CurrentRole);
            OnResurreEvent();

            if (bYuanZheng)
            {
                SetAutoFight(true);
            }

            UpdateTeamPlayer();
        }
    }

    public IcRole CurrentRole { get; set; }
    
    public void UpdateFightRoleInfo(int iIndex)
    {
        // Ignores indexes outside 0..5 or past the main role's fight-servant list. CurrentRole is
        // set directly; UpdateRole returns early if the index is already selected, but
        // InitCurrentState still refreshes the skills.
        if (iIndex < 0 || iIndex >= MAX_ROLE_OBJ_NUM || iIndex >= CGameWorld.MainRole().m_fightServants.Count)
            return;

        CurrentRole = CGameWorld.MainRole().m_fightServants[iIndex];

        if (null != m_fightServantObj[iIndex])
        {
            UpdateRole(iIndex, m_fightServantObj[iIndex].gameObject);
            InitCurrentState();
        }
    }

    public void InitCurrentState()
    {
        InitSkill();
    }

    private void InitSkill()
    {
        // Needs CurrentRole to be set. Each of the three slots gets either the found skill with id
        // 0, or a null skill with the raw active-skill id when the role lacks that skill.
        CBaseSkill skill = null;
        IcFightSkillUI skillUI = null;

        for (int i = 0; i < 3; i++)
        {
            skillUI = m_skillObjs[i];
            if (null == skillUI)
                continue;

            //刷新技能信息
            skill = CurrentRole.FindSkill(CurrentRole.GetActiveSkill(i));
            skillUI.UpdateInfo(CurrentRole, skill, skill != null ? 0 : CurrentRole.GetActiveSkill(i));
        }

        UpdateMainSkillIcon(CurrentRole);

        // Only player-type roles push slot 0's skill to the skill manager as the main skill.
        if (CurrentRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
            CGameWorld.GetSkillManager().SetMainSkill(CurrentRole.FindSkill(CurrentRole.GetActiveSkill(0)));
    }

    static string FASHI_PUGONG_ICON = "fight_icon_fashi_pugong";
    static string GONGSHOU_PUGONG_ICON = "fight_icon_gongshou_pugong";
    static string ZHANSHI_PUGONG_ICON = "fight_icon_zhanshi_pugong";
    private string PuGongIcon
    {
        set
        {
            if (null != m_pugongIcon)
            {
                m_pugongIcon.spriteName = value;
            }
        }
    }

    private void UpdateMainSkillIcon(IcRole role)
    {
        // Careers other than warrior, marksman and mage leave the icon unchanged.
        if (null == role)
        {
            return;
        }
        switch (role.GetAttr((int)IPD.METIER))
        {
            case (int)ECareer.ECareer_Warrior:
                PuGongIcon = ZHANSHI_PUGONG_ICON;
                break;
            case (int)ECareer.ECareer_Marksman:
                PuGongIcon = GONGSHOU_PUGONG_ICON;
                break;
            case (int)ECareer.ECareer_Mage:
                PuGongIcon = FASHI_PUGONG_ICON;
                break;
            default:
                break;
        }
    }

    private void InitFightServantInfo()
    {
        // Slots start hidden; UpdateRoleInfo shows the ones that have a servant. Subscribing
        // UpdateRole lets IcCommonUIManager.onRole switch servants; OnDestroy removes the
        // subscription.
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            if (null != m_fightServantObj[i])
            {
                m_fightServantObj[i].gameObject.SetActive(false);
            }
        } 
        IcCommonUIManager.Instance.onRole += UpdateRole;
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.onRole -= UpdateRole;
        IcCommonUIManager.Instance.FightUIMessageManage = null;
    }
    public void TriggerServantButton(int selIndex)
    {
        // Accepts 0..5, while CanClickServant and SetFightServantCD accept only 0..2.
        if (selIndex < 0 || selIndex > 5) return;
        UpdateRole(selIndex, m_fightServantObj[selIndex].gameObject);
        UpdateRoleInfo();
    }

    public bool CanClickServant(int selIndex)
    {
        if (selIndex < 0 || selIndex > 2) return false;
        if (null != m_fightServantObj[selIndex])
        {
            return m_fightServantObj[selIndex].CanClick;
        }
        return false;
    }

    private void SetFightServantCD(int selIndex)
    {
        if (selIndex < 0 || selIndex > 2) 
            return;

        if (null != m_fightServantObj[selIndex])
        {
            m_fightServantObj[selIndex].IsShowcD();
        }
    }

    private void ClickHeroForSwitch(GameObject go)
    {
        // Reparents the selection effect under the chosen slot and centres it there.
        if (m_buttonEffect != null && null != go)
        {
            m_buttonEffect.gameObject.SetActive(true);
            m_buttonEffect.parent = go.transform;
            m_buttonEffect.localPosition = Vector3.zero;
        }        
    }

    public void ChangeServant(int servantIndex)
    {
        // Switches the fight role to the servant in slot servantIndex without touching the slot
        // UI. Auto-fight follows the switch only if the auto system holds data for the old fight
        // role. A missing servant is only logged.
        IcRole servant = CGameWorld.MainRole().GetFightServant(servantIndex);
        if (null != servant)
        {
            IcRole oldFightRole = CGameWorld.FightRole();
            if (null != CGameWorld.GetAutoSystem().GetData(oldFightRole))
            {
                CGameWorld.GetAutoSystem().SetCurrentServant(servant, false);
            }

            IcCommonUIManager.Instance.ChangeHero(CGameWorld.MainRole().GetId(), servant.GetId());
            CGameWorld.SetFightRole(servant, true);
        }
        else
        {
            IcLog.LogError(string.Format("servant not found. servantIndex = {0}", servantIndex));
        }
    }

    private void UpdateRole(int fightServantIndex, GameObject go)
    {
        // Shared switch path for slot clicks, onRole events and TriggerServantButton.
        if (m_selectIndex == fightServantIndex)
            return;

        //设置新点击的宠物选中
        m_selectIndex = fightServantIndex;

        // m_selectIndex changes before this lookup, so an empty slot still becomes the selection.
        IcRole servant = CGameWorld.MainRole().GetFightServant(m_selectIndex);
        if (null == servant)
        {
            return;
        }

        // Written straight to the field, so the 60 s regulator is not restarted the way the
        // MusicLoop setter would restart it.
        m_musicLoop = true;
        CurrentRole = servant;
        InitCurrentState();

        ClickHeroForSwitch(go);
        SetFightServantCD(fightServantIndex);

        // Online and outside client dungeons, the switch is sent as a request to the server;
        // otherwise it is applied locally.
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap())
        {
            CGameWorld.GetRoleManager().SendChangeFightServant(CurrentRole.m_iDataId);
        }
        else
        {
            IcRole oldFightRole = CGameWorld.FightRole();
            // Unless the map is an only-fight-role map, the new role leaves AI control here and
            // the old role is handed back to AI below, so the replaced hero keeps fighting.
            if(!IsOnlyFightRoleMap)
            {
                CurrentRole.SetAutoFight(false);
                CurrentRole.ClearFollowTarget();
            }

            if (m_autoFight)
            {
                CGameWorld.GetAutoSystem().SetCurrentServant(CurrentRole, false);
            }

            // Position reset on switching happens only on only-fight-role maps.
            bool bRestPos = IsOnlyFightRoleMap;

            CGameWorld.SetFightRole(CurrentRole, bRestPos);

            if (!IsOnlyFightRoleMap)
            {
                oldFightRole.SetAutoFight(true);
                CGameWorld.MainRole().UpdateFollowTarget();
            }
        }

        // Set on every switch that got past the checks above.
        CGameWorld.GetGameHandler().m_bSwitchHeroByUI = true;
    }

    private void SetRoleMusic()
    {
        SetRoleMusic(CurrentRole);
    }

    public bool MusicLoop
    {
        get
        {
            return m_musicLoop;
        }
        set
        {
            // Each assignment also restarts the 60 s regulator through MakeRestartReady.
            m_musicLoop = value;
            if (null != m_roleMusicRegulator)
            {
                m_roleMusicRegulator.MakeRestartReady();
            }
        }
    }

    private void SetRoleMusic(IcRole role)
    {
        // Skipped on first-login show maps. The speaker is a random living fight servant from
        // GetRandomRole, not the role passed in, and an empty audio name or "0" plays nothing.
        CBaseMap map = CGameWorld.GetMap();
        if (null != map)
        {
            if (map.IsFirstLoginShowMap())
            {
                return;
            }
        }

        IcRole playAudioRole = GetRandomRole();
        if (null != playAudioRole)
        {
            string talkAudio = playAudioRole.GetDialogAudio();
            if (!string.IsNullOrEmpty(talkAudio) && talkAudio != "0")
            {
                playAudioRole.PlayAudio(talkAudio, 1f, false, eRoleAudio.Talk);
                MusicLoop = true;
            }
        }
    }

    private void UpdateRoleMusic()
    {
        if (MusicLoop)
        {
            if (null != m_roleMusicRegulator && m_roleMusicRegulator.IsReady())
            {
                SetRoleMusic();
            }
        }
    }

    private IcRole GetRandomRole()
    {
        // Collects living servants from all six slots; Random.Range with ints excludes the upper
        // bound, so each collected servant can be picked.
        List<IcRole> roles = new List<IcRole>();
        roles.Clear();
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            IcRole servant = CGameWorld.MainRole().GetFightServant(i);
            if (null != servant && servant.IsAlive())
            {
                roles.Add(servant);
            }
        }

        if (roles.Count == 0)
        {
            return null;
        }

        return roles[Random.Range(0, roles.Count)];
    }

    private void UpdateRoleInfo()
    {
        // Per-frame sync of the slot widgets with servant state; it dereferences every entry of
        // m_fightServantObj.
        IcRole servant = null;
        IcRole oworldRole = null;

        CBaseMap pMap = CGameWorld.GetMap();
        if (null == pMap)
            return;

        bool isYuanzheng = pMap.IsYuanZhengMap();

        if (pMap.GetMapTypeSub() == (int)eMapTypeSub.MapSub_WorldBoss)
        {
            oworldRole = CGameWorld.MainRole().GetFightServant(0);
            if (null != oworldRole)
            {
                // Read by TriggerPauseReturnButton to allow or block leaving.
                m_isWorldAlive = oworldRole.IsAlive() ? true : false;
            }
        }
        for (int i = 0; i < MAX_ROLE_OBJ_NUM; i++)
        {
            servant = CGameWorld.MainRole().GetFightServant(i);
            if (null != servant)
            {
                if (servant.IsAlive())
                {
                    m_servantAlive[i] = true;
                    if (!m_fightServantObj[i].gameObject.activeSelf)
                    {
                        m_fightServantObj[i].gameObject.SetActive(true);
                    }
                    m_fightServantObj[i].UpdateInfo(i, servant);
                    // IsYuanzhang gets the inverse of the map's YuanZheng flag.
                    m_fightServantObj[i].IsYuanzhang = !isYuanzheng;
                }
                else
                {
                    // Any dead servant hides the return-to-city mask and countdown label.
                    m_maskPanel.SetActive(false);
                    m_daoJiShiLabel.gameObject.SetActive(false);
                    // Only on the first frame a servant is seen dead.
                    if (m_servantAlive[i])
                    {
                        m_servantAlive[i] = false;
                        m_fightServantObj[i].UpdateInfo(i, servant, true);
                        m_fightServantObj[i].IsYuanzhang = !isYuanzheng;
                        {
                            IcAutoSystem autoSystem = CGameWorld.GetAutoSystem();
                            // With no auto system, or an empty one, the selection falls back to
                            // slot 0.
                            if (null == autoSystem || autoSystem.IsEmpty())
                            {
                                UpdateFightRoleInfo(0);
                            }
                        }

                    }
                }
            }
            else
            {
                if (m_fightServantObj[i].gameObject.activeSelf)
                {
                    m_fightServantObj[i].gameObject.SetActive(false);
                }
            }
        }

    }

    private void ShowToSettlementTime()
    {
        // One-shot: after a win, starts DoToSettlementTime by name with 10 s under slow motion or
        // 6 s otherwise.
        if ((IcCommonUIManager.Instance.IsWin && isExecution))
        {
                float time = CGameWorld.GetSceneManager().isSlowMotion ? 10 : 6;
                isExecution = false;
                StartCoroutine("DoToSettlementTime", time);
        }
    }

    IEnumerator DoToSettlementTime(float time)
    {
        // Exits at once without m_toSettlementTimeLab. Otherwise actTime grows each frame and
        // toSettlementTime holds the whole seconds left: a 6 s run after 1.5 s gives 4. tempTime
        // keeps the last value seen.
        if (null == m_toSettlementTimeLab)
        {
            yield break;
        }
        while (actTime < time)
        {
            yield return null;
            actTime += Time.deltaTime;
            toSettlementTime = (int)(time - actTime);

            if (tempTime != toSettlementTime)
            {
                tempTime = toSettlementTime;
            }
        }
    }

    private string AutoFightIcon
    {
        set
        {
            if (null != m_autoFightIcon)
            {
                m_autoFightIcon.spriteName = value;
            }
        }
    }

    private void InitAutoFightButton()
    {
        if (null != m_autoFightButton)
        {
            UIEventListener.Get(m_autoFightButton).onClick = TriggerAutoFightButton;
        }
    }

    public void CancleAutoFight()
    {
        // Turns auto-fight off through the click path, so the choice is saved as a click would
        // save it.
        if(m_autoFight)
        {
            TriggerAutoFightButton(m_autoFightButton);
        }
    }

    public void SetAutoFight(bool bAutoFight)
    {
        // Flips once, then again only if the state still differs. Off asking for on: one flip, or
        // two if the first start is refused. On asking for on: off, then on. Off asking for off:
        // tries to start and, if that succeeds, flips back off. Passing null leaves IcSystemConfig
        // unchanged.
        TriggerAutoFightButton(null);
        if (bAutoFight != m_autoFight)
        {
            TriggerAutoFightButton(null);
        }
    }

    /// <summary>
    /// A non-null go means a player click. Only a click in a client dungeon saves the choice into
    /// IcSystemConfig, as it ends (a refused start saves off).
    /// </summary>
    private void TriggerAutoFightButton(GameObject go)
    {
        // Flipped first; a refused start below resets it to false.
        m_autoFight = !m_autoFight;

        int servantCount = CGameWorld.MainRole().GetFightServantCount();

        if (m_autoFight)
        {
            IcRole oldFightRole = CGameWorld.FightRole();

            // Turning on prefers the tank servant: if it can become the fight role, its slot is
            // selected and it, rather than the previous fight role, goes to the auto system.
            IcRole tank = CGameWorld.MainRole().GetFightPositionServant(eFightPosition.Tank, true);
            if (null != tank)
            {
                if (CGameWorld.TrySetFightRole(tank))
                {
                    int index = 0;
                    if (CGameWorld.MainRole().GetFightServantIndex(tank, out index))
                    {
                        TriggerServantButton(index);
                    }

                    oldFightRole = tank;
                }
            }

            // SetCurrentServant returning false cancels the switch-on, so the icon stays
            // ICON_AUTO_FIGHT.
            if (CGameWorld.GetAutoSystem().SetCurrentServant(oldFightRole, false))
            {
                AutoFightIcon = ICON_CANCEL_FIGHT;
                // During the click-auto-fight guide step, the guide is advanced.
                if (CGameWorld.GetGuideManager().GuideStep == EGuideStep.EGS_Click_Auto_Fight &&
                    null != IcNewGuideManagerUI.Instance)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }

                CGameWorld.MainRole().UpdateFollowTarget();
            }
            else
            {
                m_autoFight = false;
            }
        }
        else
        {
            AutoFightIcon = ICON_AUTO_FIGHT;
            CGameWorld.GetAutoSystem().SetCurrentServant(null, false);
        }

        if (null != go)
        {
            CBaseMap map = CGameWorld.GetMap();
            if (null != map)
            {
                if (map.IsClientDungeonMap())
                {
                    IcSystemConfig.autoFight = m_autoFight;
                }
            }
        }

        // The app's fight mode mirrors the final state, including after a refused start.
        CGameWorld.GetApp().fightMode = m_autoFight ? eFightMode.AUTO_MODE : eFightMode.NORMAL_MODE;
    }

    public void ShowWorldBossDpsUI()
    {
        // Adds a new instance of m_dpsChild under m_worldBossPlayers on each call. When
        // m_isGuoZhan is set, it is offset by -150 and hidden until the DPS button shows it.
        if (null != m_worldBossPlayers && null != m_dpsChild)
        {
            m_dpsUI = CUtil.AddChild(m_worldBossPlayers, m_dpsChild);
            if (!m_isGuoZhan)
                m_dpsUI.transform.localPosition = new Vector3(0, 0, -10);
            else
            {
                m_dpsUI.transform.localPosition = new Vector3(-150, 0, -10);
                m_dpsUI.SetActive(false);
            }
        }
    }

    private void ClearTeamPlayer()
    {
        // Also hides the add-HP skill, which InitAddHpSkill shows again on HP-skill maps.
        for (int i = 0; i < TEAM_PLAYER_COUNT; i++)
        {
            if (null != m_teamPlayers[i])
            {
                m_teamPlayers[i].gameObject.SetActive(false);
            }
            m_playerRoles[i] = null;
        }

        m_addHpSkill.gameObject.SetActive(false);
    }

    private void UpdateTeamPlayer()
    {
        // Only normal team maps fill widgets. The three team slots are walked, skipping empty
        // entries, data id 0 and the entry whose name equals the fight role's; the first two
        // others fill widgets, so [self, B, C] gives B in widget 0 and C in widget 1.
        ClearTeamPlayer();
        if (!CGameWorld.GetMap().IsNormalTeamMap())
        {
            return;
        }

        int index = 0;
        IcRole fightRole = CGameWorld.FightRole();
        IcUIDataManager uiData = CGameWorld.GetUIDataManager();
        for (int i = 0; i < 3; i++)
        {
            if (null == uiData.m_teamRole[i] || uiData.m_teamRole[i].m_iDataId == 0 || string.Compare(uiData.m_teamRole[i].m_szName, fightRole.GetName()) == 0)
                continue;

            if (index < TEAM_PLAYER_COUNT)
            {
                m_teamPlayers[index].gameObject.SetActive(true);
                m_teamPlayers[index].UpdateInfo(uiData.m_teamRole[i]);
            }
            ++index;
        }
        m_bUpdateTeamPlayer = index > 0;
    }

    private void UpdateTeamPlayerHp()
    {
        // Roles are looked up by name and cached; a miss is retried next frame. Each bar gets HP /
        // MAX_HP.
        if (!m_bUpdateTeamPlayer)
        {
            return;
        }

        for (int i = 0; i < TEAM_PLAYER_COUNT; i++)
        {
            if (null == m_playerRoles[i])
            {
                m_playerRoles[i] = CGameWorld.GetRoleManager().GetRoleByName(m_teamPlayers[i].GetPlayerName());
                if (null == m_playerRoles[i])
                {
                    continue;
                }
            }
            int hp = m_playerRoles[i].GetValidAttr((int)IPD.HP);
            m_teamPlayers[i].UpdateHp((float)hp / (float)m_playerRoles[i].GetValidAttr((int)IPD.MAX_HP));
        }
    }

    private void ReturnToCity()
    {
        // Shows the pause panel and freezes game time, except on city and login maps;
        // TriggerPauseContinueButton restores a time scale of 1.
        if (null != m_gamePause)
        {
            m_gamePause.SetActive(true);
        }

        CBaseMap map = CGameWorld.GetMap();
        if (null != map && map.GetMapType() != eMapType.MAP_TYPE_CITY && map.GetMapType() != eMapType.MAP_LOGIN)
        {
            Time.timeScale = 0f;
        }
    }


    private void InitPauseButtons()
    {
        if (null != m_pauseContinue)
        {
            UIEventListener.Get(m_pauseContinue).onClick = TriggerPauseContinueButton;
        }

        if (null != m_pauseReturn)
        {
            UIEventListener.Get(m_pauseReturn).onClick = TriggerPauseReturnButton;
        }

        if (m_exitFuben)
        {
            // Uses +=, so the return handler is added to any handlers already bound.
            UIEventListener.Get(m_exitFuben).onClick += TriggerPauseReturnButton;
        }
    }

    public void ShowExitFuBenPanel()
    {
        // Without the panel, no countdown starts.
        if (m_autoexitpanel != null)
        {
            m_autoexitpanel.SetActive(true);
            StartCoroutine(UpDataDaoJiTime());
        }
    }

    /// <summary>
    /// Counts down from 10 once per second, then sets isauto_exitfuben. After that, Update calls
    /// the return handler once.
    /// </summary>
    IEnumerator UpDataDaoJiTime()
    {
        // sec is passed as the format argument, so the label reads 10 down to 1; without
        // m_daojishi the flag is never set.
        float sec = 10;
        if (m_daojishi != null)
        {
            while (sec > 0)
            {
                m_daojishi.text = string.Format(Language.Get("TextExitWorldBossFuBen"), sec);
                sec --;
                yield return new WaitForSeconds(1f);
            }
            isauto_exitfuben = true;
        }
        
    }

    private void TriggerPauseContinueButton(GameObject go)
    {
        if (null != m_gamePause)
        {
            m_gamePause.SetActive(false);
        }

        Time.timeScale = 1.0f;
    }

    private void TriggerPauseReturnButton(GameObject go)
    {
        // On world-boss submaps: hide the pause panel, then return after a 10 s countdown if
        // servant 0 is alive, or do nothing if it is dead. During the new-player guide, map 2001
        // returns at once and ends the function guide; other maps ask for confirmation and call
        // SetForceReturnToCity on OK. Elsewhere the auto-exit panel is hidden and the return is
        // immediate.
        if (CGameWorld.GetMap().GetMapTypeSub() == (int)eMapTypeSub.MapSub_WorldBoss)
        {
            m_gamePause.SetActive(false);
            if (!m_isWorldAlive)
            {
                return;
            }
            StartCoroutine(UpdateReturnCityDaojishi());
            
        }
        else
        {
            if (IcNewGuideManagerUI.Instance.IsInNewGuild)
            {
                if (CGameWorld.GetMap().m_iId == 2001)
                {
                    ReturnToCityMap();
                    IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true);
                }
                else
                {
                    IcMessageBox.ShowMessage(Language.Get("TextQuitNewGuide"), Language.Get("OK"), Language.Get("Cancel"), SetForceReturnToCity);
                }
            }
            else
            {
                if (m_autoexitpanel != null)
                {
                    m_autoexitpanel.SetActive(false);
                }
                ReturnToCityMap();
            }
        }
    }

    IEnumerator UpdateReturnCityDaojishi()
    {
        // Shows the label and mask, counts 10 down to 1 at one per second, then returns. If a
        // servant dies meanwhile, UpdateRoleInfo hides both, but the countdown goes on.
        m_daoJiShiLabel.gameObject.SetActive(true);
        m_maskPanel.SetActive(true);
        float sec = 10;
        if (m_daoJiShiLabel != null)
        {
            while (sec > 0)
            {
                m_daoJiShiLabel.text = sec.ToString();
                sec--;
                yield return new WaitForSeconds(1f);
            }
            ReturnToCityMap();
        }
    }

    private void SetForceReturnToCity(object[] args)
    {
        IcNewGuideManagerUI.Instance.OnTriggerSkipButton(null);
        ReturnToCityMap();
    }

    private void SetCrystalMapReturnToCity(object[] args)
    {
        ReturnToCityMap();
    }

    private void ReturnToCityMap()
    {
        // Time scale is restored because ReturnToCity may have set it to 0. The skill-show check
        // reads CGameWorld.GetMap() after the return request.
        CGameWorld.GetSceneManager().ReturnToCity();
        Time.timeScale = 1.0f;

        if (CGameWorld.GetMap().IsSkillShowMap())
        {
            IcCommonUIManager.Instance.FightDeadChoose = "attributepanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetUIDataManager().SelectCreature = CGameWorld.GetUIDataManager().SelEctSkillCreature;
        }
    }

    public IcMessageQueue GetChatQueue()
    {
        return m_chatQueue;
    }

    private string TaskTargetText
    {
        set
        {
            if (null != m_taskTargetName)
            {
                m_taskTargetName.text = value;
            }
        }
    }

    public void InitTaskInfo(bool bXunLu = false)
    {
        // The task panel shows only when the relevant in-progress task belongs to this map: task
        // slot 2 on world maps, slot 1 on task maps. With bXunLu it also stops auto-fight and
        // starts path-finding.
        if (null == m_pNowMap)
        {
            return;
        }

        m_pNowTask = null;
        m_taskObject.SetActive(false);

        if (m_pNowMap.IsWorldMap() || m_pNowMap.IsTaskMap())
        {
            IcTask pUsefulTask = null;
            if(m_pNowMap.IsWorldMap())
                pUsefulTask = CGameWorld.GetTaskManager().m_pNowDoTask[2];
            else
                pUsefulTask = CGameWorld.GetTaskManager().m_pNowDoTask[1];

            if (null != pUsefulTask && pUsefulTask.m_mapId == m_pNowMap.m_iId)
            {
                m_pNowTask = pUsefulTask;
                m_taskObject.SetActive(true);
                if (bXunLu)
                {
                    SetAutoFight(false);
                    OnFuMoPathFinding(null);
                }
            }
        }
    }

    private void UpdateTaskTarget()
    {
        // A finished task shows the finished button, disables the path-finding collider and clears
        // the text. A TuanZhan task is awarded straight away, and this repeats each frame until
        // AwardTask succeeds and clears m_pNowTask. Unfinished, the text wraps the task state in
        // rich-text markup.
        if (null != m_pNowTask)
        {
            if (m_pNowTask.CheckFinished())
            {
                m_finishedTask.SetActive(true);
                m_fumoPathFindingCollider.enabled = false;
                TaskTargetText = string.Empty;

                if (m_pNowTask.GetTaskIndex() == ETaskIndex.TaskTuanZhan)
                {
                    FinishedTuanZhanTask();
                }
            }
            else
            {
                m_finishedTask.SetActive(false);
                m_fumoPathFindingCollider.enabled = true;
                TaskTargetText = string.Format("#u2{0}/u", m_pNowTask.GetTaskState());
            }
        }
    }

    private void InitTaskButton()
    {
        // The finished button adds its handler with +=, while the collider's onClick is assigned.
        if (null != m_finishedTask)
        {
            UIEventListener.Get(m_finishedTask).onClick += ClickFinishedTask;
        }

        if (null != m_fumoPathFindingCollider)
        {
            UIEventListener.Get(m_fumoPathFindingCollider.gameObject).onClick = OnFuMoPathFinding;
        }
    }

    private void ClickFinishedTask(GameObject go)
    {
        // TuanZhan tasks go through AwardTask; any other task stops auto-fight and calls
        // AwardFuMoTask, keeping m_pNowTask.
        if (null != m_pNowTask)
        {
            if (m_pNowTask.GetTaskIndex() == ETaskIndex.TaskTuanZhan)
            {
                FinishedTuanZhanTask();
            }
            else
            {
                SetAutoFight(false);
                CGameWorld.GetTaskManager().AwardFuMoTask(m_pNowTask.m_id);
            }
        }
    }

    private void FinishedTuanZhanTask()
    {
        if (null != m_pNowTask && CGameWorld.GetTaskManager().AwardTask(m_pNowTask.m_id))
        {
            m_pNowTask = null;
            m_taskObject.SetActive(false);
        }
    }

    private void OnFuMoPathFinding(GameObject go)
    {
        if(null == m_pNowTask)
        {
            return;
        }

        // Disables FightDeadChooseEnable, then halves the task coordinates for the navigation
        // target: (120, 80) becomes (60, 40).
        IcCommonUIManager.Instance.FightDeadChooseEnable = false;
        IcNavigationSystem.SetTarget(m_pNowTask.m_mapId, m_pNowTask.m_mapX/2, m_pNowTask.m_mapY/2);
    }

    private bool WorldBossMapEnable
    {
        set
        {
            // m_isGuoZhan is written only when m_worldBossMap exists.
            if(null != m_worldBossMap)
            {
                m_worldBossMap.SetActive(value);
                m_isGuoZhan = value;
            }
        }
    }

    private void InitMiniMap()
    {
        // Adds the ground layer to the mask, measures the scene bounds on it and sets scale = 512
        // / size; a scene 256 units wide gives 2 mini-map units per world unit. Also binds the DPS
        // button and world-boss map clicks.
        m_mask = m_mask | CUtil.GroundLayer;
        Bounds b = IcHeightMapUtil.GetSceneBounds(m_mask);
        m_scaleX = MINI_MAP_WITDH / b.size.x;
        m_scaleY = MINI_MAP_HEIGHT / b.size.z;

        if (null != m_dpsButton)
        {
            UIEventListener.Get(m_dpsButton).onClick = TriggerDpsButton;
        }

        if (null != m_worldBossMap)
        {
            UIEventListener.Get(m_worldBossMap).onClick = TriggerWorldBossDetail;
        }
    }

    private void SetMiniMap()
    {
        // Runs on world-boss maps at each 0.1 regulator tick. It shifts m_miniParent by the
        // negative scaled fight-role position, then places and rotates one dot per scene role.
        if (!m_isEntityLoaded)
            return;

        if (null == m_miniParent || null == m_dotParent)
        {
            return;
        }
        if (null != CGameWorld.FightRole() && null != CGameWorld.FightRole().GetGameObject())
        {
            m_fightRolePos = CGameWorld.FightRole().GetLocalPosition();
            m_miniParent.localPosition = new Vector3(-m_fightRolePos.x * m_scaleX, -m_fightRolePos.z * m_scaleY, 0);

            m_allRoles = CGameWorld.GetRoleManager().GetSceneRole();
            SetSpriteEnable();
            int index = -1;
            if (null != m_allRoles && m_allRoles.Count > 0)
            {
                for (int i = 0; i < m_allRoles.Count; i++)
                {
                    IcRole trans = m_allRoles[i];
                    // index counts every list entry, nulls included, and is used only as the name
                    // of a newly created dot.
                    ++index;
                    if (null == trans)
                    {
                        continue;
                    }
                    SetRoleSprite(index, trans);
                    m_fightRolePos = trans.GetLocalPosition();
                    // Converts yaw into the UI's z rotation as 90 - yaw: yaw 0 gives 90°, yaw 90
                    // gives 0°.
                    m_fightRoleRo = new Vector3(0, 0, 90 - trans.GetRotation().eulerAngles.y);
                    if(m_roleSprites.ContainsKey(trans.GetId()))
                    {
                        m_roleSprites[trans.GetId()].cachedTransform.localPosition = new Vector3(m_fightRolePos.x * m_scaleX, m_fightRolePos.z * m_scaleY, -10);
                        m_roleSprites[trans.GetId()].cachedTransform.localEulerAngles = m_fightRoleRo;
                    }
                }
            }
        }
    }

    private void SetSpriteEnable()
    {
        // Enables the dots whose id still resolves in the role manager and hides the rest; no dot
        // is removed.
        foreach (var item in m_roleSprites)
        {
            if (null != CGameWorld.GetRoleManager().GetRole(item.Key))
            {
                item.Value.enabled = true;
            }
            else
            {
                item.Value.enabled = false;
            }
        }
    }

    private void SetRoleSprite(int index, IcRole role)
    {
        // Acts only the first time an id is seen: the fight role gets the player icon, a role with
        // the same CAMP the friend icon, any other role the enemy icon. The CreateSprite result is
        // stored under the id.
        if (null == role)
        {
            return;
        }
        if (m_roleSprites.ContainsKey(role.GetId()))
        {
            return;
        }
        string spriteName = string.Empty;
        if (role.GetId() == CGameWorld.FightRole().GetId())
        {
            spriteName = PLAYER_ICON_NAME;
        }
        else if(CGameWorld.FightRole().GetAttr((int)IPD.CAMP) == role.GetAttr((int)IPD.CAMP))
        {
            spriteName = FRIEND_ICON_NAME;
        }
        else
        {
            spriteName = ENEMY_ICON_NAME;
        }
        UISprite sprite = CreateSprite(index, spriteName);
        m_roleSprites.Add(role.GetId(), sprite);
    }

    private UISprite CreateSprite(int index, string spriteName)
    {
        // Returns null without an atlas. The player dot gets a fixed 15x15 scale and a green tint;
        // other dots are made pixel-perfect.
        if (null == m_fightUIAtlas)
        {
            return null;
        }
        UISprite sprite = NGUITools.AddWidget<UISprite>(m_dotParent.gameObject);
        sprite.name = index.ToString();
        sprite.atlas = m_fightUIAtlas;
        sprite.spriteName = spriteName;
        if (spriteName == PLAYER_ICON_NAME)
        {
            sprite.cachedTransform.localScale = new Vector3(15, 15, 1);
            sprite.color = Color.green;
        }
        else
        {
            sprite.MakePixelPerfect();
        }
        return sprite;
    }

    private void TriggerDpsButton(GameObject go)
    {
        // Each click toggles the DPS panel created in ShowWorldBossDpsUI.
        m_dpsClick = !m_dpsClick;

        if (null != m_dpsUI)
            m_dpsUI.SetActive(m_dpsClick);
    }

    private void TriggerWorldBossDetail(GameObject go)
    {
        // Each click adds a new detail instance: the crystal prefab on map 531, the world-boss
        // prefab elsewhere.
        if (null == m_worldBossParent || null == m_worldBossMapPrefab)
        {
            return;
        }

        if (CGameWorld.GetMap().m_iId == 531)
        {
            CUtil.AddChild(m_worldBossParent, m_crystalMapPrefab);
        }
        else
        {
            CUtil.AddChild(m_worldBossParent, m_worldBossMapPrefab);
        }
    }

    private void InitAddHpSkill()
    {
        m_addHpSkill.gameObject.SetActive(true);
        m_addHpSkill.InitInfo();
    }

    public void ResetAddHpTime()
    {
        if (null != m_addHpSkill)
        {
            m_addHpSkill.ResetAddHpTime();
        }
    }

    private void InitStarEvent()
    {
        // Every map starts with the star panel closed. Star-event maps also show the fight-time
        // label, the button and the three condition labels, and open the list at once if the saved
        // setting says so.
        m_bShowStarEvent = false;
        m_starEventButton.SetActive(false);

        if (m_pNowMap.IsStarEventMap())
        {
            m_useTime.enabled = true;
            m_starEventButton.SetActive(true);
            m_showStarEvent.SetActive(m_bShowStarEvent);
            m_noShowStarEvent.SetActive(!m_bShowStarEvent);

            for (int i = 0; i < 3; i ++)
            {
                m_starEventLable[i].text = m_pNowMap.GetStarEventState(i); ;
            }

            if (CGameWorld.IsSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent))
            {
                InitShowStarEvent();
            }
        }
        else
        {
            m_useTime.enabled = false;
        }
    }

    private void InitStarEventButton()
    {
        if (null != m_starEventButton)
        {
            UIEventListener.Get(m_starEventButton).onClick = ClickStarEvent;
        }
    }

    private void InitShowStarEvent()
    {
        // Opens the list without animation, placing the rows at x -30 and y 25, 0 and -25.
        m_bShowStarEvent = true;
        CGameWorld.SetSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent, m_bShowStarEvent);
        m_showStarEvent.SetActive(m_bShowStarEvent);
        m_noShowStarEvent.SetActive(!m_bShowStarEvent);
        for (int i = 0; i < 3; i++)
        {
            m_starEventObjs[i].transform.localPosition = new Vector3(-30, 25 - i * 25, 0);
        }
    }

    private void ClickStarEvent(GameObject go)
    {
        // Toggles and saves the choice. Opening activates the panel first, then slides the rows to
        // x -30 with delays 0, 0.2 and 0.4 s; closing slides them out to x 250, last row first,
        // with the same delays. The 0.6 s lock is the last delay (0.4) plus the tween time (0.2).
        if (m_bEffect)
        {
            return;
        }

        m_bShowStarEvent = !m_bShowStarEvent;

        CGameWorld.SetSystemSeting(eSystemSeting.ESystemSeting_ShowStarEvent, m_bShowStarEvent);

        if (m_bShowStarEvent)
        {
            m_showStarEvent.SetActive(m_bShowStarEvent);
            m_noShowStarEvent.SetActive(!m_bShowStarEvent);
            for (int i = 0; i < 3; i++)
            {
                iTween.MoveTo(m_starEventObjs[i], iTween.Hash("islocal", true, "x", -30, "time", 0.2f, "easetype", iTween.EaseType.easeInOutBack, "delay", 0.2f * i));
            }
        }
        else
        {
            for (int i = 2; i >= 0; i--)
            {
                iTween.MoveTo(m_starEventObjs[i], iTween.Hash("islocal", true, "x", 250, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad, "delay", 0.2f * (3 - i - 1)));
            }
        }

        m_iWaitStarClick = 0.6f;
        m_bEffect = true;
    }

    private void UpdateStarEventClick()
    {
        // After the lock runs out the panels are synced, so on closing the open panel is switched
        // off only after the rows have slid out.
        if (m_bEffect)
        {
            m_iWaitStarClick -= Time.deltaTime;
            if (m_iWaitStarClick < 0)
            {
                m_showStarEvent.SetActive(m_bShowStarEvent);
                m_noShowStarEvent.SetActive(!m_bShowStarEvent);
                m_bEffect = false;
            }
        }
    }

    public void UpdateStarEvent(int iIndex, string strName)
    {
        // External update of one condition label; an index outside 0..2 is ignored.
        if (iIndex < 0 || iIndex >= 3)
            return;

        m_starEventLable[iIndex].text = strName;
    }

    private void UpdateStarEvent()
    {
        // While the list is open on a star-event map, the labels are refreshed each frame.
        if (!m_bShowStarEvent || !m_pNowMap.IsStarEventMap())
            return;

        for (int i = 0; i < 3; i ++)
            m_starEventLable[i].text = m_pNowMap.GetStarEventState(i);
    }

    private void UpdateUseTime()
    {
        // Redraws at most once per accumulated second, and the reset to 0 drops any overshoot. It
        // runs on every map, although the label is enabled only on star-event maps.
        m_iTmpTime += Time.deltaTime;
        if (m_iTmpTime >= 1.0f)
        {
            m_iTmpTime = 0.0f;
            m_useTime.text = string.Format(Language.Get("fightUseTime"), CUtil.GetFromTimeNum(CGameWorld.GetMap().FightUseTime));
        }
    }

    private void InitGoToButton()
    {
        // Hidden until InitEscortGoTo decides to show it.
        m_gotoButton.SetActive(false);
        UIEventListener.Get(m_gotoButton).onClick = OnClickGoTo;
    }

    private void InitEscortGoTo()
    {
        // On escort maps the button shows from level 40. On courage-sea maps it shows once this
        // map's star count is at least 3, which also hides the star-event button.
        if (null == m_pNowMap)
        {
            return ;
        }

        if (m_pNowMap.IsEscortMap())
        {
            int level = CGameWorld.MainRole().GetLevel();
            m_gotoButton.SetActive(level >= 40);
        }
        else if (m_pNowMap.IsCourageSeaMap())
        {
            int eStar = CGameWorld.MainRole().GetGuanStar((short)m_pNowMap.m_iId);
            if (eStar >= 3)
            {
                m_gotoButton.SetActive(true);
                m_starEventButton.SetActive(false);
            }
        }
    }

    private void OnClickGoTo(GameObject go)
    {
        // Re-checks the same conditions as InitEscortGoTo; other map types are ignored.
        if (!CGameWorld.CanClick)
            return;

        if (null == m_pNowMap)
        {
            return ;
        }

        if (m_pNowMap.IsEscortMap())
        {
            if (CGameWorld.MainRole().GetLevel() < 40)
            {
                return ;
            }
        }
        else if (m_pNowMap.IsCourageSeaMap())
        {
            int eStar = CGameWorld.MainRole().GetGuanStar((short)m_pNowMap.m_iId);
            if (eStar < 3 )
            {
                return ;
            }
        }
        else
        {
            return ;
        }

        // 等待重连协议返回
        m_pNowMap.m_bShowReconnectWaitingUI = true;

        // Before sending, the UI text is hidden and monster AI and servant auto-fight are stopped.
        // The kill-boss request then carries the boss type id, and the app waits in escort mode.
        IcCommonUIManager.Instance.ShowUIText(false);
        m_pNowMap.MakeMonsterAI(false);
        CGameWorld.MainRole().SetFightServantAutoFight(false);
        
        IcRoleInfo rInfo = m_pNowMap.GetMonsterBoss();
        if (null != rInfo)
        {
            CGameWorld.GetGameHandler().SendDungeonKillMonsterDirectly(m_pNowMap.m_iId, (int)rInfo.GetTypeId(), 0, 0, 0);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeEscort);
        }
        else
        {
            IcLog.LogError("Cannot Find Boss , so cannot goto fighting end !");
        }
    }


    public void ShowAlarm()
    {
        // Restarts AlarmCoroutine by name, so each call resets the flash; name-based stop works
        // because the coroutine is started with a string.
        if (null != m_alarmFrame)
        {
            StopCoroutine("AlarmCoroutine");
            StartCoroutine("AlarmCoroutine");
        }
    }

    public void HideAlarm()
    {
        // Disables the frame and clears both flags; BlinkCoroutine's loop exits on its next frame.
        if (null != m_alarmFrame)
        {
            m_alarmFrame.enabled = false;
        }
        isBlink = false;
        isPause = false;
    }

    public void BlinkAlarm(bool force = false)
    {
        // Starts blinking if it is not running; if it is, force resumes a paused blink.
        if (isBlink)
        {
            if (isPause && force)
            {
                isPause = false;
            }
        }
        else
        {
            StartCoroutine("BlinkCoroutine");
        }
    }

    private IEnumerator AlarmCoroutine()
    {
        // One-second flash: alpha rises from 0 to 0.45 over the first 0.2 s via easeInExpo, then
        // falls linearly to 0 over 0.8 s. While a blink runs, it is paused each frame, so only one
        // coroutine writes alpha.
        float acTime = 0;
        float duration = 1f;
        float easeIn = 0.2f;
        float fadeOut = 0.8f;

        m_alarmFrame.enabled = true;
        float alpha = 0;
        while (acTime < duration)
        {
            if(isBlink)
                isPause = true;

            if (acTime < easeIn)
            {
                alpha = IcMathUtil.easeInExpo(0, 0.45f, acTime / easeIn);
            }
            else
            {
                alpha = Mathf.Lerp(0.45f, 0, (acTime - easeIn) / fadeOut);
            }
            m_alarmFrame.alpha = alpha;
            acTime += Time.deltaTime;
            yield return null;
        }

        // At the end the blink resumes if one is running; otherwise the frame is hidden.
        if (isBlink)
            isPause = false;
        else
            m_alarmFrame.enabled = false;
    }

    public bool isBlink { get; set; }
    public bool isPause { get; set; }

    private IEnumerator BlinkCoroutine()
    {
        // Alpha ping-pongs between 0 and 0.45 driven by Time.time * 0.6, so one full rise-and-fall
        // takes 0.9 / 0.6 = 1.5 s; isPause freezes it while AlarmCoroutine runs.
        float acTime = 0;
        float frequency = 0.6f;

        m_alarmFrame.enabled = true;
        float alpha = 0;
        isBlink = true;
        while (isBlink)
        {
            if (!isPause)
            {
                alpha = Mathf.PingPong(Time.time * frequency, 0.45f);
                m_alarmFrame.alpha = alpha;
                acTime += Time.deltaTime;
            }
            yield return null;
        }
        isPause = false;
    }

    public void AssisTant()
    {
        // On world-boss, normal team, guild LuanZhan and task maps, the assistant tip is shown
        // when the config allows. In all cases the assistant info is refreshed and the label is
        // formatted with upAssisTantZhanli.
        if (CGameWorld.GetMap().IsWorldBossMap() || CGameWorld.GetMap().IsNormalTeamMap() || CGameWorld.GetMap().IsGuildLuanZhanMap() || CGameWorld.GetMap().IsTaskMap())
        {
            if (IcSystemConfig.showAssistant)
                NGUITools.SetActive(m_taskAssistant.gameObject, true);
        }

        CGameWorld.MainRole().AssistantUpdateInfo();
        int AssisTantZhanli = CGameWorld.MainRole().upAssisTantZhanli;
       
        m_assistantlbl.text = string.Format(Language.Get("TextUpAssisTant"), AssisTantZhanli);
    }
}
