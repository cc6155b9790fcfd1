using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// The shared UI layer under the UI root. Opens windows by name: a window is a view loaded with
/// Resources.Load from the UI folder (UI_PATH + name) and instantiated under this object; the
/// open windows are kept by IcUIManager. Screens register themselves here while they are open so
/// the network handlers and other screens can call back into them, and the values one screen
/// leaves for the next (gotoTarget, FightDeadChoose, ...) live here.
/// </summary>
public class IcCommonUIManager : MonoBehaviour
{
    public delegate void RoleDelegate(int index, GameObject obj);
    public delegate void SlotSelectedDelegate(GameObject go, object pObj);

    /// <summary>
    /// Folder of the views under the game's Resources folder.
    /// </summary>
    public const string UI_PATH = "ui/";
    /// <summary>
    /// Window names of the map screens: the main city and every fight map.
    /// </summary>
    public const string CITY_UI = "cityui";
    public const string FIGHT_UI = "fightui";
    public const string BACKGROUND_UI = "gamebackground";
    private const string SCREEN_TEXT_POOL = "ScreenText";
    private const string TIPS_UI = "tips";
    private const float TIP_TIME = 3f;

    private static IcCommonUIManager mInstance = null;
    public static IcCommonUIManager Instance
    {
        get { return mInstance; }
    }

    #region Screens registered while open
    public IcAchievementPanelManage AchievementPanelManage;
    public IcActivityPanelManager ActivityManage;
    public IcAddSelectionUI AddSelectionUI;
    public IcAddStuffUI AddStuffUIManage;
    public IcArenaFightUI ArenaFightUI;
    public IcArenaPanelManage ArenaPanelManage;
    public IcAssistantUpUI AssistantUpUIManage;
    public IcAttributePanelManage AttributePanelManage;
    public IcBossDpsRankUI BossDpsRankUIManage;
    public IcChargePanelManager ChargeManage;
    public IcChatUIManager ChatUIManage;
    public IcCityHandleUI CityHandUIManage;
    public IcCombatSettlementUI CombatSettlementManage;
    public IcCourageSeaPanel CourageSea;
    public IcDemoPanel DemoPanel;
    public IcEquipHeChengPanel EquipHeChengPanel;
    public IcFightUIMessage FightUIMessageManage;
    public IcHeroEquipManage HeroEquipManage;
    public IcHeroUiManage HeroUiManage;
    public IcLiBaoManage LiBaoManage;
    public IcLoginPanelManager LoginPanelManage;
    public IcLotteryUI LotteryUIManage;
    public IcMailPanelManage MailPanelManage;
    public IcMakeItemManage MakeItemManage;
    public IcMakePanelManage MakePanelManage;
    public IcMyGuildPanelManage MyGuildPanelManage;
    public IcOpActivityManager OpActivityManage;
    public IcPreparingPanelmanager PreparingPanelManager;
    public IcQiRiActivityPanel QiRiActivityManage;
    public IcRankingPanelManage RankingPanelManage;
    public IcRedEnvelopePanelManage RedEnvelopePanelmanage;
    public IcRoleSelected RoleSelectedManage;
    public IcSocialityPanelManage SocialityPanelManage;
    public IcSystemConfigUI SystemConfigUIManage;
    public IcTaskDialogUI TaskDialogUIManage;
    public IcTeamSelectedUI TeamSelectedUIManage;
    public IcTextEffectUI TextEffectUIManage;
    /// <summary>The floating tips (IcMessageQueue.PushMessage): the "tips" label of this layer.</summary>
    public IcMessageQueue TipQueue;
    public IcWorldMapUI WorldMapUIManage;
    public IcZhaoHuanPanel ZhaoHuanPanelManage;
    public IcZhenPanel ZhenPanelManage;

    /// <summary>
    /// The arena tower window while it is open.
    /// </summary>
    public IcArenaTowerPanel ArenaTower
    {
        get { return IcArenaTowerPanel.Instance; }
    }
    #endregion

