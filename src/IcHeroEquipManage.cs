/*
 * Drives a hero equipment screen: a backpack grid split into six tabs, a hero panel, role
 * attribute labels, a fight-value change label and gem-slot operations. Start subscribes to slot
 * clicks and builds the first state. A tab click stores the tab in m_selectButtonNum, and
 * TriggerButtonEvent rebuilds the grid only when that differs from m_compareNum, so every forced
 * refresh first sets m_compareNum to -1. Clicking an item or a creature goes through
 * OnSelectedSlot, which either spawns a detail prefab under m_levelTwoParent or switches role
 * through SetClickEffect and UpdateRole. Equipped-attribute totals are kept in m_oldDict and
 * m_newDict to show gains and losses. The equip-all and unequip-all gem actions send one slot per
 * call and continue from updateHeroGem while their flags stay set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class IcHeroEquipManage: IcFightServantUI
{
    public CIsObject m_NowItem = null;
    /// <summary>
    /// Local y the grid parent is scrolled back to by ClearBack each time the grid is rebuilt.
    /// </summary>
    private const float m_sourcePanelPosY = 200;			//源面板y位置

    /// <summary>
    /// Tab indices 0 to 5, matching the order of m_itemOperateButtons, m_allButtonSprs and the
    /// cases in TriggerButtonEvent.
    /// </summary>
    private const int EQUIP_EQUIP_NUM = 0;
    private const int EQUIP_SHIPIN_NUM = 1;
    private const int EQUIP_BAOWU_NUM = 2;
    private const int EQUIP_PROPS_NUM = 3;
    private const int EQUIP_SUIPIAN_NUM = 4;
    private const int EQUIP_GEMSTONE_NUM = 5;
    /// <summary>
    /// Tab count; bounds the sprite loop in SetSelectButtonEffect.
    /// </summary>
    private const int MAX_EQUIP_NUM = 6;

    /// <summary>
    /// Indices into m_prefabs; GetPrefabIndex returns the literal values 0 to 3 that match the
    /// first four, and TriggerSellButton uses SELL_PREFAB_INDEX.
    /// </summary>
    private const int EQUIP_PREFAB_INDEX = 0;
    private const int BAOWU_PREFAB_INDEX = 1;
    private const int PROPS_PREFAB_INDEX = 2;
    private const int TESHU_PREFAB_INDEX = 3;
    private const int SELL_PREFAB_INDEX = 4;
    private const int MAX_PREFAB_INDEX = 5;

    /// <summary>
    /// Returns the cached field when it is set, otherwise searches the children with
    /// GetComponentInChildren on every read.
    /// </summary>
    private IcHeroEquipMessage m_EquiPMsg { get { return ((this.m_equipMsg != null) ? this.m_equipMsg : this.GetComponentInChildren<IcHeroEquipMessage>()); }  set { this.m_equipMsg = null; } }
    private IcHeroEquipMessage m_equipMsg = null;

    private UIPopupList m_popList;
    //装备消息

    public IcRole m_NowRole = null;										//当前角色
    public IcModelView m_modelView = null;						//当前角色模型


    private bool m_yiJianSend = false; //是否发送消息默认不发送


    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo = null;	//金钱显示
    [SerializeField]
    private IcHeroItemUi m_heroItem = null;		//装备显示

    [SerializeField]
    private GameObject m_itemsParent = null;	//背包父类
    [SerializeField]
    private GameObject m_itemChild = null;		//背包子类
    private GameObject[] m_weaponItems;
    private GameObject[] m_armorItems;
    /// <summary>
    /// Grid rows for the tab built with bTother true, in the same order as m_backItems, so an index
    /// found in m_backItems also finds that row's GameObject; reallocated on each such rebuild.
    /// </summary>
    private GameObject[] m_propsItems;



    /// <summary>
    /// Items shown in the current grid, in display order; each rebuild replaces the list.
    /// </summary>
    private List<CIsObject> m_backItems = new List<CIsObject>();		//背包物品list
    /// <summary>
    /// Tab that was last rendered; -1 means none, which makes the next TriggerButtonEvent rebuild
    /// whatever tab is selected.
    /// </summary>
    private int m_compareNum = -1;										//对比背包物品

    [SerializeField]
    private GameObject[] m_itemOperateButtons = new GameObject[6];		//武器，饰品，宝物，道具，碎片，宝石按钮
    /// <summary>
    /// Tab the user selected; TriggerButtonEvent renders it and copies it into m_compareNum.
    /// </summary>
    private int m_selectButtonNum = -1;									//选择按钮
    [SerializeField]
    private UISprite[] m_allButtonSprs = new UISprite[6];				//所有Button sprite
    /// <summary>
    /// Items marked through AddSelectedObj; grid rebuilds pass a selected flag for them,
    /// ShowBackItem clears the list after its rebuild, and UpdateBackItem compares its sell counter
    /// against the list's count.
    /// </summary>
    private List<CIsObject> m_selectedObj = new List<CIsObject>();		//选择物品队列

    [SerializeField]
    private UISprite m_selectButtonbg = null;							//选择按钮背景
    [SerializeField]
    private UISprite m_selectButtonEffect = null;						//选择按钮特效

    [SerializeField]
    private GameObject m_fenJieButton = null;							//分解按钮
    [SerializeField]
    private GameObject m_sellButton = null;								//出售按钮
    [SerializeField]
    private GameObject m_yiJianButton = null;
    [SerializeField]
    private GameObject m_unEquipAllGem = null;
    [SerializeField]
    private GameObject m_EquipAllGem = null;
    [SerializeField]
    private GameObject m_backExpansion = null;
    [SerializeField]
    private GameObject m_gemExpansion = null;


    [SerializeField]
    private GameObject m_sellingObj = null;
    /// <summary>
    /// Set while a TriggerYiJianButton batch is running; m_yiJianNum holds how many items the batch
    /// equips, and UpdateRoleAttrInfo counts refreshes against it.
    /// </summary>
    private bool  m_yiJianBool = false;
    private int m_yiJianNum=0;
    [SerializeField]
    private GameObject[] m_prefabs = new GameObject[5];					//预设

    [SerializeField]
    private GameObject m_jumpButton = null;								//一级返回
    [SerializeField]
    private GameObject m_levelTwoParent = null;							//二级父类

    /// <summary>
    /// Counts UpdateBackItem calls while the sell-more flag is on; reset to 0 once it reaches the
    /// selection count.
    /// </summary>
    private int m_sellMoreNum = 0;										//筛选出售数量

    /// <summary>
    /// Both dictionaries map a role attribute id to the summed bonus of the equipped items;
    /// SetAttrEffect compares the old totals against the new ones.
    /// </summary>
    private Dictionary<int, int> m_oldDict = new Dictionary<int, int>();//原始属性
    private Dictionary<int, int> m_newDict = new Dictionary<int, int>();//新属性

    /// <summary>
    /// Start and end local positions of the fight-change label; the rising tween moves it from the
    /// first to the second, and the falling display uses the second.
    /// </summary>
    private Vector3 m_oldPos = new Vector3(180, -110, 0);				//开始位置
    private Vector3 m_currectPos = new Vector3(180, -70, 0);			//当前位置
    /// <summary>
    /// While true, ShowBackItem skips SetAttrEffect.
    /// </summary>
    private bool m_isYiJian = false;									//是否是一键换上
    /// <summary>
    /// False right after UpdateRole; the first SetAttrEffect with an empty m_newDict keeps the
    /// baseline from SetInitRoleAttrValue and sets this, and later such calls clear the baseline
    /// instead.
    /// </summary>
    private bool m_isHandle = false;									//是否第一次处理

    [SerializeField]
    private UILabel m_backCapacity = null;								//背包容量

    [SerializeField]
    private UILabel m_roleFight = null;									//角色战力
    [SerializeField]
    private UILabel m_roleAtt = null;									//角色攻击力
    [SerializeField]
    private UILabel m_roleDef = null;									//角色防御力
    [SerializeField]
    private UILabel m_roleHp = null;									//角色生命力
    [SerializeField]
    private UILabel m_roleFightChange = null;							//角色战力改变

    /// <summary>
    /// m_oldFight is the value shown in the fight label; m_currectFight is the value captured when
    /// an equip change is counted as finished.
    /// </summary>
    private int m_oldFight = 0;
    private int m_currectFight = 0;
    /// <summary>
    /// Refreshes counted so far in the current batch; compared with m_yiJianNum.
    /// </summary>
    private int m_hasYiJianNum = 0;										//已经一键装备的个数

    /// <summary>
    /// Set by UpdateItemByOperateClick before an item is used, read by UpdateRoleAttrInfo and
    /// cleared by SetZhanLiEffect.
    /// </summary>
    private bool isChangeFight = false;									//战斗是否改变

    [SerializeField]
    private UISprite m_hechengTip = null;

    //一级tip提示
    private bool HeChengTip { set { if (m_hechengTip != null) m_hechengTip.enabled = value; } }

    [SerializeField]
    private GameObject m_useNumberPanel = null;

    [SerializeField]
    private GameObject gemEquipPrefab;
    /// <summary>
    /// Gem panel opened by ShowGemPanel and the part info it shows, kept so refreshGemEquippanel
    /// can redraw the same part after a gem change.
    /// </summary>
    private IcGemEquipPanel icgemEquip;
    private EquipPartGemInfo current_partinfo;
    /// <summary>
    /// True while an equip-all or unequip-all gem batch is still running; the trigger handlers
    /// ignore clicks while either is set.
    /// </summary>
    private bool isInEquipAllSlot = false;
    private bool isInunEquipAllSlot = false;

	[SerializeField]
	private GameObject m_gemCombinepanel;
    /// <summary>
    /// 初始化
    /// </summary>
    /// 
    void Start()
    {
        // Removed again in OnDestroy; while subscribed, every slot click anywhere in the UI
        // reaches OnSelectedSlot.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;			//初始化背包Item

        // Both tab fields are still -1 here, so the TriggerButtonEvent inside returns at once;
        // this call only resets the selection, money and attribute labels. The grid is filled
        // later by InitItemType.
        ShowBackItem();															//初始化默认页面为背包
        InitDownPartButtons();													//卖出按钮,一键换上,收拢按钮
        UpdateMoney();															//更新金钱
        InitServant(0);															//用于阵型和装备翻转页面
        InitItemOperateButtons();												//武器，饰品，宝物，道具，宝石等按钮
        // Set after ShowBackItem so that call sees -1; later tab logic treats tab 0 as selected.
        m_selectButtonNum = 0;													//初始为0


        // Fills the grid for tab 0 directly, leaving m_compareNum at -1, so the next
        // TriggerButtonEvent for tab 0 still rebuilds it.
        InitItemType();															//初始化背包显示

        SetTip();

        SetClickEffect(IcCommonUIManager.Instance.g_goToUiRole);
        // Cleared after the call above so the requested target is applied only once.
        if (IcCommonUIManager.Instance.g_goToUiRole != null)
        {
            IcCommonUIManager.Instance.g_goToUiRole = null;
        }

        // Registers this screen globally; OnDestroy clears the reference.
        IcCommonUIManager.Instance.HeroEquipManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        }
        IcCommonUIManager.Instance.HeroEquipManage = null;
    }

    public void UpdateRole(IcRole pRole)
    {
        // A null role falls back to the current fight role, so the screen always has a role to
        // show when the world returns one.
        if (pRole == null)
        {
            m_NowRole = CGameWorld.FightRole();
        }
        else
        {
            this.m_NowRole = pRole;
        }

        UpdateRoleInfo(m_NowRole);

        UpdateRoleAttrInfo();
        // Forces TriggerButtonEvent to rebuild the current tab for the new role; the argument 0 is
        // an item id, not a tab, so the tab in m_selectButtonNum is kept.
        m_compareNum = -1;
        TriggerButtonEvent(0);
        // Resets the attribute baseline to the new role's equipment and empties m_newDict, so the
        // next SetAttrEffect compares against this role and not the previous one.
        m_isHandle = false;
		SetInitRoleAttrValue();
        m_newDict.Clear();
        
    }

    private void ClosePanel()
    {
        CGameWorld.GetUIDataManager().CloseGuideTipPanel("equippanel");
    }
    /// <summary>
    /// 触发关闭其他按钮
    /// </summary>
    public void TriggerOtherButton()
    {
        // Closes the one window recorded in closeType, then resets it to ECT_None; values without
        // a case only get the reset.
        ECloseType closeType = CGameWorld.GetUIDataManager().closeType; 
        switch (closeType)
        {
            case ECloseType.ECT_ActivityPanel://活动
                {
                    IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                }
                break;
            case ECloseType.ECT_WorldMapPanel://世界地图
                {
                    IcCommonUIManager.Instance.DeleteWindow("worldmapui");
                    IcWorldMap.instance.Close();
                }
                break;
            case ECloseType.ECT_ChatPanel://聊天
                {
                    IcCommonUIManager.Instance.DeleteWindow("citychat");
                }
                break;
            case ECloseType.ECT_LibaoPanel://礼包
                {
                    IcCommonUIManager.Instance.DeleteWindow("libaopanel");
                }
                break;
            case ECloseType.ECT_ShopPanel://商店
                {
                    IcCommonUIManager.Instance.DeleteWindow("shoppanel");
                }
                break;
            case ECloseType.ECT_FightSuccenssPanel://47战报
                {
                    IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                }
                break;
            case ECloseType.ECT_MailPanel://邮箱
                {
                    IcCommonUIManager.Instance.DeleteWindow("mailpanel");
                }
                break;
            case ECloseType.ECT_AchievementPanel://成就
                {
                    IcCommonUIManager.Instance.DeleteWindow("achievementpanel");
                }
                break;
        }
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }
    public void UpdateItemByOperateClick(CIsObject pItem)
    {
        if (pItem == null)
        {
            return;
        }
        // Set before OnUse so the refresh that follows the use is counted as a fight change by
        // UpdateRoleAttrInfo.
        this.isChangeFight = true;
        m_heroItem.OnUse(pItem);
    }

    /// <summary>
    /// 当金钱改变时调用
    /// </summary>
    public void UpdateMoney()
    {
        if (null != m_moneyInfo)
            m_moneyInfo.UpdateMoney();
    }

    public override void SetClickEffect(GameObject go, IcRole role)
    {
        // The base handles the selection visual; UpdateRole then reloads the screen, with a null
        // role meaning the fight role.
        base.SetClickEffect(go, role);
        UpdateRole(role);
    }
    /// <summary>
    /// 更新当前角色信息
    /// </summary>
    /// <param name="role">需要更新的角色</param>
    public void UpdateRoleInfo(IcRole role)
    {
        if (m_heroItem != null)
        {
            // The second argument is true only when the shown role is the fight role.
            m_heroItem.UpdateRole(role, role == CGameWorld.FightRole());
        }
    }

    /// <summary>
    /// 更新背包
    /// </summary>
    /// <param name="oType">指定的类型</param>
    /// <param name="bTother">是否指定的类型</param>
    /// <param name="iItemId">消耗品Id</param>
    /// <param name="isUse">是否是使用物品</param>
    private void UpdateBack(EIsType[] oType = null, bool bTother = false, int iItemId = 0, bool isUse = false)
    {
        // With either object missing nothing is rebuilt and the capacity label is not updated.
        if (m_itemsParent == null || m_itemChild == null)
            return;
        // A normal call clears and rebuilds the whole grid; the isUse path only touches the one
        // row of a consumed item.
        if (!isUse)
        {
            ClearBack();
            // bTother false lists backpack items of the given types, sorted by CompareByType; true
            // lists items that are not of those types, sorted by CompareOther, and records their
            // rows in m_propsItems.
            if (bTother == false)
            {
                m_backItems = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().GetItemByTheseType(this.m_NowRole, oType);
                m_backItems.Sort(CompareByType);
                
            }
            else
            {
                m_backItems = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().GetItemNoTheseType(this.m_NowRole, oType);
                m_propsItems = new GameObject[m_backItems.Count];
                m_backItems.Sort(CompareOther);
            }

            for (int i = 0; i < m_backItems.Count; i++)
            {
                GameObject itemUi = CUtil.AddChild(m_itemsParent, (UnityEngine.Object)m_itemChild);
                if(bTother == true)
                    m_propsItems[i] = itemUi;
                IcEquipItem iEquipItem = itemUi.GetComponent<IcEquipItem>();
                if (iEquipItem != null && this.m_NowRole != null)
                {
                    // Rows of items still in m_selectedObj are built in the selected state, so
                    // marks survive a rebuild.
                    if (this.m_selectedObj.Contains(m_backItems[i]))
                        iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[i], true, bTother, this);
                    else iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[i], false, bTother, this);
                }
            }
            m_itemsParent.GetComponent<UIGrid>().Reposition();
        }
        else
        {
            // Looks the item up by object id in the current list; int.MinValue for a missing id
            // falls into the first branch.
            int iPos = GetPropItemIndex(iItemId);
            if (iPos < 0 || iPos >= m_backItems.Count) {
                // Unknown id: rebuilds the whole props grid with isUse false, which also updates
                // the capacity label before the early return.
                UpdateBack(CItemDefine.NoPropType, true, 0);
                this.m_itemsParent.GetComponent<UIGrid>().Reposition();
                return;
            }
            // How many of that item definition remain in the backpack; at 0 the row is destroyed
            // but the list entry stays, so later indices still line up with m_propsItems.
            int backLen = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(m_backItems[iPos].m_pItem.m_iItemID);
            if (backLen < 1)
            {
                UnityEngine.Object.DestroyImmediate(m_propsItems[iPos]);
                this.m_itemsParent.GetComponent<UIGrid>().Reposition();
                this.m_itemsParent.GetComponent<UIDraggablePanel>().Press(true);
                this.m_itemsParent.GetComponent<UIDraggablePanel>().Press(false);
                
            }
            else
            {
                // Some remain: the row is refreshed in place, without the selected flag.
                IcEquipItem iEquipItem = m_propsItems[iPos].GetComponent<IcEquipItem>();
                if (null != iEquipItem)
                {
                    iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[iPos], false, bTother);
                }
            }
        }
        UpdateBackCapacity();
    }

    /// <summary>
    /// Linear search by object id; returns int.MinValue when absent, which callers test as a
    /// negative index.
    /// </summary>
    private int GetPropItemIndex(int itemId)
    {
        for (int i = 0; i < m_backItems.Count; i++)
        {
            if (m_backItems[i].m_oId == itemId)
            {
                return i;
            }
        }
        return int.MinValue;
    }
    /// <summary>
    /// 刷新背包碎片部分
    /// </summary>
    /// <param name="iType">类型</param>
    private void UpdateDebrisBack(EIsType iType)
    {
        if (this.m_itemsParent == null || this.m_itemChild == null) return;
        // SetTip refreshes the indicator that shows whether any debris can be combined.
        ClearBack();
        SetTip();

        // Rows come from the debris manager instead of the backpack, and no sort is applied.
        m_backItems = CGameWorld.GetDebrisManage().GetItemDebrisList();

        for (int i = 0; i < m_backItems.Count; i++)
        {
            GameObject itemUi = CUtil.AddChild(this.m_itemsParent,
                (UnityEngine.Object)this.m_itemChild);
            IcEquipItem iEquipItem = itemUi.GetComponent<IcEquipItem>();
            if (iEquipItem != null && this.m_NowRole != null)
            {
                if (this.m_selectedObj.Contains(m_backItems[i]))
                    iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[i], true);
                else iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[i], false);
            }

        }
        m_itemsParent.GetComponent<UIGrid>().Reposition();
    }

    private void UpdateGemStone()
    {
        if (this.m_itemsParent == null || this.m_itemChild == null) return;
        ClearBack();
        SetTip();
        // Rows come from the gem manager's list, unsorted.
        m_backItems = CGameWorld.GetGemsManage().GetItemGemsList();
        for (int i = 0; i < m_backItems.Count; i++)
        {
            GameObject itemUi = CUtil.AddChild(this.m_itemsParent,(UnityEngine.Object)this.m_itemChild);
            IcEquipItem iEquipItem = itemUi.GetComponent<IcEquipItem>();
            if (iEquipItem != null && this.m_NowRole != null)
            {
                if (this.m_selectedObj.Contains(m_backItems[i]))
                    iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[i], true);
                else iEquipItem.UpdateItemInfo(this.m_NowRole, m_backItems[i], false);
            }
        }
        m_itemsParent.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Called after a gem change: redraws the hero panel, then lets refreshGemEquippanel send the
    /// next step of a running gem batch before the gem grid, labels and combine panel are
    /// refreshed.
    /// </summary>
    public void updateHeroGem()
    {
        if (m_heroItem != null)
        {
            m_heroItem.updateGemView();
        }
        refreshGemEquippanel();
        UpdateGemStone();
        UpdateRoleAttrInfo();
		m_gemCombinepanel.GetComponent<IcGemCombine>().combineCallBack();
    }
    /// <summary>
    /// Ends both gem batches, so refreshGemEquippanel stops issuing further requests.
    /// </summary>
    public void stopEquipOrUnEquipGem()
    {
        isInEquipAllSlot = false;
        isInunEquipAllSlot = false;
    }

    /// <summary>
    /// 清除背包
    /// </summary>
    private void ClearBack()
    {
        if (m_itemsParent != null)
        {
            // The list is emptied here, but every caller assigns a new list right after.
            CUtil.DeleteAllChildren(m_itemsParent);
            m_backItems.Clear();
            // Offset that brings the grid back to m_sourcePanelPosY; for example a parent at y 150
            // gives 200 - 150 = 50, applied after ResetPosition.
            float relativeY = m_itemsParent.transform.localPosition.y;
            relativeY = m_sourcePanelPosY - relativeY;
            m_itemsParent.GetComponent<UIDraggablePanel>().ResetPosition();
            m_itemsParent.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, relativeY, 0));
        }
    }
    /// <summary>
    /// 初始化武器，饰品，宝物，道具，碎片，宝石6个button
    /// </summary>
    private void InitItemOperateButtons()
    {
        // Handlers are wired only if all six buttons are assigned; if any is missing none are,
        // while the jump button is still wired.
        if (!IsItemOperateButtonsNull())
        {
            UIEventListener.Get(m_itemOperateButtons[0]).onClick = TriggetWeaponButton;
            UIEventListener.Get(m_itemOperateButtons[1]).onClick = TriggerShiPinButton;
            UIEventListener.Get(m_itemOperateButtons[2]).onClick = TriggerBaoWuButton;
            UIEventListener.Get(m_itemOperateButtons[3]).onClick = TriggerPropsButton;
            UIEventListener.Get(m_itemOperateButtons[4]).onClick = TriggerSuiPianButton;
            UIEventListener.Get(m_itemOperateButtons[5]).onClick = TriggerGemButton;
        }
        InitJumpButton();
    }

    private bool IsItemOperateButtonsNull()
    {
        // Checks exactly six entries, so the serialized array must hold at least six.
        for (int i = 0; i < 6; i++)
        {
            if (m_itemOperateButtons[i] == null)
                return true;
        }
        return false;
    }

    private void TriggetWeaponButton(GameObject go)
    {
        // Each tab handler stores its index and calls TriggerButtonEvent, which does nothing if
        // that tab is already rendered.
        m_selectButtonNum = 0;
        TriggerButtonEvent(0);
        showBackOrGemView(true);


        // Only the tab 0 and tab 3 handlers and TriggerYiJianButton notify the guide manager.
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void TriggerShiPinButton(GameObject go)
    {
        m_selectButtonNum = 1;
        TriggerButtonEvent(0);
        showBackOrGemView(true);
    }

    private void TriggerBaoWuButton(GameObject go)
    {
        m_selectButtonNum = 2;
        TriggerButtonEvent(0);
        showBackOrGemView(true);
    }

    private void TriggerPropsButton(GameObject go)
    {
        m_selectButtonNum = 3;
        TriggerButtonEvent(0);
        showBackOrGemView(true);

        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    private void TriggerSuiPianButton(GameObject go)
    {
        m_selectButtonNum = 4;
        TriggerButtonEvent(0);
        showBackOrGemView(true);
    }
    /// <summary>
    /// 切换到宝石管理
    /// </summary>
    /// <param name="go"></param>
    private void TriggerGemButton(GameObject go)
    {
        m_selectButtonNum = 5;
        TriggerButtonEvent(0);
        // The gem tab is the only one that shows the gem view instead of the backpack view.
        showBackOrGemView(false);
        
    }
    /// <summary>
    /// 切换背包界面和宝石管理界面
    /// </summary>
    /// <param name="showBack"></param>
    private void showBackOrGemView(bool showBack)
    {
        // The hero panel and the two expansion objects switch together, so exactly one of the two
        // expansions is active.
        m_heroItem.OnShowEquipOrGem(showBack);
        m_backExpansion.SetActive(showBack);
        m_gemExpansion.SetActive(!showBack);
    }

    /// <summary>
    /// 更新背包，并清空消耗品数据
    /// </summary>
    public void UpdateBackCompulsive()
    {
        // Re-renders the last rendered tab; if none was rendered since the last reset, both fields
        // become -1 and TriggerButtonEvent returns without rebuilding.
        m_selectButtonNum = m_compareNum;
        m_compareNum = -1;
        TriggerButtonEvent(0);
    }

    /// <summary>
    /// 触发按键事件
    /// </summary>
    private void TriggerButtonEvent(int iItemId = 0, bool isUse = false)
    {
        // Skip when the selected tab is already on screen; callers that need a refresh reset
        // m_compareNum first.
        if (m_compareNum == m_selectButtonNum)
            return;
        m_compareNum = m_selectButtonNum;
        // Highlights the tab before the grid is built.
        SetSelectButtonEffect(m_selectButtonNum);
        switch (m_selectButtonNum)
        {
            case EQUIP_EQUIP_NUM:							//武器
                UpdateBack(CItemDefine.NewEquipType);
                break;
            case EQUIP_SHIPIN_NUM:							//饰品
                UpdateBack(CItemDefine.ShiPinType);
                break;
            case EQUIP_BAOWU_NUM:							//宝物
                UpdateBack(CItemDefine.BaoWuType);
                break;
            case EQUIP_PROPS_NUM:							//道具
                // Only this tab receives iItemId and isUse, so the single-row update path in
                // UpdateBack happens only here.
                UpdateBack(CItemDefine.NoPropType, true, iItemId, isUse);
                break;
            case EQUIP_SUIPIAN_NUM:							//碎片
                UpdateDebrisBack(EIsType.EIS_ITEM_DEBRIS);
                break;
            case EQUIP_GEMSTONE_NUM:						//宝石
                UpdateGemStone();
                break;

        }
    }
    /// <summary>
    /// 设置选择按钮特效
    /// </summary>
    /// <param name="index">初始化为0,武器位置为0</param>
    private void SetSelectButtonEffect(int index)
    {
        // The sprite at index gets the selected name and all others the plain one; an index
        // outside 0 to 5, such as -1, leaves every button plain.
        for (int i = 0; i < MAX_EQUIP_NUM; i++)
        {
            if (i == index)
            {
                if (m_allButtonSprs[i] != null)
                    m_allButtonSprs[i].spriteName = "icon_008";
            }
            else
            {
                if (m_allButtonSprs[i] != null)
                    m_allButtonSprs[i].spriteName = "icon_007";
            }
        }
    }
    /// <summary>
    /// 初始化出售，一键换上和收拢按钮
    /// </summary>
    private void InitDownPartButtons()
    {
        // Each button is wired only if assigned.
        if (m_fenJieButton != null)
        {
            UIEventListener.Get(m_fenJieButton).onClick = TriggerFenJieButton;
        }

        if (m_sellButton != null)
        {
            UIEventListener.Get(m_sellButton).onClick = TriggerSellButton;
        }
        if (m_yiJianButton != null)
        {
            UIEventListener.Get(m_yiJianButton).onClick = TriggerYiJianButton;
        }
        if (m_unEquipAllGem != null)
        {
            UIEventListener.Get(m_unEquipAllGem).onClick = TriggerUnEquipAllGemButton;
        }
        if (m_EquipAllGem != null)
        {
            UIEventListener.Get(m_EquipAllGem).onClick = TriggerEquipAllGemButton;
        }
        
    }
    /// <summary>
    /// 触发玩家出售物品
    /// </summary>
    private void TriggerSellButton(GameObject go)
    {
        // Ignored while the world blocks clicks.
        if (!CGameWorld.CanClick)
            return;
        // The sell panel replaces whatever detail panel is open in the second-level area.
        CUtil.DeleteAllChildren(m_levelTwoParent);
        GameObject sell = CUtil.AddChild(m_levelTwoParent, (UnityEngine.Object)m_prefabs[SELL_PREFAB_INDEX]);
        IcEquipSellOrFenJieUI icEquipFenJie = sell.GetComponent<IcEquipSellOrFenJieUI>();
        if (icEquipFenJie != null)
        {
            icEquipFenJie.UpdateSellItems(m_NowRole ,0);				//初始为0为售卖，1为分解
        }
    }
    /// <summary>
    /// 购买扩充背包格子
    /// </summary>
    /// <param name="go"></param>
    private void TriggerFenJieButton(GameObject go)
    {
        if (!CGameWorld.CanClick)
            return;

        // Reads VIP shop entry 19; if the item manager has no such entry nothing happens.
        stVipShopData data = CGameWorld.GetItemManager().GetVipShopItem( 19 );
        if ( data == null ) {
            return;
        }


        // 999 stands for no limit when the VIP level gives no maximum; otherwise the remaining
        // count is the maximum minus the stored purchase counter, for example 5 - 5 = 0, which
        // shows the limit message.
        int iSurplusCount = 999;
        int nMaxBuyCount = data.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
        if (nMaxBuyCount > 0)
        {
            iSurplusCount = nMaxBuyCount - CGameWorld.MainRole().GetCheckPlayerVarDec( data.m_iValueIndex, data.m_iVarNumIndex );
        }

        if (iSurplusCount > 0)
        {
            string sMsg = string.Format(Language.Get("FormatExpandBackpack"), data.m_iNeedMoney, data.m_iNum);
            // The shop data is passed through as the callback argument, so SendExpandBack receives
            // it as args[0] when OK is pressed.
            IcMessageBox.ShowMessage(sMsg, Language.Get("OK"), Language.Get("Cancel"), SendExpandBack, null, data);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.GetToClientMsg(EToClientMsg.Msg_Err_ExpandMax));
        }
        
    }

    private void SendExpandBack( object[] args )
    {
        // Acts only with exactly one argument, and buys a single unit.
        if ( args.Length == 1 ) {
            stVipShopData data = (stVipShopData) args[0];
            if ( data != null ) {
                data.SendBuyVipShopItem( 1 );
            }
        }
    }

    private void TriggerYiJianButton(GameObject go)
    {
        if (m_NowRole == null)
        {
            return;
        }
        
        // Only backpack items the backpack manager returns for this role are considered.
        List<CIsObject> backList = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().GetItemByRole(m_NowRole);	//以同类型所有物品为单位

        if (backList == null || backList.Count < 1)		//背包是否有装备
        {
            IcMessageQueue.PushMessage(Language.Get("HasNoBetterEquip"));
            return;
        }
        List<CIsObject> iSelectItem = new List<CIsObject>();
        // For each part from EEP_Weapon up to but not including EEP_Max, the best backpack item is
        // compared with what the role has equipped in that part.
        for (int iPos = (int)EEquipPart.EEP_Weapon; (int)iPos < (int)EEquipPart.EEP_Max; iPos++)
        {
            List<CIsObject> tempItemList = GetObjectListByPart(backList, (EEquipPart)iPos);
            if (tempItemList == null || tempItemList.Count < 1)
            {
                continue;
            }
            if (tempItemList.Count > 1)
            {
                // Compare puts the best item first: higher GetChengZhangCompare, then higher
                // EIT_EquAttrRatePoint.
                tempItemList.Sort(Compare);
            }
            // Negative means the candidate ranks ahead of the equipped item; an empty part is a
            // null, which Compare ranks last, so any candidate qualifies.
            if (Compare(tempItemList[0], m_NowRole.GetEquipBox().FindPetItemByPort((EEquipPart)iPos)) < 0)
            {
                // For EEP_Ride, a candidate is taken only when nothing is equipped there.
                if (iPos == (int)EEquipPart.EEP_Ride && m_NowRole.GetEquipBox().FindPetItemByPort((EEquipPart)iPos) != null)					//宠物特殊处理
                    continue;
                iSelectItem.Add(tempItemList[0]);					//数据偏大视为变好
            }
        }
        // Stored so UpdateRoleAttrInfo waits until every item of the batch has been counted before
        // it takes the new fight value.
        m_yiJianNum = iSelectItem.Count;
        if (m_yiJianNum > 0)
        {
            m_yiJianBool = true;
        }
        if (m_yiJianNum < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("HasNoBetterEquip"));
        }
        else
        {
            m_isYiJian = true;
            CGameWorld.MainRole().GivePetItemNum = 0;
            // The items are used one by one by the coroutine; this method returns before any of
            // them is applied.
            StartCoroutine(SendUpdateItemByOperateClick(iSelectItem));
            if (m_isYiJian == true)
                m_isYiJian = false;
        }

        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }

    /// <summary>
    /// Uses one item every 0.25 seconds; StopAllCoroutines in SetZhanLiEffect would also stop the
    /// remaining items.
    /// </summary>
    IEnumerator SendUpdateItemByOperateClick(List<CIsObject> MaxSelectItem)
    {

        for (int i = 0; i < MaxSelectItem.Count; i++)
        {
            UpdateItemByOperateClick(MaxSelectItem[i]);
            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// 获得该部位的iCList
    /// </summary>
    /// <param name="list">以同类型为单位的所有物品的list</param>
    /// <param name="iPart">所在的装备部位</param>
    /// <returns></returns>
    private List<CIsObject> GetObjectListByPart(List<CIsObject> list, EEquipPart iPart)
    {
        // Returns null for a null list or a part outside the range, otherwise a list that may be
        // empty.
        if (list == null || iPart < EEquipPart.EEP_Weapon || iPart >= EEquipPart.EEP_Max)
        {
            return null;
        }
        List<CIsObject> tempItem = new List<CIsObject>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].QueryItem().m_ePart == iPart)
            {
                tempItem.Add(list[i]);
            }
        }
        return tempItem;
    }

    /// <summary>
    /// Sort order for equipment: null sorts last, higher GetChengZhangCompare first, then higher
    /// EIT_EquAttrRatePoint first. For example 3 against 5 returns 1, so the item with 5 is placed
    /// first.
    /// </summary>
    public static int Compare(CIsObject x, CIsObject y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return 1;
        }
        if (y == null)
        {
            return -1;
        }
        int xChengZhang = x.GetChengZhangCompare();
        int yChengZhang = y.GetChengZhangCompare();
        if (xChengZhang < yChengZhang)
        {
            return 1;
        }
        else if (xChengZhang > yChengZhang)
        {
            return -1;
        }
        int xZhanLi = x.QueryData().GetAttr((int)EItemValue.EIT_EquAttrRatePoint);
        int yZhanLi = y.QueryData().GetAttr((int)EItemValue.EIT_EquAttrRatePoint);
        if (xZhanLi < yZhanLi)
        {
            return 1;
        }
        else if (xZhanLi > yZhanLi)
        {
            return -1;
        }
        return (0);
    }
    private bool IsExistSameMetier(List<CIsObject> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].QueryItem().m_iMetier == m_NowRole.GetAttr((int)IPD.METIER))
            {
                return true;
            }
        }
        return false;
    }

    private CIsObject GetMaxIsObject(List<CIsObject> list)
    {
        CIsObject max = list[0];
        int zhanli = -1;
        for (int i = 0; i < list.Count; i++)
        {
            int temp = list[i].QueryData().GetAttr((int)EItemValue.EIT_EquAttrRatePoint);
            if (temp > zhanli)
            {
                zhanli = temp;
                max = list[i];
            }
        }
        return max;
    }
    /// <summary>
    /// 碎片合成使用CompoundPanelUI的方法
    /// </summary>
    public void CompoundPanel()
    {
        // Acts only on the debris tab: forces a rebuild of that tab and closes the wait opened by
        // BeginWait.
        if (m_selectButtonNum == EQUIP_SUIPIAN_NUM)					//碎片为4
        {
            m_compareNum = -1;
            TriggerButtonEvent();
            CloseWait();
        }
    }

    /// <summary>
    /// 初始化背包channel为武器
    /// </summary>
    private void InitItemType()
    {
        // Bypasses TriggerButtonEvent, so neither m_compareNum nor the tab highlight is updated.
        UpdateBack(CItemDefine.NewEquipType);						//武器
    }

    /// <summary>
    /// 初始化返回按钮
    /// </summary>
    private void InitJumpButton()
    {
        if (m_jumpButton != null)
        {
            UIEventListener.Get(m_jumpButton).onClick = TriggerBackButton;
        }
    }



    /// <summary>
    /// 触发返回
    /// </summary>
    private void TriggerBackButton(GameObject go)
    {
        // Leaves this panel for the attribute panel and removes the guide tip panel.
        JumpToOtherPanel("equippanel", "attributepanel");
        CGameWorld.GetUIDataManager().DeleteGuideTipPanel();
    }

    /// <summary>
    /// 一键卖出操作
    /// </summary>
    /// <param name="cObj">物品</param>
    /// <param name="selected">是否选择一键卖出</param>
    public void AddSelectedObj(CIsObject cObj, bool selected)
    {
        // Adding or removing is idempotent; the list holds each item at most once.
        if (selected)
        {
            if (!m_selectedObj.Contains(cObj))
                m_selectedObj.Add(cObj);
        }
        else
        {
            if (m_selectedObj.Contains(cObj))
                m_selectedObj.Remove(cObj);
        }
    }
    /// <summary>
    /// 点击具体背包物品后判断显示那个界面
    /// </summary>
    /// <param name="type">物品类型</param>
    /// <returns></returns>
    private int GetPrefabIndex(EIsType type)
    {
        // Maps the item type to a detail prefab: equipment or own debris give 1, TeShu gives 3,
        // other non-prop types give 2, everything else 0; the switch in OnSelectedSlot treats 0
        // like 1.
        int iPrefabIndex = 0;

        if (CItemDefine.IsEquipType(type) || CItemDefine.IsOwnSuiPianType(type))
        {
            iPrefabIndex = 1;
        }
        else if (CItemDefine.IsNoPropType(type))
        {
            if (type == EIsType.EIS_TeShu)
            {
                iPrefabIndex = 3;
            }
            else
            {
                iPrefabIndex = 2;
            }
        }

        return iPrefabIndex;
    }
    /// <summary>
    /// 点击背包物品更新物品信息
    /// </summary>
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        if (pObj == null)
        {
            return;
        }

        // A creature click switches the role: its type id finds the main role's servant, and a
        // servant that is not found becomes null, which UpdateRole replaces with the fight role.
        if (pObj is CBaseCreature)
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("closewin"), 1.0f, false, eAudioType.SoundUI);
            CBaseCreature pCreature = pObj as CBaseCreature;
            IcRole pRole = CGameWorld.MainRole().FindServantByTypeId(pCreature.GetTypeId()) as IcRole;

            SetClickEffect(go, pRole);
        }
        else
        {
            CIsObject cMask = pObj as CIsObject;
            if (cMask == null)
                return;
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("mapnode"), 1.0f, false, eAudioType.SoundUI);
            int iPrefabIndex = GetPrefabIndex(cMask.QueryItem().m_eType);
            
            // This check runs before the stuff-attribute check below, so the open detail slot is
            // destroyed even when a gem opens the combine panel instead.
            if (m_levelTwoParent == null || m_prefabs[iPrefabIndex] == null)
                return;

            // The detail panel recorded by the last item click is destroyed before a new one is
            // opened.
            GameObject currentSlot = CGameWorld.GetUIDataManager().GameSlot;
            if (currentSlot != null)
            {
                CUtil.Destroy(currentSlot);
            }

            // Items of type EIS_Stuff_ATTR open the combine panel and leave the second-level area
            // without a new detail panel.
            if (cMask.QueryItem().m_eType == EIsType.EIS_Stuff_ATTR)
            {
                showCombinePanel(cMask);
                return;
            }
            CUtil.DeleteAllChildren(m_levelTwoParent);
            GameObject pSlotUi = CUtil.AddChild(m_levelTwoParent, (UnityEngine.Object)m_prefabs[iPrefabIndex]);
            // Recorded so the next item click can destroy this panel.
            CGameWorld.GetUIDataManager().GameSlot = pSlotUi;
           
            switch (iPrefabIndex)
            {
                case 1:
                    IcEquipItemInfoUi itemInfo = pSlotUi.GetComponent<IcEquipItemInfoUi>();
                    if (itemInfo != null && this.m_NowRole != null)
                        itemInfo.InitData(cMask, m_NowRole, true);
                    break;
                case 2:
                    IcPropItemUI propItemUi = pSlotUi.GetComponent<IcPropItemUI>();
                    if (propItemUi != null)
                        propItemUi.SetInfo(cMask);
                    break;
                case 3:
                    IcFixedBoxItemInfo fixedbox  = pSlotUi.GetComponent<IcFixedBoxItemInfo>();
                    if (fixedbox != null )
                        fixedbox.SetInfo(cMask);
                    break;
                default:
                    IcEquipItemInfoUi StuffItemInfo = pSlotUi.GetComponent<IcEquipItemInfoUi>();
                    if (StuffItemInfo != null && this.m_NowRole != null)
                        StuffItemInfo.InitData(cMask, m_NowRole, true);
                    break;

            }

        }
    }

    public void UpdateBackItem(int iItemId = 0, bool isUse = false)
    {
        // In sell-more mode each call counts one finished sale; only the call that reaches the
        // selection count refreshes, for example the third call when three items are selected.
        if (IcCommonUIManager.Instance.IsSellMore)
        {
            m_sellMoreNum++;
            if (m_sellMoreNum == m_selectedObj.Count)
            {
                ShowBackItem();
                IcCommonUIManager.Instance.IsSellMore = false;
                m_sellMoreNum = 0;
            }
        }
        else
        {
            ShowBackItem(iItemId,isUse);
        }


    }
    /// <summary>
    /// 更新背包信息并置空消耗品
    /// </summary>
    public void ShowBackItem(int iItemId = 0,bool isUse = false)						//更新背包信息并置空消耗品
    {
        // Forces a rebuild of the selected tab, then clears the selection, updates money and role
        // labels, and shows the attribute diff unless m_isYiJian is set.
        m_compareNum = -1;
        IcCommonUIManager.Instance.IsSellMore = false;
        TriggerButtonEvent(iItemId,isUse);
        m_selectedObj.Clear();
        UpdateMoney();											//更新金钱信息	
        UpdateRoleAttrInfo();									//更新角色属性

        if (m_isYiJian == false)
            SetAttrEffect();
    }

    private void SetInitRoleAttrValue()
    {
        if (m_NowRole == null)  return;
        m_oldDict.Clear();
        // Walks the first nine equip-box slots and sums each item's bonuses by attribute id into
        // the baseline.
        for (int i = 0; i < 9; i++)
        {
            CIsObject obj = m_NowRole.GetEquipBox().m_PetItem[i];
            if (obj != null)
            {
                int key = obj.m_pItem.m_iRoleAttr1;
                // An ATTACK item whose second attribute is RA_Apee adds half of GetAttrSum under
                // its first attribute, rounded down by integer division: a sum of 15 adds 7.
                if (obj.m_pItem.m_iRoleAttr1 == (int)IPD.ATTACK && obj.m_pItem.m_iRoleAttr2 == (int)ERoleAttr.RA_Apee)
                {
                    if (m_oldDict.ContainsKey(key))
                        m_oldDict[key] += obj.QueryData().GetAttrSum() / 2;
                    else
                        m_oldDict.Add(key, obj.QueryData().GetAttrSum() / 2);
                }
                else
                {
                    // Other items add GetAttr(2) under the first attribute, and GetAttr(3) under
                    // the second attribute when EIT_Attr2 is above zero.
                    if (m_oldDict.ContainsKey(key))
                        m_oldDict[key] += obj.QueryData().GetAttr(2);
                    else
                        m_oldDict.Add(key, obj.QueryData().GetAttr(2));

                    if (obj.QueryData().GetAttr((int)EItemValue.EIT_Attr2) > 0)
                    {
                        key = obj.m_pItem.m_iRoleAttr2;
                        if (m_oldDict.ContainsKey(key))
                            m_oldDict[key] += obj.QueryData().GetAttr(3);
                        else
                            m_oldDict.Add(key, obj.QueryData().GetAttr(3));
                    }
                }
            }
        }
        
    }

    private void SetAttrEffect()
    {
        if (m_NowRole == null)  return;
        // The totals from the previous call become the baseline; with no previous totals the
        // baseline from SetInitRoleAttrValue is kept once after UpdateRole and cleared on later
        // calls.
        if (m_newDict.Count > 0)
        {
            m_oldDict.Clear();
            foreach (KeyValuePair<int, int> pair in m_newDict)
            {
                m_oldDict.Add(pair.Key, pair.Value);
            }
        }
        else
        {
            if (m_isHandle == true)
                m_oldDict.Clear();
            else m_isHandle = true;
        }
        m_newDict.Clear();
        // Same summing rules as SetInitRoleAttrValue, written into m_newDict.
        for (int i = 0; i < 9; i++)
        {
            CIsObject obj = m_NowRole.GetEquipBox().m_PetItem[i];
            if (obj != null)
            {
                int key = obj.m_pItem.m_iRoleAttr1;
                if (obj.m_pItem.m_iRoleAttr1 == (int)IPD.ATTACK && obj.m_pItem.m_iRoleAttr2 == (int)ERoleAttr.RA_Apee)
                {
                    if (m_newDict.ContainsKey(key))
                        m_newDict[key] += obj.QueryData().GetAttrSum() / 2;
                    else
                        m_newDict.Add(key, obj.QueryData().GetAttrSum() / 2);
                }
                else
                {
                    if (m_newDict.ContainsKey(key))
                        m_newDict[key] += obj.QueryData().GetAttr(2);
                    else
                        m_newDict.Add(key, obj.QueryData().GetAttr(2));

                    if (obj.QueryData().GetAttr((int)EItemValue.EIT_Attr2) > 0)
                    {
                        key = obj.m_pItem.m_iRoleAttr2;

                        if (m_newDict.ContainsKey(key))
                            m_newDict[key] += obj.QueryData().GetAttr(3);
                        else
                            m_newDict.Add(key, obj.QueryData().GetAttr(3));
                    }
                }
            }
        }

        List<string> list = new List<string>();

        foreach (KeyValuePair<int, int> pair in m_newDict)
        {
            // Attribute id 0 is left out of the gain and change lines.
            if (pair.Key == 0)
                continue;
            Color color = Color.green;
			string str;
            // Ids in both totals show the difference, green when it rose and red when it fell, and
            // are skipped when equal; for example 100 to 130 shows 30 and 100 to 70 shows -30.
            if (m_oldDict.ContainsKey(pair.Key))
            {
                if (pair.Value > m_oldDict[pair.Key])
                    color = Color.green;
                else if(pair.Value < m_oldDict[pair.Key])
                    color = Color.red;
                else
                    continue;
                str = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value - m_oldDict[pair.Key]);
                list.Add(IcColorDB.GetColorFormatStr(color, str));
            }
            else
            {
                // Ids that are new show a green plus line with the full total.
                color = Color.green;
                str = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value);
                list.Add(IcColorDB.GetColorFormatStr(color, str));
            }
            

            
        }
        // Ids that are gone show a red minus line with the old total.
        foreach (KeyValuePair<int, int> pair in m_oldDict)
        {
			string str;
            Color color = Color.green;
            if (m_newDict.ContainsKey(pair.Key))
                continue;
            color = Color.red;
            str = string.Format("{0}: -{1}", CRoleDefine.GetRoleAttrString(pair.Key), pair.Value);
            list.Add(IcColorDB.GetColorFormatStr(color, str));
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            // Shown only if a text effect manager is registered; the lines are built either way.
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(list);
        }
    }

    /// <summary>
    /// 用于装备和道具更新物品数量
    /// </summary>
    /// <param name="pObj">装备或道具</param>
    public void RefreshItemBackNum(CIsObject pObj = null)
    {
        if (this.m_itemsParent != null)
        {
            IcEquipItem[] items = this.m_itemsParent.GetComponentsInChildren<IcEquipItem>();
            foreach (IcEquipItem item in items)
            {
                // Every row receives the same object, including null.
                item.SetUseProp(pObj);
            }
        }
    }
    /// <summary>
    /// 是否装备在身上
    /// </summary>
    /// <param name="pItem"></param>
    /// <returns></returns>
    public bool IsEquipIn(CIsObject pItem)
    {
        // Returns false when the role reports a usable port of 0 or more and true when the port is
        // negative.
        EEquipPart ePort = m_NowRole.GetItemUsePort(pItem);
        if ((int)ePort >= 0)
        {
            return false;
        }
        return true;
    }

    private string BackCapacity
    {
        set
        {
            if (m_backCapacity != null)
            {
                m_backCapacity.text = value;
            }
        }
    }
    public void UpdateBackCapacity()
    {
        int iCount = ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().GetItemCount();
        // Maximum is the saved attribute 29 plus the backpack's maxCount; for example 40 items, 20
        // and 100 give "40/120".
        int iMaxCapNum = CGameWorld.MainRole().GetSaveAttr(29) + ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().maxCount;
        BackCapacity = string.Format("{0}/{1}", iCount, iMaxCapNum);
    }

    #region 角色属性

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

    private string RoleAtt
    {
        set
        {
            if (m_roleAtt != null)
            {
                m_roleAtt.text = value;
            }
        }
    }

    private string RoleDef
    {
        set
        {
            if (m_roleDef != null)
            {
                m_roleDef.text = value;
            }
        }
    }

    private string RoleHp
    {
        set
        {
            if (m_roleHp != null)
            {
                m_roleHp.text = value;
            }
        }
    }

    private void UpdateRoleAttrInfo()
    {
        if (this.m_NowRole != null)
        {
            
            bool isNotChange = false;
            // Outside a change the label shows the current fight value. After a single change the
            // new value is stored in both fields. In a batch each refresh only counts until the
            // count equals m_yiJianNum, for example refreshes one and two of three only count and
            // the third stores the value and resets the batch counters.
            if (isChangeFight == true)
            {
                if (m_yiJianBool == false)
                {
                    m_currectFight = m_NowRole.GetZhanLi();
                    isNotChange = true;
                }
                else
                {
                    m_hasYiJianNum++;

                    if (m_yiJianNum == m_hasYiJianNum)
                    {
                        m_yiJianBool = false;
                        m_yiJianNum = 0;
                        m_hasYiJianNum = 0;
                        m_yiJianSend = false;
                        m_currectFight = m_NowRole.GetZhanLi();
                        isNotChange = true;
                    }
                }
                
            }

            if(isNotChange)
                m_oldFight = m_currectFight;
            else
                m_oldFight = m_NowRole.GetZhanLi();

            RoleFight = m_oldFight.ToString();
            RoleAtt = m_NowRole.GetValidAttr((int)IPD.ATTACK).ToString();																					//攻击
            // Defence shown is the sum of DEFENCE and M_DEFENCE.
            RoleDef = (m_NowRole.GetValidAttr((int)IPD.DEFENCE) + m_NowRole.GetValidAttr((int)IPD.M_DEFENCE)).ToString();				//防御
            RoleHp = m_NowRole.GetValidAttr((int)IPD.MAX_HP).ToString();
        }
    }

    private void SetZhanLiEffect()
    {
        // Cancels a running fight-change display and also any equip batch coroutine still in
        // progress.
        StopAllCoroutines();
        isChangeFight = false;
        if (m_currectFight > m_oldFight)
        {
            // The first tween counts from 0 up to the gain over 1.5 seconds; iTween calls the
            // update, start and complete handlers below by their method names, and the second
            // tween moves the label over the same time.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", (m_currectFight - m_oldFight), "time", 1.5f, "onupdate", "OnFightUpUpdate", "onstart", "OnFightUpStart", "oncomplete", "OnFightUpComplete"));
            iTween.ValueTo(gameObject, iTween.Hash("from", m_oldPos, "to", m_currectPos, "time", 1.5f, "onupdate", "OnFightUpPosUpdate"));
        }
        else if (m_currectFight < m_oldFight)
        {
            // A loss is shown at once as a red value for 1.5 seconds; equal values show nothing.
            StartCoroutine(OnDownZhanLiCorout());
        }

    }

    private IEnumerator OnDownZhanLiCorout()
    {
        if(m_roleFightChange != null)
        {
            m_roleFightChange.enabled = true;
            m_roleFightChange.cachedTransform.localPosition = m_currectPos;
            m_roleFightChange.color = Color.red;
            m_roleFightChange.text = string.Format("-{0}", m_oldFight - m_currectFight);
            yield return new WaitForSeconds(1.5f);
            m_roleFightChange.enabled = false;
        }
    }

    /// <summary>
    /// Called by name by the position tween with each interpolated position.
    /// </summary>
    private void OnFightUpPosUpdate(Vector3 val)
    {
        if (m_roleFightChange != null)
        {
            m_roleFightChange.cachedTransform.localPosition = val;
        }
    }

    /// <summary>
    /// Called by name by the value tween with each intermediate gain.
    /// </summary>
    private void OnFightUpUpdate(int val)
    {
        if (m_roleFightChange != null)
        {
            m_roleFightChange.color = Color.green;
            m_roleFightChange.text = string.Format("+{0}", val);
        }
    }

    private void OnFightDownUpdate(int val)
    {
        if (m_roleFightChange != null)
        {
            m_roleFightChange.color = Color.red;
            m_roleFightChange.text = string.Format("-{0}", val);
        }
    }

    /// <summary>
    /// Shows the label at the start position when the rising tween begins.
    /// </summary>
    private void OnFightUpStart()
    {
        if (m_roleFightChange != null)
        {
            m_roleFightChange.enabled = true;
            m_roleFightChange.cachedTransform.localPosition = m_oldPos;
        }
    }

    private void OnFightDownStart()
    {

    }

    /// <summary>
    /// Hides the label one second after the tween ends, so a gain is visible for about 2.5 seconds
    /// in all.
    /// </summary>
    private void OnFightUpComplete()
    {
        StartCoroutine(OnUpCorout());
    }

    private IEnumerator OnUpCorout()
    {
        yield return new WaitForSeconds(1.0f);
        if (m_roleFightChange != null)
        {
            m_roleFightChange.enabled = false;
        }
    }

    private void OnFightDownComplete()
    {
        if (m_roleFightChange != null)
        {
            m_roleFightChange.enabled = false;
        }
    }

    #endregion

    /// <summary>
    /// 刷新当前收纳有多少个碎片可以进行合成
    /// </summary>
    public void SetTip()
    {
        HeChengTip = CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();
    }

    /// <summary>
    /// 碎片合成请求服务器
    /// </summary>
    public void BeginWait()
    {
        // Registers EndWait as the callback for this wait type.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHeroEquip, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroEquip);
    }

    public void EndWait()
    {
        // Does not reset m_compareNum, so it rebuilds only when a different tab has been selected
        // since the last render.
        TriggerButtonEvent();
    }

    /// <summary>
    /// Sort order for the equipment tabs: null last; items whose m_iMetier equals the role's type
    /// id first; then items whose m_iMetier equals the role's METIER attribute, higher
    /// GetBaseZhanLi first; all others equal.
    /// </summary>
    private int CompareByType(CIsObject objX, CIsObject objY)
    {
        int xMetier = this.m_NowRole.GetAttr((int)IPD.METIER);

        if (objX == null)
        {
            if (objY == null)
            {
                return 0;
            }
            return 1;
        }
        if (objY == null)
        {
            return -1;
        }
        
        if (objX.m_pItem.m_iMetier == m_NowRole.GetTypeId())
        {
            return objY.m_pItem.m_iMetier == m_NowRole.GetTypeId() ? 0 : -1;
        }

        if (objY.m_pItem.m_iMetier == m_NowRole.GetTypeId())
        {
            return 1;
        }
        int xItemMetier = objX.m_pItem.m_iMetier;
        int yItemMetier = objY.m_pItem.m_iMetier;
        if (xItemMetier == xMetier)
        {
            if (yItemMetier == xMetier)
            {
                int xZhanLi = objX.GetBaseZhanLi();
                int yZhanLi = objY.GetBaseZhanLi();
                if (xZhanLi < yZhanLi)
                {
                    return 1;
                }
                else if (xZhanLi > yZhanLi)
                {
                    return -1;
                }
                return 0;
            }
            return -1;
        }
        else
        {
            if (yItemMetier == xMetier)
            {
                return 1;
            }
            return 0;
        }
    }
    /// <summary>
    /// Puts EIS_Script items ahead of all others and null last; everything else compares equal, and
    /// List.Sort does not keep the order of equal items.
    /// </summary>
    private int CompareOther(CIsObject objX, CIsObject objY)
    {
        if (objX == null)
        {
            if (objY == null)
            {
                return 0;
            }
            return 1;
        }
        if (objY == null)
        {
            return -1;
        }
        if (objX.m_pItem.m_eType == EIsType.EIS_Script && objY.m_pItem.m_eType != EIsType.EIS_Script)
        {
            return -1;
        }
        else if (objY.m_pItem.m_eType == EIsType.EIS_Script && objX.m_pItem.m_eType != EIsType.EIS_Script)
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Shows the quantity panel for the item with the given count.
    /// </summary>
    public void ShowUseNumberPanel(CIsObject Cobj,int count)
    {
        if (m_useNumberPanel != null)
        {
            m_useNumberPanel.SetActive(true);
        }
        IcUseItemNumber usenumber = m_useNumberPanel.GetComponent<IcUseItemNumber>();
        usenumber.SetItemInfo(Cobj, count);
    }

    /// <summary>
    /// Replaces the second-level content with the gem panel and keeps the panel and part info, so
    /// refreshGemEquippanel can redraw the same part after a gem change.
    /// </summary>
    public void ShowGemPanel(EquipPartGemInfo geminfo)
    {
        CUtil.DeleteAllChildren(m_levelTwoParent);
        GameObject pSlotUi = CUtil.AddChild(m_levelTwoParent, (UnityEngine.Object)gemEquipPrefab);
        icgemEquip = pSlotUi.GetComponent<IcGemEquipPanel>();
        if (icgemEquip != null)
        {
            icgemEquip.setGemInfo(geminfo);
        }

        current_partinfo = geminfo;

    }
    /// <summary>
    /// Redraws the open gem panel, then sends the next request of whichever gem batch is still
    /// running.
    /// </summary>
    private void refreshGemEquippanel()
    {
        if (icgemEquip != null)
        {
            icgemEquip.setGemInfo(current_partinfo);
        }
        if (isInunEquipAllSlot)
        {
            UnEquipAllGems();
        }
        if (isInEquipAllSlot)
        {
            EquipAllGems();
        }
    }

    private void TriggerUnEquipAllGemButton(GameObject go)
    {
        // Clicks are ignored while either gem batch is running, so only one batch is active at a
        // time.
        if (isInEquipAllSlot || isInunEquipAllSlot)
        {
            return;
        }
        UnEquipAllGems();
    }
    /// <summary>
    /// Walks the role's parts and their slots in dictionary order and sends an unequip for the
    /// first slot holding a gem, then returns; the next slot is handled when updateHeroGem runs
    /// after that change.
    /// </summary>
    private void UnEquipAllGems()
    {
        int count = 0;
        foreach (EquipPartGemInfo partinfo in m_NowRole.gemInfo.Values)
        {
            foreach (RoleGemSlotInfo slotinfo in partinfo.equipInfo.Values)
            {
                count++;
                // Clears the batch flag once 36 slots have been visited in this pass.
                if (count >= 36)
                {
                    isInunEquipAllSlot = false;
                }
                if (slotinfo.gemID > 0)
                {
                    IcGemEquipPanel.unEquipGem(slotinfo);
                    isInunEquipAllSlot = true;
                    return;
                }
            }
        }
    }
    private void TriggerEquipAllGemButton(GameObject go)
    {
        if (isInEquipAllSlot || isInunEquipAllSlot)
        {
            return;
        }
        EquipAllGems();
    }

    /// <summary>
    /// Like UnEquipAllGems, but picks the first slot in the pass state for which getMaxLevelGem
    /// finds a gem and sends one equip request per call.
    /// </summary>
    private void EquipAllGems()
    {
        int count = 0;
        CIsObject equipgem = null;
        foreach (EquipPartGemInfo partinfo in m_NowRole.gemInfo.Values)
        {
            foreach (RoleGemSlotInfo slotinfo in partinfo.equipInfo.Values)
            {
                count++;
                if (count >= 36)
                {
                    isInEquipAllSlot = false;
                }
                if (slotinfo.state == RoleGemSlotInfo.GemSlotState.pass)
                {
                    equipgem = getMaxLevelGem(m_NowRole,slotinfo);
                    if (equipgem != null)
                    {
                        IcGemEquipPanel.EquipGem(slotinfo, equipgem);
                        isInEquipAllSlot = true;
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Looks up the slot's hole info for its part and index; null hole info gives null. Among gems
    /// whose m_iVNum0 equals the hole's canEquipType, returns the one with the highest
    /// m_iSmithingLvl, the earliest one on a tie, or null when none fits.
    /// </summary>
    public static CIsObject getMaxLevelGem(IcRole roleinf, RoleGemSlotInfo infos)
    {
        List<CIsObject> list = CGameWorld.GetGemsManage().GetItemGemsList();
        GemSlotInfo holeInfo = CGameWorld.GetItemManager().getGemHoleInfo(infos.parttype, infos.slotIndex);
        if (holeInfo == null) 
        {
            return null;
        }
        int canType = holeInfo.canEquipType;
        CIsObject selectGem = null;
        for (int i = 0; i < list.Count; i++)//获取最高级可装备宝石
        {
            if (list[i].QueryItem().m_iVNum0 == canType)
            {
                if (selectGem == null)
                {
                    selectGem = list[i];
                }
                else if (list[i].QueryItem().m_iSmithingLvl > selectGem.QueryItem().m_iSmithingLvl)
                {
                    selectGem = list[i];
                }
            }
        }
        return selectGem;
    }
    /// <summary>
    /// Activates the combine panel and passes the clicked item to its IcGemCombine component.
    /// </summary>
    public void showCombinePanel(CIsObject gemdata)
    {
        m_gemCombinepanel.SetActive(true);
		m_gemCombinepanel.GetComponent<IcGemCombine>().setCombineInfo(gemdata);
    }
}
