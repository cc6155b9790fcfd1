/*
 * Shows one incoming request in a popup and sends the player's answer. HandleDynamicEvent stores a
 * slot index plus either a friend message or a team invite and fills the text. The agree and
 * refuse handlers branch on that stored index, so HandleDynamicEvent must run before a button
 * press does anything. Team answers go through the team manager and drop the pending invite, while
 * friend answers go through SendReplayToFriend. The successful paths end in ClosePanel, which
 * hides the popup and refreshes the city panel's team and friend buttons.
 */
using UnityEngine;

public class IcTeamInviteUI : MonoBehaviour
{
    /// <summary>
    /// Slot indexes accepted by HandleDynamicEvent; MAX_DYNAMIC_BUTTON is the exclusive upper
    /// bound, so only 0 and 1 pass the range check.
    /// </summary>
    const int FRIEND_DYNAMIC_BUTTON = 0;
    const int TEAM_DYNAMIC_BUTTON = 1;
    const int MAX_DYNAMIC_BUTTON = 2;
            
    IcTeamManager teamManage = null;

    [SerializeField]
    IcRichText	  m_content;			// 内容

    IcInvitData	  m_data = null;		// 服务器发来的组队邀请信息
	strFriendMsg  m_msg = null;

    [SerializeField]
    GameObject    m_agreeButton;        // 同意
    [SerializeField]
    GameObject    m_refuseButton;       // 拒绝
    [SerializeField]
    GameObject    m_closeButton;        // 关闭

    /// <summary>
    /// -1 means no request has been loaded yet; the refuse handler returns on it and the agree
    /// handler matches neither branch.
    /// </summary>
    int			  m_index = -1;

    void Start() 
    {
        InitButtons();

        teamManage = CGameWorld.GetTeamManager();
    }

    /// <summary>
    ///  内容
    /// </summary>
    string Content
    {
        set
        {
            if (m_content != null)
            {
                m_content.text = value;
            }
        }
    }

    public void HandleDynamicEvent(int index, IcInvitData data, strFriendMsg msg)
    {
        // An out-of-range index returns before m_index is written, so the previously loaded
        // request stays active.
        if (index < 0 || index >= MAX_DYNAMIC_BUTTON)
        {
            return;
        }

        m_index = index;

		if (index == FRIEND_DYNAMIC_BUTTON)
		{
			m_msg = msg;
			if (m_msg != null)
			{
				Content = m_msg.m_strInfo ;
			}
		}
        else if (index == TEAM_DYNAMIC_BUTTON)
        {
            m_data = data;
            if (m_data != null)
            {
                // If the inviting role is not found, the content text keeps whatever the previous
                // request put there.
                IcRole role = CGameWorld.GetRoleManager().GetRoleByDataId((int)m_data.m_iFriendId);
                if (role != null)
                {
                    Content = string.Format(Language.Get("FormatFriendHelp"), role.GetName(), m_data.m_pInfo.m_name);
                }
            }
        }
    }

    /// <summary>
    ///  初始化按钮事件
    /// </summary>
    void InitButtons()
    {
        UIEventListener.Get(m_agreeButton).onClick = TriggerAgreeButton;
        UIEventListener.Get(m_refuseButton).onClick = TriggerRefuseButton;
        UIEventListener.Get(m_closeButton).onClick = ClosePanel;
    }

    /// <summary>
    ///  触发同意邀请按钮
    /// </summary>
    /// <param name="go"></param>
    void TriggerAgreeButton(GameObject go)
    {
        if (m_index == TEAM_DYNAMIC_BUTTON)
        {
            if (m_data == null) return;

            //  优先检测通关次数
            IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_data.m_pInfo.m_iMapId);
            if (mapSetting == null) return;
            // A limitNum of 0 or less means no limit; otherwise accepting is blocked once the main
            // role's count for this map reaches it, e.g. limit 3 with count 3 shows the message
            // and returns.
            if (mapSetting.limitNum > 0 && ((IcRole)CGameWorld.MainRole()).GetGuanNum((short)mapSetting.id) >= mapSetting.limitNum)
            {
                IcMessageQueue.PushMessage(Language.Get("TextNoTeamInvited"));
                return;
            }

            // teamManage is fetched in Start; if it is null nothing is sent and the panel stays
            // open.
            if (teamManage != null)
            {
                //组队邀请处理
                teamManage.SendAgreeAddFriendBigBoss();

                IcTeamInvit teamInvit = CGameWorld.GetTeamInvit();
                if (teamInvit != null)
                {
                    teamInvit.RemoveInvit();
                }

                ClosePanel(null);
            }
        }
        else if (m_index == FRIEND_DYNAMIC_BUTTON)
        {
            //  检测好友个数
            int friendCount = CGameWorld.GetSocialityData().GetFriendCount(true);
            // Accepting is refused at 50 or more friends as counted by GetFriendCount(true).
            if (friendCount >= 50)
            {
                IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
                return;
            }

 			SendReplayToFriend(true);
        }
    }

    /// <summary>
    ///  触发拒绝邀请按钮
    /// </summary>
    /// <param name="go"></param>
    void TriggerRefuseButton(GameObject go)
    {
        if (m_index == -1)
        {
            return;
        }
        
        if (m_index == TEAM_DYNAMIC_BUTTON)
        {
            if (teamManage != null)
            {
                //组队邀请处理
                teamManage.SendRefuseAddFriendBigBoss();

                IcTeamInvit teamInvit = CGameWorld.GetTeamInvit();
                if (teamInvit != null)
                {
                    teamInvit.RemoveInvit();
                }

                ClosePanel(null); 
            }
        }
        else if(m_index == FRIEND_DYNAMIC_BUTTON)
        {
			SendReplayToFriend(false);
        }
    }

    /// <summary>
    ///  关闭窗口
    /// </summary>
    /// <param name="go"></param>
    void ClosePanel(GameObject go)
    {
        gameObject.SetActive(false);
        // The city panel is refreshed after hiding so its team and friend buttons reflect the
        // answered request.
        IcCityHandleUI panel = IcCommonUIManager.Instance.CityHandUIManage;
        if(panel != null)
        {
            panel.UpdateTeamButton();
            panel.UpdateFriendButton();
        }
    }
    
	/// <summary>
	/// 发送回复真正好友请求
	/// </summary>
	void SendReplayToFriend(bool replay)
	{
		//组队邀请处理
		if (m_msg != null && CGameWorld.GetSocialityData().SendQingQiuReplay(m_msg.m_iTarId, replay))
		{
			// Reached only when m_msg is set and SendQingQiuReplay returns true; otherwise the
			// message stays in m_oFriendMsg and the panel stays open.
			CGameWorld.GetSocialityData().m_oFriendMsg.Remove(m_msg);
			ClosePanel(null);
		}
	}
}