    #region Selection callbacks
    public RoleDelegate onRole;
    public SlotSelectedDelegate OnSlotSelected;
    public SlotSelectedDelegate OnRoleSelected;
    public SlotSelectedDelegate OnItemSelected;
    public System.Action<int, GameObject> onIndexObj;
    public System.Action<int, bool> onCheck;
    public System.Action<object> OnObj;
    public System.Action<IcRole, bool> OnObjSel;
    public System.Action<int, IcRole> OnServantSelected;
    public System.Action<GameObject, IcRoleInfo> OnCreatureSelected;
    public System.Action<string> OnString;
    #endregion

    #region Values handed from one screen to the next
    /// <summary>
    /// Where the next opened screen should go (tab, sub-panel or the screen to return to).
    /// </summary>
    public EMaterialDefault gotoTarget = EMaterialDefault.EMD_None;
    /// <summary>
    /// Window to open when the player is back in the main city after a fight.
    /// </summary>
    public string FightDeadChoose = string.Empty;
    public bool FightDeadChooseEnable = false;
    public int TaskMapId = 0;
    public int FightLandId = 0;
    public int FightAllTime = 0;
    public int CountDown = 0;
    public int RemainCountDown = 0;
    public int OnRoleEquip = -1;
    public bool IsWin = false;
    public bool IsSellMore = false;
    public bool IsShowItemChange = true;
    public bool IsRoleLevelUp = false;
    public bool IsOpenWorldMap = false;
    public bool IsFightChat = false;
    public bool ChatTip = false;
    public bool StrengthTip = false;
    public bool TaskStarted = false;
    public bool TaskFinished = false;
    /// <summary>
    /// Hero the equipment screen selects when it opens.
    /// </summary>
    public IcRole g_goToUiRole = null;
    /// <summary>
    /// Items gained lately; the city screen offers them one at a time to a hero who can use them.
    /// </summary>
    public List<CIsObject> m_newItemList = new List<CIsObject>();
    #endregion

    /// <summary>
    /// Child of the map window showing the task state icon.
    /// </summary>
    public const string TASK_STATE_ICON = "taskstate";

    private IcRole m_npcRole = null;
    private IcRole m_musicRole = null;
    private int m_npcRoleId = 0;
    private AudioSource m_singleSource = null;
    private List<AudioSource> m_audioSources = new List<AudioSource>();

    void Awake()
    {
        mInstance = this;
        if (TextEffectUIManage == null)
        {
            TextEffectUIManage = GetComponentInChildren<IcTextEffectUI>();
            if (TextEffectUIManage == null)
            {
                TextEffectUIManage = gameObject.AddComponent<IcTextEffectUI>();
            }
        }
        if (TipQueue == null)
        {
            GameObject tips = new GameObject(TIPS_UI);
            tips.transform.parent = transform;
            tips.layer = gameObject.layer;
            TipQueue = tips.AddComponent<IcMessageQueue>();
            TipQueue.m_label = tips.AddComponent<UILabel>();
            TipQueue.m_fShowTime = TIP_TIME;
        }
        if (GetComponentInChildren<IcBillboard>() == null)
        {
            // The announcements (IcBillboard.PushMessage) scroll on this layer too.
            CUtil.AddChild(gameObject, Resources.Load("ui/billboard") as GameObject);
        }
    }

