/*
 * Drives a lineup selection panel in two modes: a YuanZheng run when m_pNowShiLian is null,
 * otherwise a ShiLian run of that info's type. Opening either mode empties the lineup slots,
 * rebuilds a paged candidate list in groups of three, restores the lineup saved at the last
 * launch, and refreshes the slot widgets, the total ZhanLi and the title. Candidate clicks reach
 * UpdateChuZhanData through the OnObj callback registered in Awake, and lineup-slot clicks reach
 * UpdateNoChuZhanData. Launching saves the lineup's data ids and changes map; the mercenary button
 * adds a guild mercenary or opens a picker after a server reply.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IcActivityYuanZhengSelectUI : MonoBehaviour
{
    /// <summary>
    /// Candidates are laid out three per IcZhuZhanThree page.
    /// </summary>
    private const int MAX_THREE_SERVANT_NUM = 3;
    /// <summary>
    /// Lineup capacity in YuanZheng mode; m_chuZhanRole and m_yzServants are created with this
    /// length.
    /// </summary>
    private const int MAX_YUANZHENG_HERO_NUM = 6;
    /// <summary>
    /// In ShiLian mode IsHasEmptyRole only looks for a free slot among the first four entries.
    /// </summary>
    private const int MAX_SHILIAN_HERO_NUM = 4;
    /// <summary>
    /// Minimum level for a servant to be listed in YuanZheng mode, and for another player's
    /// mercenary to count in IsContainOthersMecenary.
    /// </summary>
    private const int YUANZHENG_OPEN_LEVEL = 20;

    [SerializeField]
    private GameObject m_close;
    [SerializeField]
    private GameObject m_chuZhengButton;
    [SerializeField]
    private GameObject m_yongBingButton;
    [SerializeField]
    private GameObject m_selectServantParent;
    [SerializeField]
    private GameObject m_selectServantPrefab;
    [SerializeField]
    private GameObject m_servants;         
    [SerializeField]
    private GameObject m_tempalteServant;
    [SerializeField]
    private IcActivityYuanZhengServantUI[] m_yzServants = new IcActivityYuanZhengServantUI[MAX_YUANZHENG_HERO_NUM];
    [SerializeField]
    private UILabel m_noServantLab;
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_allFight;
    
    /// <summary>
    /// Entry widgets parallel to m_allServants: index k is the widget showing m_allServants[k],
    /// used to mark or unmark that role as chosen.
    /// </summary>
    private IcActivityYuanZhengServantUI[] m_noChuZhanServants;
    private List<IcRole> m_allServants = new List<IcRole>();
    /// <summary>
    /// Current lineup, where null is an empty slot. Filled slots need not be contiguous, because
    /// removal nulls a single index.
    /// </summary>
    private IcRole[] m_chuZhanRole = new IcRole[MAX_YUANZHENG_HERO_NUM];
    /// <summary>
    /// Null selects YuanZheng mode; otherwise holds the ShiLian info whose type picks the title,
    /// saved lineup, daily counter and map.
    /// </summary>
    private stHeroShiLianInfo m_pNowShiLian;

    void Awake()
    {
        // Candidate widgets invoke this shared callback on click, so adding roles to the lineup
        // depends on this assignment; any later assignment to OnObj replaces it.
        IcCommonUIManager.Instance.OnObj = OnObj;

        InitButtons();
    }

    public void ShowYuanZhengInfo()
    {
        // The mode must be switched before the rebuild, because IsHasEmptyRole, UpdateZhanLi and
        // SetBaseInfo all read this field.
        m_pNowShiLian = null;
        
        // Slots are emptied first because UpdateYuanZhengInfo re-adds the saved lineup through
        // UpdateChuZhanData, which fills the first null slot.
        ClearChuZhanRole();
        UpdateYuanZhengInfo();
        UpdateZhanLi();

        SetBaseInfo();
        
    }
    
    private void OnObj(System.Object obj)
    {
        UpdateChuZhanData(obj as IcRole);
    }

    private void InitButtons()
    {
        if (m_close != null)
        {
            UIEventListener.Get(m_close).onClick = TriggerCloseButton;
        }

        if (m_chuZhengButton != null)
        {
            UIEventListener.Get(m_chuZhengButton).onClick = TriggerChuZhengButton;
        }	 

        if( m_yongBingButton != null )
        {
            UIEventListener.Get(m_yongBingButton).onClick = TriggerYongBingButton;
        }
    }	
    
    private void TriggerCloseButton(GameObject go)
    {
		this.gameObject.SetActive( false );
    }

    private void TriggerChuZhengButton(GameObject go)
    {
        // IsEmptyRole returns true when any slot holds a role, so the message appears only when
        // the whole lineup is empty.
        if (!IsEmptyRole())
        {
            IcMessageQueue.PushMessage(Language.Get("TextFightListEmpty"));          
            return;
        }
		
		if (m_pNowShiLian == null)
		{
			YuanZhengChuZhan();
		}
		else
		{
			ShiLianChuZhan();
		}
    }

    private void TriggerYongBingButton(GameObject go)
    {
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EGuildMecenary))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        int guildId = CGameWorld.MainRole().m_iGuildId;
        // A guild id below 1 is treated as not being in a guild.
        if (guildId < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextYouDontAddGuild"));
            return;
        }

        if (m_pNowShiLian != null)
        {
            // In ShiLian mode the chosen mercenary's id is read from the Reserved5 save attribute,
            // and a value above 0 means one has been picked.
            int mecenaryId = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Reserved5);
            if (mecenaryId > 0)
            {
                if (!IsHasEmptyRole())
                {
                    IcMessageQueue.PushMessage(Language.Get("TextNoPlace"));
                    return;
                }

                IcRole role = CGameWorld.GetGuildDataManage().m_pShiLianMecenary;
                if (role == null)
                {
                    // On this press only the request is sent; nothing is added to the lineup here.
                    CGameWorld.GetGuildDataManage().SendGetMecenaryInfo(mecenaryId, ESelectMecenaryType.Type_ShiLian);
                }
                else
                {
                    // IsHaveRole compares references, which keeps the same cached mercenary from
                    // filling two slots.
                    if (!IsHaveRole(role))
                    {
                        UpdateChuZhanData(role);
                    }
                    else 
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextMecenaryHaveFight"));
                    }
                }
            }
            else
            {
                // No mercenary picked yet: request the full list and let CallbackUI decide whether
                // to open the picker when the UI data manager calls back.
                CGameWorld.GetGuildDataManage().SendShowAllMecenary();
                CGameWorld.GetUIDataManager().CallBackUI(CallbackUI);
            }
        }
        else
        {
            // This save attribute packs two values: value / 1000 is the id sent to the server, and
            // value % 1000 must be at least 1 or the mercenary is reported dead. For 123045 the id
            // is 123 and the remainder 45 passes; 123000 leaves remainder 0 and is rejected.
            int mecenaryId = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YZMcneaty);
            if (mecenaryId > 0)
            {
                if (mecenaryId % 1000 < 1)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextMecenaryIsDead")); 
                    return;
                }

                if (!IsHasEmptyRole())
                {
                    IcMessageQueue.PushMessage(Language.Get("TextNoPlace"));
                    return;
                }
                
                IcRole role = CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary;
                if (role == null)
                {
                    CGameWorld.GetGuildDataManage().SendGetMecenaryInfo(mecenaryId / 1000, ESelectMecenaryType.Type_YuanZheng);
                }
                else
                {
                    if (!IsHaveRole(role))
                    {
                        UpdateChuZhanData(role);
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextMecenaryHaveFight"));
                    }                    
                }               
            }
            else
            {
                CGameWorld.GetGuildDataManage().SendShowAllMecenary();
                CGameWorld.GetUIDataManager().CallBackUI(CallbackUI);
            }
        }

    }

    private void CallbackUI(object[] args)
    {
        List<stGuildMecenary> mecenaryList = CGameWorld.GetGuildDataManage().GetAllMecenary();
        // The picker opens only if at least one listed mercenary belongs to someone else and is at
        // YUANZHENG_OPEN_LEVEL or higher.
        if (mecenaryList.Count == 0 || !IsContainOthersMecenary(mecenaryList))
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoMecenaryCanSelect"));
        }
        else
        {
            SelYongBingList();
        }
    }

    public void SelYongBingList()
    {
        if( m_selectServantParent == null || m_selectServantPrefab == null )
        {
            return;
        }

        // Every call instantiates a new picker under the parent. Its select type and mercenary
        // mode must be set before UpdateInfo so it lists mercenaries for the current mode.
        GameObject baseUI = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
        IcServantSelect servantSelect = baseUI.GetComponent<IcServantSelect>();
        if (servantSelect != null)
        {
            servantSelect.SelectType = EServantSelectType.Type_Mecenary;
            if (m_pNowShiLian == null)
            {
                servantSelect.MecenaryType = ESelectMecenaryType.Type_YuanZheng;
            }
            else 
            {
                servantSelect.MecenaryType = ESelectMecenaryType.Type_ShiLian;
            }            
            servantSelect.UpdateInfo();
        }
    }

    private bool IsContainOthersMecenary(List<stGuildMecenary> mecenaryList)
    {
        int myId = CGameWorld.MainRole().m_iDataId;
        for (int i = 0; i < mecenaryList.Count; i++)
        {
            // Entries whose owner data id equals the main role's are the player's own, so they are
            // skipped.
            if (mecenaryList[i].m_iRoleDataId != myId)
            {
                if (mecenaryList[i].m_pCre.GetAttr((int)IPD.LEVEL) >= YUANZHENG_OPEN_LEVEL)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void YuanZhengChuZhan()
    {
        IcPlayer clientRole = CGameWorld.MainRole();
        // When this check fails the launch stops without pushing any message here.
        if (!clientRole.CheckCanYuanZheng())
        {
            return;
        }

        // The previous fight list and YuanZheng heroes are cleared so only the current lineup goes
        // into battle.
        clientRole.ClearFightServant();
        clientRole.ClearYuanZhengHero();

        List<int> dataIdList = new List<int>();
        for (int i = 0; i < MAX_YUANZHENG_HERO_NUM; i++)
        {
            // Roles at 0 percent health or below are left out of the fight and out of the saved
            // ids, so they are not restored next time.
            if (m_chuZhanRole[i] != null && m_chuZhanRole[i].m_iYzHpPercentage > 0 )
            {
                clientRole.AddServantToFightList(m_chuZhanRole[i]);
                clientRole.AddYuanZhengHero(m_chuZhanRole[i]);
                dataIdList.Add(m_chuZhanRole[i].m_iDataId);
            }
        }

        // These ids are what UpdateYuanZhengInfo restores the next time the panel opens in this
        // mode.
        CGameWorld.GetUIDataManager().SaveYuanZhengDataId(dataIdList);
        
        // The pass-progress save attribute chooses which stage's monster data, and so which map,
        // is used.
        int pass_index = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengPass);
        stYuanZhengMonster info = CGameWorld.GetTrialManager().GetYuanZhengMonsters(pass_index);
        
        if (info != null)
        {
            CBaseMap scene = CGameWorld.GetMap();
            // Already on the matching YuanZheng map: close the activity panel, restore the map UI
            // and reset the stage in place instead of reloading the scene.
            if (scene.IsYuanZhengMap() && info.m_iMapId == scene.m_iId)
            {
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                scene.ResetYuanZheng();
            }
            else
            {
                CGameWorld.GetSceneManager().ChangeToClientMap(info.m_iMapId, true, false);
            }
        }
        else
        {
            IcLog.LogError("yuanzheng monster is null !");
        }
    }

    private bool NoServantLanEnable
    {
        set
        {
            if (m_noServantLab != null)
            {
                m_noServantLab.enabled = value;
            }
        }
    }

    private void UpdateYuanZhengInfo()
    {
        m_allServants.Clear();

        // Old pages are destroyed before rebuilding so that indices in m_noChuZhanServants line up
        // with the new m_allServants.
        CUtil.DeleteAllChildren(m_servants);

        Dictionary<long, IcRole> roleInfo = CGameWorld.MainRole().GetAllServant();

        foreach (KeyValuePair<long,IcRole> item in roleInfo)
		{
            // Only servants at level 20 (YUANZHENG_OPEN_LEVEL) or above are candidates in this
            // mode.
            if (item.Value.GetAttr((int)IPD.LEVEL) >= YUANZHENG_OPEN_LEVEL)
            {
                m_allServants.Add(item.Value);
            }
		}

        // Sorting happens before paging, so both the page layout and m_noChuZhanServants follow
        // Compare's order.
        m_allServants.Sort(Compare);
        
        int maxPage = CUtil.GetMaxPage(m_allServants.Count, MAX_THREE_SERVANT_NUM);
        // The empty-list label shows only when no page is built.
        NoServantLanEnable = maxPage == 0 ? true : false;
        m_noChuZhanServants = new IcActivityYuanZhengServantUI[m_allServants.Count];

        for (int i = 0; i < maxPage; i++)
        {
            GameObject go = CUtil.AddChild(m_servants, m_tempalteServant);
            IcZhuZhanThree pZhuZhan = go.GetComponent<IcZhuZhanThree>();
            
            if (null != pZhuZhan)
            {
                pZhuZhan.ClearYuanZheng();

                for (int j = 0; j < MAX_THREE_SERVANT_NUM; j++ )
                {
                    // Flattened position: page 2, slot 1 maps to 2 * 3 + 1 = 7, the same index in
                    // m_allServants and m_noChuZhanServants. The bounds check stops a partly
                    // filled last page.
                    int index = i * 3 + j;
                    if (index < m_allServants.Count)
                    {
                        pZhuZhan.UpdateYuanZhengInfo(m_allServants[index], j, true);
                        m_noChuZhanServants[index] = pZhuZhan.GetYuanZhengServant(j);
                    }
                    else 
                    {
                        break;
                    }
                } 
            }
        }

        // The grid is repositioned once, after all pages are added.
        m_servants.GetComponent<UIGrid>().Reposition();

        // Restores the lineup saved at the last YuanZheng launch; ids below 1 are skipped.
        List<int> roleIds = CGameWorld.GetUIDataManager().GetSaveYuanZhengDataId();

        for (int i = 0; i < roleIds.Count; i++)
        {
            if (roleIds[i] >= 1)
            {
                IcRole role = CGameWorld.MainRole().GetServantByDataId(roleIds[i]);
                // A saved id that is not one of the player's servants can still match the cached
                // YuanZheng mercenary by data id.
                if (role == null && CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary != null && roleIds[i] == CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary.m_iDataId)
                {
                    role = CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary;
                }

                if (role != null)
                {
                    // Roles with no health left are not put back into the lineup.
                    if (role.m_iYzHpPercentage > 0)
                    {
                        UpdateChuZhanData(role);
                    }
                }
            }
        }
    }

    private string Title
    {
        set
        {
            if (m_title != null)
            {
                m_title.text = value;
            }
        }
    }

    public void SetBaseInfo()
    {
        if (m_pNowShiLian != null)
        {
            // The ShiLian type picks the title: types 0 to 2 each have their own text, and every
            // other value shares the last one.
            switch (m_pNowShiLian.m_iType)
            {
                case 0:
                    Title = Language.Get("TextTieXueShaChang");
                    break;
                case 1:
                    Title = Language.Get("TextLieShouZhiYuan");
                    break;
                case 2:
                    Title = Language.Get("TextMoFaYiJie");
                    break;
                default:
                    Title = Language.Get("TextShiSiLianMeng");
                    break;
            }
        }
        else 
        {
            Title = Language.Get("TextYongChuangLianYu");
        }
    }

    /// <summary>
    /// Orders the candidate list: nulls first, then roles whose IsYuanZheng is false before those
    /// where it is true, then higher ZhanLi first. With both false and ZhanLi 500 against 300, x
    /// sorts first (-1); equal ZhanLi gives 0.
    /// </summary>
    private static int Compare(IcRole x, IcRole y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }

            return -1;
        }
        else
        {
            if (y == null)
            {
                return 1;
            }

            bool xIsYuanZheng = x.IsYuanZheng;
            bool yIsYuanZheng = y.IsYuanZheng;

            if (!xIsYuanZheng && yIsYuanZheng)
            {
                return -1;
            }
            else if (xIsYuanZheng && !yIsYuanZheng)
            {
                return 1;
            }
            else
            {
                int xFight = x.GetZhanLi();
                int yFight = y.GetZhanLi();

                if (xFight > yFight)
                {
                    return -1;
                }
                else if (xFight < yFight)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    private void ClearChuZhanRole()
    {
        for (int i = 0; i < MAX_YUANZHENG_HERO_NUM; i++)
        {
            m_chuZhanRole[i] = null;
        }
    }

    private string AllFight
    {
        set
        {
            if (m_allFight != null)
            {
                m_allFight.text = value;
            }
        }
    }

    private void UpdateZhanLi()
    {
        int allFight = 0;
        // Every slot is pushed to its widget, null ones included, so emptied slots are cleared.
        // bIsUp false makes a click on a slot widget call UpdateNoChuZhanData, and the last
        // argument passes the mode. Only slots that have a widget add to the total.
        for (int i = 0; i < m_yzServants.Length; i++)
        {
            if (null != m_yzServants[i])
            {
                m_yzServants[i].UpdateInfo(m_chuZhanRole[i], false, i, (m_pNowShiLian == null)); 
                if (m_chuZhanRole[i] != null)
                {
                    allFight = allFight + m_chuZhanRole[i].GetZhanLi();
                }
            }
        }

        AllFight = allFight.ToString();
    }

    /// <summary>
    /// Undoes a selection: it re-enables the role's candidate entry, then empties lineup slot
    /// index. An index of MAX_YUANZHENG_HERO_NUM or more only unmarks the entry, and an already
    /// empty slot skips the ZhanLi refresh.
    /// </summary>
    public void UpdateNoChuZhanData(IcRole role, int index)
    {
        if (m_noChuZhanServants == null)
        {
            return;
        }

        for (int i = 0; i < m_noChuZhanServants.Length; i++)
        {
            // Entries are matched by GetId against the parallel m_allServants list; a role not in
            // that list, such as a mercenary, leaves every entry unchanged.
            if (role.GetId() == m_allServants[i].GetId())
            {
                if (m_noChuZhanServants[i] != null)
                {
                    m_noChuZhanServants[i].SetHasChuZhan(false);
                }
                break;
            }
        }

        if (index >= MAX_YUANZHENG_HERO_NUM)
        {
            return;
        }

        if (m_chuZhanRole[index] != null)
        {
            m_chuZhanRole[index] = null;
            UpdateZhanLi();
        }        
    }

    /// <summary>
    /// Adds a role when IsHasEmptyRole allows it. The role's candidate entry is marked chosen,
    /// which turns off that entry's collider so it cannot be picked twice, and the role goes into
    /// the first null slot. With slots [A, null, B, ...] it lands at index 1. When
    /// m_noChuZhanServants is null, nothing is added.
    /// </summary>
    public void UpdateChuZhanData(IcRole role)
    {
        if (IsHasEmptyRole())
        {
            if (m_noChuZhanServants == null)
            {
                return;
            }

            for (int i = 0; i < m_noChuZhanServants.Length; i++)
            {
                if (role.GetId() == m_allServants[i].GetId())
                {
                    IcActivityYuanZhengServantUI detail = m_noChuZhanServants[i].GetComponent<IcActivityYuanZhengServantUI>();
                    if (detail != null)
                    {
                        detail.SetHasChuZhan(true);
                    }
                    break;
                }
            }

            for (int j = 0; j < MAX_YUANZHENG_HERO_NUM; j++)
            {
                // Searching all six slots agrees with the ShiLian limit: IsHasEmptyRole only
                // passed because one of the first four is null, and that one is found first.
                if (m_chuZhanRole[j] == null)
                {
                    m_chuZhanRole[j] = role;
                    UpdateZhanLi();
                    break;
                }
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoPlace"));
        }
    }

    /// <summary>
    /// True when a slot is free within the current mode's capacity: six for YuanZheng, four for
    /// ShiLian.
    /// </summary>
    private bool IsHasEmptyRole()
    {
        int maxNum = MAX_YUANZHENG_HERO_NUM;
        if (m_pNowShiLian != null)
        {
            maxNum = MAX_SHILIAN_HERO_NUM;
        }

        for (int i = 0; i < maxNum; i++)
        {
            if (m_chuZhanRole[i] == null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when at least one of the six slots holds a role, whatever the mode.
    /// </summary>
    private bool IsEmptyRole()
    {
        for (int i = 0; i < MAX_YUANZHENG_HERO_NUM; i++)
        {
            if (m_chuZhanRole[i] != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares by reference, so a different IcRole object for the same hero is not found.
    /// </summary>
    private bool IsHaveRole(IcRole pRole)
    {
        if (pRole == null)
        {
            return false;
        }

        for (int i = 0; i < MAX_YUANZHENG_HERO_NUM; i++)
        {
            if (m_chuZhanRole[i] == pRole)
            {
                return true;
            }
        }

        return false;
    }
	
	// 试炼
	public void ShowShiLianInfo(stHeroShiLianInfo pInfo)
    {
        // The mode is switched before the null check, so a null argument leaves the panel in
        // YuanZheng mode without rebuilding it.
        m_pNowShiLian = pInfo;
		if (pInfo == null)
        {
            return;
        }

        ClearChuZhanRole();
        UpdateShiLianInfo();
        UpdateZhanLi();

        SetBaseInfo();
    }
	
	private void UpdateShiLianInfo()
    {
        CUtil.DeleteAllChildren(m_servants);

        if (m_pNowShiLian == null)
        {
            return;
        }

        m_allServants.Clear();

        // Unlike YuanZheng mode, no level filter applies here, and the list object is replaced
        // rather than refilled.
        m_allServants = CGameWorld.MainRole().GetServantRoleList(false);     //获取所有统领

        m_allServants.Sort(Compare);

        int maxPage = CUtil.GetMaxPage(m_allServants.Count, MAX_THREE_SERVANT_NUM);
        NoServantLanEnable = maxPage == 0 ? true : false;
        m_noChuZhanServants = new IcActivityYuanZhengServantUI[m_allServants.Count];

        // Saved lineups are kept per ShiLian type, so each type restores its own selection.
        List<int> roleIds = CGameWorld.GetUIDataManager().GetSaveShiLianDataId(m_pNowShiLian.m_iType);
        List<IcRole> servants = new List<IcRole>(); ;

        for (int i = 0; i < maxPage; i++)
        {
            GameObject go = CUtil.AddChild(m_servants, m_tempalteServant);
            IcZhuZhanThree pZhuZhan = go.GetComponent<IcZhuZhanThree>();

            if (null != pZhuZhan)
            {
                pZhuZhan.ClearZhuZhan();
                for (int j = 0; j < MAX_THREE_SERVANT_NUM; j++)
                {
                    int index = i * 3 + j;
                    if (index < m_allServants.Count)
                    {
                        pZhuZhan.UpdateYuanZhengInfo(m_allServants[index], j, false);
                        if (roleIds.Contains(m_allServants[index].m_iDataId))
                        {
                            // Matches are collected during paging and added only after every entry
                            // widget exists, because UpdateChuZhanData marks them through
                            // m_noChuZhanServants.
                            servants.Add(m_allServants[index]);
                        }
                        
                        m_noChuZhanServants[index] = pZhuZhan.GetYuanZhengServant(j);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        m_servants.GetComponent<UIGrid>().Reposition();

        for (int i = 0; i < servants.Count; i++)
        {
            UpdateChuZhanData(servants[i]);
        }
    }

    //试炼讨伐出战
    private void ShiLianChuZhan()
    {
        if (m_pNowShiLian == null)
        {
            return;
        }

        IcPlayer player = CGameWorld.MainRole();
        // Each ShiLian type has its own daily counter, found by adding m_iType to the base
        // EADE_Shi_Lian_Times index; a count below 1 blocks the run.
        int check = (int)EActorDoEven.EADE_Shi_Lian_Times + m_pNowShiLian.m_iType;
        if (player.GetDoEven((int)EPlayerDayEx.EPlayerDayEx_Get, check) < 1 )
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return;
        }
        // At least one empty backpack slot is required before entering.
        if (player.GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return;
        }

        player.ClearFightServant();

        List<int> roleIds = new List<int>();
        // Unlike the YuanZheng launch, every filled slot joins the fight regardless of health.
        for (int i = 0; i < MAX_YUANZHENG_HERO_NUM; i++)
        {
            if (m_chuZhanRole[i] != null)
            {
                player.AddServantToFightList(m_chuZhanRole[i]);
                roleIds.Add(m_chuZhanRole[i].m_iDataId);
            }
        }

        CGameWorld.GetUIDataManager().SaveShiLianDataId(m_pNowShiLian.m_iType, roleIds);

        CGameWorld.GetSceneManager().ChangeToClientMap(m_pNowShiLian.m_iMapId, true, false);
    }


}
