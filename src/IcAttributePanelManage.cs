/*
 * Drives a hero detail window built with NGUI widgets. Start wires every button to one index-based
 * click handler, hides all tab panels, loads the hero list, and opens the tab chosen by
 * IcCommonUIManager.gotoTarget. RefreshPlayerInfo is the central refresh. It takes the UI data
 * manager's selected creature, or the fight role if none is selected, and swaps in the owned
 * servant of that type when one exists. It then fills the header, stars, model view and progress
 * bars, and updates the active tab and the navigation buttons. Button handlers change the tab or
 * selection, open other windows, or send requests. Server replies come back through JinjieReturn,
 * ZhuHunReturn and AddStarReturn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IcAttributePanelManage : MonoBehaviour
{
    /// <summary>
    /// Each value is the index that InitButtons passes to UIEventListener.Get for the matching
    /// m_allButtons slot, so the enum order must match the slot order in the inspector. BT_Max
    /// equals MAX_BUTTON_NUM (16).
    /// </summary>
    private enum Button_Type
    {
        BT_Back,        //0
        BT_Skil,        //1
        BT_JinJie,      //2
        BT_Close,       //3
        BT_Left,        //4
        BT_Right,       //5
        BT_Tip,         //6
        BT_CHUCHU01,    //7
        BT_CHUCHU02,    //8
        BT_CHUCHU03,    //9
        BT_Attr,        //10
        BT_ZhuHun,      //11
        BT_MeiLi,       //12
        BT_SkillYanShi, //13
        BT_ShengXing,   //14
        BT_SuiPianClose,//15
        BT_Max,         //16
    }

    /// <summary>
    /// Each value doubles as an index into m_allPanels. ShowSelPanel and SetSelPanel cast it to
    /// int, so the panel order must follow this enum. CT_Max equals MAX_CHANGE_NUM (4).
    /// </summary>
    private enum Change_Type
    {
        CT_Attr,        //属性
        CT_Skill,       //技能
        CT_ZhuHun,      //注魂
        CT_MeiLi,       //培养
        CT_Max,
    }

    /// <summary>
    /// Sizes m_allButtons and bounds the register/unregister loops. It must equal
    /// Button_Type.BT_Max so that every button index has a slot.
    /// </summary>
    private const int MAX_BUTTON_NUM = 16;
    /// <summary>
    /// Number of ChuChu entries: three labels, three parsed strings in m_chuchustr, and buttons
    /// BT_CHUCHU01..03 mapped to slots 0..2.
    /// </summary>
    private const int MAX_CHUCHU_NUM = 3;
    private const string SKILL_SPRITE_NAME = "icon_002";
    private const string ATTR_SPRITE_NAEM = "icon_003";
    /// <summary>
    /// Length of m_roleStars; SetRoleStar lights POWER+1 of these.
    /// </summary>
    private const int MAX_STAR_NUM = 5;
    private const string STAR_FULL_STR = "icon_023";
    private const string STAR_EMPTY_STR = "icon_024";
    /// <summary>
    /// Sizes m_allPanels, and separately m_addAttr, which holds four attribute deltas in
    /// AddStarReturn.
    /// </summary>
    private const int MAX_CHANGE_NUM = 4;
    [SerializeField]
    private UIAtlas m_shareUIAtlas;
    [SerializeField]
    private UIAtlas m_menuUIAtlas;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private GameObject m_effect;
    [SerializeField]
    private GameObject m_panelParent;
    [SerializeField]
    private GameObject m_jinJiePrefab;
    [SerializeField]
    private GameObject m_suiPianPanel;
    private IcAttributeJinjieUI m_jinjieUI;
    [SerializeField]
    private GameObject m_tipobj;
    [SerializeField]
    private UILabel m_tip;
    [SerializeField]
    private UISprite m_tipBg;
    [SerializeField]
    private GameObject m_tipButton;
    [SerializeField]
    private GameObject m_chuchuPart;
    [SerializeField]
    private GameObject m_noChuchuPart;
    [SerializeField]
    private UILabel[] m_chuchuLabs = new UILabel[MAX_CHUCHU_NUM];
    /// <summary>
    /// Filled by SetChuChuInfo from the hero description and read by TriggerChuChuButton. Each
    /// entry is either a map id as text, plain text, or empty.
    /// </summary>
    string[] m_chuchustr = new string[MAX_CHUCHU_NUM];
    [SerializeField]
    private UILabel m_suiPianName;
    [SerializeField]
    private UISprite m_suiPianIcon;
    [SerializeField]
    private UISprite m_skillAttrSprite;
    
    /// <summary>
    /// The creature currently displayed. RefreshPlayerInfo replaces it with the owned IcRole
    /// whenever the player owns that type.
    /// </summary>
    private CBaseCreature m_selRole = null;
    /// <summary>
    /// The player's own servant of the selected type; null means the hero is not owned, which
    /// IsExistRole mirrors.
    /// </summary>
    private IcRole m_nowRole = null;
    
    [SerializeField]
    private UILabel m_isShengXingOrChuChuLab = null;
    [SerializeField]
    private UISprite[] m_roleStars = new UISprite[MAX_STAR_NUM];
    int star_space = 30;
    [SerializeField]
    private GameObject m_skillShow = null;
    [SerializeField]
    private UILabel m_roleName = null;
    [SerializeField]
    private UILabel m_roleFlag = null;
    [SerializeField]
    private UILabel m_roleLvl = null;
    [SerializeField]
    private UILabel m_roleZhanLi = null;
    [SerializeField]
    private UILabel m_roleExp = null;
    [SerializeField]
    private UILabel m_roleMoHun = null;
    [SerializeField]
    private UISprite m_advanceTip = null;
    [SerializeField]
    private UISprite m_zhuhunTip = null;
    [SerializeField]
    private UISprite m_skillTip = null;
    [SerializeField]
    private UISlider m_roleSlider = null;

    [SerializeField]
    private UILabel m_shengXingNum = null;
    [SerializeField]
    private UISprite m_shengXingSlider = null;

    [SerializeField]
    private GameObject m_advanceObjOk = null;
    [SerializeField]
    private GameObject m_advanceObjNo = null;
    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[MAX_CHANGE_NUM];
    /// <summary>
    /// Preview role built by CreateRole for heroes the player does not own. It is deleted when
    /// replaced and in OnDestroy.
    /// </summary>
    private IcRole m_modeRole = null;
    [SerializeField]
    private IcModelView m_modeView = null;
	//　0表示属性面板　1表示技能面板　2表示注魂面板
    private Change_Type m_changeType = Change_Type.CT_Skill;
    /// <summary>
    /// The tab components are looked up lazily in SetSelPanel from m_allPanels and then reused.
    /// </summary>
    private IcHeroInfoUi m_heroInfoUI = null;
    private IcAttributeSkillUI m_attributeSkillUI = null;
    private IcHeroZhuHunUi m_attributeZhuHunUI = null;
    /// <summary>
    /// Type id last shown in m_modeView; -1 forces SetRoleModeView to rebuild the model.
    /// </summary>
    int m_roleTypeId = -1;

    [SerializeField]
    private GameObject m_skillDetail;
    [SerializeField]
    private UILabel m_skillHeroLvl;
    [SerializeField]
    private UILabel m_skillCooldown;
    [SerializeField]
    private UILabel m_skillDesc;

    [SerializeField]
    private GameObject m_lvlTwoPanel;
    [SerializeField]
    private GameObject m_shengXingpanel;
    private IcShengXingUI m_shengXingUI;
    [SerializeField]
    private GameObject m_materialDefaultParent;
    [SerializeField]
    private GameObject m_materialDefaultPrefab;

    /// <summary>
    /// Registers in Awake so that other code can reach this panel through IcCommonUIManager before
    /// Start runs; OnDestroy clears it.
    /// </summary>
    void Awake()
    {
        IcCommonUIManager.Instance.AttributePanelManage = this;
    }

    /// <summary>
    /// Called on every refresh; null atlas fields are simply skipped.
    /// </summary>
    private void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }
        if (m_menuUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_menuUIAtlas);
        }
    }

    /// <summary>
    /// Order matters. ClearPanel deactivates every tab first, so that ShowSelPanel in InitTriggers
    /// sees the chosen tab as inactive, activates it, and runs the first RefreshPlayerInfo. A tab
    /// left active in the prefab would otherwise get no refresh.
    /// </summary>
    void Start()
    {
        InitButtons();
        ClearPanel();
        InitServantRole();
        InitTriggers();
    }
    void InitTriggers()
    {
        // gotoTarget is consumed once and reset to EMD_None below, so a later opening without a
        // target falls back to the skill tab.
        EMaterialDefault target = IcCommonUIManager.Instance.gotoTarget;
        switch (target)
        {
            case EMaterialDefault.EMD_RoleZhuHun:
                m_changeType = Change_Type.CT_ZhuHun;
                ShowSelPanel();
                break;
            default:
                m_changeType = Change_Type.CT_Skill;
                ShowSelPanel();
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    void InitButtons()
    {
        // Each listener carries its slot index i, which OnTriggerButton casts to Button_Type. Null
        // slots are skipped here and in OnDestroy with the same index.
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
     }
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
        // Clears the shared selection, so the next opening of this window starts again from the
        // fight role.
        CGameWorld.GetUIDataManager().SelectCreature = null;
        // Only the preview role is deleted here; owned servants shown in the model view belong to
        // the main role.
        if (m_modeRole != null)
        {
            m_modeRole.Delete();
        }
        IcCommonUIManager.Instance.AttributePanelManage = null;
    }

    private void OnTriggerButton(GameObject go, int iIndex)
    {
        // iIndex is the m_allButtons slot registered in InitButtons, so the cast relies on slot
        // order matching Button_Type.
        Button_Type type = (Button_Type)iIndex;
        switch(type)
        {
            case Button_Type.BT_Back:
                {
                    // Back removes this window and two related ones, then shows equippanel without
                    // deleting it.
                    IcCommonUIManager.Instance.DeleteWindow("attributepanel");
                    IcCommonUIManager.Instance.DeleteWindow("zhaohuanpanel");
                    IcCommonUIManager.Instance.DeleteWindow("chargepanel");
                    IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
                    // The m_effect object is moved onto the clicked button; Skil, Attr and ZhuHun
                    // do the same after switching tabs.
                    m_effect.transform.localPosition = go.transform.localPosition;
                }
                break;
            case Button_Type.BT_Skil:
                {
                    m_changeType = Change_Type.CT_Skill;
                    ShowSelPanel();
                    m_effect.transform.localPosition = go.transform.localPosition;
                }
                break;
            case Button_Type.BT_Attr:
                {
                    m_changeType = Change_Type.CT_Attr;
                    ShowSelPanel();
                    m_effect.transform.localPosition = go.transform.localPosition;
                }
                break;
            case Button_Type.BT_ZhuHun:
                {
                    // The ZhuHun tab has two gates: the activity must be open, then the main role
                    // level must reach the panel's limit. The marker and tab change only after
                    // both pass.
                    if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EZhuHun))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Msg_ZhuHunNotOpen"));
                        return;
                    }
                    int iNeedRoleLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleZhuHun);
                    if (CGameWorld.MainRole().GetLevel() < iNeedRoleLvl)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ZhuHun_Level"), iNeedRoleLvl));
                        return;
                    }
                    m_effect.transform.localPosition = go.transform.localPosition;
                    m_changeType = Change_Type.CT_ZhuHun;
                    ShowSelPanel();
                }
                break;
            case Button_Type.BT_MeiLi:
                {
                    // MeiLi uses a fixed level of 40. It hides this window instead of deleting it,
                    // and stores a material struct naming this panel as the one to close and
                    // peiyangpanel as the destination.
                    if (CGameWorld.MainRole().GetLevel() < 40)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MeiLi_Level"), 40));
                        return;
                    }
                    IcCommonUIManager.Instance.ShowWindow("peiyangpanel", EWindowOpenType.EWT_None, false);
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleMeiLi;
                    IcCommonUIManager.Instance.SetWindow("attributepanel", false);
                    stMaterialStruct matStruct = stMaterialStruct.Default;
                    matStruct.strClosePanel = "attributepanel";
                    matStruct.strDesPanel = "peiyangpanel";
                    CGameWorld.GetUIDataManager().MatStruct = matStruct;
                }
                break;
            case Button_Type.BT_JinJie:
                // The JinJie window is added as a child at z -450. The owned role is passed only
                // when IsExistRole is true; the new component is kept in m_jinjieUI so that
                // JinjieReturn can forward the reply.
                if ((m_panelParent != null) && (m_jinJiePrefab != null))
                {
                    GameObject childObject = CUtil.AddChild(m_panelParent, m_jinJiePrefab);
                    childObject.transform.localPosition = new Vector3(0f, 0f, -450);
                    m_jinjieUI = childObject.GetComponent<IcAttributeJinjieUI>();
                    if (m_jinjieUI != null && IsExistRole)
                    {
                        m_jinjieUI.SetRole(m_nowRole);
                    }
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            case Button_Type.BT_Left:
                {
                    // GetSelectRole returns null at either end of m_allRoles, so the click does
                    // nothing there. The neighbour is written to the UI data manager, where
                    // RefreshPlayerInfo reads it.
                    CBaseCreature pCreature = GetSelectRole(true);
                    if (pCreature != null)
                    {
                        CGameWorld.GetUIDataManager().SelectCreature = pCreature;
                        RefreshPlayerInfo();
                    }
                }
                break;
            case Button_Type.BT_Right:
                {
                    CBaseCreature pCreature = GetSelectRole(false);
                    if (pCreature != null)
                    {
                        CGameWorld.GetUIDataManager().SelectCreature = pCreature;
                        RefreshPlayerInfo();
                    }
                }
                break;
            case Button_Type.BT_Tip:
                {
                    TriggerTipButton();
                }
                break;
            case Button_Type.BT_CHUCHU01:
                    TriggerChuChuButton(0);
                break;
            case Button_Type.BT_CHUCHU02:
                    TriggerChuChuButton(1);
                break;
            case Button_Type.BT_CHUCHU03:
                    TriggerChuChuButton(2);
                break;
            case Button_Type.BT_SkillYanShi:
                {
                    // If nothing has been displayed yet, the fight role is used. Its type id and
                    // the creature are stored for the skill showcase, and the scene switches to
                    // client map 999.
                    if (m_selRole == null)
                    {
                        m_selRole = CGameWorld.FightRole();
                    }
                    if (m_selRole != null)
                    {
                        CGameWorld.GetGameHandler().m_showSkillRoleType = m_selRole.GetTypeId();
                        CGameWorld.GetSceneManager().ChangeToClientMap(999, true, false);
                        CGameWorld.GetUIDataManager().SelEctSkillCreature = m_selRole;
                    }
                }
                break;
            case Button_Type.BT_ShengXing:
                {
                    // IsCanShengXing is set by SetRoleInfo (debris count at least the need). With
                    // enough debris the star-up request is sent and the reply arrives in
                    // AddStarReturn. Otherwise the SuiPian panel opens with ChuChu entries filled
                    // from the description.
                    if (m_selRole != null)
                    {
                        if (IsCanShengXing)
                        {
                            CGameWorld.GetRoleManager().SendHeroLvlStar(m_selRole);
                        }
                        else
                        {
                            if (m_suiPianPanel != null)
                            {
                                m_suiPianPanel.SetActive(true);
                            }
                            SetChuChuInfo();
                        }
                    }
                }
                break;
            case Button_Type.BT_SuiPianClose:
                {
                    if (m_suiPianPanel != null)
                    {
                        m_suiPianPanel.SetActive(false);
                    }
                }
                break;
            // BT_Close has no case of its own and lands here, as would any unlisted index. If
            // zhaohuanpanel exists it is shown again and refreshed with its current metier;
            // otherwise the panel is closed through the UI data manager.
            default:
                {
					IcCommonUIManager.Instance.DeleteWindow("attributepanel");
	                if (CGameWorld.GetUIManager().IsHasWindow("zhaohuanpanel"))
	                {
	                    IcCommonUIManager.Instance.SetWindow("zhaohuanpanel", true);
	                    IcCommonUIManager.Instance.SetGameBackground(1f, true);
	                    if (IcCommonUIManager.Instance.ZhaoHuanPanelManage != null)
	                    {
	                        int metier = IcCommonUIManager.Instance.ZhaoHuanPanelManage.NowMetier;
	                        IcCommonUIManager.Instance.ZhaoHuanPanelManage.UpdateInfo(metier);
	                    }
	                }
	                else
	                {
	                    CGameWorld.GetUIDataManager().CloseShowPanel("attributepanel");
	                }
				}
                break;
        }
    }
    /// <summary>
    /// Like the other write-only properties below, this setter silently does nothing when the
    /// inspector field is unassigned.
    /// </summary>
    private bool TipObjEnable
    {
        set
        {
            if (m_tipobj != null)
            {
                m_tipobj.SetActive(value);
            }
        }
    }
    private string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }
    private Vector3 TipBgVector
    {
        set
        {
            if (m_tipBg != null)
            {
                m_tipBg.cachedTransform.localScale = value;
            }
        }
    }
    /// <summary>
    /// While the press lasts the tip shows the hero description. The background width is the
    /// label's relative width times its scale plus 20, with a height of 30; for example, relative
    /// width 10 and scale 20 give 220 by 30. Nothing happens without a displayed hero.
    /// </summary>
    void OnTriggerButtonPressed(GameObject go, bool isPressed)
    {
        if (m_selRole != null)
        {
            TipObjEnable = isPressed;
            if (isPressed)
            {
                Tip = m_selRole.GetDesc();
                if (m_tip != null)
                {
                    TipBgVector =  new Vector3(m_tip.relativeSize.x * m_tip.cachedTransform.localScale.x + 20f, 30, 0f);
                }
            }
        }
    }
    /// <summary>
    /// Each part's active state is inverted. If the two parts start opposite to each other, each
    /// click keeps exactly one of them visible.
    /// </summary>
    private void TriggerTipButton()
    {
        if (m_chuchuPart == null || m_noChuchuPart == null)
        {
            return;
        }
        m_chuchuPart.SetActive(!m_chuchuPart.activeSelf);
        m_noChuchuPart.SetActive(!m_noChuchuPart.activeSelf);
    }

    private string SuiPianName
    {
        set
        {
            if (m_suiPianName != null)
            {
                m_suiPianName.text = value;
            }
        }
    }

    private string SuiPianIcon
    {
        set
        {
            if (m_suiPianIcon != null)
            {
                m_suiPianIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// Fills the SuiPian panel: the hero name, the icon of the debris item it needs, and up to
    /// three ChuChu labels parsed from the hero description. An empty description returns after the
    /// name and icon, before m_chuchustr or the labels are touched.
    /// </summary>
    private void SetChuChuInfo()
    {
        if (m_selRole == null)
        {
            return;
        }
        SuiPianName = m_selRole.QualityName;
        CIsItem pDebris = CGameWorld.GetItemManager().Search(m_selRole.GetNeedDebrisTypeId());
        if (pDebris != null)
        {
            SuiPianIcon = pDebris.IconSprite;
        }
        string desc = m_selRole.GetDesc();
        if (string.IsNullOrEmpty(desc))
        {
            return;
        }
        // Splits on either ';' or the full-width '；'. Example: "101;102" gives slots "101", "102"
        // and an empty third slot. Entries past the third are ignored.
        string[] strs = desc.Split(';', '；');
        for (int tool = 0; tool < MAX_CHUCHU_NUM; tool++)
        {
            if (tool < strs.Length)
            {
                m_chuchustr[tool] = strs[tool];
            }
            else
            {
                m_chuchustr[tool] = string.Empty;
            }
        }

        for (int tool = 0; tool < MAX_CHUCHU_NUM; tool++)
        {
            if (m_chuchuLabs[tool] != null)
            {
                if (string.IsNullOrEmpty(m_chuchustr[tool]))
                {
                    m_chuchuLabs[tool].text = string.Empty;
                }
                else
                {
                    // A numeric entry is treated as a map id and formatted from map settings; any
                    // other text is shown as written. A map id with no settings leaves that label
                    // unchanged.
                    int mapId = 0;
                    if (!int.TryParse(m_chuchustr[tool], out mapId))
                    {
                        m_chuchuLabs[tool].text = m_chuchustr[tool];
                    }
                    else
                    {
                        IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
                        if (pMapSetting != null)
                        {
                            string strDesc = string.Empty;
                            // A map with zero stars is labelled TextNoOpen. A limited map shows
                            // remaining/limit; for example, limit 3 with 1 entry gives "(2/3)".
                            // Unlimited, started maps get no suffix.
                            if (CGameWorld.MainRole().GetGuanStar((short)mapId) == 0)
                            {
                                strDesc = Language.Get("TextNoOpen");
                            }
                            else if (pMapSetting.limitNum > 0)
                            {
                                int enterTime = CGameWorld.MainRole().GetGuanNum((short)pMapSetting.id);
                                strDesc = string.Format("({0}/{1})", pMapSetting.limitNum - enterTime, pMapSetting.limitNum);
                            }
                            int landId = IcWorldMap.instance.GetLandIdByMapId(mapId);
                            // The difficulty text is TextNormal for dungeonDifficulty 0 and
                            // TextKunNan for any other value.
                            string nanDu = pMapSetting.dungeonDifficulty == 0 ? Language.Get("TextNormal") : Language.Get("TextKunNan");
                            stMapNodeTrace maptrance = IcWorldMap.instance.FindLevelTrace(landId);
                            // Without a land trace only the map name is used; with one, the trace
                            // name is prefixed in [ffae00] colour markup. Difficulty and status
                            // are appended only when the status text is not empty.
                            if (maptrance == null)
                            {
                                if (string.IsNullOrEmpty(strDesc))
                                {
                                    m_chuchuLabs[tool].text = pMapSetting.trimName;
                                }
                                else
                                {
                                    m_chuchuLabs[tool].text = string.Format("{0} {1} {2}", pMapSetting.trimName, nanDu, strDesc);
                                }

                            }
                            else
                            {
                                string strName = string.Format("[ffae00]{0}[-]_{1}", maptrance.name, pMapSetting.trimName);
                                if (string.IsNullOrEmpty(strDesc))
                                {
                                    m_chuchuLabs[tool].text = strName;
                                }
                                else
                                {
                                    m_chuchuLabs[tool].text = string.Format("{0} {1} {2}", strName, nanDu, strDesc);
                                }
                            }

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Jumps to a ChuChu source map. Only numeric entries act. A map with zero stars does nothing,
    /// as does a limited map with no entries left, e.g. limit 3 with 3 entries.
    /// </summary>
    private void TriggerChuChuButton(int index)
    {
        if (index < 0 || index > MAX_CHUCHU_NUM)
        {
            return;
        }
        if (string.IsNullOrEmpty(m_chuchustr[index]))
        {
            return;
        }
        int mapId = 0;
        if (!int.TryParse(m_chuchustr[index], out mapId))
        {
            return;
        }
        IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(mapId);
        if (pMapSetting != null)
        {
            if (CGameWorld.MainRole().GetGuanStar((short)mapId) == 0)
            {
            }
            else
            {
                if (pMapSetting.limitNum > 0)
                {
                    int enterTime = CGameWorld.MainRole().GetGuanNum((short)pMapSetting.id);
                    if ((pMapSetting.limitNum - enterTime) <= 0)
                    {
                        return;
                    }
                }
                // Hides this window rather than deleting it and records ECT_RolePanel as the close
                // type. It then opens the world map with the chosen map id as TaskMapId.
                CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_RolePanel;
                IcCommonUIManager.Instance.SetWindow("attributepanel", false);
                CGameWorld.GetUIDataManager().IsTask = false;
                IcCommonUIManager.Instance.ShowWindow("worldmapui", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.SetGameBackground(0f, false);
                IcCommonUIManager.Instance.TaskMapId = mapId;
                IcCommonUIManager.Instance.IsOpenWorldMap = true;
                IcWorldMap.instance.Open();
            }
        }
    }
    /// <summary>
    /// Deactivates every tab; Start relies on this before InitTriggers.
    /// </summary>
    private void ClearPanel()
    {
        for (int i = 0; i < MAX_CHANGE_NUM; ++i)
        {
            if (m_allPanels[i] != null)
            {
                m_allPanels[i].SetActive(false);
            }
        }
    }

    private string SkillAttrSprite
    {
        set
        {
            if (m_skillAttrSprite != null)
            {
                m_skillAttrSprite.spriteName = value;
            } 
        }
    }

    /// <summary>
    /// Activates the tab matching m_changeType and deactivates the rest. RefreshPlayerInfo runs
    /// only when the target goes from inactive to active, so clicking the tab already shown does
    /// nothing.
    /// </summary>
    private void ShowSelPanel()
    {
        int index = (int)m_changeType;
        for (int i = 0; i < MAX_CHANGE_NUM; ++i)
        {
            if (m_allPanels[i] != null)
            {
                if (i == index)
                {
                    if (!m_allPanels[i].activeSelf)
                    {
                        m_allPanels[i].SetActive(true);
                        RefreshPlayerInfo();
                    }
                }
                else
                {
                    if (m_allPanels[i].activeSelf)
                    {
                        m_allPanels[i].SetActive(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Public entry used by tab switches, Left/Right, and the EndWait callback.
    /// </summary>
    public void RefreshPlayerInfo()
    {
        CacheAtlas();
        // The UI data manager's SelectCreature wins; the fight role is the fallback. If neither
        // exists, nothing is updated.
        m_selRole = CGameWorld.GetUIDataManager().SelectCreature;
        if (m_selRole == null)
        {
            m_selRole = CGameWorld.FightRole();
        }
        if (m_selRole == null)
        {
            return;
        }

        // IsExistRole must be settled before SetRoleInfo and SetIsCanClick, because both branch on
        // it.
        IsExistRole = false;
        // Looked up by type id. When owned, m_selRole becomes the player's own instance, so the
        // stats shown are the player's rather than the template's.
        m_nowRole = CGameWorld.MainRole().FindServantByTypeId(m_selRole.GetTypeId());
        if (m_nowRole != null)
        {
            m_selRole = m_nowRole;
            IsExistRole = true;
        }
        SetRoleInfo();

        SetSelPanel();
        SetIsShowLeftRightButton();
        SetIsCanClick();

    }
    private bool IsExistRole
    {
        get;
        set;
    }
    private bool IsCanShengXing
    {
        get;
        set;
    }
    private string IsShengXingOrChuChuLab
    {
        set
        {
            if (m_isShengXingOrChuChuLab != null)
            {
                m_isShengXingOrChuChuLab.text = value;
            }
        }
    }
    /// <summary>
    /// Indices 2, 11, 12 and 0 are BT_JinJie, BT_ZhuHun, BT_MeiLi and BT_Back. For an unowned hero
    /// they are greyed via SetSpritesAtlas(true) and their BoxColliders disabled; an owned hero
    /// reverses both. Only the JinJie slot is null-checked, so the other three must be assigned and
    /// carry a BoxCollider.
    /// </summary>
    private void SetIsCanClick()
    {
        if (m_allButtons[(int)Button_Type.BT_JinJie] != null)
        {
            if (!IsExistRole)
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[2], true);
                m_allButtons[2].GetComponent<BoxCollider>().enabled = false;
            
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[11], true);
                m_allButtons[11].GetComponent<BoxCollider>().enabled = false;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[12], true);
                m_allButtons[12].GetComponent<BoxCollider>().enabled = false;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[0], true);
                m_allButtons[0].GetComponent<BoxCollider>().enabled = false;


                if (null != m_skillShow)
                {
                    m_skillShow.SetActive(false);
                }

                // The ShengXing button label reads TextChuChu for unowned heroes and TextShengXing
                // for owned ones.
                IsShengXingOrChuChuLab = Language.Get("TextChuChu");
            }
            else
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[2], false);
                m_allButtons[2].GetComponent<BoxCollider>().enabled = true;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[11], false);
                m_allButtons[11].GetComponent<BoxCollider>().enabled = true;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[12], false);
                m_allButtons[12].GetComponent<BoxCollider>().enabled = true;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[0], false);
                m_allButtons[0].GetComponent<BoxCollider>().enabled = true;

                if (null != m_skillShow)
                {
                    m_skillShow.SetActive(true);
                }

                IsShengXingOrChuChuLab = Language.Get("TextShengXing");
            }
        }
    }
    private string RoleName
    {
        set
        {
            if (m_roleName != null)
            {
                m_roleName.text = value;
            }
               
        }
    }
    private string RoleFlag
    {
        set
        {
            if (m_roleFlag != null)
            {
                m_roleFlag.text = value;
            }
        }
    }
    private string RoleLvl
    {
        set
        {
            if (m_roleLvl != null)
            {
                m_roleLvl.text = value;
            }
        }
    }
    private string RoleZhanLi
    {
        set
        {
            if (m_roleZhanLi != null)
            {
                m_roleZhanLi.text = value;
            }
        }
    }
    private string RoleExp
    {
        set
        {
            if (m_roleExp != null)
            {
                m_roleExp.text = value;
            }
        }
    }

    private string RoleMoHun
    {
        set
        {
            if (m_roleMoHun != null)
            {
                m_roleMoHun.text = value;
            }
        }
    }

    private bool AdvanceTip
    {
        set
        {
            if (m_advanceTip != null)
            {
                m_advanceTip.enabled = value;
            }
        }
    }
    private bool ZhuHunTip
    {
        set
        {
            if(m_zhuhunTip != null)
            {
                m_zhuhunTip.enabled = value;
            }
        }
    }
    private bool SkillTip
    {
        set
        {
            if (m_skillTip != null)
            {
                m_skillTip.enabled = value;
            }
        }
    }

    private float RoleSlider
    {
        set
        {
            if (m_roleSlider != null)
            {
                m_roleSlider.sliderValue = value;
            }
        }
    }

    private string ShengXingNum
    {
        set
        {
            if (m_shengXingNum != null)
            {
                m_shengXingNum.text = value;
            }
        }
    }

    private float ShengXingSlider
    {
        set
        {
            if (m_shengXingSlider != null)
            {
                m_shengXingSlider.fillAmount = value;
            }
        }
    }

    /// <summary>
    /// Fills the header, stars, model, JinJie material progress, skill tip, and ShengXing debris
    /// bar. Its last step sets IsCanShengXing for the ShengXing button.
    /// </summary>
    private void SetRoleInfo()
    {
        if (m_selRole == null)
        {
            return;
        }
        if (m_chuchuPart == null || m_noChuchuPart == null)
        {
            return;
        }
        // Whatever the ownership check sets, the if/else that follows decides m_noChuchuPart's
        // final state: hidden on the ZhuHun tab, shown otherwise.
        if (!IsExistRole)
        {
            m_noChuchuPart.SetActive(IsExistRole);
        }
        if (m_changeType == Change_Type.CT_ZhuHun)
        {
            m_noChuchuPart.SetActive(false);
        }
        else
        {
            m_noChuchuPart.SetActive(true);
        }
        // A positive display quality is appended to the name; for example, quality name "X" with 2
        // gives "X +2".
        int addQuality = m_selRole.GetShowQuality();
        if (addQuality > 0)
        {
            RoleName = string.Format("{0} +{1}", m_selRole.QualityName, addQuality);
        }
        else
        {
            RoleName = m_selRole.QualityName;
        }

        RoleFlag = GetFlagToString(m_selRole.GetAttr((int)IPD.FLAG));
        int roleLvl = m_selRole.GetAttr((int)IPD.LEVEL);
        RoleLvl = string.Format("{0}: {1}", Language.Get("ROLE_ATTR_22"), roleLvl);
        RoleZhanLi = string.Format("{0}: {1}", Language.Get("ZhanLi"), m_selRole.GetZhanLi());
        // The exp line shows current exp against the amount the role manager lists for the current
        // level.
        int lvlExpFull = CGameWorld.GetRoleManager().GetLevelExe(roleLvl);
        RoleExp = string.Format("{0}: {1}/{2}", Language.Get("ROLE_ATTR_23"), m_selRole.GetAttr((int)IPD.LEVEL_EXP), lvlExpFull);

        SetRoleStar();
        // Owned heroes show their own role. Unowned ones get a fresh preview role on each refresh;
        // CreateRole resets m_roleTypeId, so the model is always rebuilt for a preview.
        if (IsExistRole)
        {
            SetRoleModeView(m_nowRole);
        }
        else
        {
            this.CreateRole();
            if (m_modeRole != null)
            {
                SetRoleModeView(m_modeRole);
            }
        }

        CIsItem item;
        // -1 or a null item means no JinJie material applies (top quality or no usable table
        // entry). The "no" object is shown and an active JinJie function guide is removed.
        int needMatNum = GetNeedMatNum(out item);
        if (needMatNum < 0 || item == null)
        {
            m_advanceObjOk.SetActive(false);
            m_advanceObjNo.SetActive(true);
            if (CGameWorld.GetUIDataManager().INewFunctionId == (int)EFunctionGuideType.EFT_JinJie)
            {
                IcNewGuideManagerUI.Instance.DeleteFunctionGuide(false, EFunctionGuideType.EFT_JinJie);
            }
        }
        if (item != null && needMatNum >= 0)
        {
            m_advanceObjOk.SetActive(true);
            m_advanceObjNo.SetActive(false);
            
            int curMatNum = 0;
            // Debris-type items are counted by the debris manager; every other item type is
            // counted from the backpack.
            if (item.m_eType == EIsType.EIS_ITEM_DEBRIS || item.m_eType == EIsType.EIS_SEVANT_DEBRIS)
            {
                curMatNum = CGameWorld.GetDebrisManage().GetDebrisCount(item.m_iItemID);
            }
            else
            {
                curMatNum = CGameWorld.MainRole().GetBackPack().Count(item.m_iItemID);
            }
            int quality = m_selRole.GetAttr((int)IPD.QUALITY);
            // Quality may only rise below (POWER+1)*10; for example, POWER 1 allows quality up to
            // 19. Once that cap is reached, the label asks for ShengXing first and the material
            // slider hides.
            bool isCanOpen = quality < (m_selRole.GetAttr((int)IPD.POWER) + 1) * 10;
            bool isCanUp = true;
            if (quality < stQualityLvlInfo.Max)
            {
                isCanUp = false;
            }
            if (isCanUp || !isCanOpen)
            {
                RoleMoHun = Language.Get("Text_AfterShengXingCanJinJie");
                m_roleSlider.gameObject.SetActive(false);
            }
            else
            {
                RoleMoHun = string.Format("{0}/{1}", curMatNum, needMatNum);
                m_roleSlider.gameObject.SetActive(true);
            }

            // The ratio is written only for a positive need, which avoids a division by zero; for
            // example, 3 of 6 gives 0.5.
            if (needMatNum > 0)
            {
                RoleSlider = (float)curMatNum / (float)needMatNum;
            }

            if (m_nowRole != null)
            {
                AdvanceTip = m_nowRole.IsCanAdvance();
            }
            else
            {
                AdvanceTip = false;
            }
            int skillPoint = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_SkillPoint);
            // The skill tip appears once the main role holds at least 10 skill points.
            if (skillPoint >= 10)
            {
                SkillTip = true;
            }
            else
            {
                SkillTip = false;
            }
        }

        
        int debrisNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_selRole.GetNeedDebrisTypeId());
        // The required debris count depends on the star count and on ownership, so an owned hero
        // is asked with true.
        int needDebrisNum = m_selRole.GetNeedDebrisNumByStar(false);
        if (IsExistRole)
        {
            needDebrisNum = m_selRole.GetNeedDebrisNumByStar(true);
        }
        //是否有魔魂
        ZhuHunTip = false;
        float debrisSliderValue = 1f;
        string showDebrisNum = Language.Get("TextFullStar");
        // Below POWER 4 the bar fills debris/need clamped to 0..1, shown as "d/n"; for example,
        // 15/30 fills half. At POWER 4 or more, i.e. five stars when MAX_STAR_NUM is 5, the bar is
        // full and shows the raw count.
        if (m_selRole.GetAttr((int)IPD.POWER) < 4)
        {
            debrisSliderValue = Mathf.Clamp01((float)debrisNum / (float)needDebrisNum);
            showDebrisNum = string.Format("{0}/{1}", debrisNum, needDebrisNum);
        }
        else
        {
            debrisSliderValue = 1f;
            showDebrisNum = debrisNum.ToString();
            int zhuhunLv = m_selRole.GetAttr((int)IPD.ZHUHUN);
            // At full stars the ZhuHun tip lights only when the ZhuHun level is below the hero
            // level, and the debris count and Tongban money both strictly exceed the amounts
            // needed for the next ZhuHun level.
            if (zhuhunLv < m_selRole.GetAttr((int)IPD.LEVEL))
            {
                long zhuhunNeedDebrisNum = CGameWorld.GetAffectManger().GetZhuHunNeedCount(zhuhunLv);
                if (debrisNum > zhuhunNeedDebrisNum)
                {
                    int bingDouNum = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban);
                    int zhuhunNeedBingDouNum = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(zhuhunLv);
                    ZhuHunTip = bingDouNum > zhuhunNeedBingDouNum;
                }
            }
        }
        ShengXingSlider = debrisSliderValue;
        ShengXingNum = showDebrisNum;
        IsCanShengXing = debrisNum < needDebrisNum ? false : true;
    }

    /// <summary>
    /// Only flag values 1 to 3 map to a text key; for example, 2 reads "TextRoleFlag2". Any other
    /// value gives an empty string.
    /// </summary>
    private string GetFlagToString(int index)
    {
        if (index > 0 && index < 4)
        {
            return Language.Get(string.Format("TextRoleFlag{0}",index));
        }
        return string.Empty;
    }
    /// <summary>
    /// Lights POWER+1 stars. For example, POWER 2 fills stars 0 to 2 and empties 3 and 4. The loop
    /// stops at the first unassigned slot.
    /// </summary>
    void SetRoleStar()
    {
        int maxRoleStar = m_selRole.GetAttr((int)IPD.POWER) + 1;
        for (int tool = 0; tool < MAX_STAR_NUM; tool++)
        {
            if (m_roleStars[tool] == null)
            {
                break;
            }
            if (tool >= maxRoleStar)
            {
                m_roleStars[tool].spriteName = STAR_EMPTY_STR;
            }
            else
            {
                m_roleStars[tool].spriteName = STAR_FULL_STR;
            }
        }
    }

    /// <summary>
    /// Returns how many items the next quality step needs and sets item to that item; -1 and a null
    /// item mean no step applies. Top quality and a missing quality table entry both give -1, the
    /// latter with an error log.
    /// </summary>
    private int GetNeedMatNum(out CIsItem item)
    {
        item = null;
        if (m_selRole == null)
        {
            return -1;
        }
        int iTypeId = m_selRole.GetTypeId();
        int iQuality = m_selRole.GetAttr((int)IPD.QUALITY);
        if (iQuality >= stQualityLvlInfo.Max)
        {
            return -1;
        }
        stQualityLvlInfo pQualityInfo = CGameWorld.GetRoleManager().GetQualityLvl(iQuality);
        if (pQualityInfo == null)
        {
            IcLog.LogError(string.Format("Can't Find RoleQuality Info, iTypeId={0},iQuailty={1}", iTypeId, iQuality));
            return -1;
        }
        // Checks the two material slots in order and returns the first with a positive id, a
        // positive count and an item the item manager knows.
        for (int iTol = 0; iTol < 2; iTol++)
        {
            if (pQualityInfo.m_iItemId[iTol] < 1 || pQualityInfo.m_iItemNum[iTol] < 1) continue;
            CIsItem pIsItem = CGameWorld.GetItemManager().Search(pQualityInfo.m_iItemId[iTol]);
            if (pIsItem == null)
            {
                continue;
            }
            item = pIsItem;
            return pQualityInfo.m_iItemNum[iTol];
        }
        if (m_selRole.GetAttr((int)IPD.LEVEL) < pQualityInfo.m_iOpenLvl)
        {
            return -1;
        }
        return -1;
    }

    /// <summary>
    /// Pushes the current hero into whichever tab is active. Each tab component is fetched from its
    /// m_allPanels slot on first use.
    /// </summary>
    private void SetSelPanel()
    {
        int index = (int)m_changeType;
        switch (m_changeType)
        {
            case Change_Type.CT_Attr:
                {
                    if (m_heroInfoUI == null)
                    {
                        m_heroInfoUI = m_allPanels[index].GetComponent<IcHeroInfoUi>();
                    }
                    if (m_heroInfoUI != null)
                    {
                        m_heroInfoUI.UpdateRole(m_selRole);
                    }
                }
                break;
            case Change_Type.CT_Skill:
                {
                    
                    if (m_attributeSkillUI == null)
                    {
                        m_attributeSkillUI = m_allPanels[index].GetComponent<IcAttributeSkillUI>();
                    }

                    if (m_attributeSkillUI != null)
                    {
                        m_attributeSkillUI.SetSkillInfo(m_selRole);
                    }

                }
                break;
            case Change_Type.CT_ZhuHun:
                {
                    if (m_attributeZhuHunUI == null)
                    {
                        m_attributeZhuHunUI = m_allPanels[index].GetComponent<IcHeroZhuHunUi>();
                    }
                    if (m_attributeZhuHunUI != null)
                    {
                        // The as cast yields null when the displayed creature is not an IcRole,
                        // and that null is what the ZhuHun tab receives.
                        m_attributeZhuHunUI.UpdateRole(m_selRole as IcRole);
                    }
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Replaces any previous preview role with a new one of the selected type, using a fresh id
    /// from the app. It resets m_roleTypeId to -1 so that SetRoleModeView rebuilds the model.
    /// </summary>
    private void CreateRole()
    {
        if (m_modeRole != null)
        {
            m_modeRole.Delete();
            m_roleTypeId = -1;
        }
        if (m_selRole != null)
        {
            long createId = CGameWorld.GetApp().CreateId();
            m_modeRole = CGameWorld.GetRoleManager().CreateRole(m_selRole.GetTypeId(), createId, false, false, false);
        }
    }

    void SetRoleModeView(IcRole pRole)
    {
        if (m_modeView != null && pRole != null)
        {
            // The model is rebuilt only when the hero type changes or a new preview role replaced
            // the old one. m_roleTypeId starts at -1, so the first call always builds. Browsing
            // back to the same owned type skips DestroyShow/CreateShow.
            if (m_roleTypeId == pRole.GetTypeId())
            {
                return;
            }
            m_roleTypeId = pRole.GetTypeId();
            pRole.DestroyShow();
            pRole.CreateShow(pRole == CGameWorld.FightRole());
            m_modeView.role = pRole;
            m_modeView.RefreshView();
        }
    }

    /// <summary>
    /// Order used by Left/Right navigation. It is loaded in Start and reloaded by GetRoleIndex if
    /// it is still empty.
    /// </summary>
    private List<CBaseCreature> m_allRoles = new List<CBaseCreature>();
    void InitServantRole()
    {
       m_allRoles = CGameWorld.MainRole().GetBasecreatureListByLvl();
    }
    /// <summary>
    /// Returns the neighbour of the displayed hero in m_allRoles, or null past either end. For
    /// example, at index 0 a left request returns null.
    /// </summary>
    private CBaseCreature GetSelectRole(bool isLeft)
    {
        int roleIndex = GetRoleIndex();
        if (roleIndex < 0)
        {
            return null;
        }
        if (isLeft)
        {
            roleIndex--;
            if (roleIndex < 0)
            {
                return null;
            }
            return m_allRoles[roleIndex];
        }
        roleIndex++;
        if (roleIndex >= m_allRoles.Count)
        {
            return null;
        }
        return m_allRoles[roleIndex];
    }
    /// <summary>
    /// Matches by type id rather than by instance, because m_selRole may be the fight role or the
    /// owned servant object. A hero not in the list gives -1, which hides both arrows.
    /// </summary>
    private int GetRoleIndex()
    {
        if (m_allRoles.Count == 0)
        {
            m_allRoles = CGameWorld.MainRole().GetBasecreatureListByLvl();
        }
        if (m_selRole == null)
        {
            return -1;
        }
        for (int tool = 0; tool < m_allRoles.Count; tool++)
        {
            if (m_selRole.GetTypeId() == m_allRoles[tool].GetTypeId())
            {
                return tool;
            }
        }
        return -1;
    }
    private void SetIsShowLeftRightButton()
    {
        int leftIndex = (int)Button_Type.BT_Left;
        int rightIndex = (int)Button_Type.BT_Right;
        if (m_allButtons[leftIndex] == null || m_allButtons[rightIndex] == null)
        {
            return;
        }
        // Each arrow is visible only when a neighbour exists on its side.
        m_allButtons[leftIndex].SetActive(GetSelectRole(true)  == null ? false : true);
        m_allButtons[rightIndex].SetActive(GetSelectRole(false) == null ? false : true);
    }
    public void BeginWait()
    {
        // Starts the hero wait with EndWait as its callback, so the panel refreshes when the wait
        // ends.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
    }
    public void EndWait()
    {
        RefreshPlayerInfo();
    }

    public void UpdateSkillPoint()
    {
    }

    /// <summary>
    /// Forwards the JinJie reply to the window opened by BT_JinJie and closes the hero wait. With
    /// no such window, neither step runs here.
    /// </summary>
    public void JinjieReturn(CG_CmdPacket pPacket)
    {
        if (m_jinjieUI != null)
        {
            m_jinjieUI.JinJieReturn(pPacket);
            CloseWait();
        }
    }

    /// <summary>A hero was decomposed: the attributes tab shows what it paid.</summary>
    public void AwardDecompose()
    {
        if (m_heroInfoUI != null)
        {
            m_heroInfoUI.AwardDecompose();
        }
    }

    /// <summary>
    /// Uses the ZhuHun tab component cached by SetSelPanel and the displayed hero. On success the
    /// tab redraws and scrolls; on failure a message is queued.
    /// </summary>
    public void ZhuHunReturn(bool bSucceed)
    {
        m_attributeZhuHunUI.UpdateRoleInfo(true);
        if (bSucceed)
        {
            m_attributeZhuHunUI.UpdateDisplay(false);
            m_attributeZhuHunUI.ScrollDisplay();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Msg_ZhuHunShiBai"));
        }

        int debrisNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_selRole.GetNeedDebrisTypeId());
        // The debris label is rewritten as a raw count, the same format SetRoleInfo uses at full
        // stars.
        ShengXingNum = debrisNum.ToString();
    }
    private bool SkillDetailEnable
    {
        set
        {
            if (m_skillDetail != null)
            {
                m_skillDetail.SetActive(value);
            }
        }
    }

    private string SkillHeroLvl
    {
        set
        {
            if (m_skillHeroLvl != null)
            {
                m_skillHeroLvl.text = value;
            }

        }
    }
    private string SkillCooldown
    {
        set
        {
            if (m_skillCooldown != null)
            {
                m_skillCooldown.text = value;
            }

        }
    }
    private string SkillDesc
    {
        set
        {
            if (m_skillDesc != null)
            {
                m_skillDesc.text = value;
            }

        }
    }

    /// <summary>
    /// Press shows the skill detail and release hides it. The required hero level is the level-info
    /// value plus m_iLevel minus 1; for example, a value of 10 at skill level 3 gives 12. Passive
    /// skills show TextPassiveSkill instead of a cooldown.
    /// </summary>
    public void SetSkillDetail(bool isPress, CBaseSkill skill)
    {
        if (isPress)
        {
            if (skill == null || m_selRole == null)
            {
                return;
            }
            SkillDetailEnable = isPress;
            SkillHeroLvl = string.Format(Language.Get("FormatNeedHeroLvl"), skill.m_pAttrInfo.GetLevelInfo(skill.m_iLevel, (int)EItemAttribute.EIA_HeroLvl) + skill.m_iLevel - 1);
            bool isPassive = m_selRole.IsPassiveSkill(skill.m_iTypeId);
            if (isPassive)
            {
                SkillCooldown = Language.Get("TextPassiveSkill");
            }
            else
            {
                // The cd attribute is divided by 1000 before it is formatted with "G".
                float cd = skill.GetValidAttr((int)ESkillAttr.ESA_cd) / 1000;
                SkillCooldown = string.Format(Language.Get("FormatCoolTime"), cd.ToString("G"));
            }
            SkillDesc = skill.GetCurInfo();
        }
        else
        {
            SkillDetailEnable = isPress;
        }
    }

    /// <summary>
    /// Holds the four counted attributes before the star change, then their deltas;
    /// ShowZhaoHuanSecond reads it.
    /// </summary>
    private int[] m_addAttr = new int[MAX_CHANGE_NUM];
    /// <summary>
    /// Reads the reply in this order: sbyte result, int data id, sbyte new star, short skill id. A
    /// non-success result shows its message and stops; an unknown servant stops silently.
    /// </summary>
    public void AddStarReturn(CG_CmdPacket pPacket)
    {
        EToClientMsg result = (EToClientMsg)pPacket.ReadSByte();
        if (result != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(result);
            return;
        }
        int dataId = pPacket.ReadInt();
        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(dataId);
        if (pRole == null)
        {
            return;
        }
        // Takes a snapshot before SetStar so that the second loop leaves only the gain; for
        // example, 100 before and 130 after stores 30.
        for (int atttIndex = 0; atttIndex < MAX_CHANGE_NUM; atttIndex++)
        {
            m_addAttr[atttIndex] = pRole.GetValidAttr(CRoleDefine.g_iCountAttrIndex[atttIndex]);
        }
        sbyte cStar = pPacket.ReadSByte();
        pRole.SetStar(cStar);
        short iSkillId = pPacket.ReadShort();
        // A positive skill id announces the skill gained along with the hero's name.
        if (iSkillId > 0)
        {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iSkillId);
            if (pSkill != null)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatAdvanceSuccess"), pRole.BracketsName, pSkill.GetName()));
            }
        }
        for (int atttIndex = 0; atttIndex < MAX_CHANGE_NUM; atttIndex++)
        {
            m_addAttr[atttIndex] = pRole.GetValidAttr(CRoleDefine.g_iCountAttrIndex[atttIndex]) - m_addAttr[atttIndex];
        }
        ShowZhaoHuanSecond(pRole, false);
    }

    /// <summary>
    /// Only the non-ZhuHun path does anything. It destroys any previous ShengXing window and builds
    /// green "name: +value" lines for the positive deltas only, then adds a new window at z -300
    /// under m_lvlTwoPanel.
    /// </summary>
    public void ShowZhaoHuanSecond(IcRole pRole, bool bZhaoHuan)
    {
        
        if (!bZhaoHuan)
        {
            if (m_shengXingUI != null)
            {
                CUtil.Destroy(m_shengXingUI.gameObject);
            }
            if (m_shengXingpanel != null)
            {
                int addValue = 0;
                List<string> str = new List<string>();
                for (int ToolAddTemp = 0; ToolAddTemp < 4; ToolAddTemp++)
                {
                    addValue = m_addAttr[ToolAddTemp];
                    if (addValue > 0)
                    {
                        str.Add(string.Format("[00ff00]{0}: +{1}[-]",CRoleDefine.GetRoleAttrString(CRoleDefine.g_iCountAttrIndex[ToolAddTemp]), addValue));
                    }
                }
                GameObject childObject = CUtil.AddChild(m_lvlTwoPanel, m_shengXingpanel);
                childObject.transform.localPosition = new Vector3(0, 0, -300f);
                m_shengXingUI = childObject.GetComponent<IcShengXingUI>();
                if (m_shengXingUI != null)
                {
                    m_shengXingUI.SetShengXingRole(pRole, str);
                }
            }
        }
    }
    /// <summary>
    /// Adds a material default popup for the given id, naming attributepanel as the panel it
    /// belongs to; it does nothing if the parent or the prefab is unassigned.
    /// </summary>
    public void SetDefaultTip(int id)
    {
        if ((m_materialDefaultParent != null) && (m_materialDefaultPrefab != null))
        {
            GameObject childObject = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
            IcMaterialDefaultUI matDefaultUI = childObject.GetComponent<IcMaterialDefaultUI>();
            if (matDefaultUI != null)
            {
                matDefaultUI.SetMaterialDeafault(id,"attributepanel");
            }
        }
    }
}
