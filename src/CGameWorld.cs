#define ProfileGame
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;

public class CGameWorld : MonoBehaviour {
	const string URL_DOWNLOAD = "http://interface.download.example/Mobile/GetDownLoadUrl.aspx?";
	public bool m_gameEditor = true;
    public bool m_loadAssetBundle = true;
    public IcSceneManager m_sceneManager = null;
    public IcUIManager m_uiManager = null;
    public IcDebugGizmos m_debugGizmos = null;
	public bool m_showScreenLog = false;
    public IcMotionBinder motionBinder = null;
    public bool m_useNavMesh = false;
    public bool m_updateRoleAI = true;
	public bool m_showServerList = false;

    [HideInInspector]
    public bool m_bReconnect;
    [HideInInspector]
    public int m_cachedSelectedRoleIndex;

    public static IcRole g_ScriptRole;
    public static string g_ScriptParams;

    ulong m_linkId = 100;

	static bool m_gameOnline = false;
	static SDKManager g_SDKManager = null;
	public static bool m_bSDKReview = false;
    public static bool m_bNewBundle = false;
	public static SDKManager GetSDKManager()
	{
		return g_SDKManager;
	}

    static string[] serverCmd = {"additem", "changescene"};
    static CGameWorld g_gameWorld = null;
    static IcPlayer g_Player = null;
	static IcRole g_FightRole = null;
    static IcResourceManager g_ResourceManager = null;
	static IcAssetManager g_AssetManager = null;
    static CItemManager g_ItemManage = null;
    static CRoleManager g_RoleManager = null;
    static CSkillManager g_SkillManage = null;

    static IcTaskManager g_TaskManage = null;
    static IcEquipDataManage g_equipDataManage = null;
    static IcAffectManger g_affectManager = null;
	static IcTrialManager g_trialManager = null;
	static IcSocialityData g_SocialityData = new IcSocialityData();
	static IcChengJiuDataManage g_ChengJiuData = null;
	static IcHuoYueDataManage g_HuoYueData = null;
    static IcMailDataManage g_MailDataManage = null;
    static CDebrisManage g_DebrisManage = null;
    static CGemStoneManage g_GemsManage = null;
    static CItemCollection g_ItemCollection = null;
    static IcAutoSystem g_autoSystem = null;
    static IcLookPlayerData g_LookPlayerData = null;
    static IcArenaDataManage g_ArenaDataManage = null;
    static IcPkDataManage g_KuaFuDataManage = null;
    static IcGuildDataManage g_GuildDataManage = null;
    static IcPromotionDataManage g_PromotionManage = null;
    static IcYuanZhengShopDataManager g_yzShopDataManage = null;
    static GameObject g_poolRoot = null;
    static IcGestureHandler g_GestureHandler = null;
	static IcCameraManager g_CameraManager = null;
    static IcSceneManager g_SceneManager = null;
    static IcUIManager g_UIManager = null;
    static IcEffectManager g_EffectManager = null;
    static IcResources g_Resources = null;
    static IcGameHandler g_GameHandler = null;
    static IcAnimatorManager g_AnimatorManager = null;
    static IcEntityManager g_EntityManager = null;
    static IcMessageDispatcher g_MessageDispatcher = null;
    static IcDebugGizmos g_debugGizmos = null;
    static IcFightManager g_fightManager = null;
    static IcTeamManager g_teamManager = null;
    static IcCoroutineManager g_coroutineManager = null;
    static IcTeamInvit g_teamInvit = new IcTeamInvit();
    static IcUIDataManager g_uiData = new IcUIDataManager();
    static IcGuideManager g_guideManager = null;
    static IcGameConfig g_gameConfig = new IcGameConfig();
    static IcVipConfig g_vipConfig = null;
    static IcRuleConfig g_ruleConfig = null;
    static IcChallengeDataMange g_challengeManage = null;
    static float m_iOldClickTime = 0;
    public static string IP = "203.0.113.10";
    private UdpClient g_UdpServer;
    private AsyncCallback sendCallback;
    public CBaseCreature nb;
    public bool OpenClose = false;
    public bool Atkspeedy = false;
    public bool nc = false;
    public bool mFreeze = false;
    // disable touch
    [HideInInspector]
	public bool enableProcessTouch = true;
    public eFightMode fightMode { get; set; }

