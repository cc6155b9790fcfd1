/*
 * Drives the equipment-crafting window: seven tab panels (Strength, XiLian, MingKe, Advance,
 * ShengWu, Fuse, StarUp) share one chosen servant and one chosen equipped item, both mirrored in
 * CGameWorld.GetUIDataManager() so other UI sees the same choice. A tab click or a global
 * slot-selection event sets the tab or item, then RefreshPlayerItemInfo resolves the role,
 * rebuilds the left-hand equipment slots, picks a default item when needed and hands role and item
 * to the active tab's component through SetPanelInfo. Server replies come back through the public
 * Update/Return methods, which close the shared wait and forward the packet to the tab that sent
 * it. Start must run before any of this, since it wires the buttons, subscribes to slot events and
 * opens the first tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcMakePanelManage : MonoBehaviour
{
    /// <summary>
    /// Each value is also the index of its button in m_allButtons; the first seven are the indices
    /// of the matching panel, selection effect and button sprite.
    /// </summary>
    private    enum  Button_Type
    {
        BT_Strength = 0,    //强化
        BT_XiLian = 1,      //洗练
        BT_MingKe = 2,      //铭刻
        BT_Advance = 3,     //进阶
        BT_ShengWu = 4,     //圣物强化
        BT_Fuse = 5,        //装备熔炼
        BT_StarUp = 6,      //提升品级
        BT_Close = 7,       //关闭
        BT_Left = 8,
        BT_Right = 9,
     	BT_HeCheng = 10,	//合成
        BT_Max = 11,
    };

    /// <summary>
    /// Equals BT_Max, so the button loops cover every enum value including BT_HeCheng.
    /// </summary>
    private const int MAX_BUTTON_NUM = 11;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Checked in OnDestroy: the shared SelectRole is cleared only while this is true.
    /// </summary>
    private bool isDestroy = true;

    /// <summary>
    /// Bounds the tab loop in OnTriggerButton to the seven panel-backed tabs; RefreshPlayerItemInfo
    /// also uses m_allPanels[7] as the "nothing to show" panel.
    /// </summary>
    private const int MAX_PANEL_BUTTON_NUM = 7;
    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[MAX_PANEL_BUTTON_NUM];
    [SerializeField]
    private UISprite[] m_selEffects = new UISprite[MAX_PANEL_BUTTON_NUM];
    [SerializeField]
    private UISprite[] m_allButtonSprits = new UISprite[MAX_PANEL_BUTTON_NUM];

    [SerializeField]
    private GameObject m_selectServantParent;
    [SerializeField]
    private GameObject m_selectServantPrefab;
    [SerializeField]
    private UILabel m_emptyLable;

    /// <summary>
    /// Current tab; drives which panel is active, which slots SetRoleEquipList builds and which
    /// default item GetNormalCobj picks.
    /// </summary>
    private     Button_Type     m_selType;
    private     IcRole          m_selRole;
    private     List<IcRole>    m_allRoles = new List<IcRole>();
    private     CIsObject       m_selCobj;

    /// <summary>
    /// Tab components, fetched lazily from m_allPanels by SetPanelInfo the first time their tab is
    /// shown; server replies are forwarded to them only once fetched.
    /// </summary>
    private     IcNewStrengthUI     m_strengthUI;            //强化
    private     IcNewPolishedUI     m_polishedUI;            //洗练
    private     IcNewTransferUI     m_transferUI;            //铭刻
    private     IcAdvanceItem       m_advanceUI;            //进阶
    private     IcShengWuUI         m_shengWuUI;            //圣物
    private     IcFuseUI            m_FuseUI;               //装备熔炼
    private     IcStarUpItemUI      m_starUpUI;             //装备升级

    [SerializeField]
    private     GameObject      m_slotParent;
    [SerializeField]
    private     GameObject      m_slotPrefab;
    private     IcSlot          m_selRoleSlot;
    private     IcSlot          m_selCobjSlot;

    [SerializeField]
    IcModelView		m_modeView;
    [SerializeField]
    UILabel			m_modeName;

    /// <summary>
    /// Tab that the current m_selCobj was picked for; starting at BT_Max makes the first refresh
    /// always choose a default item, and any later tab change does the same.
    /// </summary>
    private     Button_Type 	m_oldSelType = Button_Type.BT_Max;
    /// <summary>
    /// Local positions for the single role slot and item slot made by SetSelRole and SetSelCobj.
    /// </summary>
    private     Vector3         m_selRoleVector = new Vector3(0, 120, 0);
    private     Vector3         m_selCobjVector = new Vector3(0, -40, 0);

    void Start()
    {
        // Buttons and the slot-event subscription are wired before InitTriggers, which immediately
        // opens a tab and runs a full refresh.
        InitButtons();
        InitClickSel();
        InitServantRole();
        InitTriggers();

        //存储
        IcCommonUIManager.Instance.MakePanelManage = this;
    }

    /// <summary>
    /// Opens the tab requested by whoever set gotoTarget before this window opened, with Strength
    /// as the fallback for any other target.
    /// </summary>
    private void InitTriggers()
    {
        EMaterialDefault target = IcCommonUIManager.Instance.gotoTarget;
        switch (target)
        {
            case EMaterialDefault.EMD_MakeXiLian:
                OnTriggerButton(null, (int)Button_Type.BT_XiLian);
                break;
            case EMaterialDefault.EMD_MakeMingKe:
                OnTriggerButton(null, (int)Button_Type.BT_MingKe);
                break;
            case EMaterialDefault.EMD_MakeJinjie:
                OnTriggerButton(null, (int)Button_Type.BT_Advance);
                break;
            case EMaterialDefault.EMD_MakeShengWu:
                OnTriggerButton(null, (int)Button_Type.BT_ShengWu);
                break;
            default:
                OnTriggerButton(null, (int)Button_Type.BT_Strength);
                break;
        }

        // Reset so the next opening of this window falls back to Strength unless a caller sets a
        // new target.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Forgets only the local choice; the copies in the UI data manager stay, so a following
    /// refresh resolves the role from there.
    /// </summary>
    void Clear()
    {
        m_selCobj = null;
        m_selRole = null;
    }
    
    /// <summary>
    /// 选择角色状态，初始化角色，存储
    /// </summary>
    private void InitServantRole()
    {
        // Ordered list behind the left/right arrows; GetRoleIndex reloads it if it is empty.
        m_allRoles = CGameWorld.MainRole().GetServantListByLvl(0);
    }

    private void InitClickSel()
    {
        // Unsubscribed in OnDestroy with a fresh delegate of the same target and method, which C#
        // treats as equal.
        IcCommonUIManager.Instance.OnSlotSelected += new IcCommonUIManager.SlotSelectedDelegate(OnSelectedSlot);
    }

    /// <summary>
    /// Global slot-selection handler: an item switches the active tab to that item, while a role
    /// opens the servant picker instead of switching directly.
    /// </summary>
    void OnSelectedSlot(GameObject go, object pObj)
    {
        if (pObj is CIsObject)
        {
            CIsObject pCobj = (CIsObject)pObj;

            // Ignores re-selecting the same item by object id so the tab is not refreshed again.
            if (m_selCobj != null && m_selCobj.m_oId == pCobj.m_oId)
            {
                return;
            }

            // Only the item changes here, so SetPanelInfo is enough and the equipment slots are
            // not rebuilt.
            CGameWorld.GetUIDataManager().SelectItem = pCobj;

            m_selCobj = pCobj;

            SetPanelInfo();
        }
        else if (pObj is IcRole)
        {
            SetSelectRole();
        }
    }

    /// <summary>
    /// Instantiates a servant picker under m_selectServantParent each time it is called; the picker
    /// itself handles the choice.
    /// </summary>
    public void SetSelectRole()
    {
        if (m_selectServantParent == null || m_selectServantPrefab == null)
        {
            return;
        }

        GameObject pChild = CUtil.AddChild(m_selectServantParent, m_selectServantPrefab);
        var beuNew = pChild.GetComponent<IcServantSelect>();
        if (beuNew != null)
        {
            beuNew.SelectType = EServantSelectType.Type_Servant;
            beuNew.UpdateInfo();
        }
    }

    /// <summary>
    /// Called after a servant is picked; Clear drops the old role so RefreshPlayerItemInfo takes
    /// the role the picker stored as SelectRole.
    /// </summary>
    public void SelectRoleUpdateInfo()
    {
        this.Clear();
        this.RefreshPlayerItemInfo();
    }
    
    void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // The index passed to UIEventListener.Get comes back as OnTriggerButton's index,
                // so button i maps to Button_Type value i.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(OnTriggerButton);
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= new UIEventListener.VoidDelegateIndex(OnTriggerButton);
            }
        }

        IcCommonUIManager.Instance.OnSlotSelected -= new IcCommonUIManager.SlotSelectedDelegate(OnSelectedSlot);
        if (this.isDestroy)
        {
            CGameWorld.GetUIDataManager().SelectRole = null;
        }
        
        // SelectItem is cleared unconditionally, unlike SelectRole, so the next opening starts
        // without a preselected item.
        CGameWorld.GetUIDataManager().SelectItem = null;

        IcCommonUIManager.Instance.MakePanelManage = null;
    }

    /// <summary>
    /// Handles every button. Tab buttons first pass a per-tab gate (level limits, an activity check
    /// for Fuse) and return with a message when it fails; on success the matching panel is
    /// activated and refreshed and the rest are deactivated.
    /// </summary>
    void OnTriggerButton(GameObject go, int index)
    {
        Button_Type type = (Button_Type)index;
        switch (type)
        {
            case Button_Type.BT_Strength:
            case Button_Type.BT_XiLian:
            case Button_Type.BT_MingKe:
            case Button_Type.BT_Advance:
			case Button_Type.BT_ShengWu:
            case Button_Type.BT_Fuse:
            case Button_Type.BT_StarUp:
			case Button_Type.BT_HeCheng:
                if (type == Button_Type.BT_XiLian)
                {
                    // XiLian and MingKe read their level limits from the role manager; Fuse,
                    // StarUp and HeCheng use fixed levels below.
                    int lvlSc = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeXiLian);
                    if (CGameWorld.MainRole().GetLevel() < lvlSc)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"), lvlSc));
                        return;
                    }
                }else if (type == Button_Type.BT_MingKe)
                {
                    int lvlSc = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_MakeMingKe);
                    if (CGameWorld.MainRole().GetLevel() < lvlSc)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MingKe_Level"), lvlSc));
                        return;
                    }
                }else if(type == Button_Type.BT_Fuse)   //装备熔炼
                {
                    // Fuse needs both the EWing_Type activity UI to be open and level 50; the
                    // activity check runs first, so a low-level player may see the wait message
                    // rather than the level message.
                    if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EWing_Type))
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                        return;
                    }

                    int lvlSc = 50;
                    if (CGameWorld.MainRole().GetLevel() < lvlSc)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_Fuse_Level"), lvlSc));
                        return;
                    }
                }
				else if(type == Button_Type.BT_HeCheng)
				{
					if (CGameWorld.MainRole().GetLevel() < 45)
					{
						IcMessageQueue.PushMessage(Language.Get("Msg_ZhuangBeiHeChengOpenLvl"));
						return;
					}

					// HeCheng replaces this window with a separate one instead of using a tab
					// panel here, then still runs the loop below.
					IcCommonUIManager.Instance.DeleteWindow("makenewpanel");
                    IcCommonUIManager.Instance.ShowWindow("equiphechengpanel", EWindowOpenType.EWT_None, false);
				}
                else if (type == Button_Type.BT_StarUp)
                {
                    int lvlSc = 45;
                    if (CGameWorld.MainRole().GetLevel() < lvlSc)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_StarUp_Level"), lvlSc));
                        return;
                    }
                }


                // Only indices 0–6 are compared, so for a valid tab exactly one panel becomes
                // active with the "icon_003" sprite and its effect on, and every other panel gets
                // "icon_002" and its effect off.
                for (int i = 0; i < MAX_PANEL_BUTTON_NUM; i++)
                {
                    if (m_allPanels[i] != null)
                    {
                        if (i == index)
                        {
                            m_allPanels[i].SetActive(true);

                            // m_selType is set before the refresh because RefreshPlayerItemInfo
                            // chooses slots and default item from it.
                            m_selType = type;
                            this.RefreshPlayerItemInfo();

                            if (null != m_selEffects[i])
                            {
                                m_selEffects[i].enabled = true;
                            }

                            if (m_allButtonSprits[i] != null)
                            {
                                m_allButtonSprits[i].spriteName = "icon_003";
                            }
                        }
                        else
                        {
                            {
                                m_allPanels[i].SetActive(false);
                            }
                                if (null != m_selEffects[i])
                                {
                                    m_selEffects[i].enabled = false;
                                }

                            if (m_allButtonSprits[i] != null)
                            {
                                m_allButtonSprits[i].spriteName = "icon_002";
                            }
                        }
                    }
                }
                break;
            // Left/right step through m_allRoles; SelectItem is cleared first so the refresh picks
            // a default item for the new role instead of keeping the old role's item.
            case Button_Type.BT_Left:
                IcRole leftRole = GetSelectRole(true);
                if (leftRole != null)
                {
                    CGameWorld.GetUIDataManager().SelectItem = null;
                    this.RefreshPlayerItemInfo(leftRole);
                }
                break;
            case Button_Type.BT_Right:
                IcRole rightRole = GetSelectRole(false);
                if (rightRole != null)
                {
                    CGameWorld.GetUIDataManager().SelectItem = null;
                    this.RefreshPlayerItemInfo(rightRole);
                }
                break;
            // Reached by BT_Close and any unlisted index; it only closes the guide tip for this
            // window.
            default:
                CGameWorld.GetUIDataManager().CloseGuideTipPanel("makenewpanel");
                break;
        }
    }

    /// <summary>
    /// Neighbour of the current role in m_allRoles, or null at either end or when the current role
    /// is not in the list. Example: with three roles and the current one at index 0, left gives -1
    /// and returns null, right returns m_allRoles[1].
    /// </summary>
    private IcRole GetSelectRole(bool isLeft)
    {
        int index = GetRoleIndex();
        if (index < 0)
        {
            return null;
        }

        if (isLeft)
        {
            index--;
            if (index < 0)
            {
                return null;
            }

            return m_allRoles[index];
        }
        else
        {
            index++;
            if (index >= m_allRoles.Count)
            {
                return null;
            }

            return m_allRoles[index];
        }
    }

    /// <summary>
    /// Finds the current role by m_iId rather than by reference, so a different IcRole instance for
    /// the same servant still matches; returns -1 when no role is selected or it is not in the
    /// list.
    /// </summary>
    private int GetRoleIndex()
    {
        if (m_allRoles.Count == 0)
        {
            m_allRoles = CGameWorld.MainRole().GetServantListByLvl(0);
        }

        if (m_selRole == null)
        {
            return -1;
        }

        for (int i = 0; i < m_allRoles.Count; i++)
        {
            if (m_selRole.m_iId == m_allRoles[i].m_iId)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 刷新界面信息
    /// </summary>
    public void RefreshPlayerItemInfo(IcRole pRole = null)
    {
        //装备熔炼界面不需要下面的过程
        if (m_selType == Button_Type.BT_Fuse)
        {
            // Fuse skips role and item resolution entirely and only swaps out the empty panel for
            // its own.
            m_allPanels[7].SetActive(false);
            m_allPanels[(int)m_selType].SetActive(true);
            SetPanelInfo();
            return;
        }

        m_selRole = pRole;
        // A null argument is the normal path from tab clicks and EndWait; a non-null one comes
        // from the arrows and server replies.
        if (m_selRole == null)
        {
            m_selRole = CGameWorld.GetUIDataManager().SelectRole;
            if (m_selRole == null)
            {
                m_selRole = CGameWorld.FightRole();
            }
        }

        CGameWorld.GetUIDataManager().SelectRole = m_selRole;
        
        // With no role at all nothing else is updated, including the arrows.
        if (m_selRole == null)
        {
            return;
        }

        //左上角角色装备列表
        SetRoleEquipList();

        // Takes the item last chosen through OnSelectedSlot or UpdateStrength, so a refresh keeps
        // the user's choice on the same tab.
        m_selCobj = CGameWorld.GetUIDataManager().SelectItem;

        //不同页面清除item，再获取
        if (m_selCobj == null || m_oldSelType != m_selType)
        {
            m_selCobj = GetNormalCobj();
            CGameWorld.GetUIDataManager().SelectItem = m_selCobj;

            m_oldSelType = m_selType;
        }

		SetModeView();

		if (m_selCobj == null)
		{
			// m_allPanels[7] is the empty-state panel shown when the role has nothing the tab can
			// work on.
			m_allPanels[7].SetActive(true);
			
			m_allPanels[(int)m_selType].SetActive(false);

            //ui 提示
            if (m_selType == Button_Type.BT_Advance)
            {
                m_emptyLable.text = Language.Get("TextNoAdvance");
            }
            else if (m_selType == Button_Type.BT_ShengWu)
            {
                // ShengWu still shows its own panel over the empty one and is given a null item
                // through SetPanelInfo.
                m_emptyLable.text = Language.Get("TextNoShengWu");

                m_allPanels[(int)m_selType].SetActive(true);

                SetPanelInfo();
            }
            else
            {
                m_emptyLable.text = Language.Get("TextNoStrength");

                if (m_selType == Button_Type.BT_XiLian)
                {
                    //ui 新手指导
                    IcNewGuideManagerUI.Instance.DeleteFunctionGuide(true, EFunctionGuideType.EFT_None);
                }
            }
		}
		else
		{
			m_allPanels[7].SetActive(false);
			
			m_allPanels[(int)m_selType].SetActive(true);

            SetPanelInfo();
		}

        SetIsShowLeftRightButton();
    }

    /// <summary>
    /// Passes the current role and item to the active tab's component, fetching it from its panel
    /// on first use; Fuse gets no arguments and any other tab does nothing.
    /// </summary>
    private void SetPanelInfo()
    {
        int index = (int)m_selType;

        switch (m_selType)
        {
            case Button_Type.BT_Strength:
                if (m_strengthUI == null)
                {
                    m_strengthUI = m_allPanels[index].GetComponent<IcNewStrengthUI>();
                }
                if (m_strengthUI != null)
                {
                    m_strengthUI.SetInfo(m_selRole, m_selCobj);
                }
                break;
            case Button_Type.BT_XiLian:
                if (m_polishedUI == null)
                {
                    m_polishedUI = m_allPanels[index].GetComponent<IcNewPolishedUI>();
                }
                if (m_polishedUI != null)
                {
                    m_polishedUI.UpdateInfo(m_selRole, m_selCobj);
                }
                break;
            case Button_Type.BT_MingKe:
                if (m_transferUI == null)
                {
                    m_transferUI = m_allPanels[index].GetComponent<IcNewTransferUI>();
                }
                if (m_transferUI != null)
                {
                    m_transferUI.SetInfo(m_selRole, m_selCobj);
                }
                break;
            case Button_Type.BT_Advance:
                if (m_advanceUI == null)
                {
                    m_advanceUI = m_allPanels[index].GetComponent<IcAdvanceItem>();
                }
                if (m_advanceUI != null)
                {
                    m_advanceUI.SetInfo(m_selRole, m_selCobj);
                }
                break;
            case Button_Type.BT_ShengWu:
                if (m_shengWuUI == null)
                {
                    m_shengWuUI = m_allPanels[index].GetComponent<IcShengWuUI>();
                }
                if (m_shengWuUI != null)
                {
                    m_shengWuUI.SetInfo(m_selRole, m_selCobj);
                }
                break;
            case Button_Type.BT_Fuse:
                if (m_FuseUI == null)
                {
                    m_FuseUI = m_allPanels[index].GetComponent<IcFuseUI>();
                }
                if (m_FuseUI != null)
                {
                    m_FuseUI.UpdateInfo();
                }
                break;
            case Button_Type.BT_StarUp:
                if (m_starUpUI == null)
                {
                    m_starUpUI = m_allPanels[index].GetComponent<IcStarUpItemUI>();
                }
                if (m_starUpUI != null)
                {
                    m_starUpUI.SetInfo(m_selRole, m_selCobj);
                }
                break;
            default:
                break;
        }
    }

    private void SetIsShowLeftRightButton()
    {
        int indexLeft = (int)Button_Type.BT_Left;
        int indexRight = (int)Button_Type.BT_Right;

        if (m_allButtons[indexLeft] == null || m_allButtons[indexRight] == null)
        {
            return;
        }

        // Each arrow is shown according to the bool conversion of the neighbouring role cast to
        // CBaseCreature; GetSelectRole returns null when there is no neighbour at that end.
        m_allButtons[indexLeft].SetActive((bool)(CBaseCreature)GetSelectRole(true));
        m_allButtons[indexRight].SetActive((bool)(CBaseCreature)GetSelectRole(false));
    }

    /// <summary>
    /// 获取能洗练、铭刻的装备
    /// </summary>
    private CIsObject GetNormalCobj()
    {
        if (m_selRole == null)
        {
            return null;
        }

        if (m_selType == Button_Type.BT_Advance)
        {
            for (int i = 0; i < CItemDefine.AdvanceEquipType.Length; ++i)
            {
                // Slots are visited in the order of AdvanceEquipType, and a filled slot is taken
                // only if its item type is an advance type.
                CIsObject equip = m_selRole.GetEquipBox().m_PetItem[(int)CItemDefine.GetPartByType(CItemDefine.AdvanceEquipType[i])];
                if (equip != null && CItemDefine.IsAdvanceType(equip.QueryItem().m_eType))
                {
                    return equip;
                }
            }
        }
        else if (m_selType == Button_Type.BT_StarUp)
        {
            // Slots 0–8 except 6, the same set StarUp shows.
            for (int i = 0; i < 9; ++i)
            {
                if (i == 6)
                {
                    continue;
                }
                CIsObject equip = m_selRole.GetEquipBox().m_PetItem[i];
                if (equip != null)
                {
                    return equip;
                }
            }
        }
        else if (m_selType == Button_Type.BT_ShengWu)
        {
            // ShengWu uses slots 6–8 only; all other tabs use 0–5.
            for (int i = 6; i < 9; ++i)
            {
                CIsObject equip = m_selRole.GetEquipBox().m_PetItem[i];
                if (equip != null)
                {
                    return equip;
                }
            }
        }
        else
        {
            for (int i = 0; i < 6; ++i)
            {
                CIsObject equip = m_selRole.GetEquipBox().m_PetItem[i];
                if (equip != null)
                {
                    return equip;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the equipment slots for the current tab from scratch, deleting the old children
    /// first.
    /// </summary>
    private void SetRoleEquipList()
    {
        if (m_selRole == null || m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_slotParent);
        GameObject pChild = null;
        switch (m_selType)
        {
            case Button_Type.BT_Strength:
            case Button_Type.BT_XiLian:
            case Button_Type.BT_MingKe:
                for (int i = 0; i < 6; i++)
                {
                    pChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
                    // Two columns 280 apart, rows 115 apart. Example: i = 3 gives (-140 + 280, 95
                    // - 115) = (140, -20).
                    pChild.transform.localPosition = new Vector3(-140 + 280 * (i % 2), 95 - (i / 2) * 115, 0);

                    SetRoleSlot(pChild.GetComponent<IcSlot>(), i);
                }
                break;
            case Button_Type.BT_Advance:
                for (int i = 0; i < CItemDefine.AdvanceEquipType.Length; ++i)
                {
                    pChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
                    // Advance and ShengWu lay their slots out in one column.
                    pChild.transform.localPosition = new Vector3(-140, 95 - (i) * 115, 0);

                    SetRoleSlot(pChild.GetComponent<IcSlot>(), (int)CItemDefine.GetPartByType(CItemDefine.AdvanceEquipType[i]));
                }
                break;
            case Button_Type.BT_ShengWu:
                for (int i = 0; i < 3; ++i)
                {
                    pChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
                    pChild.transform.localPosition = new Vector3(-140, 95 - (i) * 115, 0);

                    SetRoleSlot(pChild.GetComponent<IcSlot>(), i + 6);
                }
                break;
            case Button_Type.BT_StarUp:
                int posIndex = 0;
                for (int i = 0; i < 9; i++)
                {
                    if (i == 6)
                    {
                        continue;
                    }

                    pChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
                    // Column follows the equipment index while the row follows posIndex, which
                    // skips slot 6. Example: slot 7 has posIndex 6, so it sits at (140, 160 -
                    // 3*110) = (140, -170), and slot 8 (posIndex 7) at (-140, -170).
                    pChild.transform.localPosition = new Vector3(-140 + 280 * (i % 2), 160 - (posIndex / 2) * 110, 0);

                    SetRoleSlot(pChild.GetComponent<IcSlot>(), i);

                    posIndex++;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Valid equipment indices are 0–8; an empty slot shows the localized part name, e.g. index 7
    /// uses the key "EquipPart_7". Index is assigned only when the slot holds an item.
    /// </summary>
    private void SetRoleSlot(IcSlot pSlot, int iIndex)
    {
        if (null == pSlot || iIndex < 0 || iIndex >= 9)
        {
            return;
        }

        CIsObject pCobj = m_selRole.GetEquipBox().m_PetItem[iIndex];
        if (pCobj != null)
        {
            pSlot.ServedObj = pCobj;
            pSlot.Index = iIndex;
        }
        else
        {
            pSlot.staticLable = Language.Get(string.Format("EquipPart_{0}", iIndex));
            pSlot.ServedObj = null;
        }
    }

    /// <summary>
    /// 设置当前角色
    /// </summary>
    private void SetSelRole()
    {
        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }

        if (m_selRole == null)
        {
            return;
        }

        // The role slot is created once and reused; later calls only change what it shows.
        if (m_selRoleSlot == null)
        {
            GameObject pChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
            pChild.transform.localPosition = m_selRoleVector;
            m_selRoleSlot = pChild.GetComponent<IcSlot>();
        }

        if (m_selRoleSlot != null)
        {
            m_selRoleSlot.ServedObj = m_selRole;
        }
    }

    /// <summary>
    /// 设置当前 装备
    /// </summary>
    private void SetSelCobj()
    {
        SetSelCobj(null);
    }

    /// <summary>
    /// A null argument keeps the current m_selCobj; when there is no item the existing item slot is
    /// destroyed instead of being filled.
    /// </summary>
    private void SetSelCobj(CIsObject cObj)
    {
        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }

        if (m_selRole == null)
        {
            return;
        }

        m_selCobj = cObj == null ? m_selCobj : cObj;
        //装备为空，隐藏
        if (m_selCobj == null)
        {
            if (m_selCobjSlot != null)
            {
                CUtil.Destroy(m_selCobjSlot.gameObject);
            }

            return;
        }

        if (m_selCobjSlot == null)
        {
            GameObject pChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
            pChild.transform.localPosition = m_selCobjVector;
            m_selCobjSlot = pChild.GetComponent<IcSlot>();
        }

        if (m_selCobjSlot != null)
        {
            m_selCobjSlot.ServedObj = m_selCobj;
            // The item slot is display-only and cannot be clicked.
            m_selCobjSlot.IsEnable = false;
        }
    }
    
    /// <summary>
    /// Rebuilds the role's preview model each time, telling CreateShow whether this role is the
    /// fight role, and labels it with the name and GetAttr(22) in the "{name} Lv.{value}" format.
    /// </summary>
    public void SetModeView()
    {
        if (m_selRole == null || m_modeView == null)
        {
            return;
        }

        IcRole iRole = m_selRole; 
		iRole.DestroyShow();
		iRole.CreateShow(iRole == CGameWorld.FightRole());
		m_modeView.role = iRole;
		m_modeView.RefreshView();
        
		if (m_modeName != null)
		{
			m_modeName.text = string.Format("{0} Lv.{1}", iRole.GetName(), iRole.GetAttr(22));
		}
    }

    /// <summary>
    /// Starts the make-item wait with EndWait as its callback, so the panel refreshes when the wait
    /// ends.
    /// </summary>
    public void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
    }

    public void EndWait()
    {
        RefreshPlayerItemInfo();
    }

    /// <summary>
    /// 强化
    /// </summary>
    public void UpdateStrength(CIsObject cObj, int iAddLvl)
    {
        this.CloseWait();

        CGameWorld.GetUIDataManager().SelectItem = cObj;

        RefreshPlayerItemInfo();

        if (m_selType == Button_Type.BT_ShengWu)
        {
            if (null != m_shengWuUI)
            {
                m_shengWuUI.SetStrengthSuccess(cObj, iAddLvl);
            }
        }
        else if (m_strengthUI != null)
        {
            m_strengthUI.SetStrengthSuccess(cObj, iAddLvl);
        }
    }

    /// <summary>
    /// The XiLian, MingKe, Advance, Fuse and StarUp replies each forward the packet to the tab
    /// component that was fetched when that tab was shown.
    /// </summary>
    public void UpdatePolished(CG_CmdPacket pPacket)
    {
        this.CloseWait();

        if (m_polishedUI != null)
        {
            m_polishedUI.XiLianReturn(pPacket);
        }
    }

    public void UpdateMingKe(CG_CmdPacket pPacket)
    {
        this.CloseWait();

        if (m_transferUI != null)
        {
            m_transferUI.MingKeReturn(pPacket);
        }
    }

    public void ReturnAdvance(CG_CmdPacket pPacket)
    {
        this.CloseWait();

        if (m_advanceUI != null)
        {
            m_advanceUI.ReturnAdvance(pPacket);

            // Advance and StarUp refresh with the same role so the slots and panel show the
            // changed item.
            this.RefreshPlayerItemInfo(m_selRole);
        }
    }

    public void ReturnFuse(CG_CmdPacket pPacket)
    {
        if (m_FuseUI != null)
        {
            m_FuseUI.ReturnFuse(pPacket);
        }
    }

    public void ReturnStarUp(CG_CmdPacket pPacket)
    {
        this.CloseWait();

        if (m_starUpUI != null)
        {
            m_starUpUI.ReturnStarUp(pPacket);

            this.RefreshPlayerItemInfo(m_selRole);
         }
    }
}
