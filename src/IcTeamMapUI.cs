/*
 * Shows the details of one map: name, remaining daily count, earned stars, gold, experience and a
 * centered row of reward item slots. InitMap stores the map id, activates the object and reloads
 * the map setting from the scene manager. The create-team and quick-start buttons both check that
 * setting, the main role's level and the daily count before calling
 * IcTeamPanelManage.SetCurrentTeam with 0 or 1. OnSelectedSlot opens a prop or equipment detail
 * popup for a reward item, or pushes a creature's name as a message.
 */
using UnityEngine;

public class IcTeamMapUI : MonoBehaviour 
{
    /// <summary>
    /// Horizontal spacing in local units between reward slots, used when centering the row in
    /// UpdateCurrentMapInfo.
    /// </summary>
    const int DISTANCE_X = 120;

    const string FULL_STAR = "icon_038";
    const string EMPTY_STAR = "icon_037";

	[SerializeField]
	UILabel  m_mapName;  // 地图名称
	[SerializeField]
	UILabel	 m_mapLeftNum;// 地图剩余次数
	[SerializeField]
	UILabel	 m_mapTime;		// 时间记录
	[SerializeField]
	UILabel  m_mapGold;		// 金币
	[SerializeField]
	UILabel	 m_mapExp;		// 经验
	
	IcMapSetting	m_mapSetting = null;
	/// <summary>
	/// Set by InitMap before Init loads the matching setting; if the scene manager has none,
	/// m_mapSetting stays null and both buttons return without acting.
	/// </summary>
	int				m_id;		// 地图ID 

	[SerializeField]
	GameObject	m_slotParent;		// 物品父节点
	[SerializeField]
	GameObject	m_slotPrefab;		// 物品预设体

    [SerializeField]
    GameObject m_createTeamButton;  // 创建队伍按钮
    [SerializeField]
    GameObject m_quickTeamButton;   // 快速开始按钮

    [SerializeField]
    IcTeamPanelManage m_teamPanel;

    [SerializeField]
    UnityEngine.GameObject m_infoChild;
    [SerializeField]
    UnityEngine.GameObject m_propChild;

    [SerializeField]
    UISprite[] m_mapStars = new UISprite[3];        // 星星

    CIsItem[] m_mapItems = new CIsItem[4]; 	// 当前地图物品数据

    void Start()
    {
        InitButtons();
    }