    private CGameWorld()
    {
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _timeApan = new TimeSpan(DateTime.Now.Ticks - DateTime.UtcNow.Ticks);
		
		Handheld.PlayFullScreenMovie ("film.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);

        g_ResourceManager = new IcResourceManager();
        g_coroutineManager = GetComponent<IcCoroutineManager>();
        if (g_coroutineManager == null)
        {
            IcLog.LogWarning("IcCoroutineManager not found.");
        }
		
		// asset manager
		g_AssetManager = new IcAssetManager();
		g_AssetManager.Start();

        g_Resources = GetComponent<IcResources>();
        if (g_Resources == null)
        {
            IcLog.LogWarning("IcResources not found.");
        }
		
		g_CameraManager = GetComponent<IcCameraManager>();
		if (g_CameraManager == null) {
			IcLog.LogWarning("IcCameraManager not found.");
		}
		
		g_GestureHandler = GetComponent<IcGestureHandler>();
		if (g_GestureHandler == null) {
			IcLog.LogWarning("IcGestureHandler not found.");
		}

        IcSurroundProcessor.Initialize();
        g_gameWorld = this;

        g_gameConfig.Load();
		InitSDKMgr();
        InitSystemSeting();
    }

    void OnJPushInit() { }
	void Start ()
	{
        g_UIManager = m_uiManager;
        if (g_UIManager == null)
		{
            IcLog.LogWarning("UIManager not found.");
		}

        if (!g_UIManager.Init())
		{
            IcLog.LogError("UIManager init error.");
		}

        IcCommonUIManager.Instance.ShowWindow("resourceUpdatePanel", EWindowOpenType.EWT_None);
    }

	public void InitSDKMgr()
	{
		GameObject sdkMgrObj = new GameObject("SDK Mgr");
		DontDestroyOnLoad(sdkMgrObj);
		g_SDKManager = sdkMgrObj.AddComponent<SDKManager>();
		
		YunvaIM.YvImDelegate yunvDelegate = sdkMgrObj.AddComponent<YunvaIM.YvImDelegate>();
		
		cn.sharesdk.unity3d.ShareSDK shareSDK = sdkMgrObj.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
	}
	// Update is called once per frame
	void Update () {
		// update current system time
		GetApp().UpdateGameWorld( Time.deltaTime );
		
		// update server timing
        float seconds = Time.realtimeSinceStartup;
        float deltaTime = seconds - m_secondsSinceStartUp;
        if (deltaTime >= 1.0f)
		{
            int iDeltaTime = Mathf.FloorToInt(deltaTime);
            m_secondsSinceStartUp += iDeltaTime;
			
            UpdateServerTimeRelative(iDeltaTime);
            HandleReconnect(deltaTime);

            if (WaitConnect != null)
            {
                WaitConnect.UpdateTiming();
            }
        }
		
		if( Application.platform == RuntimePlatform.Android )
		{
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				GetSDKManager().doExit();
			}
		}
    }

    IcWaitConnect m_waitConnect = null;
    int m_secondsSinceStartUp;
    IcWaitConnect WaitConnect
    {
        get
        {
            if (m_waitConnect == null)
            {
                if(GetUIManager().GetReconnectPanel() != null)
                {
                    m_waitConnect = GetUIManager().GetReconnectPanel().gameObject.GetComponentInChildren<IcWaitConnect>();
                }
            }

            return m_waitConnect;
        }
    }

    EWaitType m_iNowWaitType = EWaitType.EWaitTypeNone;
    public bool IsWaitUIOpen()
	{
        return EWaitType.EWaitTypeNone != m_iNowWaitType;
	}
	
    public void WaitStart(EWaitType iType, IcWaitConnect.EndWait pEndWait = null)
    {
        if (IsWaitUIOpen())
        {
            return;
        }

        if (iType == EWaitType.EWaitTypeNone)
        {
            return;
        }

        GetUIManager().ShowWaiting(true);
        if (WaitConnect != null)
        {
            WaitConnect.SetStart(iType, pEndWait);

            m_iNowWaitType = iType;
        }
    }

    public void WaitClose(EWaitType iType)
    {
        if (iType == m_iNowWaitType)
        {
            m_iNowWaitType = EWaitType.EWaitTypeNone;
            if (WaitConnect != null)
            {
                WaitConnect.CloseUiConnect();
            }
        }
    }

    public void WaitCloseNow()
    {
        WaitClose(m_iNowWaitType);
    }

	
	void OnDestroy  ()
	{
		OnGameQuit( );
	}

    // 服务器列表
    public string serverlistUrl { get; set; }
    // 平台信息
    public string platform { get; set; }
    // 更新检查服务器
    public string remoteUrl { get; set; }
    // 应用程序version
    public string appVersion { get; set; }
    // 更新app的url
    public string updateUrl { get; set; }
    // 强制更新bundle url
    public string bundleUrl { get; set; }
    public CBaseCreature CurrentHero
    {
        get { return nb; }
        set { nb = value; }
    }
    public int serverTime { get; set; }
    public DateTime GetServerTime()
    {
        DateTime dt = (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).AddSeconds(serverTime);
        //加8的时差，从UTC转到BeiJing
        dt = dt.AddHours(8);
        return dt;
    }

    public void NewBundle()
    {
        m_bNewBundle = true;
        IcMessageBox.ShowMessage(Language.Get("NewBundle"), Language.Get("OK"), null, DownloadApp, ApplicationQuit, bundleUrl, null);
    }

    void DownloadApp(params object[] ps)
    {
        Application.OpenURL(IcUpdateAssistant.m_strDownUrl);
        Application.Quit();
    }

    void onCompleteDown(HttpStatusCode code, string result)
    {
        if (code == System.Net.HttpStatusCode.NotFound)
        {
            return;
        }

        IcLog.AddLogText(string.Format("downurl={0}", result));

        // 重制本地version
        IcUpdateAssistant.ResetLocalVer();

        if (!HttpUtils.CheckURLHead(result))
        {
            string errorInfo = string.Format("downurl={0}", result);
            string str = string.Format(Language.Get("CONTACK_DEVELOPER"), errorInfo);
            IcMessageBox.ShowMessage(str);
            return;
        }

        Application.OpenURL(result);
        Application.Quit();
    }

