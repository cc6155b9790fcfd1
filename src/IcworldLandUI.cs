/*
 * Drives a Unity NGUI panel for one land of IcWorldMap, showing its name, map background, a page
 * of up to ten level slots, three BaoXiang boxes with star progress, and two MiJing entries.
 * Callers enter through OpenLandByDir, which stores the land id, page (m_group), mode and
 * asset-bundle flag and then refreshes the paging buttons, the mode, the background and the
 * land-switch buttons. The mode handlers lead into SetModeEvent, which rebuilds boxes, MiJing
 * entries and level slots from IcWorldMap.instance.nodeTrace for the current state. Start must run
 * first so the click listeners exist, and most handlers read the shared fields instead of taking
 * arguments.
 */
using System.Collections.Generic;

using UnityEngine;

public class IcworldLandUI : MonoBehaviour
{
    /// <summary>
    /// 特效父节点
    /// </summary>
    [SerializeField]
    private GameObject m_effectParent = null;

    /// <summary>
    /// Values double as indices into m_allButtons; TriggerButtonEvent casts the listener index back
    /// to this enum, so the inspector array must follow this order.
    /// </summary>
    private enum ButtonType
    {
        BT_EasyButton = 0,
        BT_HardButton,
        BT_CloseButton,
        BT_LeftButton,
        BT_RightButton,
        MAX_BT_NUM,
    }

    /// <summary>
    /// Equals the number of ButtonType entries before MAX_BT_NUM; InitButtons and OnDestroy index
    /// m_allButtons up to it, so that array needs at least five slots.
    /// </summary>
    private const int MAX_BUTTON_NUM = 5;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// These page through level groups (m_group) inside the current land, unlike BT_LeftButton and
    /// BT_RightButton, which move to another land.
    /// </summary>
    [SerializeField]
    private GameObject m_leftButton = null;

    [SerializeField]
    private GameObject m_rightButton = null;

    /// <summary>
    /// Indexed by mode (0 for MAP_NORMAL_MODE, 1 for MAP_HARD_MODE); TriggerModeEvent gives the
    /// selected one MODLE_SELECT_ICON and the other MODE_UNSELECT_ICON.
    /// </summary>
    [SerializeField]
    private UISprite[] m_modeBg = new UISprite[2];

    private int m_selMode = 0;
    /// <summary>
    /// Highest land id the right button can reach; the left button stops at 1, so land ids run from
    /// 1 to 13 here.
    /// </summary>
    private const int MAX_LAND_NUM = 13;
    private const string MODLE_SELECT_ICON = "icon_008";
    private const string MODE_UNSELECT_ICON = "icon_007";

    [SerializeField]
    private UILabel m_landName = null;
    [SerializeField]
    private UIButton m_tongBox = null;
    [SerializeField]
    private UIButton m_yinBox = null;
    [SerializeField]
    private UIButton m_jinBox = null;
    [SerializeField]
    private IcTreasureAwardUI m_treasureAwardUI = null;
    [SerializeField]
    private UILabel m_schedule = null;
    [SerializeField]
    private UISprite m_scheduleRate = null;
    [SerializeField]
    private UILabel m_tongNum = null;
    [SerializeField]
    private UILabel m_yinNum = null;
    [SerializeField]
    private UILabel m_jinNum = null;
    /// <summary>
    /// Stars per level; SetBaoXiangInfo multiplies the level count by it to get the land's star
    /// total.
    /// </summary>
    private const int RATE = 3;

    private int m_landId = 0;
    private bool m_isAssbundle = false;
    private int m_group = 0;
    private int m_taskMapId = 0;

    [SerializeField]
    private GameObject m_dotParent = null;
    [SerializeField]
    private UIAtlas m_mapUIAtlas = null;
    [SerializeField]
    private UITexture m_mapBg = null;

    /// <summary>
    /// Sprite names for unclaimed boxes, indexed by TONG, YIN and JIN BaoXiang index; a claimed box
    /// shows OPEN_BAOXIANG instead.
    /// </summary>
    [SerializeField]
    private string[] m_unOpenBaoXiang = new string[3];
    [SerializeField]
    private UISprite[] m_baoxiangIcons = new UISprite[3];
    [SerializeField]
    private GameObject[] m_baoxiangEffects = new GameObject[3];
    private const string OPEN_BAOXIANG = "icon_010";