    /// <summary>
    /// A panel closes with DeleteWindow only: once no panel is left over a hidden map window,
    /// the background goes and the map window shows again.
    /// </summary>
    void LateUpdate()
    {
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        if (pUIManager == null || CGameWorld.GetSceneManager() == null)
        {
            return;
        }
        string strMap = GetMapType();
        GameObject map = pUIManager.GetWindow(strMap);
        if (map == null || map.activeSelf)
        {
            return;
        }
        // The heroes fell in a dungeon (IcServant.OnPreDead): the fight stays hidden until the
        // resurrection panel revives them or leaves.
        if (!IsWin && CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap() && CGameWorld.MainRole().IsAllFightServantDead())
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (child != map && child.activeSelf && child.name != BACKGROUND_UI && pUIManager.GetWindow(child.name) == child)
            {
                return;
            }
        }
        SetGameBackground(0f, false);
        map.SetActive(true);
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    #region Windows
    /// <summary>
    /// Opens a window: shows it again when it is open already, else loads its view. The game
    /// background goes up behind it unless bBackground is false.
    /// </summary>
    public void ShowWindow(string strName, EWindowOpenType openType = EWindowOpenType.EWT_None, bool bBackground = true)
    {
        if (string.IsNullOrEmpty(strName))
        {
            return;
        }
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        GameObject win = pUIManager != null ? pUIManager.GetWindow(strName) : null;
        if (win == null)
        {
            win = LoadWindow(strName);
            if (win == null)
            {
                return;
            }
            if (pUIManager != null)
            {
                pUIManager.AddWindow(strName, win);
            }
        }
        else
        {
            win.SetActive(true);
        }

        if (bBackground)
        {
            SetGameBackground(1f, true);
        }
    }

    /// <summary>
    /// Shows or hides an open window; a name that is not open is ignored.
    /// </summary>
    public void SetWindow(string strName, bool bShow = false)
    {
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        GameObject win = pUIManager != null ? pUIManager.GetWindow(strName) : null;
        if (win != null)
        {
            win.SetActive(bShow);
        }
    }

    /// <summary>
    /// Closes and destroys a window. It counts as closed at once; the object goes at the end of
    /// the frame.
    /// </summary>
    public void DeleteWindow(string strName)
    {
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        GameObject win = pUIManager != null ? pUIManager.RemoveWindow(strName) : null;
        if (win != null)
        {
            win.SetActive(false);
            Destroy(win);
        }
    }