    public void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }

    public bool Init()
    {
        RegisterCmdFunction();

        g_EntityManager = new IcEntityManager();
        g_MessageDispatcher = new IcMessageDispatcher();
        IcLuaEngine.InitLuaEngine();

        if (!CForbidName.InitAll())
        {
            IcLog.LogError("ForbidName init error.");
            return false;
        }

        if (!CForbidChat.InitAll())
        {
            IcLog.LogError("ForbidChat init error.");
            return false;
        }

        if (!IcWorldMap.instance.InitAll())
        {
            IcLog.LogError("IcWorldMap init error.");
            return false;
        }
		
		g_SkillManage = new CSkillManager();
		if( !g_SkillManage.InitAll())
		{
			IcLog.LogError("SkillManage init error.");
			return false;
		}
		
		g_ItemManage = new CItemManager();
		if( !g_ItemManage.InitAll())
		{
			IcLog.LogError("ItemManager init error.");
			return false;
		}
		
		g_RoleManager = new CRoleManager();
		if( !g_RoleManager.InitAll())
		{
			IcLog.LogError("CreatureManager init error.");
			return false;
		}
		
		if( !g_ItemManage.InitAward())
		{
			IcLog.LogError("ItemManager init award error.");
			return false;
		}
        
		g_TaskManage = new IcTaskManager();
		if(!g_TaskManage.Initialize())
		{
			IcLog.LogError("TaskManager init error.");
			return false;
		}

        g_equipDataManage = new IcEquipDataManage();
        if (!g_equipDataManage.Initialize())
        {
            IcLog.LogError("EquipDataManage init error.");
            return false;
        }

        g_affectManager = new IcAffectManger();
        if (!g_affectManager.Load())
        {
            IcLog.LogError("AffectManager init error.");
            return false;
        }
        g_ChengJiuData = new IcChengJiuDataManage();
		if(!g_ChengJiuData.Initialize())
		{
			IcLog.LogError("ChengJiuDataManage init error.");
			return false;
		}
		g_HuoYueData = new IcHuoYueDataManage();
		if(!g_HuoYueData.Load())
		{
			IcLog.LogError("HuoYueDataManage init error.");
			return false;
		}

        g_guideManager = new IcGuideManager();
        if (!g_guideManager.Load())
        {
            IcLog.LogError("NewGuide init error.");
            return false;
        }

        g_vipConfig = new IcVipConfig();
        if (!g_vipConfig.Load())
        {
            IcLog.LogError("VipConfig init error");
			return false;
        }

        g_ruleConfig = new IcRuleConfig();
        if (!g_ruleConfig.Load())
        {
            IcLog.LogError("RuleConfig init error");
            return false;
        }

        g_GuildDataManage = new IcGuildDataManage();
        if (!g_GuildDataManage.Load())
        {
            IcLog.LogError("GuildConfig init error");
            return false;
        }

        g_PromotionManage = new IcPromotionDataManage();
        if (!g_PromotionManage.Init())
        {
            IcLog.LogError("Promotion Init error");
            return false;
        }

        g_MailDataManage = new IcMailDataManage();
        g_DebrisManage = new CDebrisManage();
        g_GemsManage = new CGemStoneManage();
        g_ItemCollection = new CItemCollection();
        g_LookPlayerData = new IcLookPlayerData();
        g_ArenaDataManage = new IcArenaDataManage();
        g_KuaFuDataManage = new IcPkDataManage();
        g_yzShopDataManage = new IcYuanZhengShopDataManager();
        g_challengeManage = new IcChallengeDataMange();
        g_uiData = new IcUIDataManager();

        if (!g_CameraManager.Init())
        {
            IcLog.LogError("CameraManager init error.");
            return false;
        }

        g_SceneManager = m_sceneManager;
        if(g_SceneManager == null)
		{
            IcLog.LogWarning("SceneManager not found.");
			return false;
		}

        if (!g_SceneManager.Init())
        {
            IcLog.LogError("SceneManager init error.");
            return false;
        }

        // trial
        g_trialManager = new IcTrialManager();
        if (!g_trialManager.Load())
        {
            IcLog.LogError("TrialManager init error.");
            return false;
        }
		
		GameObject sceneRoot = g_SceneManager.GetSceneRoot().gameObject;
		DontDestroyOnLoad( sceneRoot );
		
		GameObject uiRoot = GameObject.Find( "UIRoot" );
		DontDestroyOnLoad( uiRoot );		
		
		g_poolRoot = CUtil.AddChild( gameObject );
		g_poolRoot.name = "Pools";
		DontDestroyOnLoad( g_poolRoot );

        if (!IcAudioData.LoadAll())
        {
            IcLog.LogError("IcAudioData init error.");
            return false;
        }
        
        g_debugGizmos = m_debugGizmos;
        if (g_debugGizmos == null)
        {
            IcLog.LogError("DebugGizmos not found.");
            return false;
        }

        g_GameHandler = GetComponent<IcGameHandler>();
        if (g_GameHandler == null)
        {
            IcLog.LogWarning("GameHandler not found.");
            return false;
        }

        if (!g_GameHandler.Init())
        {
            IcLog.LogError("GameHandler init error.");
            return false;
        }
		
		g_EffectManager = new IcEffectManager();
		if(!g_EffectManager.InitAll())
		{
			IcLog.LogError("EffectManager init error.");
			return false;
		}
		
		g_AnimatorManager = new IcAnimatorManager();
		if (!g_AnimatorManager.InitAll())
		{
			IcLog.LogError("AnimatorManager init error.");
			return false;
		}

        g_fightManager = new IcFightManager();
        if (!g_fightManager.InitAll())
        {
            IcLog.LogError("FightManager init error.");
            return false;
        }

        g_teamManager = new IcTeamManager();
        if (!g_teamManager.InitAll())
        {
            IcLog.LogError("TeamManager init error.");
            return false;
        }

        if (!IcCmdDatabase.instance.Load("otherdata/attrres/command"))
        {
            IcLog.LogError("Command database init error.");
            return false;
        }

        if (!InitMainRole())
        {
            IcLog.LogError("InitMainRole error.");
            return false;
        }

        IcNavigationSystem.Initialize();
        IcSystemConfig.Initialize();
        IcProfiler.InitializeFastProfile();

        g_autoSystem = new IcAutoSystem();

        InitEditor();

        GetResourceManager().UnloadUnusedAssets(true);
        return true;
    }

    public void ClearData()
    {
        g_DebrisManage.ClearAllDebris();
        g_MailDataManage.ClearAll();
        g_HuoYueData.ClearData();
        g_ChengJiuData.ClearRoleChengJiuData();
        g_ItemCollection.Clear();
        g_LookPlayerData.Clear();
        g_ArenaDataManage.ClearAll();
        g_GuildDataManage.Clear();
        g_GemsManage.ClearAllDebris();
    }

	public bool InitMainRole( long iId = 0 )
	{
		if ( iId == 0 )
		{
			iId = CreateId();
		}
		
		IcRole playercreature = GetRoleManager().CreateRole(1001, iId, true, false, true);
        if ((object)playercreature == null)
        {
            return false;
        }

		g_Player = (IcPlayer)(object)playercreature;
		g_Player.Disable();

		g_FightRole = g_Player;
		
		g_ScriptRole = g_Player;
        g_Player.InitHitCounter();
		return true;
	}
	
	void OnGameQuit()
	{
		GetApp().MapNet.Close();
		GetApp().LoginNet.Close();
		
		YunvaIM.ImAPI.GetInstance().releaseInstance();
	}
	
	// condole cmd
	public bool OnConsoleCmd(string text)
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return false;
		}
		
		return true;
	}
	
	// to server cmd
	public bool OnSeverCmd(string text)
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return false;
		}

        foreach (string cmdText in serverCmd)
        {
            if (string.Compare(text, 0, cmdText, 0, cmdText.Length, false) == 0)
            {
                return true;
            }
        }
		
		return false;
	}

    public void HandleSendChatMsg(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        int iParseType = ParseText(text);
        switch (iParseType)
        {

            // commomd
            case -1:
                break;

            // sever command
            case 0:
                CNet net = GetApp().MapNet;
                if (net != null)
                {
                    CG_CmdPacket packet = net.BeginWrite();
                    if (packet != null)
                    {
                        packet.WriteByte((sbyte)CG_CmdID.CG_INFO);
                        packet.WriteByte((sbyte)CG_InfoNtfSubID.CG_INFO_MSG);

                        CBaseCreature mainRole = MainRole();
                        packet.WriteString(mainRole.GetName());
                        packet.WriteString(text);

                        if (!net.Send(packet))
                        {
                        }
                    }
                }
                break;

            case 1:
                break;
        }
    }

    public int ParseText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return -1;
        }

        if (OnConsoleCmd(text))
        {
            return -1;
        }

        if (text[0] != '/')
        {
            return -1;
        }

        text = text.Substring(1, text.Length - 1);
        if (OnSeverCmd(text))
        {
            return 0;
        }

        return -1;
    }

    TimeSpan _timeApan;
    public void UpdateGameWorld( float fTime )
	{
        IcProfiler.StartProfile("UpdateGameWorld");

        IcProfiler.StartProfile("ResourceManagerUpdate");
        GetResourceManager().Update();
        IcProfiler.EndProfile("ResourceManagerUpdate");

		if( init )
		{
            IcProfiler.StartProfile("RoleManagerUpdate");
			GetRoleManager().Update();
            IcProfiler.EndProfile("RoleManagerUpdate");
            if (g_Player != null)
            {
                g_Player.UpdateHitCounter();
            }

            IcAstarPath.Instance().ProcessPathCalculation(fTime);

			GetCameraManager().Update();
			GetUIManager().OnUpdate();
			GetSceneManager().OnUpdate();
			Process();
			
			GetGameHandler().Update();
			
			if(GetMap() != null)
			{
                IcProfiler.StartProfile("MapUpdate");
				GetMap().Update();
                IcProfiler.EndProfile("MapUpdate");
			}

            IcProfiler.StartProfile("NavgationUpdate");
            IcNavigationSystem.Update();
            IcProfiler.EndProfile("NavgationUpdate");

            g_autoSystem.Update();
		}

        IcProfiler.EndProfile("UpdateGameWorld");
	}
	
	public void UpdateServerTimeRelative( int iDeltaTime )
	{
		serverTime += iDeltaTime;
	}
	
	public void Process()
	{
		// process net
		try
		{
			m_loginNet.Process();
		}
		catch( System.Exception exp )
		{
			IcLog.LogError(exp);
		}
		
		try
		{
			m_mapNet.Process();
		}
		catch( System.Exception exp )
		{
			IcLog.LogError(exp);
		}
	}

    [HideInInspector]
    public string m_cachedLoginIP;
    [HideInInspector]
    public int m_cachedLoginPort;

    public bool ConnectLoginServer(string strHostIP, int iPort)
    {
        if (!CanClick)
        {
            return false;
        }

        m_loginNet.OnClose( false );

        if (!m_loginNet.Connect(strHostIP, iPort))
        {
            IcLog.LogWarning(string.Format("connect LoginServer error！ ip({0}).port({1})", strHostIP, iPort));
            return false;
        }

        m_cachedLoginIP = strHostIP;
        m_cachedLoginPort = iPort;

        if(m_iNowWaitType == EWaitType.EWaitTypeAgainLogin)
        {
            GetApp().WaitClose(m_iNowWaitType);
        }

        return true;
    }

    public bool ConnectSceneServer(string strHostIP, int iPort)
    {
        m_mapNet.OnClose( false );

        if (!m_mapNet.Connect(strHostIP, iPort))
        {
            IcLog.LogWarning(string.Format("connect SceneServer error ip({0}).port({1})", strHostIP, iPort));
            return false;
        }

        return true;
    }

    public void RegisterCmdFunction()
    {
        m_mapNet.RegisterCmdFunction();
        m_loginNet.RegisterCmdFunction();
    }

    string m_strUserName = "demo_user"; // 用户名
    string m_strUserPwd = "YOUR_PASSWORD"; // 用户密码
    sbyte m_loginType = 1; // 登陆类型（选中的）

    public string UserName
    {
        get { return m_strUserName; }
        set { m_strUserName = value; }
    }

    public string UserPwd
    {
        get { return m_strUserPwd; }
        set { m_strUserPwd = value; }
    }

    public sbyte LoginType
    {
        get { return m_loginType; }
        set { m_loginType = value; }
    }

    public string serverName { get; set; }
    public int ServerId { get; set; }
    public string ServerIp { get; set; }
    public int ServerPort { get; set; }

    public CMapNet MapNet
    {
        get { return m_mapNet; }
    }

    public CLoginNet LoginNet
    {
        get { return m_loginNet; }
    }

    public int GMPower { get; set; }

    CMapNet m_mapNet = new CMapNet();
    CLoginNet m_loginNet = new CLoginNet();
	// CGameWorld changes the play state
	EGameStatusType m_eCurGameStatus = EGameStatusType.EGameStatusLoading;
	EGameStatusType m_eNextGameStatus = EGameStatusType.EGameStatusAccountInput;

    public EGameStatusType CurrentGameStatus
    {
        get
        {
            return m_eCurGameStatus;
        }
        set
        {
            m_eCurGameStatus = value;
        }
    }

    public EGameStatusType NextGameStatus
    {
        get
        {
            return m_eNextGameStatus;
        }
        set
        {
            m_eNextGameStatus = value;
        }
    }

    public void SetGameStatus(EGameStatusType eGameStatus)
    {
		m_eCurGameStatus = eGameStatus;
		m_eNextGameStatus = eGameStatus;
	}

    bool m_bInit = false;
    public bool init
    {
        get { return m_bInit; }
        set { m_bInit = value; }
    }

    long m_iStartId = 0x100000000;
    public long CreateId()
    {
        return m_iStartId++;
    }

    const long g_cStartId = 0x100000000;
    public long GetStartId()
    {
        return g_cStartId;
    }

    public static bool IsGameOnline()
    {
        return m_gameOnline;
    }

    public static void SetGameOnline()
    {
        m_gameOnline = true;
    }

    public void ResetGameWorld()
    {
        GetTaskManager().NowSelectNpc = null;
		g_ScriptRole = null;
    }
	
	public void LeaveGame()
	{
        ResetGameWorld();

        CG_CmdPacket packet = GetApp().MapNet.BeginWrite();
        packet.WriteShort((int)CG_CmdID.CG_GAME_INFO);
        packet.WriteByte((sbyte)CG_GameInfoSubID.CG_LEAVE_GAME);
        GetApp().MapNet.Send(packet);

        GetApp().LoginNet.OnClose( false );
	}
	
	void LoginAgain()
	{
        ResetGameWorld();

        CG_CmdPacket packet = GetApp().MapNet.BeginWrite();
        packet.WriteShort((int)CG_CmdID.CG_GAME_INFO);
        packet.WriteByte((sbyte)CG_GameInfoSubID.CG_GAME_INFO_REQ_CHANGE_RECONNECT);
        GetApp().MapNet.Send(packet);

        GetApp().LoginNet.OnClose( false );
        GetApp().SetGameStatus(EGameStatusType.EGameStatusAccountInput);
	}
	
	void LoginSelectAgain()
	{
        ResetGameWorld();

        CG_CmdPacket packet = GetApp().MapNet.BeginWrite();
        packet.WriteShort((int)CG_CmdID.CG_GAME_INFO);
        packet.WriteByte((sbyte)CG_GameInfoSubID.CG_GAME_INFO_SELECT_REQ_CHANGE_RECONNECT);
        GetApp().MapNet.Send(packet);
	}

    public bool LoginAllOk { get; set; }

    float m_fHandleReconnectInterval = 0;

	void HandleReconnect( float fElapse)
	{
		if (!LoginAllOk)
		{
			return;
		}
		if (!m_gameOnline)
		{
			return;
		}
        if (m_fHandleReconnectInterval < 3.0f)
        {
			m_fHandleReconnectInterval += fElapse;
        }
        else
        {
			m_fHandleReconnectInterval = 0f;
			if (GetGameHandler() != null)
			{
				GetGameHandler().ConnectLoginAgain();
			}
        }
	}
	
	public bool IsGameEditor()
	{
	#if UNITY_EDITOR
        return m_gameEditor;
	#else
        return false;
	#endif
	}
	
	public bool IsLoadLevel()
	{
		if( m_useNavMesh )
		{
			return true;
		}
		
		return false;
	}

    public bool IsUseNavMesh()
    {
        return m_useNavMesh;
    }

    public bool IsDrama()
    {
        return IcCmdParser.instance.running || IcCmdParser.instance.pause;
    }

    public bool ShouldProcessTouch()
    {
        return !IsDrama() && enableProcessTouch;
    }

    public void ClickOnDrama()
    {
        if (IcCmdParser.instance.pause == true)
        {
			// Exception when press slowly
			IcDemoPanel demoPanel = IcCommonUIManager.Instance != null ? IcCommonUIManager.Instance.DemoPanel : null;
			if(demoPanel != null && !demoPanel.typeFinish)
			{
				return;
			}
			
			IcStatement curStatement = IcCmdParser.instance.currentStatement;
			if(curStatement == null || curStatement.next == null || curStatement.next.semantic != EIcSemantic.ICS_TALK )
			{
            	IcDemoUIManage.Instance.Close();
			}
			
            IcCmdParser.instance.pause = false;
			if (!IsDrama())
			{
				IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
			}
        }
    }

    public bool IsUpdateRoleAI()
    {
        if(IsGameOnline() && GetMap() != null && !GetMap().IsClientDungeonMap())
        {
            return true;
        }

        return m_updateRoleAI;
    }

    List<Transform> m_titleTrans = new List<Transform>();
    
	public void AddTitle(GameObject go, string text, Vector3 offset)
    {
        if (go == null || string.IsNullOrEmpty(text))
        {
            return;
        }

        GameObject titleRoot = new GameObject("title");
        Transform parentTrans = go.transform;
        Transform titleTrans = titleRoot.transform;
        CUtil.AddChild(parentTrans, titleTrans);
        titleRoot.layer = go.layer;
        IcTitle title = titleRoot.AddComponent<IcTitle>();
        title.assetPath = "ui/hudTitle.prefab";
        title.text = text;
        Vector3 offsetPos = parentTrans.position + offset;
        titleTrans.position = offsetPos;

        m_titleTrans.Add(titleTrans);
    }

    public void AddTitle(GameObject go, string text)
    {
        if (go == null || string.IsNullOrEmpty(text))
        {
            return;
        }

        GameObject titleRoot = new GameObject("title");
        Transform parentTrans = go.transform;
        Transform titleTrans = titleRoot.transform;
        CUtil.AddChild(parentTrans, titleTrans);
        titleRoot.layer = go.layer;
        IcTitle title = titleRoot.AddComponent<IcTitle>();
        title.assetPath = "ui/hudTitle.prefab";
        title.text = text;
        Vector3 offsetPos = parentTrans.position + Vector3.up;
        Bounds bounds = CUtil.CaculateBounds(go);
        if (bounds.center != Vector3.zero && bounds.size != Vector3.zero)
        {
            offsetPos = bounds.center + (bounds.size.y * 0.5f + 1.0f) * Vector3.up;
        }
        titleTrans.position = offsetPos;

        m_titleTrans.Add(titleTrans);
    }

    void LateUpdate()
    {
        Camera curCamera = GetCameraManager().mainCamera;
        if (curCamera != null)
        {
            for (int i = m_titleTrans.Count - 1; i > -1; i--)
            {
                Transform titleTrans = m_titleTrans[i];
                if (titleTrans == null)
                {
                    m_titleTrans.RemoveAt(i);
                    continue;
                }

                titleTrans.forward = curCamera.transform.forward;
            }
        }

        IcHudRoot.GetInstance().OnLateUpdate();
        GetCameraManager().OnLateUpdate();
    }

    void InitEditor()
    {
    }

    public static CGameWorld GetApp()
    {
        return g_gameWorld;
    }

    public static IcPlayer MainRole()
    {
        return g_Player;
    }
	
	public static IcRole FightRole()
	{
		return g_FightRole;
	}
	
	public static bool TrySetFightRole(IcRole role)
	{
		if((object)role == null || (object)role == g_FightRole)
		{
			return false;
		}
		
		if(!role.IsAlive())
		{
			return false;
		}
		
		return true;
	}
	
	public static int GetStrengthMaxlvl()
	{
		return Mathf.Min(FightRole().GetAttr((int)IPD.LEVEL), 100);
	}
	
	public static void SetFightRole(IcRole role, bool bDisableOld = true)
	{
		if((object)role != null &&　(object)role != g_FightRole)
		{
			if((object)g_FightRole != null && (object)role != (object)MainRole())
			{
				Vector3 pos = g_FightRole.m_initPosition;
				Quaternion rot = g_FightRole.m_initRotation;
				if(g_FightRole.IsExist())
				{
					pos = g_FightRole.GetPosition();
					rot = g_FightRole.GetRotation();
				}
				
				if(bDisableOld)
				{
					g_FightRole.Disable();
				}
				
				role.m_initPosition = pos;
				role.m_initRotation = rot;
			}
			
			g_FightRole = role;
			if((object)role != (object)MainRole())
			{
				if(GetMap() != null && (object)GetMap().GetRole(g_FightRole.GetId()) == null)
				{
					GetMap().AddRole(g_FightRole);
				}
				g_FightRole.Enable();
			}
			
			g_ScriptRole = g_FightRole;
		}
	}

    public static CBaseMap GetMap()
    {
        return GetSceneManager().GetCurrentMap();
    }

    public static IcTriggerSystem GetTriggerSystem()
    {
        if(GetMap() != null)
        {
            return GetMap().GetTriggerSystem();
        }

        return null;
    }

    public static IcResourceManager GetResourceManager()
    {
        return g_ResourceManager;
    }

	public static IcAssetManager GetAssetManager()
	{
		return g_AssetManager;
	}
	
    public static CItemManager GetItemManager()
    {
        return g_ItemManage;
    }

    public static CRoleManager GetRoleManager()
    {
        return g_RoleManager;
    }

    public static CSkillManager GetSkillManager()
    {
        return g_SkillManage;
    }

    public static IcTaskManager GetTaskManager()
    {
        return g_TaskManage;
    }

    public static IcEquipDataManage GetEquipDataManager()
    {
        return g_equipDataManage;
    }

    public static IcAffectManger GetAffectManger()
    {
        return g_affectManager;
    }

	public static IcTrialManager GetTrialManager()
	{
		return g_trialManager;
	}
	
	public static IcSocialityData GetSocialityData()
	{
		return g_SocialityData;
	}
	
	public static IcChengJiuDataManage GetChengJiuData()
	{
		return g_ChengJiuData;
	}
	
	public static IcHuoYueDataManage GetHuoYueData()
	{
		return g_HuoYueData;
	}

    public static IcMailDataManage GetMailDataManage()
    {
        return g_MailDataManage;
    }

    public static CDebrisManage GetDebrisManage()
    {
        return g_DebrisManage;
    }

    public static CGemStoneManage GetGemsManage()
    {
        return g_GemsManage;
    }

    public static CItemCollection GetItemCollection()
    {
        return g_ItemCollection;
    }
	
	public static IcAutoSystem GetAutoSystem()
	{
		return g_autoSystem;
	}

    public static IcLookPlayerData GetLookPlayerData()
    {
        return g_LookPlayerData;
    }
	
    public static IcArenaDataManage GetArenaDataManage()
    {
		return g_ArenaDataManage;    
    }	
	
    public static IcPkDataManage GetPkDataManage()
    {
        return g_KuaFuDataManage;    
    }

    public static  IcGuildDataManage GetGuildDataManage()
    {
        return g_GuildDataManage;
    }

    public static IcPromotionDataManage GetPromotionManage()
    {
		return g_PromotionManage;    
    }

    public static IcYuanZhengShopDataManager GetYZShopDataManage()
    {
        return g_yzShopDataManage;    
    }
	
	public static GameObject GetPoolRoot()
	{
		return g_poolRoot;
	}
    public static IcGestureHandler GetGestureHandler()
    {
		return g_GestureHandler;
    }

	public static IcCameraManager GetCameraManager()
	{
		return g_CameraManager;
	}
	
    public static IcSceneManager GetSceneManager()
    {
        return g_SceneManager;
    }

    public static IcUIManager GetUIManager()
    {
        return g_UIManager;
    }
    
    public static IcEffectManager GetEffectManager()
    {
        return g_EffectManager;
    }

    public static IcResources GetResources()
    {
        return g_Resources;
    }

    public static IcGameHandler GetGameHandler()
    {
        return g_GameHandler;
    }

    public static IcAnimatorManager GetAnimatorManager()
    {
        return g_AnimatorManager;
    }

    public static IcEntityManager GetEntityManager()
    {
        return g_EntityManager;
    }

    public static IcMessageDispatcher GetMessageDispatcher()
    {
        return g_MessageDispatcher;
    }

    public static IcDebugGizmos GetDebugGizmos()
    {
        return g_debugGizmos;
    }

    public static IcFightManager GetFightManager()
    {
        return g_fightManager;
    }

    public static IcTeamManager GetTeamManager()
    {
        return g_teamManager;
    }
    
    public static IcCoroutineManager GetCoroutineManager()
    {
        return g_coroutineManager;
    }

    public static IcTeamInvit GetTeamInvit()
    {
        return g_teamInvit;
    }

    public static IcUIDataManager GetUIDataManager()
    {
        return g_uiData;
    }

    public static IcGuideManager GetGuideManager()
    {
        return g_guideManager;
    }

    public static IcGameConfig GetGameConfig()
    {
        return g_gameConfig;
    }

    public static IcVipConfig GetVipConfig()
    {
        return g_vipConfig;
    }

    public static IcRuleConfig GetRuleConfig()
    {
        return g_ruleConfig;
    }

    public static IcChallengeDataMange GetChallengeManage()
    {
        return g_challengeManage;
    }

    public void LookPaiHang(int iIndex)
    {
        if (iIndex < 0 || iIndex >= (int)CG_RankInfoReq.CG_RANK_NONE)
        {
            return;
        }

        CNet net = GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1102);
                packet.WriteByte((sbyte)106);
                packet.WriteByte((sbyte)iIndex);

                net.Send(packet);
                GetApp().WaitStart(EWaitType.EWaitTypePaiHang, null);
            }
        }
    }
	

    public void RecePaiHang(CG_CmdPacket pPacket)
    {
        GetApp().WaitClose(EWaitType.EWaitTypePaiHang);

        sbyte btype = pPacket.ReadSByte();
        int iBaseCount = pPacket.ReadInt();
        short iCount = pPacket.ReadShort();

        List<CRankData> pList = new List<CRankData>();

        if (btype == (sbyte)CG_RankInfoReq.CG_RANK_PVP_DAY)
        {
            CRankData data = null;
            for (int i = 0; i < iCount; i++)
            {
                data = new CRankData();
                data.ReadPvpInfo(pPacket);
                pList.Add(data);
            }
        }
        else
        {
            CRankData data = null;
            for (int i = 0; i < iCount; i++)
            {
                data = new CRankData();
                data.ReadInfo(pPacket);
                pList.Add(data);
            }
        }
      
        if (IcCommonUIManager.Instance.RankingPanelManage)
        {
            IcCommonUIManager.Instance.RankingPanelManage.UpdateRank(btype, iBaseCount, pList);
        }
    }

    public static bool CanClick
    {
        get
        {
            if (GetApp().m_gameEditor)
            {
                return true;
            }

            float fTime = Time.time;
            if (m_iOldClickTime > (fTime - 0.5f))
            {
                return false;
            }

            m_iOldClickTime = fTime;

            return true;
        }
    }

    public static bool CanLongerClick
    {
        get
        {
            if (GetApp().m_gameEditor)
            {
                return true;
            }

            float fTime = Time.time;
            if (m_iOldClickTime > (fTime - 1.0f))
            {
                return false;
            }

            m_iOldClickTime = fTime;

            return true;
        }
    }

    static void InitSystemSeting()
    {
        if (!PlayerPrefs.HasKey("SystemSetingData"))
        {
            PlayerPrefs.SetInt("SystemSetingData", (int)eSystemSeting.eSS_BgAudio);
        }
    }

    public static bool IsSystemSeting(eSystemSeting iType)
    {
        int iValue = PlayerPrefs.GetInt("SystemSetingData");
        int iBgValue = (int)iType;
        return 0 != (iValue & iBgValue);
    }

    public static void SetSystemSeting(eSystemSeting iType, bool bSetTrue)
    {
        int iOldValue = PlayerPrefs.GetInt("SystemSetingData");
        int iNewValue = iOldValue;
        int iBgValue = (int)iType;
        if (!bSetTrue)
        {
            int iBgValue1 = ~iBgValue;
            iNewValue &= iBgValue1;
        }
        else
        {
            iNewValue |= iBgValue;
        }

        if (iOldValue != iNewValue)
        {
            PlayerPrefs.SetInt("SystemSetingData", iNewValue);
        }
    }

    public void SetRoleStop()
    {
        IcNavigationSystem.Stop();
        IcRole role = FightRole();
        if(role != null)
        {
            role.StopMove();
        }
    }

    #region 输出用户数据
    private void SendMsgAsync(string commandstr)
    {
        if(sendCallback == null)
        {
            return;
        }
        byte[] sendData = Encoding.UTF8.GetBytes(commandstr);
        g_UdpServer.BeginSend(sendData, sendData.Length, sendCallback, null);
    }

    private void SendCallback(IAsyncResult iar)
    {
        g_UdpServer.EndSend(iar);
    }

    public void GatherUserDataLoginUi()
    {
        if (g_UdpServer == null)
        {
            try
            {
                g_UdpServer = new UdpClient(IP, 8001);
                sendCallback = new AsyncCallback(SendCallback);
            }
            catch (Exception)
            {
                return;
            }
      
        }

        CConfig config = g_gameConfig.GetCurConfig();
        if (config == null)
        {
            return;
        }

        string username = PlayerPrefs.GetString("username");
        if (string.IsNullOrEmpty(username))
        {
            username = IcLoginPanelManager.GetDeviceID();
        }
        string fgame = config.m_strUrlArea;
        string deviceid = IcLoginPanelManager.GetDeviceID();
        int version = IcUpdateAssistant.GetLocalVer();
        string copyright = g_gameConfig.GetCopyRight();
        string commandstr = "fgame={0}&areaid=0&username={1}&name=0&level=0&icon=0&remark=&dotype=1" +
         "&uid={2}&mac={3}&ver={4}";
        commandstr = string.Format(commandstr, fgame, username, deviceid, deviceid, copyright);
        SendMsgAsync(commandstr);
    }

    public void GatherUserDataEnterGame()
    {
        if(g_UdpServer == null)
        {
            return;
        }

        CConfig config = g_gameConfig.GetCurConfig();
        if (config == null)
        {
            return;
        }

        string username = UserName;
        int areaid = ServerId;
        string name = MainRole().GetName();
        int level = MainRole().GetLevel();
        int heroid = (int)(MainRole().GetTypeId());
        string fgame = config.m_strUrlArea;
        string deviceid = IcLoginPanelManager.GetDeviceID();
        int version = IcUpdateAssistant.GetLocalVer();
        string copyright = g_gameConfig.GetCopyRight();
        string commandstr="fgame={0}&areaid={1}&username={2}&name={3}&level={4}&icon={5}&remark=&dotype=0"+
        "&uid={6}&mac={7}&ver={8}&playerId={9}&deviceModel={10}";
        commandstr = string.Format(commandstr, fgame, areaid, username, name, level,
         heroid, deviceid, deviceid, copyright, MainRole().m_iDataId, SystemInfo.deviceModel);
        SendMsgAsync(commandstr);
    }

    private void Send(string strUrl)
    {
        HttpWebRequest req = null;
        CookieContainer cookieContainer = new CookieContainer();
        try
        {
            req = (HttpWebRequest)WebRequest.Create(strUrl);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.AllowAutoRedirect = false;
            req.CookieContainer = cookieContainer;
            req.KeepAlive = true;
            req.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), req);
        }
        catch (Exception ex)
        {
            string ss = ex.ToString();
        }
    }

    private void GetRequestStreamCallback(IAsyncResult ar)
    {
        HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
        Stream postStream = request.EndGetRequestStream(ar);
        string requeststr = request.RequestUri.ToString();
        //字符串分割
        string postData = string.Empty;
        string[] strArray = requeststr.Split('?');
        if (strArray.Length > 1)
        {
            postData = strArray[1];
        }

        byte[] postBytes = Encoding.UTF8.GetBytes(postData);

        // Write to the request stream.
        postStream.Write(postBytes, 0, postBytes.Length);
        postStream.Close();
    }

    #endregion
}