    private const int TONG_BAOXIANG_INDEX = 0;
    private const int YIN_BAOXIANG_INDEX = 1;
    private const int JIN_BAOXIANG_INDEX = 2;
    private const int MAX_BAOXIANG_INDEX = 3;

    private const int MAP_NORMAL_MODE = 0;
    private const int MAP_HARD_MODE = 1;
    private const int MAX_MAP_MODE = 2;

    /// <summary>
    /// Level slots per page; page m_group covers level positions m_group*10 to m_group*10+9.
    /// </summary>
    private const int Max_LEVEL_NUM = 10;
    [SerializeField]
    private IcWorldLevelUI[] m_levels = new IcWorldLevelUI[Max_LEVEL_NUM];

    private const int Max_Point_Num = 6;
    private const string Point_Name = "icon_032";

    /// <summary>
    /// Indices into m_miJing; InitMiJingButton indexes the same array with BT_EasyButton and
    /// BT_HardButton, whose values are also 0 and 1.
    /// </summary>
    int MIJING_01 = 0;
    int MIJING_02 = 1;
    /// <summary>
    /// 秘境ui
    /// </summary>
    [SerializeField]
    IcMiJingUI m_miJingUI = null;
    int MAX_MIJING_NUM = 2;
    [SerializeField]
    GameObject[] m_miJing = new GameObject[2];

    // Use this for initialization
    void Start()
    {
        // Order follows the three init steps; InitBaoXiangButtons reads the box buttons without
        // null checks, so they must be assigned.
        InitButtons();
        InitBaoXiangButtons();
        InitMiJingButton();
    }

