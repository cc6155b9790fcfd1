/*
 * Runs the main-city button overlay. It wires click handlers for the dynamic buttons (friend
 * invite, team invite, mail, chapter box) and for the daily-task toggle, and keeps a set of tip
 * sprites in step with game state read through CGameWorld. Update adds up frame time and, about
 * once a second, asks for a mail check, pulls the next queued new-equipment entry and may show the
 * chapter box button. When the level-guide regulator is ready, Update also runs the level-up guide
 * and refreshes the tips. OnEnable reruns the button and tip refresh and replays any action left
 * by a fight scene. The component registers with IcCommonUIManager in Start and unregisters in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// A snapshot of role numbers whose constructor fills every field with one value. In C#, writing
/// new CityUIRoleInfo() with no arguments uses the struct's implicit parameterless constructor and
/// gives all-zero fields, so the -1 default only applies when an argument is passed explicitly.
/// </summary>
public struct CityUIRoleInfo
{
	public int level;
	public int currentTili;
	public int currentNaili;
	public int vipLevel;
	public int zhanli;
	public int exp;

	public CityUIRoleInfo(int initValue = -1)
	{
		level = initValue;
		currentTili = initValue;
		currentNaili = initValue;
		vipLevel = initValue;
		zhanli = initValue;
		exp = initValue;
	}
}

/// <summary>
/// 主城系统UI（右上按钮）
/// </summary>
public class IcCityHandleUI : MonoBehaviour
{
	#region Property

	/// <summary>
	/// Indexes into m_dynamicButtons. Every use checks the slot for null first, so an unassigned
	/// slot stays inert. FRIEND and TEAM are also passed to IcTeamInviteUI.HandleDynamicEvent to
	/// say which button fired.
	/// </summary>
	private const int FRIEND_DYNAMIC_BUTTON = 0;						// 好友动态按钮
	private const int TEAM_DYNAMIC_BUTTON = 1;							// 组队动态按钮
	private const int MAIL_DYNAMIC_BUTTON = 2;							// 邮件动态按钮
    private const int BOX_DYNAMIC_BUTTON = 3;                           // 宝箱动态按钮
    private const int CITY_DYNAMIC_BUTTON = 4;							// 选择城市动态按钮
	/// <summary>
	/// Seconds added up by Update since the last poll. It is reset to 0 rather than reduced, so the
	/// leftover fraction of a frame is dropped.
	/// </summary>
	private float m_iTime;	

	/// <summary>
	/// 要显示的动态按钮
	/// </summary>
	[SerializeField] private GameObject[] m_dynamicButtons = new GameObject[4];

    [SerializeField]
    private GameObject m_dialyObj;
	/// <summary>
	/// 玩家当前执行的循环任务
	/// </summary>
	private IcTask m_dailyTask;
	/// <summary>
	/// 任务名称
	/// </summary>
	[SerializeField]
	private IcRichText m_dialyName;
	/// <summary>
	/// 任务条背景
	/// </summary>
	[SerializeField]
	private GameObject m_dailyTaskBg;
	/// <summary>
	/// 任务按钮
	/// </summary>
	[SerializeField]
	private UISprite m_dailyTaskIcon;
	/// <summary>
	/// Toggle state for the daily-task strip. It starts true, so the first click switches to the
	/// select sprite and slides the background to x = -270.
	/// </summary>
	private bool ClickDailyButton = true;

	/// <summary>
	/// 队伍信息
	/// </summary>
	private IcInvitData data;
	#endregion

	/// <summary>
	/// 邀请面板
	/// </summary>
	[SerializeField]
	private GameObject m_invitPanel;
	
	/// <summary>
	/// 好友信息按钮
	/// </summary>
	[SerializeField]
	private GameObject m_friendButton;

	/// <summary>
	/// Rate limiter created in Start with 5. Only when it is ready does SetHuoYueTip query
	/// achievement data and allow the activity tip to be cleared. It is null until Start runs.
	/// </summary>
	private IcRegulator m_chengjiuReg;
	/// <summary>
	/// 成就提示
	/// </summary>
	[SerializeField]
	private UISprite m_chengJiuTip;

	/// <summary>
	/// 角色提示
	/// </summary>
	[SerializeField]
	private UISprite m_roleTip;
	/// <summary>
	/// 升星提示
	/// </summary>
	[SerializeField]
	private UISprite m_strengthTip;
	/// <summary>
	/// 强化装备提示
	/// </summary>
	[SerializeField]
	private UISprite m_equipStrengthTip;
	/// <summary>
	/// 抽卡提示
	/// </summary>
	[SerializeField]
	private UISprite m_shengwuStrengthTip;
	/// <summary>
	/// 合成碎片提示
	/// </summary>
	[SerializeField]
	private UISprite m_backTip;
	/// <summary>
	/// 操作（战斗）提示
	/// </summary>
	[SerializeField]
	private UISprite m_operateTip;
	/// <summary>
	/// 右上菜单按钮
	/// </summary>
	private IcDynamicMenu m_shrinkMenu;
	/// <summary>
	/// 军衔提示
	/// </summary>
	[SerializeField]
	private UISprite m_junXianTip;
	/// <summary>
	/// 活跃度提示
	/// </summary>
	[SerializeField]
	private UISprite m_huoyueTip;

	/// <summary>
	/// 福利提示
	/// </summary>
	[SerializeField]
	private UISprite m_fuLiTip;
	/// <summary>
	/// 活动提示
	/// </summary>
	[SerializeField]
	private UISprite m_activityTip;
	/// <summary>
	/// 周常抽奖提示
	/// </summary>
	[SerializeField]
	private UISprite m_chouJiangTip;
	/// <summary>
	/// 在线奖励提示
	/// </summary>
	[SerializeField]
	private UISprite m_onlineTip;
	/// <summary>
	/// 英雄领取提示
	/// </summary>
	[SerializeField]
	private UISprite m_heroGetTip;
	/// <summary>
	/// 运营活动提示
	/// </summary>
	[SerializeField]
	private UISprite m_opActivityTip;
	/// <summary>
	/// 七日活动提示
	/// </summary>
	[SerializeField]
	private UISprite m_qiRiActivityTip;
	
	/// <summary>
	/// 工会提示
	/// </summary>
	[SerializeField]
	private UISprite m_guildTip;
	/// <summary>
	/// 竞技提示
	/// </summary>
	[SerializeField]
	private UISprite m_jinJiTip;
	/// <summary>
	/// 升级工会引导ui
	/// </summary>
	[SerializeField]
	private IcGradeGuildUI m_guildUI;

	/// <summary>
	/// Shared interval: the polling threshold in Update, in seconds, and the value given to the
	/// level-guide regulator.
	/// </summary>
	private const float m_gradeGuildTime = 1;

	/// <summary>
	/// Gates SetGradeGuild and SetGameTip in Update. It is created in InitGradeGuild during Start,
	/// so Update's null check skips that branch until then.
	/// </summary>
	private IcRegulator m_unloadUnusedGuild;
	
	/// <summary>
	/// 新装备获得
	/// </summary>
	[SerializeField]
	private GameObject m_newItemObj;
	[SerializeField]
	private GameObject m_templateSlot;
	[SerializeField]
	private GameObject m_newItem;
	[SerializeField]
	private UILabel m_lableName;
	/// <summary>
	/// 获得的新装备
	/// </summary>
	private CIsObject m_newObject;
	/// <summary>
	/// 获得新装备的英雄
	/// </summary>
	private IcRole m_newRole;

	#region Unity Function

	/// <summary>
	/// Unity calls OnEnable before Start on first activation, so the first OnCityHandleEnable runs
	/// before these initialisers. InitDynamicButtons then hides the friend, team, mail and box
	/// buttons again, and they reappear only on a later refresh.
	/// </summary>
	void Start()
	{
		InitDailyButton();
		InitDynamicButtons();
		InitGradeGuild();
		InitNewItemObj();
		m_chengjiuReg = new IcRegulator(5);

		// 注册获取主城按钮的接口
		IcCommonUIManager.Instance.CityHandUIManage = this;
	}
	
	/// <summary>
	/// Clears the reference set in Start so the manager does not keep pointing at a destroyed
	/// component.
	/// </summary>
	void OnDestroy()
	{
		// 注销获取主城按钮接口
		IcCommonUIManager.Instance.CityHandUIManage = null;
	}

	void OnEnable()
	{
		OnCityHandleEnable();
	}
	
	// Update is called once per frame
	void Update()
	{
		m_iTime += Time.deltaTime;
		// The sum must be strictly greater than 1. At 60 fps, for example, about 61 frames pass
		// before the poll runs.
		if (m_iTime > m_gradeGuildTime)
		{
			m_iTime = 0;
			CGameWorld.GetMailDataManage().SendCheckHaveMail();

			UpdateCheckNewItem();
            UpdateChapterBox();
		}
		
		// Runs whenever the regulator reports ready, independent of the one-second timer above.
		if (m_unloadUnusedGuild != null && m_unloadUnusedGuild.IsReady())
		{
			SetGradeGuild();
			SetGameTip();
		}
	}

	/// <summary>
	/// OnCityHandleEnable
	/// </summary>
	public void OnCityHandleEnable()
	{//MARK 打开主城界面 是否打开了动态按钮
		// Public so it can be rerun from outside. It hides the daily-task strip, requests a mail
		// check, refreshes the friend and team buttons and the tips, and then consumes any pending
		// post-fight action.
		InitDailyTask();
		CGameWorld.GetMailDataManage().SendCheckHaveMail();
		UpdateDynamicButton();
		SetGameTip();
		HandleEventFromFightScence();
	}
	#endregion
	
	#region private function
	/// <summary>
	/// 初始化动态按钮
	/// </summary>
	void InitDynamicButtons()
	{
		// Binds the click handler of each present slot and hides it. Visibility is later driven by
		// UpdateFriendButton, UpdateTeamButton, ShowMailButton and UpdateChapterBox.
		if (m_dynamicButtons[FRIEND_DYNAMIC_BUTTON] != null)
		{
			UIEventListener.Get(m_dynamicButtons[FRIEND_DYNAMIC_BUTTON]).onClick = TriggerFriendButton;
			m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(false);
		}
		if (m_dynamicButtons[TEAM_DYNAMIC_BUTTON] != null)
		{
			UIEventListener.Get(m_dynamicButtons[TEAM_DYNAMIC_BUTTON]).onClick = TriggerTeamButton;
			m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(false);			
		}
		if (m_dynamicButtons[MAIL_DYNAMIC_BUTTON] != null)
		{
			UIEventListener.Get(m_dynamicButtons[MAIL_DYNAMIC_BUTTON]).onClick = TriggerMailEvent;
			m_dynamicButtons[MAIL_DYNAMIC_BUTTON].SetActive(false);
		}
        if (m_dynamicButtons[BOX_DYNAMIC_BUTTON] != null)
        {
            UIEventListener.Get(m_dynamicButtons[BOX_DYNAMIC_BUTTON]).onClick = TriggerBoxEvent;
            m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(false);
        }
	}
	
	/// <summary>
	/// 更新动态按钮
	/// </summary>
	void UpdateDynamicButton()
	{
		UpdateFriendButton();
		UpdateTeamButton();
	}
	
	/// <summary>
	/// 是否有好友邀请
	/// </summary>
	bool IsHasFriend()
	{	
		return CGameWorld.GetSocialityData().IsFriendMsgByType(EFriendMsgType.FriendMsg_SomeOneInviteFriend);
	}
	/// <summary>
	/// 是否有组队邀请
	/// </summary>
	bool IsHasTeam()
	{
		// Has a side effect: it stores the current invite in data, which TriggerTeamButton reads
		// later. When GetTeamInvit returns null, the method returns false and data keeps its
		// previous value.
		IcTeamInvit pTemp = CGameWorld.GetTeamInvit();
		if (pTemp != null)
		{
			data = pTemp.GetInvitData();
			if ( data !=null)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 刷新好友按钮
	/// </summary>
	public void UpdateFriendButton()
	{
		if (m_dynamicButtons[FRIEND_DYNAMIC_BUTTON] != null)
		{
			if (IsHasFriend())
			{
				m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(true);
			}
			else
			{
				m_dynamicButtons[FRIEND_DYNAMIC_BUTTON].SetActive(false);
			}
		}
	}
	/// <summary>
	/// 刷新组队按钮
	/// </summary>
	public void UpdateTeamButton()
	{
		if (m_dynamicButtons[TEAM_DYNAMIC_BUTTON] != null)
		{
			// IsHasTeam must run before any team-button click, because it refreshes the data field
			// that the click handler uses.
			if (IsHasTeam())
			{
				m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(true);
			}
			else
			{
				m_dynamicButtons[TEAM_DYNAMIC_BUTTON].SetActive(false);
			}
		}
	}
	
	#region 日常任务
	/// <summary>
	/// Write-only, null-guarded switch for the daily-task strip object.
	/// </summary>
	private bool DialyObjEnable
	{
		set
		{
			if (m_dialyObj != null)
			{
				m_dialyObj.SetActive(value);
			}
		}
	}

	/// <summary>
	/// 隐藏日常任务条
	/// </summary>
	public void InitDailyTask()
	{
		DialyObjEnable = false;
	}
	/// <summary>
	/// 取得当前任务
	/// </summary>
	bool GetDailyTask()
	{
		// Reads the daily slot of the task manager's current-task array and caches it in
		// m_dailyTask. The cache is cleared when that slot is empty.
		IcTask pTask = CGameWorld.GetTaskManager().m_pNowDoTask[(int)ETaskType.ETT_Daily];
		if (pTask != null)
		{
			m_dailyTask = pTask;
			return true;
		}
		m_dailyTask = null;
		return false;
	}
	/// <summary>
	/// 设置任务
	/// </summary>
	void SetDailyTask()
	{
		if (m_dailyTask != null)
		{
			// Wraps the task name in IcRichText markup before assigning it. Nothing is written
			// when no task is cached.
			DialyName = string.Format("#u02{0}/u", m_dailyTask.m_name);
		}
	}

	/// <summary>
	/// 任务名称
	/// </summary>
	string DialyName
	{
		get
		{
			if (m_dialyName != null)
			{
				return m_dialyName.text;
			}
			return string.Empty;
		}
		set
		{
			if (m_dialyName != null)
			{
				m_dialyName.text = value;
			}
		}
	}
	/// <summary>
	/// 设置任务条背景位置
	/// </summary>
	Vector3 DailyTaskBgPosition
	{
		set
		{
			if (null != m_dailyTaskBg)
			{
				// TweenPosition.Begin animates the object to the target position over 0.2 seconds.
				// DailyTaskIconPos below does the same for the icon.
				TweenPosition.Begin(m_dailyTaskBg, 0.2f, value);
			}
		}
	}
	/// <summary>
	/// 设置按钮位置
	/// </summary>
	Vector3 DailyTaskIconPos
	{
		set
		{
			if (null != m_dailyTaskIcon)
			{
				TweenPosition.Begin(m_dailyTaskIcon.gameObject, 0.2f, value);
			}
		}
	}
	/// <summary>
	/// 初始化按钮事件
	/// </summary>
	void InitDailyButton()
	{
		if(m_dailyTaskIcon != null)
		{
			// The handler is bound only when the sprite is assigned, so TriggerDailyButton can use
			// m_dailyTaskIcon without a null check.
			UIEventListener.Get(m_dailyTaskIcon.gameObject).onClick = TriggerDailyButton;
		}
	}
	/// <summary>
	/// 切换按钮事件
	/// </summary>
	void TriggerDailyButton(GameObject go)
	{
		// Flips the state, then applies one of two layouts. True gives the default sprite,
		// background x = 0 and icon at (-35, -28). False gives the select sprite, background x =
		// -270 and icon x = 0.
		ClickDailyButton = !ClickDailyButton;
		if (ClickDailyButton)
		{
			m_dailyTaskIcon.spriteName = "city_icon_mission_default";
			DailyTaskBgPosition = new Vector3(0, 46, 0);
			DailyTaskIconPos = new Vector3(-35, -28, 0);
		}
		else
		{
			m_dailyTaskIcon.spriteName = "city_icon_mission_select";
			DailyTaskBgPosition = new Vector3(-270, 46, 0);
			DailyTaskIconPos = new Vector3(0, -28, 0);
		}
	}
	/// <summary>
	/// 任务按钮事件
	/// </summary>
	void TriggerDailyTask()
	{
		// Does nothing without a cached task. A finished task is awarded and an unfinished one is
		// added, both by task id.
		if (m_dailyTask == null)
		{
			return;
		}
		if (m_dailyTask.CheckFinished())
		{
			CGameWorld.GetTaskManager().AwardFuMoTask(m_dailyTask.m_id);
		}
		else
		{
			CGameWorld.GetTaskManager().AddFuMoTask(m_dailyTask.m_id);
		}
	}
	/// <summary>
	/// （委托事件）跳转到NPC
	/// </summary>
	void GoToNPC(string str)
	{
		// Acts only when the text is non-empty, a task is cached and the text contains the task
		// name. It then changes to that task's map.
		if (!string.IsNullOrEmpty(str))
		{
			if (m_dailyTask == null)
			{
				return;
			}
			if (str.Contains(m_dailyTask.m_name))
			{
				CGameWorld.GetSceneManager().ChangeToMapServer((int)m_dailyTask.m_mapId);		
			}			
		}
	}
	#endregion
	
	/// <summary>
	/// 邮件事件
	/// </summary>
	void TriggerMailEvent(GameObject go)
	{
		CGameWorld.GetMailDataManage().ShowMail();
	}
	/// <summary>
	/// 是否显示邮件按钮
	/// </summary>
	public void	ShowMailButton(bool isShow)
	{
		// The mail button is shown or hidden only through this public method; InitDynamicButtons
		// leaves it hidden.
		if (m_dynamicButtons[MAIL_DYNAMIC_BUTTON] != null)
		{
			m_dynamicButtons[MAIL_DYNAMIC_BUTTON].SetActive(isShow);
		}
	}

	/// <summary>
	/// 检查战斗结束后的操作
	/// </summary>
	public void HandleEventFromFightScence()
	{
		// FightDeadChoose holds a window name queued by the fight scene. It is cleared at the end
		// whether or not the map check passes, so the action is dropped if the player is not yet
		// in a loaded main city.
		if (!string.IsNullOrEmpty(IcCommonUIManager.Instance.FightDeadChoose))
		{//MARK 如果有结束战斗之后的操作 执行
			if (CGameWorld.GetMap().IsMainCityMap() && CGameWorld.GetMap().IsLoaded())
			{
				// For the world map, TaskMapId is reset and the map opens. gotoTarget then becomes
				// EMD_DiffMap unless it is already EMD_MiJingAward, which is kept.
				if (IcCommonUIManager.Instance.FightDeadChoose == "worldmapui")
				{
					IcCommonUIManager.Instance.TaskMapId = 0;
					IcCommonUIManager.Instance.OpenWorldMap(IcCommonUIManager.Instance.FightDeadChoose);
					if (IcCommonUIManager.Instance.gotoTarget!=EMaterialDefault.EMD_MiJingAward)
					{
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_DiffMap;
					}
				}
				else
				{
					//MARK 如果战斗还有一个结束指令 执行战斗后操作 并设定状态为未打开
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
					// Any other name first marks the map-type window as not open, then shows the
					// named window.
					IcCommonUIManager.Instance.ShowWindow(IcCommonUIManager.Instance.FightDeadChoose, EWindowOpenType.EWT_None, false);
				}
			}
			IcCommonUIManager.Instance.FightDeadChoose = string.Empty;
		}
	}
#endregion
	
	/// <summary>
	/// 邀请组队
	/// </summary>
	private void TriggerTeamButton(GameObject go)
	{
		// Uses the invite cached by IsHasTeam. It opens the invite panel and passes the team index
		// with a null friend message.
		if (data != null)
		{
			m_invitPanel.SetActive(true);
			IcTeamInviteUI pTeam = m_invitPanel.GetComponent<IcTeamInviteUI>();
			if (pTeam != null)
			{
				pTeam.HandleDynamicEvent(TEAM_DYNAMIC_BUTTON, data, null);
			}
		}
	}
	
	/// <summary>
	/// 初始化好友按钮
	/// </summary>
	private void InitFriendButtons()
	{
		if (m_friendButton != null)
		{
			UIEventListener.Get(m_friendButton).onClick = TriggerFriendButton;
		}
	}
	/// <summary>
	/// 好友动态按钮点击触发
	/// </summary>
	private void TriggerFriendButton(GameObject go)
	{
		// Takes the top friend-invite message, and opens the panel only when one exists. It passes
		// the friend index with a null team payload.
		strFriendMsg pMsg = CGameWorld.GetSocialityData().GetFriendTopMsg(EFriendMsgType.FriendMsg_SomeOneInviteFriend);
		if (pMsg != null)
		{
			m_invitPanel.SetActive(true);
			IcTeamInviteUI pTeam = m_invitPanel.GetComponent<IcTeamInviteUI>();
			if (pTeam != null)
			{
				pTeam.HandleDynamicEvent(FRIEND_DYNAMIC_BUTTON, null, pMsg);
			}
		}
		
	}
	/// <summary>
	/// 显示好友动态按钮
	/// </summary>
	private void ShowFriendButton()
	{
	}
	/// <summary>
	/// 刷新提示(每一秒)
	/// </summary>
	private void SetGameTip()
	{
        // The cast to object compares the raw reference and bypasses any overloaded == on the role
        // type. Every tip setter below reads MainRole, so they are all skipped while there is no
        // role.
        if ((object)CGameWorld.MainRole() == null)
        {
            return;
        }

		SetRoleTip();			// 领将
		SetStrengthTip();		// 升级
		SetBackTip();			// 背包
		SetOperateTip();		// 右菜单下的小提示
		SetJunXianTip();		// 军衔
        SetHuoYueTip();			// 活跃度
		SetActivityTip();		// 活动
		SetChouJiangTip();		// 抽奖
		SetOnlineTip();			// 在线领取
		SetHeroGetTip();		// 武将领取
		SetFuLiTip();			// 福利
		SetOpActivityTip();		// 运营活动
		SetQiRiTip();			// 七日活动
		SetGuildTip();			// 工会
		SetJinjiTip();			// 竞技
		// The Facebook entry is updated only for the ESDK_EYOU SDK type.
		if (CGameWorld.GetSDKManager().m_eSDKType == ESDKType.ESDK_EYOU)
		{
			SetFaceBookIsActive();
		}
	}
	private void SetFaceBookIsActive()
	{
		IcDynamicMenu.M_IcDynamic().SetFacebookActive();
	}

	/// <summary>
	/// 成就提示
	/// </summary>
	bool ChengJiuTip
	{
		set
		{
			if (m_chengJiuTip != null)
			{
				m_chengJiuTip.enabled = value;
			}
		}
	}

	/// <summary>
	/// 设置成就提示
	/// </summary>
	private void SetChengJiuTip()
	{
		if (CGameWorld.GetChengJiuData().IsHasFinishedChengJiu())
		{
			ChengJiuTip = true;
		}
		else
		{
			ChengJiuTip = false;
		}
	}

	/// <summary>
	/// 角色提示
	/// </summary>
	private bool RoleTip
	{
		set
		{
			if (m_roleTip != null)
			{
				m_roleTip.enabled = value;
			}
		}
	}

	private void SetRoleTip()
	{
		// On when either formation-upgrade check below passes.
		if (IsCanShengXing() || IsCanZhuHun())
		{
			RoleTip = true;
		}
		else
		{
			RoleTip = false;
		}
	}

	/// <summary>
	/// 是否可升军衔(判断阵型是否可升星)
	/// </summary>
	bool IsCanShengXing()
	{
		// Returns true at once when the saved Zhuangtai attribute is at least 10. Otherwise a
		// servant counts only if it can star up or advance and IsZhenServant is true for it.
		// Example: attribute 7 with one servant that can advance but is not in formation gives
		// false.
		int iLvl = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Zhuangtai);
		if (iLvl >= 10)
		{
			return true;
		}
		List<IcRole> roles = CGameWorld.MainRole().GetServantRoleList(true);
		for (int i = 0; i < roles.Count; i++)
		{
			bool bIsZhenRen = CGameWorld.MainRole().IsZhenServant(roles[i]);
			if (roles[i].IsCanLvlUpStar() || roles[i].IsCanAdvance())
			{
				if (bIsZhenRen)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 是否可诸魂
	/// </summary>
	bool IsCanZhuHun()
	{
		// Checks formation slots 0 to 2 and skips empty ones. The first role reporting IsCanZhuHun
		// makes the result true.
		for (int i = 0; i < 3; i++)
		{
			IcRole role = CGameWorld.MainRole().GetZhenServant(i);
			if (role != null)
			{
				if (role.IsCanZhuHun())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 武将提示
	/// </summary>
	private bool StrengthTip
	{
		set
		{
			if (m_strengthTip != null)
			{
				m_strengthTip.enabled = value;
			}
		}
	}
	/// <summary>
	/// 装备提示
	/// </summary>
	private bool EquipStrengthTip
	{
		set
		{
			if (m_equipStrengthTip != null)
			{
				m_equipStrengthTip.enabled = value;
			}
		}
	}
	/// <summary>
	/// 圣物提示
	/// </summary>
	private bool ShengwuStrengthTip
	{
		set
		{
			if (m_shengwuStrengthTip != null)
			{
				m_shengwuStrengthTip.enabled = value;
			}
		}
	}

	/// <summary>
	/// 设置武将提示
	/// </summary>
	public void SetStrengthTip()
	{
		// One result drives both the hero tip and the equipment tip.
		bool bIsCan = IsCanStrength();
		StrengthTip = bIsCan;
		EquipStrengthTip = bIsCan;
	}

	/// <summary>
	/// 是否可升级
	/// </summary>
	bool IsCanStrength()
	{
		// Same slot scan as IsCanZhuHun, using IsCanStrength.
		for (int i = 0; i < 3; i ++)
		{
			IcRole role = CGameWorld.MainRole().GetZhenServant(i);
			if (role != null)
			{
				if (role.IsCanStrength())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 背包提示
	/// </summary>
	private bool BackTip
	{
		set
		{
			if (m_backTip != null)
			{
				m_backTip.enabled = value;
			}
		}
	}

	/// <summary>
	/// 设置背包提示
	/// </summary>
	public void SetBackTip()
	{
		BackTip = CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();		
	}

	/// <summary>
	/// 操作提示
	/// </summary>
	private bool OperateTip
	{
		set
		{
			if (m_operateTip != null)
			{
				m_operateTip.enabled = value;
			}
		}
	}
	
	public void SetOperateTip()
	{
		// The tip is cleared whenever the menu is missing or not clicked. When it is clicked, the
		// tip turns on if any listed condition holds; otherwise it is left as it was.
		if (ShrinkMenu != null && ShrinkMenu.IsClick)
		{
			//"武将技能升级,武将可进阶,武将可升级,武将碎片合成";
			if (IcCommonUIManager.Instance.IsCanSkill() || IcCommonUIManager.Instance.IsCanAdvance() ||
			    IcCommonUIManager.Instance.StrengthTip || CGameWorld.GetDebrisManage().IsHasDebrisHeCheng() || CGameWorld.GetUIDataManager().IsContainActivityTip() || CGameWorld.GetUIDataManager().IsContainChouJiangTip())
			{
				OperateTip = true;
			}
		}
		else
		{
			OperateTip = false;
		}
	}
	/// <summary>
	/// 获取菜单按钮
	/// </summary>
	private IcDynamicMenu ShrinkMenu
	{
		get
		{
			// Looks up the first IcDynamicMenu among the children and caches it. If none is found,
			// the lookup repeats on every access.
			if (m_shrinkMenu == null)
			{
				m_shrinkMenu = GetComponentInChildren<IcDynamicMenu>();
			}
			return m_shrinkMenu;
		}
	}

	/// <summary>
	/// 军衔提示
	/// </summary>
	private bool JunXianTip
	{
		set
		{
			if (m_junXianTip != null)
			{
				m_junXianTip.enabled = value;
			}
		}
	}
	private void SetJunXianTip()
	{
		JunXianTip = CGameWorld.GetRoleManager().IsContainNewJunXianSkill();
	}

	/// <summary>
	/// 活跃度提示
	/// </summary>
	private bool HuoYueTip
	{
		set
		{
			if (m_huoyueTip != null)
			{
				m_huoyueTip.enabled = value;
			}
		}
	}
	/// <summary>
	/// 设置活跃度提示
	/// </summary>
	public void SetHuoYueTip(bool force = false)
	{
		// These three checks run on every call; the achievement query runs only when forced or
		// when the regulator is ready.
		bool bIsHuoYue = CGameWorld.GetHuoYueData().IsHasNoTakeHuoYue();
		bool bIsLvlTip = CGameWorld.MainRole().IsContainLevelTip();
		bool bIsDailyTip = CGameWorld.MainRole().IsContainDailyTip();

		bool bIsChengjiu = false;
		bool bIsCanTiqu = m_chengjiuReg != null && m_chengjiuReg.IsReady();			// 判断当前是否需要更新，降低刷新频率(一次判断5秒)
		if (force || bIsCanTiqu)
		{
			bIsChengjiu = CGameWorld.GetChengJiuData().IsHasFinishedChengJiu();
		}


		// Any true check turns the tip on, but turning it off waits for a ready regulator.
		// Example: force true, regulator not ready and all checks false means neither branch runs,
		// so the tip is unchanged.
		if (bIsHuoYue || bIsLvlTip || bIsDailyTip || bIsChengjiu)
		{
			HuoYueTip = true;
		}
		else if (bIsCanTiqu)
		{
			HuoYueTip = false;
		}
	}

	/// <summary>
	/// 福利提示
	/// </summary>
	private bool FuLiTip
	{
		set
		{
			if (m_fuLiTip != null)
			{
				m_fuLiTip.enabled = value;
			}
		}
	}

	private void SetFuLiTip()
	{
		// Needs both a monthly VIP and a claimable month-card award.
		bool bIsCardTip = CGameWorld.MainRole().IsVIPMonth() && CGameWorld.MainRole().CanGetMonthCardAward();
		FuLiTip = bIsCardTip;
	}

	/// <summary>
	/// 活动提示
	/// </summary>
	private bool ActivityTip
	{
		set
		{
			if (m_activityTip != null)
			{
				m_activityTip.enabled = value;
			}
		}
	}

	/// <summary>
	/// 设置活动提示
	/// </summary>
	private void SetActivityTip()
	{
		ActivityTip = CGameWorld.GetUIDataManager().IsContainActivityTip();
	}

	/// <summary>
	/// 抽奖提示
	/// </summary>
	private bool ChouJiangTip
	{
		set
		{
			if (m_chouJiangTip != null)
			{
				m_chouJiangTip.enabled = value;
			}
		}
	}

	/// <summary>
	/// 设置抽奖提示
	/// </summary>
	private void SetChouJiangTip()
	{
		ChouJiangTip = CGameWorld.GetUIDataManager().IsContainChouJiangTip();
	}

	/// <summary>
	/// 在线提示
	/// </summary>
	private bool OnlineTip
	{
		set
		{
			if (m_onlineTip != null)
			{
				m_onlineTip.enabled = value;
			}
		}
	}

	private void SetOnlineTip()
	{
		// Needs the OnlineGift activity open and a gift available. The same pair also feeds
		// SetOpActivityTip.
		OnlineTip = IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift) && IcOpActivityData.HasOnlineGift();
	}
	
	/// <summary>
	/// 武将提示
	/// </summary>
	private bool HeroGetTip
	{
		set
		{
			if (m_heroGetTip != null)
			{
				m_heroGetTip.enabled = value;
			}
		}
	}
	
	private void SetHeroGetTip()
	{
		HeroGetTip = CGameWorld.MainRole().IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can);
	}
	
	/// <summary>
	/// 运营活动提示
	/// </summary>
	private bool OpActivityTip
	{
		set
		{
			if (m_opActivityTip != null)
			{
				m_opActivityTip.enabled = value;
			}
		}
	}
	
	private void SetOpActivityTip()
	{
		// On if any open operating activity has something to claim (free wheel spins above 0, a
		// daily-charge or growth-plan award, a hero activity award, or an unread notice board), or
		// if any of the three HasActivityDailyCharge checks holds.
		OpActivityTip = (IcOpActivityData.HasActivity(eOperatingActivity.OnlineGift) && IcOpActivityData.HasOnlineGift()) ||
			(IcOpActivityData.HasActivity(eOperatingActivity.FortuneWheel) && CGameWorld.MainRole().GetFreeFortuneWheelChance() > 0) ||
				(IcOpActivityData.HasActivity(eOperatingActivity.DailyCharge) && CGameWorld.MainRole().HasDailyChargeAward()) ||
				(IcOpActivityData.HasActivity(eOperatingActivity.GrowthPlan) && CGameWorld.MainRole().HasGrowthPlanAward()) ||
				(IcOpActivityData.HasActivity(eOperatingActivity.HeroHuoYue) && CGameWorld.GetHuoYueData().IsHaveHeroHuoYueAward()) ||
				(IcOpActivityData.HasActivity(eOperatingActivity.NoticeBoard) && !IcPlayer.b_IsReadNoticeBoard)
				|| CGameWorld.MainRole().HasActivityDailyCharge(4) || CGameWorld.MainRole().HasActivityDailyCharge(5) || CGameWorld.MainRole().HasActivityDailyCharge(6);
	}
	/// <summary>
	/// 七日活动提示
	/// </summary>
	private bool QiRiActivityTip
	{
		set
		{
			if (m_qiRiActivityTip != null)
			{
				m_qiRiActivityTip.enabled = value;
			}
		}
	}
	
	private void SetQiRiTip()
	{
		QiRiActivityTip = CGameWorld.MainRole().IsHave7DayActivity();
	}

	/// <summary>
	/// 工会提示
	/// </summary>
	private bool GuildTip
	{
		get
		{
			// The state lives in the sprite's enabled flag; no separate field is kept.
			return m_guildTip.enabled;
		}
		set
		{
			if (m_guildTip != null)
			{
				m_guildTip.enabled = value;
			}
		}
	}

	private void SetGuildTip()
	{
		if (CGameWorld.MainRole().m_iGuildZhiWei == 3)
		{
			if (!GuildTip)
			{
				GuildTip = CGameWorld.GetUIDataManager().IsHasGuildRequestMsg;
			}
		}


		// With a guild id below 1, the tip shows only while BGuildFirstTime is true. Otherwise it
		// is the OR of pending guild requests and the guild manager's tip checks.
		if (CGameWorld.MainRole().m_iGuildId < 1)
		{
			if (CGameWorld.GetUIDataManager().BGuildFirstTime)
			{
				GuildTip = true;
			}
			else
			{
				GuildTip = false;
			}
		}
		else
		{
			GuildTip = CGameWorld.GetUIDataManager().IsHasGuildRequestMsg
					|| CGameWorld.GetGuildDataManage().IsContainGuildFuBenActivity()
					|| CGameWorld.GetGuildDataManage().IsGuildYongBingTip()
						|| CGameWorld.GetGuildDataManage().IsGuildJuanXianTip()
					|| CGameWorld.GetGuildDataManage().IsGuildLuanZhanTip()
					|| CGameWorld.GetGuildDataManage().IsGuildChengYuanTip()
					|| CGameWorld.GetGuildDataManage().IsGuildDuoChengTip();
		}
	}

	/// <summary>
	/// 竞技提示
	/// </summary>
	private bool JinjiTip
	{
		set
		{
			if (m_jinJiTip != null)
			{
				m_jinJiTip.enabled = value;
			}
		}
	}

	private void SetJinjiTip()
	{
		JinjiTip = CGameWorld.GetUIDataManager().IsContainJingjiChangTip();
	}

	#region Grade Guild
	private void InitGradeGuild()
	{
		m_unloadUnusedGuild = new IcRegulator(m_gradeGuildTime);
	}

	private void SetGradeGuild()
	{
        IcUIDataManager uiDataManager = CGameWorld.GetUIDataManager();
        if (uiDataManager == null)
        {
            return;
        }
		// BLvlUp is cleared first, so the flag is consumed even when a check below returns early.
		// In those cases CurrentLvl is not advanced, and the gap is covered on the next flagged
		// level-up.
		if (uiDataManager.BLvlUp)
		{
			// 等级更新后的操作
			uiDataManager.BLvlUp = false;

			if (!CGameWorld.GetApp().init)
			{
				return;
			}
			if (CGameWorld.GetMap() == null)
			{
				return;
			}
			if (!CGameWorld.GetMap().IsMainCityMap())
			{
				return;
			}
			int iSource = CGameWorld.GetUIDataManager().RoleLvl;
			// Nothing to do unless the role level has risen past the last level handled.
			if (iSource <= uiDataManager.CurrentLvl)
			{
				return;
			}
			// The menu's button effect is added only outside the new-player guide.
			if (!IcNewGuideManagerUI.Instance.IsInNewGuild && GetComponentInChildren<IcDynamicMenu>() != null)
			{
				GetComponentInChildren<IcDynamicMenu>().SetAddButtonEffect(iSource);
			}

			IcGradeGuild pGuide = null;
			// Scans down from the new level to CurrentLvl + 1 and keeps the first guide found,
			// which is the highest level that has one. Example: CurrentLvl 10 and RoleLvl 13 check
			// 13, 12, 11; if only 11 has a guide, it is used.
			for (int i = iSource; i >= uiDataManager.CurrentLvl + 1; i--)
			{
				pGuide = CGameWorld.GetRoleManager().GetGuildByLvl(i);
				if (pGuide != null)
				{
					break;
				}
			}
			if (!IcNewGuideManagerUI.Instance.IsInNewGuild && pGuide != null)
			{
				// A button guide for the new level leads to the delayed coroutine; otherwise the
				// grade-guide panel opens at once. Both paths set FightDeadChooseEnable.
				IcButtonGuide pButtonGuide = CGameWorld.GetRoleManager().GetButtonGuideBaseLvl(iSource);
				if (pButtonGuide != null)
				{
					StartCoroutine(ShowEffectButton(pGuide));
				}
				else
				{
					if (m_guildUI != null)
					{
						IcCommonUIManager.Instance.FightDeadChooseEnable = true;
						m_guildUI.gameObject.SetActive(true);
						m_guildUI.IntoNewPanel(pGuide);
					}
				}
			}

			// Recorded even when no guide was found or the new-player guide suppressed it, so the
			// skipped levels are not revisited.
			uiDataManager.CurrentLvl = iSource;
		}
	}

	/// <summary>
	/// 延迟1.5秒后处理升级引导
	/// </summary>
	/// <param name="pGuide">P guide.</param>
	private IEnumerator ShowEffectButton(IcGradeGuild pGuide)
	{
		// WaitForSeconds uses scaled time. Deactivating this GameObject stops the coroutine, and
		// the guide is then never handed on.
		yield return new WaitForSeconds(1.5f);

		CGameWorld.GetUIDataManager().HandleGradeGuide(null, pGuide.iPanel);
		IcCommonUIManager.Instance.FightDeadChooseEnable = true;
	}
	#endregion
	#region NewItem
	private void InitNewItemObj()
	{
		// m_newItemObj must be assigned; it is dereferenced here and in UpdateCheckNewItem without
		// a null check.
		UIEventListener.Get(m_newItemObj).onClick = ClickUseNewItem;
		m_newItemObj.SetActive(false);
	}

	public void UpdateCheckNewItem()
	{
		// While the popup is shown, the method only checks that the item is still in the backpack
		// and hides the popup once it is gone. The queue is not touched.
		if (m_newItemObj.activeSelf)
		{//显示状态中 要是背包中没有则设为未显示
			if (null != m_newItemObj && CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_newObject.m_oId) == null)
			{
				m_newItemObj.SetActive(false);
				m_newObject = null;
				m_newRole = null;
			}
			return;
		}

		// Otherwise it takes the first entry off the manager's m_newItemList.
		if (IcCommonUIManager.Instance.m_newItemList.Count < 1)
		{//没有新装备的时候退出
			return;
		}
		m_newObject = IcCommonUIManager.Instance.m_newItemList[0];
		IcCommonUIManager.Instance.m_newItemList.RemoveAt(0);
		m_newRole = null;

		CIsItem pItem = m_newObject.QueryItem();
		// Offers the item to the first formation slot, 0 to 2, whose role can use it and for which
		// IcHeroEquipManage.Compare against the item already equipped in that part returns below
		// 0.
		for (int i = 0; i < 3; i++)
		{
			IcRole pServant = CGameWorld.MainRole().GetZhenServant(i);
			if (pServant == null)
			{
				continue;
			}
			if (pItem.CanUseByMetier(pServant) && IcHeroEquipManage.Compare(m_newObject, pServant.GetEquipBox().FindPetItemByPort(pItem.m_ePart)) < 0)
			{
				m_newRole = pServant;
				break;
			}
		}
		if (m_newObject != null && m_newRole != null)
		{
			CUtil.DeleteAllChildren(m_newItem);
			IcSlot pIcon = CUtil.AddChild(m_newItem, m_templateSlot).GetComponent<IcSlot>();
			if (null != pIcon)
			{
				pIcon.ServedObj = m_newObject;
				pIcon.IsEnable = false;
			}
			m_lableName.text = m_newObject.QualityName;
			m_newItemObj.SetActive(true);
		}
		else
		{
			// With no suitable role, the entry is dropped and the method recurses to try the next
			// one. Each call removes one entry, so it stops when an item is shown or the queue is
			// empty.
			UpdateCheckNewItem();
		}
	}

	/// <summary>
	/// 点击使用新装备
	/// </summary>
	/// <param name="go">Go.</param>
	void ClickUseNewItem(GameObject go)
	{
		if (m_newObject == null || m_newRole == null)
		{
			return;
		}
		IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("mapnode"), 1f, false, eAudioType.SoundUI);
		// Acts only if the item is still in the backpack. GivePetItem is called with true and, if
		// that returns true, again with false. A green floating line then shows the item's first
		// role attribute name and its value. If the first call returns false, the item is used
		// through the item manager instead.
		if (CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_newObject.m_oId) != null)
		{
			CGameWorld.MainRole().GivePetItemNum = 0;
			if (m_newRole.GivePetItem(m_newObject, true))
			{
				m_newRole.GivePetItem(m_newObject, false);
				List<string> list = new List<string>();
				string str = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString((int)m_newObject.QueryItem().m_iRoleAttr1), m_newObject.QueryData().GetAttr((int)EItemAttr.EItemAttr_EItem));
				list.Add(IcColorDB.GetColorFormatStr(Color.green, str));
				if (IcCommonUIManager.Instance.TextEffectUIManage != null)
				{
					IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(list, -1);
				}
			}
			else
			{
				CGameWorld.GetItemManager().UseItem(m_newObject, 1, -1);
			}
		}
		// The popup is hidden and the state cleared on every path past the guard, so the next poll
		// can take another item.
		m_newItemObj.SetActive(false);
		m_newObject = null;
		m_newRole = null;
	}
	#endregion

    private void UpdateChapterBox()
    {
        // Only turns the button on; TriggerBoxEvent is what hides it.
        if (CGameWorld.MainRole().ChapterBox == null)
        {
            return;
        }
        if (m_dynamicButtons[BOX_DYNAMIC_BUTTON] == null || m_dynamicButtons[BOX_DYNAMIC_BUTTON].activeSelf)
        {
            return;
        }
       m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(true);
    }

    /// <summary>
    /// 点击打开击破章节宝箱界面
    /// </summary>
    void TriggerBoxEvent(GameObject go)
    {
        // Hides the button first, so a click with no box still hides it. The next poll shows it
        // again once a box exists.
        m_dynamicButtons[BOX_DYNAMIC_BUTTON].SetActive(false);

        stMapNodeTrace boxTrace = CGameWorld.MainRole().ChapterBox;
        if (boxTrace == null)
        {
            return;
        }

        // Sets gotoTarget to EMD_ChapterBox, then opens the world map by the same window name the
        // post-fight path uses.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChapterBox;
        IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
    }

}