    /// <summary>
    /// Name of the window of the current map: the city screen in the main city, else the fight
    /// screen.
    /// </summary>
    public string GetMapType()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map != null && !map.IsMainCityMap())
        {
            return FIGHT_UI;
        }
        return CITY_UI;
    }

    /// <summary>
    /// Shows the plain background behind the windows (alpha 0..1), or hides it.
    /// </summary>
    public void SetGameBackground(float fAlpha, bool bShow = false)
    {
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        GameObject bg = pUIManager != null ? pUIManager.GetWindow(BACKGROUND_UI) : null;
        if (bg == null)
        {
            if (!bShow)
            {
                return;
            }
            bg = LoadWindow(BACKGROUND_UI, false);
            if (bg == null)
            {
                return;
            }
            if (pUIManager != null)
            {
                pUIManager.AddWindow(BACKGROUND_UI, bg);
            }
        }
        bg.SetActive(bShow);
        if (bShow)
        {
            SetAlpha(bg.transform, fAlpha);
        }
    }

    /// <summary>
    /// Sets the alpha of every widget under the transform.
    /// </summary>
    public void SetAlpha(Transform trans, float fAlpha)
    {
        if (trans == null)
        {
            return;
        }
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].alpha = fAlpha;
        }
    }

    /// <summary>
    /// Opens the world map over the current map's window; TaskMapId chooses the stage it shows.
    /// </summary>
    public void OpenWorldMap(string strName)
    {
        SetWindow(GetMapType(), false);
        ShowWindow(strName, EWindowOpenType.EWT_None, false);
        SetGameBackground(0f, false);
        IsOpenWorldMap = true;
        IcWorldMap.instance.Open();
    }

    /// <summary>
    /// Opens the arena tower window, or shows it again when it is open.
    /// </summary>
    public void OpenArenaTowerUI(string strName)
    {
        if (CGameWorld.GetUIManager().IsHasWindow(strName))
        {
            SetWindow(strName, true);
            return;
        }
        SetWindow(GetMapType(), false);
        ShowWindow(strName);
    }

    /// <summary>
    /// Hides the map window and opens the resurrection panel.
    /// </summary>
    public void ShowResurrePanel()
    {
        SetWindow(GetMapType(), false);
        ShowWindow("resurrectpanel");
    }

    /// <summary>
    /// Opens the equipment screen on g_goToUiRole over the map window.
    /// </summary>
    public void ConnectBackPack()
    {
        SetWindow(GetMapType(), false);
        ShowWindow("equippanel");
    }

    /// <summary>
    /// Opens the team panel anew on the team joined: its page of the team's members.
    /// </summary>
    public void UpdateTeamPanel()
    {
        DeleteWindow("teamPanel");
        SetWindow(GetMapType(), false);
        ShowWindow("teamPanel");
        GameObject win = CGameWorld.GetUIManager().GetWindow("teamPanel");
        IcTeamPanelManage panel = win != null ? win.GetComponent<IcTeamPanelManage>() : null;
        if (panel != null)
        {
            panel.SetCurrentTeam(0, false);
        }
    }

    /// <summary>
    /// Reconnected in the main city: every window but the map's is closed and the map's shown.
    /// </summary>
    public void ClearUIForReconnect()
    {
        string strMap = GetMapType();
        List<string> names = CGameWorld.GetUIManager().GetWindowNames();
        for (int i = 0; i < names.Count; i++)
        {
            if (names[i] != strMap)
            {
                DeleteWindow(names[i]);
            }
        }
        SetWindow(strMap, true);
        gotoTarget = EMaterialDefault.EMD_None;
        FightDeadChoose = string.Empty;
    }

    /// <summary>
    /// Opens the chat on a private conversation with the role; the chat window reads gotoTarget
    /// and PrivateRoleName when it starts.
    /// </summary>
    public void ShowPrivatePanel(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        gotoTarget = EMaterialDefault.EMD_ChatPrivate;
        CGameWorld.GetUIDataManager().PrivateRoleName = pRole.GetName();
    }

    /// <summary>
    /// Shows the ring of actions for a clicked player (IcClickRoleSelectionManage reads the role
    /// from GetNPCRole).
    /// </summary>
    public void ShowRoleFunSelection()
    {
        if (IcCityUIManager.Instance != null)
        {
            IcCityUIManager.Instance.RoleFunSelect();
        }
    }

    public void SetNPCRole(IcRole pRole)
    {
        m_npcRole = pRole;
    }

    public IcRole GetNPCRole()
    {
        return m_npcRole;
    }

    public void SetNPCRoleId(int iTypeId)
    {
        m_npcRoleId = iTypeId;
    }

    /// <summary>
    /// Opens the make screen on one tab for the given hero and item: the tab is passed through
    /// gotoTarget, read when the screen starts, then the screen is refreshed once it registered.
    /// </summary>
    public IEnumerator MakeUiCoroutine(EIsType eType, IcRole pRole, CIsObject pObj)
    {
        CGameWorld.GetUIDataManager().SelectRole = pRole;
        CGameWorld.GetUIDataManager().SelectItem = pObj;
        switch (eType)
        {
            case EIsType.EIS_POLISHED:
                gotoTarget = EMaterialDefault.EMD_MakeXiLian;
                break;
            case EIsType.EIS_MINGKE:
                gotoTarget = EMaterialDefault.EMD_MakeMingKe;
                break;
            default:
                gotoTarget = EMaterialDefault.EMD_None;
                break;
        }

        // Waits up to five seconds for the screen to register.
        float fTime = 0f;
        while (MakePanelManage == null && fTime < 5f)
        {
            yield return null;
            fTime += Time.deltaTime;
        }
        if (MakePanelManage != null)
        {
            MakePanelManage.SelectRoleUpdateInfo();
        }
    }

    public IcShopPanelManager GetShopManage()
    {
        return GetComponentInChildren<IcShopPanelManager>();
    }

    public IcGuildPanel GetGuildPanel()
    {
        return GetComponentInChildren<IcGuildPanel>();
    }

    public IcJunXianPanel GetJunXianPanel()
    {
        return GetComponentInChildren<IcJunXianPanel>();
    }

    public IcGetPreParManager GetPreParManager()
    {
        return GetComponentInChildren<IcGetPreParManager>();
    }
    #endregion

    #region Texts over the scene
    /// <summary>
    /// Floating text (damage and the like) from the "UIText" pool, shown at a world or screen
    /// position.
    /// </summary>
    public IcUIText AddUIText(string strText, Vector3 pos, UITextEffect effect, Coordinate coord)
    {
        if (!PoolManager.Pools.ContainsKey(IcUIText.poolName))
        {
            return null;
        }
        GameObject prefab = Resources.Load(UI_PATH + IcUIText.poolName) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        Transform trans = PoolManager.Pools[IcUIText.poolName].Spawn(prefab.transform);
        if (trans == null)
        {
            return null;
        }
        trans.parent = transform;
        trans.localScale = Vector3.one;
        IcUIText text = trans.GetComponent<IcUIText>();
        if (text != null)
        {
            text.Show(strText, pos, effect, coord);
        }
        return text;
    }

    /// <summary>
    /// A number text on the screen from the "ScreenText" pool (the view ui/ScreenText), placed at
    /// fX, fY as parts of the screen's width and height from its bottom left corner.
    /// </summary>
    public IcScreenText AddScreenText(eScreenText eType, int iNum, UIWidget.Pivot pivot, float fX, float fY)
    {
        if (!PoolManager.Pools.ContainsKey(SCREEN_TEXT_POOL))
        {
            return null;
        }
        GameObject prefab = Resources.Load(UI_PATH + SCREEN_TEXT_POOL) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        Transform trans = PoolManager.Pools[SCREEN_TEXT_POOL].Spawn(prefab.transform);
        if (trans == null)
        {
            return null;
        }
        trans.parent = transform;
        trans.localScale = Vector3.one;
        trans.localPosition = new Vector3((fX - 0.5f) * Screen.width, (fY - 0.5f) * Screen.height, 0f);
        IcScreenText text = trans.GetComponent<IcScreenText>();
        if (text != null)
        {
            text.pivot = pivot;
            // The number font's display string, as the hit counter writes it: "1_0_-25_" + number.
            text.content = "1_0_-25_" + iNum;
        }
        return text;
    }

    /// <summary>
    /// Gives a screen text back to its pool.
    /// </summary>
    public void RemoveScreenText(IcScreenText screenText)
    {
        if (screenText == null || !PoolManager.Pools.ContainsKey(SCREEN_TEXT_POOL))
        {
            return;
        }
        if (PoolManager.Pools[SCREEN_TEXT_POOL].IsSpawned(screenText.transform))
        {
            PoolManager.Pools[SCREEN_TEXT_POOL].Despawn(screenText.transform);
        }
    }

    /// <summary>
    /// With bShow false the floating texts shown now are given back to the pool.
    /// </summary>
    public void ShowUIText(bool bShow)
    {
        if (bShow || !PoolManager.Pools.ContainsKey(IcUIText.poolName))
        {
            return;
        }
        IcUIText[] texts = GetComponentsInChildren<IcUIText>();
        for (int i = 0; i < texts.Length; i++)
        {
            if (PoolManager.Pools[IcUIText.poolName].IsSpawned(texts[i].transform))
            {
                PoolManager.Pools[IcUIText.poolName].Despawn(texts[i].transform);
            }
        }
    }

    /// <summary>
    /// An item count changed by iNum; an item gained goes on the new-item list.
    /// </summary>
    public void ShowItemNumChange(CIsObject pObj, int iNum)
    {
        if (pObj == null || iNum <= 0)
        {
            return;
        }
        if (pObj.QueryItem() != null && !m_newItemList.Contains(pObj))
        {
            m_newItemList.Add(pObj);
        }
    }

    /// <summary>
    /// A hero gained experience: floating text "name +exp".
    /// </summary>
    public void ShowExpAdd(int iExp, string strName)
    {
        if (iExp <= 0)
        {
            return;
        }
        IcMessageQueue.PushMessage(string.Format("{0} +{1} {2}", strName, iExp, Language.Get("Exp")));
    }

    /// <summary>
    /// A saved attribute (money, stamina, ...) changed by iValue: the money bars are refreshed.
    /// </summary>
    public void ShowSaveAttrAdd(int iIndex, int iValue)
    {
        IcMoneyInfoUI[] infos = GetComponentsInChildren<IcMoneyInfoUI>();
        for (int i = 0; i < infos.Length; i++)
        {
            infos[i].UpdateMoney();
        }
    }

    /// <summary>
    /// The award of a finished task: its experience floats up and the money bars are refreshed.
    /// </summary>
    public void SetAwardEffect(int iExp)
    {
        if (iExp > 0)
        {
            IcMessageQueue.PushMessage(string.Format("+{0} {1}", iExp, Language.Get("Exp")));
        }
        ShowSaveAttrAdd(0, iExp);
    }

    /// <summary>
    /// Sprite of the task state icon (taken, finished) on the map window: its child
    /// TASK_STATE_ICON.
    /// </summary>
    public void SetTaskStateUIIconState(string strSprite)
    {
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        GameObject win = pUIManager != null ? pUIManager.GetWindow(GetMapType()) : null;
        Transform trans = win != null ? win.transform.Find(TASK_STATE_ICON) : null;
        UISprite sprite = trans != null ? trans.GetComponent<UISprite>() : null;
        if (sprite != null)
        {
            sprite.spriteName = strSprite;
            sprite.gameObject.SetActive(!string.IsNullOrEmpty(strSprite));
        }
    }
    #endregion

    #region Fights
    /// <summary>
    /// The player's (iOldId, the main role) fighting hero becomes the role iNewId: the floating
    /// texts of the old hero go and the fight screen shows the new hero's skills.
    /// </summary>
    public void ChangeHero(long iOldId, long iNewId)
    {
        IcRole pRole = CGameWorld.GetRoleManager().GetRole(iNewId);
        if (pRole == null)
        {
            return;
        }
        ShowUIText(false);
        if (FightUIMessageManage != null && FightUIMessageManage.CurrentRole != pRole)
        {
            FightUIMessageManage.CurrentRole = pRole;
            FightUIMessageManage.InitCurrentState();
        }
    }

    /// <summary>
    /// A fight is asked for from a panel: the values of the last fight kept here (won, time,
    /// count-down) are cleared; with bSave the panel open now is remembered as the window to
    /// open again in the city after the fight.
    /// </summary>
    public void SaveOldFightData(bool bSave = true)
    {
        IsWin = false;
        FightAllTime = 0;
        CountDown = 0;
        RemainCountDown = 0;
        if (!bSave)
        {
            return;
        }
        IcUIManager pUIManager = CGameWorld.GetUIManager();
        if (pUIManager == null)
        {
            return;
        }
        List<string> names = pUIManager.GetWindowNames();
        for (int i = names.Count - 1; i >= 0; i--)
        {
            GameObject win = pUIManager.GetWindow(names[i]);
            if (win != null && win.activeSelf && names[i] != CITY_UI && names[i] != FIGHT_UI && names[i] != BACKGROUND_UI)
            {
                FightDeadChoose = names[i];
                FightDeadChooseEnable = true;
                return;
            }
        }
    }

    /// <summary>
    /// The fighting hero is loaded on a map: back in the main city after a task was finished,
    /// it walks on to the task's NPC to hand it in.
    /// </summary>
    public void GoToNpcFromDungeon()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map == null || !map.IsMainCityMap() || !TaskFinished)
        {
            return;
        }
        TaskFinished = false;
        CGameWorld.GetTaskManager().GoToNpc();
    }

    /// <summary>
    /// True once the main role has 10 or more saved skill points.
    /// </summary>
    public bool IsCanSkill()
    {
        return CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_SkillPoint) >= 10;
    }

    /// <summary>
    /// True when a hero of the formation (slots 0 to 2) can advance.
    /// </summary>
    public bool IsCanAdvance()
    {
        for (int i = 0; i < 3; i++)
        {
            IcRole pServant = CGameWorld.MainRole().GetZhenServant(i);
            if (pServant != null && pServant.IsCanAdvance())
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Sounds
    /// <summary>
    /// Plays a clip on a free UI audio source, at the volume and mute set for its kind.
    /// </summary>
    public void PlaySound(AudioClip clip, float fVolume = 1f, bool bLoop = false, eAudioType specialUISound = eAudioType.SoundUI)
    {
        if (clip == null)
        {
            return;
        }
        AudioSource source = null;
        for (int i = 0; i < m_audioSources.Count; i++)
        {
            if (m_audioSources[i] != null && !m_audioSources[i].isPlaying)
            {
                source = m_audioSources[i];
                break;
            }
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            m_audioSources.Add(source);
        }
        Play(source, clip, fVolume, bLoop, specialUISound);
    }

    /// <summary>
    /// Plays a sound file of the sound folder (e.g. a hero's voice line) through the audio
    /// system.
    /// </summary>
    public void PlaySound(string strFile, float fVolume = 1f, bool bLoop = false, eAudioType specialUISound = eAudioType.SoundUI)
    {
        if (IcAudioSystem.Instance != null)
        {
            IcAudioSystem.Instance.PlayEffect(strFile, null, fVolume, bLoop);
        }
    }

    /// <summary>
    /// Plays a clip on the one single source, stopping what it played before.
    /// </summary>
    public void PlaySingleSound(AudioClip clip, float fVolume = 1f, bool bLoop = false, eAudioType eType = eAudioType.SoundUI)
    {
        if (m_singleSource == null)
        {
            m_singleSource = gameObject.AddComponent<AudioSource>();
        }
        m_singleSource.Stop();
        if (clip == null)
        {
            return;
        }
        Play(m_singleSource, clip, fVolume, bLoop, eType);
    }

    /// <summary>
    /// An NPC was clicked and will talk: the voice of the NPC clicked before stops, so two never
    /// speak at once.
    /// </summary>
    public void SetMusic(IcRole pRole)
    {
        if (m_musicRole != null && m_musicRole != pRole)
        {
            IcAudioSource source = m_musicRole.GetAudioSource(eRoleAudio.Talk);
            if (source != null)
            {
                source.Stop();
            }
        }
        m_musicRole = pRole;
    }

    private void Play(AudioSource source, AudioClip clip, float fVolume, bool bLoop, eAudioType eType)
    {
        if (IcAudioSystem.Instance != null)
        {
            if (IcAudioSystem.Instance.GetMute(eType))
            {
                return;
            }
            fVolume *= IcAudioSystem.Instance.GetVolume(eType);
        }
        source.clip = clip;
        source.volume = fVolume;
        source.loop = bLoop;
        source.Play();
    }
    #endregion

    /// <summary>
    /// Instantiates the view under this object; a missing view is reported when bWarn is set.
    /// </summary>
    private GameObject LoadWindow(string strName, bool bWarn = true)
    {
        Object prefab = Resources.Load(UI_PATH + strName);
        if (prefab == null)
        {
            if (bWarn)
            {
                Debug.LogWarning("UI view not found: " + strName);
            }
            return null;
        }
        GameObject win = Instantiate(prefab) as GameObject;
        if (win == null)
        {
            return null;
        }
        win.name = strName;
        win.transform.parent = transform;
        win.transform.localPosition = Vector3.zero;
        win.transform.localScale = Vector3.one;
        win.layer = gameObject.layer;
        return win;
    }
}