    void Init()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        InitCurrentMap();
    }

    public void InitMap(int mapId)
    {
        m_id = mapId;
        Init();
    }

    /// <summary>
    /// 设置地图名称
    /// </summary>
    string MapName
    {
        set
        {
            if (m_mapName != null)
            {
                m_mapName.text = value;
            }
        }
    }

    /// <summary>
    /// 设置地图剩余次数
    /// </summary>
    string MapLeftNum
    {
        set
        {
            if (m_mapLeftNum != null)
            {
                m_mapLeftNum.text = value;
            }
        }
    }

    /// <summary>
    /// 设置地图时间
    /// </summary>
    string MapTime
    {
        set
        {
            if (m_mapTime != null)
            {
                m_mapTime.text = value;
            }
        }
    }

    /// <summary>
    /// 设置金币数量
    /// </summary>
    string MapGold
    {
        set
        {
            if (m_mapGold != null)
            {
                m_mapGold.text = value;
            }
        }
    }

    /// <summary>
    /// 设置地图经验
    /// </summary>
    string MapExp
    {
        set
        {
            if (m_mapExp != null)
            {
                m_mapExp.text = value;
            }
        }
    }

    /// <summary>
    /// 初始化当前地图基本信息
    /// </summary>
    void InitCurrentMap()
    {
        // The loaded setting is kept in m_mapSetting because the button handlers read its level
        // and name later.
        m_mapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_id);
        if (m_mapSetting != null)
        {
            UpdateCurrentMapInfo(m_mapSetting);
        }
    }

    /// <summary>
    /// 更新地图信息
    /// </summary>
    void UpdateCurrentMapInfo(IcMapSetting mapSetting)
    {
        MapName = mapSetting.name;

        // The same GetDoEven(9, 6) value gates both buttons below and the quick-join path in
        // IcTeamPanelManage; here it is shown green when above zero and red otherwise.
        int dayNo =  CGameWorld.MainRole().GetDoEven(9,6);        
        string color = dayNo > 0 ? IcColorDB.GetColorFormatStr(Color.green, dayNo.ToString()) : IcColorDB.GetColorFormatStr(Color.red, dayNo.ToString());
        MapLeftNum = string.Format(Language.Get("FormatDaySurplus"), color);

        //  当前地图完成的星星
        int starNum = ((IcRole)CGameWorld.MainRole()).GetGuanStar((short)mapSetting.id);

        // The star count comes from the main role for this map id; 3 or more fills all stars, 0 or
        // less fills none.
        SetStar(starNum);
        MapGold  = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), mapSetting.m_awardMoney);
        MapExp   = string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Exp), mapSetting.m_awardExp);

        //  初始化物品数据
        if (m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }
        // Old slots are removed on each refresh so repeated InitMap calls do not stack children.
        CUtil.DeleteAllChildren(m_slotParent);
        int num = 0;
        // The first pass counts only award ids the item manager can find, so the layout below
        // centers on the items actually shown rather than on all four entries.
        for (int i = 0; i < 4; ++i )
        {
            if (CGameWorld.GetItemManager().Search(mapSetting.m_awardItemId[i]) == null)
            continue;
            ++num;
        }
        int pos = 0;
        for (int i = 0; i < 4; i++)
        {
            int itemId = mapSetting.m_awardItemId[i];
            CIsItem item = CGameWorld.GetItemManager().Search(itemId);
            if (item == null)
            {
                continue;
            }

            GameObject go = CUtil.AddChild(m_slotParent, m_slotPrefab);
            // Odd count, e.g. 3: (pos - 1) * 120 gives -120, 0, 120. Even count, e.g. 2: (pos - 1)
            // * 120 + 60 gives -60, 60. Either way the row is symmetric around zero.
            if (num%2!= 0)
                go.transform.localPosition = new Vector3((pos - num / 2) * DISTANCE_X, 0, 0);
            else
                go.transform.localPosition = new Vector3((pos - num / 2) * DISTANCE_X + DISTANCE_X/2, 0, 0);
            IcSlot slot = go.GetComponent<IcSlot>();
            slot.ServedObj = item;
            ++pos;
        }
    }

    /// <summary>
    /// 设置通关星星
    /// </summary>
    /// <param name="num"></param>
    void SetStar(int num)
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_mapStars[i] != null)
            {
                if (i < num)
                {
                    m_mapStars[i].spriteName = IcTeamMapUI.FULL_STAR;
                }
                else
                {
                    m_mapStars[i].spriteName = IcTeamMapUI.EMPTY_STAR;
                }
            }
        }
    }

    /// <summary>
    ///  初始化按钮事件
    /// </summary>
    void InitButtons()
    {
        // Both buttons must be assigned; if either is missing, neither gets a handler.
        if (m_createTeamButton == null || m_quickTeamButton == null)
        {
            return;
        }
        UIEventListener.Get(m_createTeamButton).onClick = TriggerCreateTeamButton;
        UIEventListener.Get(m_quickTeamButton).onClick = TriggerQuickTeamButton;
    }

    /// <summary>
    ///  触发创建队伍按钮
    /// </summary>
    /// <param name="go"></param>
    void TriggerCreateTeamButton(GameObject go)
    {
        if (m_mapSetting == null)
        {
            return;
        }
        // The level check comes first and names the map and its entry level in the message.
        if (CGameWorld.MainRole().GetLevel() < m_mapSetting.intoLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMapOpenLvl"), m_mapSetting.name, m_mapSetting.intoLvl));
            return;
        }

        // With a daily count below 1 the no-count error is shown and the team view is not opened.
        if (CGameWorld.MainRole().GetDoEven(9, 6) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return;
        }

        // 0 and 1 match CREATE_TEAM and QUICK_TEAM in IcTeamPanelManage, which ignores other
        // values.
        SetCurrentTeam(0);
    }

    /// <summary>
    ///   快速开始触发事件
    /// </summary>
    /// <param name="go"></param>
    void TriggerQuickTeamButton(GameObject go)
    {
        if (m_mapSetting == null)
        {
            return;
        }

        if (CGameWorld.MainRole().GetLevel() < m_mapSetting.intoLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMapOpenLvl"), m_mapSetting.name, m_mapSetting.intoLvl));
            return;
        }

        if (CGameWorld.MainRole().GetDoEven(9, 6) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return;
        }

        SetCurrentTeam(1);
    }

    

    void SetCurrentTeam(int index)
    {
        if (m_teamPanel != null)
        {
            m_teamPanel.SetCurrentTeam(index);
        }
    }

    void OnSelectedSlot(GameObject go, object pObj)
    {
        if (pObj is CIsItem)
        {
            CIsItem item = pObj as CIsItem;
            // A debris item is replaced by the item its m_iVNum0 refers to, so the popup describes
            // that item; if the lookup finds nothing, no popup opens.
            if (item.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                item = CGameWorld.GetItemManager().Search(item.m_iVNum0);
            }
            if (item != null)
            {
                // Non-prop types and servant debris use the prop popup, other types the equipment
                // popup; each selection adds a new child under this panel, offset to -100 on z.
                if (CItemDefine.IsNoPropType(item.m_eType) || item.m_eType == EIsType.EIS_SEVANT_DEBRIS)
                {
                    if (m_propChild != null)
                    {
                        UnityEngine.GameObject child = CUtil.AddChild(this.gameObject, m_propChild);
                        child.transform.localPosition = new Vector3(0, 0, -100);

                        IcPropItemUI comp = child.GetComponent<IcPropItemUI>();
                        if (comp != null)
                        {
                            comp.SetInfo(item, 1, EHeiShiType.EHS_HeiShi_YuanZheng, -1,null);
                        }
                    }
                }
                else if (m_infoChild != null)
                {
                    UnityEngine.GameObject child = CUtil.AddChild(this.gameObject, m_infoChild);
                    child.transform.localPosition = new Vector3(0, 0, -100);

                    IcEquipItemInfoUi comp = child.GetComponent<IcEquipItemInfoUi>();
                    if (comp != null)
                    {
                        comp.InitItemData(item, true);
                    }
                }
            }
        }
        else if (pObj is CBaseCreature)
        {
            CBaseCreature creture = pObj as CBaseCreature;
            if (creture != null)
            {
                IcMessageQueue.PushMessage(creture.GetName());
            }
        }
    }
}
