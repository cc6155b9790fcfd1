/*
 * Drives the team dungeon screen: it builds the list of team boss levels, tracks the selected one
 * and opens the current-level panel for creating or quick-joining a team. Start builds the list,
 * auto-selects a level from the main role's level and subscribes TriggerSelectedLevel to
 * onIndexObj, which the level entries call on click; OnDestroy unsubscribes. Selecting a level
 * moves the highlight sprite under that entry and refreshes the IcTeamMapUI details, whose buttons
 * call SetCurrentTeam. SetCurrentTeam sends the owner's request, or for an invited player takes
 * the current registration, then fills the level panel and IcTeamSelectedUI.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 创建组队界面信息
/// </summary>
public class IcTeamPanelManage : MonoBehaviour 
{
    const int CREATE_TEAM = 0;                          // 创建队伍
    const int QUICK_TEAM = 1;                           // 快速组队

    const string EASY_ICON = "icon_003";                // 简单图标
    const string NORMAL_ICON = "icon_004";              // 普通图标
    const string HARD_ICON = "icon_005";                // 困难图标

    [SerializeField]
    GameObject m_bossLevels = null;                     // grid 网格
    [SerializeField]
    GameObject m_bossLevel = null;                      // 关卡UI预设体
    /// <summary>
    /// One object per boss info, index-aligned with the list from FindBigBossList so the selection
    /// step can pass the entry that matches the chosen info.
    /// </summary>
    GameObject[] m_mapBossObjs = null;                  // 地图bossUI
    [SerializeField]
    UISprite m_teamLevelEffect = null;                  // 组队界面特效

    [SerializeField]
    GameObject m_selectDungeonMap = null;               // 选择副本的UI控件
    [SerializeField]
    IcTeamSelectedUI m_teamSelectUI = null;             // 副本UI

    [SerializeField]
    GameObject m_teamLevelPanel = null;                 // 副本关卡选择面板
    [SerializeField]
    GameObject m_currentLevelPanel = null;              // 副本当前关卡选择面板

    CBigBossBaseInfo m_pBossInfo = null;

    [SerializeField]
    UILabel m_currentDungeonName = null;                // 当前副本关卡名称
    [SerializeField]
    UISprite m_currentDungeonIcon = null;               // 当前副本关卡难度图标
    [SerializeField]
    GameObject m_buttonClose = null;                    // 关闭按钮

    void Start()
    {
        InitButtons();
        InitBossLevelList();        
        IcCommonUIManager.Instance.onIndexObj += TriggerSelectedLevel;         
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.onIndexObj -= TriggerSelectedLevel;        
    }

    /// <summary>
    /// 初始化关卡列表
    /// </summary>
    void InitBossLevelList()
    {
        if (m_bossLevels == null && m_bossLevel == null)
        {
            return;
        }

        List<CBigBossBaseInfo> infoList = CGameWorld.GetSceneManager().FindBigBossList(EBigBossType.Team);
        m_mapBossObjs = new GameObject[infoList.Count];
        for (int i = 0; i < infoList.Count; i++)
        {
            GameObject go = CUtil.AddChild(m_bossLevels, m_bossLevel);
            m_mapBossObjs[i] = go;
            IcTeamLevelUI comp = go.GetComponent<IcTeamLevelUI>();
            if (null != comp)
            {
                comp.UpdateData(infoList[i]);
            }
        }

        if (m_bossLevels.GetComponent<UIGrid>() != null)
        {
            m_bossLevels.GetComponent<UIGrid>().Reposition();
        }        

        //选择地图
        int roleLvl = CGameWorld.MainRole().GetLevel();
        int iSelect = 0;
        // Stops at the first index whose next entry needs a higher level than the role. E.g.
        // levels 10, 20, 30 with role level 25 stop at index 1; role level 5 keeps index 0; role
        // level 40 reaches the last index.
        for (; iSelect < infoList.Count - 1; iSelect++)
        {
            if (infoList[iSelect + 1].m_iFbLvl > roleLvl)
            {
                break;
            }
        }
        TriggerSelectedLevel(infoList[iSelect].m_iId, m_mapBossObjs[iSelect]);
    }

    void TriggerSelectedLevel(int iId, GameObject go)
    {
        // The selection is stored in m_pBossInfo, which UpdateDungeonInfo and SetCurrentTeam read
        // afterwards.
        m_pBossInfo = CGameWorld.GetSceneManager().FindBigBoss(iId);
        if (m_teamLevelEffect != null)
        {
            // The highlight sprite is reparented under the clicked entry and placed at (0, -59,
            // -1) relative to it.
            m_teamLevelEffect.cachedTransform.parent = go.transform;
            m_teamLevelEffect.cachedTransform.localPosition = new Vector3(0, -59, -1);

            //柔光效果OnEnable()更新
            m_teamLevelEffect.enabled = false;
            m_teamLevelEffect.enabled = true;
        }

        UpdateDungeonInfo();
    }

    void UpdateDungeonInfo()
    {
        if (m_selectDungeonMap != null)
        {
            IcTeamMapUI dungeonInfo = m_selectDungeonMap.GetComponent<IcTeamMapUI>();
            if (dungeonInfo != null)
            {
                // The map detail panel is driven by the selected boss's map id, not its boss id.
                dungeonInfo.InitMap(m_pBossInfo.m_iMapId);
            }
        }
    }

    public void SetCurrentTeam(int index, bool isOwner = true)
    {
        // Only 0 and 1 are handled; other values return without changing any panel.
        if (index != CREATE_TEAM && index != QUICK_TEAM)
        {
            return;                
        }

        /// 这是队长界面
        if (isOwner)
        {
            if (m_pBossInfo == null)
            {
                return;
            }

            IcTeamManager teamManage = CGameWorld.GetTeamManager();
            if (teamManage == null)
            {
                return;
            }

            if (index == CREATE_TEAM)
            {
                // If the create request reports failure, the panels are left unchanged.
                if (!teamManage.SendCreateFriendBigBoss((short)m_pBossInfo.m_iId))
                {
                    return;
                }
            }
            else
            {
                // Quick join checks the daily count again here before sending the join request.
                if (CGameWorld.MainRole().GetDoEven(9, 6) < 1)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
                    return;
                }

                if (!teamManage.SendAddBigBoss((short)m_pBossInfo.m_iId))
                {
                    return;
                }
            }
        }
        // 这是对方接受的界面
        else
        {
            // For an invited player, m_pBossInfo is replaced by the registration's info when one
            // exists; otherwise the last selected level is used.
            CBigBossBaoMing baoming = CGameWorld.GetTeamManager().GetNowBigBoss();
            if (baoming != null)
            {
                m_pBossInfo = baoming.m_pInfo;
            }
        }

        //  开启当前关卡界面
        if (m_currentLevelPanel != null)
        {            
            m_currentLevelPanel.SetActive(true);
            // Runs after m_pBossInfo is settled for this call, because it reads that info's map
            // id.
            UpdateCurrentLevelInfo();
        }

        //  更新子表
        if (m_teamSelectUI != null)
        {
            // The index, boss info and owner flag are passed on so the selected-team view matches
            // the path taken above.
            m_teamSelectUI.InitDate(index, m_pBossInfo, isOwner);
        }
    }

    /// <summary>
    /// 当前关卡名称
    /// </summary>
    string CurrentDungeonName
    {
        set
        {
            if (m_currentDungeonName != null)
            {
                m_currentDungeonName.text = value;
            }
        }
    }

    /// <summary>
    /// 当前难度图标
    /// </summary>
    string CurrentDungeonIcon
    {
        set
        {
            if (m_currentDungeonIcon != null)
            {
                m_currentDungeonIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 更新当前关卡信息
    /// </summary>
    private void UpdateCurrentLevelInfo()
    {
        IcDungeonInfo dungInfo = CGameWorld.GetSceneManager().GetDungeonInfo(m_pBossInfo.m_iMapId);
        if (dungInfo != null)
        {
            CurrentDungeonName = dungInfo.name;
            // The difficulty sprite is named by the dungeon info's id as text.
            CurrentDungeonIcon = dungInfo.id.ToString();
        }
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        if (m_buttonClose != null)
        {
            UIEventListener.Get(m_buttonClose).onClick = TriggerButtonClose;
        }
    }

    /// <summary>
    /// 触发close按钮
    /// </summary>
    /// <param name="go"></param>
    void TriggerButtonClose(GameObject go)
    {
        // When the UI manager has a "teamPanel" window, it is deleted through the common UI
        // manager and the current map type's window is shown again; otherwise this object is
        // destroyed directly.
        if (CGameWorld.GetUIManager().GetWindow("teamPanel") != null)
        {
            IcCommonUIManager.Instance.DeleteWindow("teamPanel");
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
        else
        {
            CUtil.Destroy(gameObject);
        }
        
    }
}