	public void OnDestroy()
	{
		// Passes the same index i that InitButtons used, removing the TriggerButtonEvent handler
		// from each indexed button.
		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if( m_allButtons[i] != null )
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtonEvent;		
			}
		}
	}

    public void DestroyEffect()
    {
        if (m_effectParent != null)
        {
            CUtil.DeleteAllChildren(m_effectParent);
        }
    }

    private void InitButtons()
	{
        // Paging buttons take index -1 and a replaced onClick, while the array buttons below
        // register with their array index so TriggerButtonEvent can tell them apart.
        if (m_leftButton != null)
		{
			UIEventListener.Get(m_leftButton, -1).onClick = OnTriggerLeftButton;		
		}

        if (m_rightButton != null)
		{
			UIEventListener.Get(m_rightButton, -1).onClick = OnTriggerRightButton;		
		}

		for (int i = 0; i < MAX_BUTTON_NUM; i++)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtonEvent;
			}
		}
	}	  

    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        ButtonType bt = (ButtonType)iIndex;
        switch (bt)
        {
            case ButtonType.BT_EasyButton:
                OnTriggerEasyButton(m_allButtons[iIndex]);
                break;
            case ButtonType.BT_HardButton:
                OnTriggerHardButton(m_allButtons[iIndex]);
                break;
            case ButtonType.BT_CloseButton:
                OnTriggerCloseButton(null);
                break;
            case ButtonType.BT_LeftButton:
                {
                    // Land 1 is the lowest. Example: m_landId 3 in mode 1 checks that land 2 is
                    // open and that mode 1 is open there; only then does it move and reopen land 2
                    // on page 0 in the same mode.
                    if (m_landId <= 1)
                    {
                        return;
                    }

                    int temp = m_landId;
                    temp--;

                    if (IcWorldMap.instance.IsCanOpenLand(temp) && IcWorldMap.instance.IsCanOpenMode(temp, m_selMode))
                    {
                        m_landId--;
                        // taskMapId and group are passed as 0, so switching lands always starts at
                        // the first page.
                        OpenLandByDir(m_landId, m_isAssbundle, 0, 0, m_selMode);
                        SetLeftRightButton();
                    }
                }
                break;
            case ButtonType.BT_RightButton:
                {
                    // Mirrors the left case, stopping at MAX_LAND_NUM and checking land
                    // m_landId+1.
                    if (m_landId >= MAX_LAND_NUM)
                    {
                        return;
                    }

                    int temp = m_landId;
                    temp++;

                    if (IcWorldMap.instance.IsCanOpenLand(temp) && IcWorldMap.instance.IsCanOpenMode(temp, m_selMode))
                    {
                        m_landId++;
                        OpenLandByDir(m_landId, m_isAssbundle, 0, 0, m_selMode);
                        SetLeftRightButton();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置翻页按钮
    /// </summary>
    private void SetLeftRightButton()
    {
        // Uses the same open-land and open-mode tests as the click cases, so a visible button
        // always leads to a land it can open.
        GameObject goLeft = m_allButtons[(int)ButtonType.BT_LeftButton];
        GameObject goRight = m_allButtons[(int)ButtonType.BT_RightButton];

        if (goLeft == null || goRight == null)
        {
            return;
        }

        goLeft.SetActive(IsShowLeftMuButton());
        goRight.SetActive(IsShowRightMuButton());
    }

    /// <summary>
    /// 是否显示上一幕按钮
    /// </summary>
    /// <returns></returns>
    private bool IsShowLeftMuButton()
    {
        // Same test as the BT_LeftButton case in TriggerButtonEvent, kept separate so visibility
        // and the click agree.
        if (m_landId <= 1)
        {
            return false;
        }

        int temp = m_landId;
        temp--;

        if (IcWorldMap.instance.IsCanOpenLand(temp) && IcWorldMap.instance.IsCanOpenMode(temp, m_selMode))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否显示下一幕按钮
    /// </summary>
    /// <returns></returns>
    private bool IsShowRightMuButton()
    {
        if (m_landId >= MAX_LAND_NUM)
        {
            return false;
        }

        int temp = m_landId;
        temp++;

        if (IcWorldMap.instance.IsCanOpenLand(temp) && IcWorldMap.instance.IsCanOpenMode(temp, m_selMode))
        {
            return true;
        }

        return false;
    }

    private void OnTriggerEasyButton(GameObject go)
    {
        // The mode is set before the check, so m_selMode becomes 0 even when the refresh is
        // skipped; the effect children are removed either way.
        m_selMode = 0;

        if (IcWorldMap.instance.IsCanOpenMode(m_landId, m_selMode))
        {
            TriggerModeEvent(go);
        }

        DestroyEffect();
    }

    private void OnTriggerHardButton(GameObject go)
    {
        int temp_mode = 1;

        // Unlike the easy handler, m_selMode changes only when hard mode is open; otherwise a
        // message is queued and the previous mode remains.
        if (IcWorldMap.instance.IsCanOpenMode(m_landId, temp_mode))
        {
            m_selMode = 1;
            TriggerModeEvent(go);
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextOpenByNomalGuan"));
        }

        DestroyEffect();
    }

    private void TriggerModeEvent(GameObject go)
    {
        // Rejects any mode outside 0 and 1, so m_modeBg is never indexed out of range.
        if (m_selMode < MAP_NORMAL_MODE || m_selMode > MAP_HARD_MODE)
        {
            return;
        }

        for (int i = 0; i < 2; i++)
        {
            if (m_modeBg[i] != null)
            {
                m_modeBg[i].spriteName = (i == m_selMode) ? MODLE_SELECT_ICON : MODE_UNSELECT_ICON;
            }
        }

        // Changing mode rebuilds the whole land view, because the level ids come from a different
        // half of the nodeTrace list.
        SetModeEvent();
    }

    private void SetSelEffect(int mode)
    {
        // Tests m_selMode, not the mode argument; OpenLandByDir assigns m_selMode = mode before
        // calling, so both are the same on that path.
        if (m_selMode < MAP_NORMAL_MODE || m_selMode > MAP_HARD_MODE)
        {
            return;
        }

        // Goes through the click handlers, so the open checks, the locked-hard message and
        // DestroyEffect apply just as they would for a tap.
        if (mode == MAP_NORMAL_MODE)
        {
            if (m_allButtons[(int)ButtonType.BT_EasyButton] != null)
            {
                OnTriggerEasyButton(m_allButtons[(int)ButtonType.BT_EasyButton]);
            }
        }
        else
        {
            if (m_allButtons[(int)ButtonType.BT_HardButton] != null)
            {
                OnTriggerHardButton(m_allButtons[(int)ButtonType.BT_HardButton]);
            }
        }
    }

	private void OnTriggerCloseButton(GameObject go)
	{
        // closeType is read once, and the final line resets it to ECT_None, so any later close
        // without a new value takes the default branch.
        ECloseType t = CGameWorld.GetUIDataManager().closeType;

        switch (t)
        {
            // ECT_UIClose tears down the whole world map window, then restores the attribute panel
            // (refreshing player info) if it exists, or otherwise the window for the current map
            // type.
            case ECloseType.ECT_UIClose:	// 关闭整个界面
                {
                    IcCommonUIManager.Instance.DeleteWindow("worldmapui");

                    IcWorldMap.instance.Close();

                    if (CGameWorld.GetUIManager().IsHasWindow("attributepanel"))
                    {
                        IcCommonUIManager.Instance.SetWindow("attributepanel", true);

                        if (IcCommonUIManager.Instance.AttributePanelManage != null)
                        {
                            IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo();
                        }
                    }
                    else
                    {
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                    }
                }
                break;
            default:
                {
                    // The default branch only hides this land panel, reopening the world map first
                    // if it was closed and clearing the stored fight choice and land id.
                    if (IcWorldMap.instance.isOpen == false)
                    {
                        IcWorldMap.instance.Open();

                        IcCommonUIManager.Instance.FightDeadChoose = null;
                        IcCommonUIManager.Instance.FightLandId = 0;
                    }

                    gameObject.SetActive(false);
                }
                break;
        }

        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;

	}

    private void OnTriggerLeftButton(GameObject go)
    {
        // No bounds check here; SetMapNumEffect hides a paging button when IcWorldMap reports no
        // further page, and SetModeEvent stops filling slots if m_group is negative.
        m_group--;
        SetMapNumEffect();
        SetModeEvent();
    }

    private void OnTriggerRightButton(GameObject go)
    {
        m_group++;
        SetMapNumEffect();
        SetModeEvent();
    }

    private string LandName
    {
        set
        {
            if (m_landName != null)
            {
                // Drops everything up to the last '[' or ']'. Example: "[x]Forest" gives index 2
                // and keeps "Forest"; with no bracket, the index is -1 and Remove(0, 0) keeps the
                // whole name.
                int indexend = value.LastIndexOfAny(new[] { '[', ']' });
                string sub = value.Remove(0, indexend + 1);

                // The number comes from m_landId, not from the node, so m_landId must already hold
                // the land being shown.
                m_landName.text = string.Format("第{0}幕 {1}", CUtil.GetChineseNumber(m_landId), sub);
            }
        }
    }

    private void InitBaoXiangButtons()
    {
        UIEventListener.Get(m_tongBox.gameObject, -1).onClick = OnTriggerTongBox;
        UIEventListener.Get(m_yinBox.gameObject, -1).onClick = OnTriggerYinBox;
        UIEventListener.Get(m_jinBox.gameObject, -1).onClick = OnTriggerJinBox;
    }

    private void OnTriggerTongBox(GameObject go)
    {
        OnTriggerBox(TONG_BAOXIANG_INDEX);
    }

    private void OnTriggerYinBox(GameObject go)
    {
        OnTriggerBox(YIN_BAOXIANG_INDEX);
    }

    private void OnTriggerJinBox(GameObject go)
    {
        OnTriggerBox(JIN_BAOXIANG_INDEX);
    }

    private void OnTriggerBox(int index)
    {
        // Claiming a box needs at least one empty bag slot; otherwise the full-bag text is shown
        // and the award UI stays closed.
        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "worldmapui", EMaterialDefault.EMD_Back);
            }

            return;
        }

        if (m_treasureAwardUI != null)
        {
            m_treasureAwardUI.gameObject.SetActive(true);
            // The award UI gets the land and box index; UpdateFromServer later calls its
            // AwardSuccess and rebuilds the view.
            m_treasureAwardUI.SetBaoXiangData(m_landId, index);
        }

        DestroyEffect();
    }

    private string Schedule
    {
        set
        {
            if (m_schedule != null)
            {
                m_schedule.text = value;
            }
        }
    }

    private string TongNum
    {
        set
        {
            if (m_tongNum != null)
            {
                m_tongNum.text = value;
            }
        }
    }

    private string YinNum
    {
        set
        {
            if (m_yinNum != null)
            {
                m_yinNum.text = value;
            }
        }
    }

    private string JinNum
    {
        set
        {
            if (m_jinNum != null)
            {
                m_jinNum.text = value;
            }
        }
    }

    private void SetBaoXiangInfo()
    {
        // Returns before touching any box when the land has no level list, leaving the previous
        // land's box state.
        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        int finshedStar = IcWorldMap.instance.GetFinishedStar(m_landId);
        for (int i = 0; i < 3; i++)
        {
            if (m_baoxiangIcons[i] != null && m_baoxiangEffects[i] != null)
            {
                // Claimed boxes show OPEN_BAOXIANG with no effect; unclaimed boxes show their own
                // sprite and light the effect once the land's finished stars reach that box's
                // threshold.
                if (IcWorldMap.instance.IsGetChapterBox(m_landId, i))
                {
                    m_baoxiangIcons[i].spriteName = OPEN_BAOXIANG;
                    m_baoxiangEffects[i].SetActive(false);
                }
                else
                {
                    if (finshedStar >= IcWorldMap.instance.GetBaoXiangStarNum(m_landId, i))
                    {
                        m_baoxiangEffects[i].SetActive(true);
                    }
                    else
                    {
                        m_baoxiangEffects[i].SetActive(false);
                    }

                    m_baoxiangIcons[i].spriteName = m_unOpenBaoXiang[i];
                }
            }
        }

        List<int> temp = IcWorldMap.instance.nodeTrace[m_landId];

        // Example: a list of 10 map ids gives totalStar 30, so the labels read Tong 10, Yin 20 and
        // Jin 30. SetMiJing may later overwrite the Tong and Yin labels.
        int totalStar = temp.Count * RATE;
        int baoXiangStepNum = totalStar / RATE;
        TongNum = (baoXiangStepNum).ToString();
        YinNum = (baoXiangStepNum * 2).ToString();
        JinNum = (totalStar).ToString();
        Schedule = string.Format("{0}/{1}", GetFinishedStar(), totalStar);

        // Skips the fill update for an empty list to avoid dividing by zero.
        if (m_scheduleRate != null && totalStar != 0)
        {
            m_scheduleRate.fillAmount = (float)GetFinishedStar() / totalStar;
        }
    }

    /// <summary>
    /// Sums the main role's stars over every map id in nodeTrace[m_landId]. Unlike SetBaoXiangInfo,
    /// it has no ContainsKey test, so m_landId must be a key there.
    /// </summary>
    private int GetFinishedStar()
    {
        List<int> temp = IcWorldMap.instance.nodeTrace[m_landId];

        int starNum = 0;
        for (int i = 0; i < temp.Count; i++)
        {
            starNum += CGameWorld.MainRole().GetGuanStar((short)temp[i]);
        }

        return starNum;
    }

    public void OpenLandByMode(int landId, int mode = MAP_NORMAL_MODE)
    {
        if (mode < MAP_NORMAL_MODE || mode > MAP_HARD_MODE)
        {
            return;
        }

        List<int> temp = IcWorldMap.instance.nodeTrace[landId];
    }

    /// <summary>
    /// Stores every piece of state before refreshing, since each refresh step reads the fields
    /// instead of the arguments.
    /// </summary>
    public void OpenLandByDir(int landId, bool isAssbundle = false, int taskMapId = 0, int gp = 0, int mode = MAP_NORMAL_MODE)
    {
        if (mode < MAP_NORMAL_MODE || mode > MAP_HARD_MODE)
        {
            return;
        }

        m_landId = landId;
        m_taskMapId = taskMapId;
        m_isAssbundle = isAssbundle;
        m_group = gp;
        m_selMode = mode;

        // Paging buttons first, then SetSelEffect fills the content through the mode handler, then
        // the background and land-switch buttons.
        SetMapNumEffect();
        SetSelEffect(mode);
        SetMapBg();
        SetLeftRightButton();
    }

    private void SetMapNumEffect()
    {
        if (m_leftButton == null || m_rightButton == null)
        {
            return;
        }

        // Lands without paging hide both group buttons; otherwise IsNeedChange is asked for each
        // direction, with false for the left button and true for the right.
        if (!IcWorldMap.instance.IsShowChange(m_landId))
        {
            m_leftButton.SetActive(false);
            m_rightButton.SetActive(false);
            return;
        }

        if (IcWorldMap.instance.IsNeedChange(m_landId, m_group, false))
        {
            m_leftButton.SetActive(true);
        }
        else
        {
            m_leftButton.SetActive(false);
        }

        if (IcWorldMap.instance.IsNeedChange(m_landId, m_group, true))
        {
            m_rightButton.SetActive(true);
        }
        else
        {
            m_rightButton.SetActive(false);
        }
    }

    private void SetModeEvent()
    {
        CWorldNode node = IcWorldMap.instance.SearchLandData(m_landId);
        if (node == null)
        {
            return;
        }

        // ClearMiJing runs before SetMiJing so boxes and MiJing entries from a previously shown
        // land are reset before the new land's claims are applied.
        ClearMiJing();
        SetBaoXiangInfo();
        SetMiJing();
        SetLeftRightButton();

        gameObject.SetActive(true);

        LandName = node.name;
        if (!IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }
        List<int> temp = IcWorldMap.instance.nodeTrace[m_landId];
        // The list holds MAP_NORMAL_MODE ids in its first half and MAP_HARD_MODE ids in its
        // second, so count is the number of levels per mode.
        int count = temp.Count / 2;

        int newMapId = IcWorldMap.instance.GetNewMapId(m_landId, m_selMode);

        if (m_dotParent != null)
        {
            CUtil.DeleteAllChildren(m_dotParent);
        }

        for (int i = 0; i < Max_LEVEL_NUM; i++)
        {
            if (m_levels[i].gameObject == null)
            {
                continue;
            }

            // Example: a 24-entry list gives count 12; on page 1, slot 0 maps to position 10 and
            // slot 2 to 12, which is skipped because it is not below 12.
            if (m_group * Max_LEVEL_NUM + i >= count)
            {
                continue;
            }

            if (m_group < 0)
            {
                return;
            }

            int level;
            if (m_selMode == MAP_NORMAL_MODE)
            {
                level = m_group * Max_LEVEL_NUM + i;
            }
            else
            {
                // Hard mode shifts into the second half. For slot 0 on page 1 with count 12, the
                // index is 10 + 12 = 22, but the displayed number stays 11.
                level = m_group * Max_LEVEL_NUM + i + count;
            }

            if (m_isAssbundle)
            {
                m_levels[i].UpdateInfo(temp[level], m_group * Max_LEVEL_NUM + i + 1);

				// In bundle mode, a level with zero stars is locked unless it is the land's newest
				// map id for this mode, so only the next playable level stays open.
				if (CGameWorld.MainRole().GetGuanStar((short)temp[level]) == 0)
				{
					if (newMapId != temp[level])
					{
						m_levels[i].SetLockIcon();
					}
				}
            }
            else
            {
                m_levels[i].UpdateInfo(temp[level], m_group * Max_LEVEL_NUM + i + 1);
            }

            // Compares against IcWorldMap's TaskMapId, not m_taskMapId, to highlight the slot for
            // the current task map.
            if (temp[level] == IcWorldMap.instance.TaskMapId)
            {
                m_levels[i].SelLeftBgEnable = true;
                m_levels[i].SelRightBgEnable = true;
            }
            else
            {
                m_levels[i].SelLeftBgEnable = false;
                m_levels[i].SelRightBgEnable = false;
            }
        }
    }

    public void OpenLandByLvl(int landId, int mode = MAP_NORMAL_MODE, int lvl = -1)
    {
        if (mode < MAP_NORMAL_MODE || mode > MAP_HARD_MODE)
        {
            return;
        }

        // lvl -1 becomes 9, the last slot index, so no slot is locked; a given lvl locks every
        // slot after it, and values above 10 are rejected.
        if (lvl > Max_LEVEL_NUM)
        {
            return;
        }

        gameObject.SetActive(true);

        CWorldNode node = IcWorldMap.instance.SearchLandData(landId);
        if (node == null)
        {
            return;
        }

        // Unlike OpenLandByDir, this does not set m_landId, so the label number comes from
        // whatever land was stored before.
        LandName = node.name;

        List<int> temp = IcWorldMap.instance.nodeTrace[landId];

        int tempLvl = -1;
        if (lvl == -1)
        {
            tempLvl = Max_LEVEL_NUM - 1;
        }
        else
        {
            tempLvl = lvl;
        }

        for (int i = 0; i < Max_LEVEL_NUM; i++)
        {
            if (m_levels[i].gameObject == null)
            {
                continue;
            }

            // Only slots with a matching list entry are considered, and the lock icon is the only
            // change; slot contents are not refreshed here.
            if (i >= temp.Count)
            {
                continue;
            }

            if (i > tempLvl)
            {
                m_levels[i].SetLockIcon();
            }
        }
    }

    public void UpdateFromServer()
    {
        // Completes the award UI's claim, then rebuilds the view so the claimed box switches to
        // OPEN_BAOXIANG and any MiJing entry appears.
        if (m_treasureAwardUI != null)
        {
            m_treasureAwardUI.AwardSuccess();
        }

        SetModeEvent();
    }

	public  Vector2 GetPointPostion(Vector2 aPoint, Vector2 bPoint, float fAngle) 
	{
		Vector2 sqrPt = Vector2.zero;
		// sqrPt is the midpoint M of A and B; the result lies on the perpendicular through M, at
		// the distance where angle A-P-B equals fAngle degrees.
		sqrPt.x = (aPoint.x + bPoint.x ) / 2; 
		sqrPt.y = (aPoint.y + bPoint.y ) / 2;

		// At 180 degrees, the apex lies on segment AB itself, so the midpoint is returned.
		if(Mathf.Approximately(180, fAngle))
		{
			return sqrPt;
		}
		
		// Clamped to at least 1 degree, so tan(fAngle/2) never reaches tan(0) and the distance
		// stays finite.
		fAngle = Mathf.Max(1, fAngle);
		
		float fAB = Vector2.Distance(aPoint, sqrPt);
		
		// In right triangle A-M-P, tan(fAngle/2) = |AM|/|MP|, so fBC is the distance from M to P.
		float fBC = fAB / Mathf.Tan(fAngle / 2 * Mathf.Deg2Rad);	
		
		Vector2 pPoint = Vector2.zero;
		
		// (A.y-M.y, M.x-A.x)/fAB is the unit vector AM rotated by -90 degrees. Example: A(0,0),
		// B(2,0), 90 degrees gives M(1,0), fAB 1, fBC 1 and P(1,1).
		pPoint.x = sqrPt.x + ((aPoint.y - sqrPt.y) * fBC) / fAB;
		pPoint.y = sqrPt.y + ((sqrPt.x- aPoint.x ) * fBC) / fAB;
		
		return pPoint;
	}

	private Vector3 GetRddionLerpPostion(Vector3 fromPostion, Vector3 toPostion, float fLerp, float fRadion = -2f)
	{
		// The arc centre is the midpoint shifted by -fRadion in y; the default -2 raises it 2
		// units.
		Vector3 sqrPt = fromPostion + toPostion;
		sqrPt *= 0.5f;
		sqrPt -= new Vector3(0f, fRadion, 0f);
		
		Vector3 newFrom = fromPostion - sqrPt;
		Vector3 newTo = toPostion - sqrPt;
		
		// Slerp turns the offset from the centre while blending its length, so the point travels
		// an arc. Example: from (0,0,0) to (4,0,0) with the centre at (2,2,0), fLerp 0.5 gives
		// about (2,-0.83,0), bowing away from the centre.
		Vector3 newMid = Vector3.Slerp( newFrom, newTo, fLerp );

		Vector3 newPostion = newMid + sqrPt;
		
		return newPostion;
	}

    private UISprite CreateSprite(int index, string spriteName)
    {
        // Returns null without an atlas; m_dotParent is not null-checked, so it must be assigned.
        if (m_mapUIAtlas == null)
        {
            return null;
        }

        UISprite sprite = NGUITools.AddWidget<UISprite>(m_dotParent.gameObject);

        sprite.name = index.ToString();
        sprite.atlas = m_mapUIAtlas;
        sprite.spriteName = spriteName;
        // Depth 9 with the index as the object name; SetModeEvent removes these children through
        // CUtil.DeleteAllChildren(m_dotParent).
        sprite.depth = 9;

        sprite.MakePixelPerfect();

        return sprite;
    }

    public void SetMapBg()
    {
        // Guards on nodeTrace but reads mapNodeTrace, so both must contain the land id.
        if (m_mapBg == null || !IcWorldMap.instance.nodeTrace.ContainsKey(m_landId))
        {
            return;
        }

        string mapIcon = IcWorldMap.instance.mapNodeTrace[m_landId].strMapIcon;
        string str = string.Format("ui/mapBg/{0}", mapIcon);
        // The as cast yields null when the resource is missing or not a Texture2D, leaving the
        // texture empty; the scale is set to a fixed 780 by 480.
        var ressources = Resources.Load(str) as Texture2D;
        m_mapBg.mainTexture = ressources;
        m_mapBg.cachedTransform.localScale = new Vector3(780, 480, 1); ;
    }

    private void InitMiJingButton()
    {
        if (m_miJing[(int)ButtonType.BT_EasyButton] != null)
        {
            // BT_EasyButton and BT_HardButton are 0 and 1, the same indices as MIJING_01 and
            // MIJING_02.
            UIEventListener.Get(m_miJing[(int)ButtonType.BT_EasyButton], -1).onClick = TriggerMiJing01;
        }

        if (m_miJing[(int)ButtonType.BT_HardButton] != null)
        {
            UIEventListener.Get(m_miJing[(int)ButtonType.BT_HardButton], -1).onClick = TriggerMiJing02;
        }
    }

    private void TriggerMiJing01(GameObject go)
    {
        // Entry needs the land's summed stars (from GetFinishedStar, not IcWorldMap) to reach this
        // MiJing's star count; otherwise a message is queued.
        int num = CMapDefine.GetMiJingStarNum(0);

        if (GetFinishedStar() < num)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_55"));
            return;
        }

        if (m_miJingUI != null)
        {
            m_miJingUI.gameObject.SetActive(true);
            // BT_EasyButton is passed as index 0, matching the star lookup above.
            m_miJingUI.SetBaseInfo(m_landId, (int)ButtonType.BT_EasyButton);
        }
    }

    private void TriggerMiJing02(GameObject go)
    {
        // Same gate as TriggerMiJing01, using index 1 for both the star count and SetBaseInfo.
        int num = CMapDefine.GetMiJingStarNum(1);

        if (GetFinishedStar() < num)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_55"));
            return;
        }

        if (m_miJingUI != null)
        {
            m_miJingUI.gameObject.SetActive(true);
            m_miJingUI.SetBaseInfo(m_landId, (int)ButtonType.BT_HardButton);
        }
    }

	//新手指引点击秘境
	public void ClickMiJingIndex(int iIndex)
	{
		// Any index other than 0 opens the second entry; the handlers ignore the null GameObject.
		if(iIndex == 0)
		{
            TriggerMiJing01(null);
		}
		else
		{
            TriggerMiJing02(null);
		}
	}

    private void SetMiJing()
    {
        if (m_miJing[MIJING_01] == null || m_miJing[MIJING_02] == null)
        {
            return;
        }

        if (m_tongBox == null || m_yinBox == null)
        {
            return;
        }

        int nFinishedStar = IcWorldMap.instance.GetFinishedStar(m_landId);

        // A claimed Tong box is replaced by the first MiJing entry, and its label shows that
        // entry's star requirement instead of the box's.
        if (IcWorldMap.instance.IsGetChapterBox(m_landId, 0))
        {
            int num = CMapDefine.GetMiJingStarNum(0);
            m_miJing[0].SetActive(true);
            m_tongBox.gameObject.SetActive(false);
            TongNum = num.ToString();
        }
        // Same for the Yin box and the second entry; the Jin box is never replaced.
        if (IcWorldMap.instance.IsGetChapterBox(m_landId, 1))
        {
            int num = CMapDefine.GetMiJingStarNum(1);
            m_miJing[1].SetActive(true);
            m_yinBox.gameObject.SetActive(false);
            YinNum = num.ToString();
        }
    }

    private void ClearMiJing()
    {
        if (m_miJing[MIJING_01] == null || m_miJing[MIJING_02] == null)
        {
            return;
        }

        if (m_tongBox == null || m_yinBox == null)
        {
            return;
        }

        // Restores both boxes and hides both MiJing entries, the state SetMiJing starts from for
        // an unclaimed land.
        m_tongBox.gameObject.SetActive(true);
        m_yinBox.gameObject.SetActive(true);

        m_miJing[MIJING_01].SetActive(false);
        m_miJing[MIJING_02].SetActive(false);
    }
}
