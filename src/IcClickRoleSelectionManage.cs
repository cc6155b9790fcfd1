/*
 * Runs a pop-up of action buttons for a clicked role. Start takes the role from
 * IcCommonUIManager.GetNPCRole, tweens six buttons out to fixed points around the panel centre,
 * and dims the add-friend and block buttons for some friend-list states. Each action handler acts
 * on that Role and then destroys the panel's GameObject through ClosePanel. The exceptions are the
 * friend and block handlers, which return with the panel still open when their list limit is
 * reached.
 */
using UnityEngine;

/// <summary>
/// 点击角色时，右侧出现功能选择
/// </summary>
public class IcClickRoleSelectionManage : MonoBehaviour
{
    /// <summary>
    /// Tween duration shared by all six button position setters.
    /// </summary>
    private float m_scaleTime = 0.2f;
    [SerializeField]
    private GameObject m_addFriendButton;
    [SerializeField]
    private GameObject m_chatButton;
    [SerializeField]
    private GameObject m_checkEquipButton;
    [SerializeField]
    private GameObject m_copyNameButton;
    [SerializeField]
    private GameObject m_pingBiButton;
    [SerializeField]
    private GameObject m_teamButton;

    /// <summary>
    /// Assigned in Start. The handlers below dereference it without a null check.
    /// </summary>
    public IcRole Role { get; set; }

    private Vector3 AddFriendVector
    {
        set
        {
            if (null != m_addFriendButton)
            {
                TweenPosition.Begin(m_addFriendButton, m_scaleTime, value);
            }
        }
    }

    private Vector3 ChatVector
    {
        set
        {
            if (null != m_chatButton)
            {
                TweenPosition.Begin(m_chatButton, m_scaleTime, value);
            }
        }
    }

    private Vector3 CheckEquipVector
    {
        set
        {
            if (null != m_checkEquipButton)
            {
                TweenPosition.Begin(m_checkEquipButton, m_scaleTime, value);
            }
        }
    }

    private Vector3 CopyNameVector
    {
        set
        {
            if (null != m_copyNameButton)
            {
                TweenPosition.Begin(m_copyNameButton, m_scaleTime, value);
            }
        }
    }

    private Vector3 PingBiVector
    {
        set
        {
            if (null != m_pingBiButton)
            {
                TweenPosition.Begin(m_pingBiButton, m_scaleTime, value);
            }
        }
    }

    private Vector3 TeamVector
    {
        set
        {
            if (null != m_teamButton)
            {
                TweenPosition.Begin(m_teamButton, m_scaleTime, value);
            }
        }
    }

    private void ClosePanel()
    {
        // Destroys the whole panel object, not just this component.
        CUtil.Destroy(this.gameObject);
    }

    private void CheckEquip()
    {
        // Sends a query packet containing a short protocol id, a byte sub-command for player info
        // and the role's data id as an int, then starts the look-player wait. The panel closes
        // even when there is no map connection or packet.
        CNet Net = CGameWorld.GetApp().MapNet;
        if (Net != null)
        {
            CG_CmdPacket sendPacket = Net.BeginWrite();
            if (sendPacket != null)
            {
                sendPacket.WriteShort((int)GameProtocols.ENCP_QUERY);
                sendPacket.WriteByte((int)EPRM_QuerySubCmdType.EPRM_PlayerInfo);
                sendPacket.WriteInt(Role.m_iDataId);
                Net.Send(sendPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer);
            }
        }

        ClosePanel();
    }

    private void CopyName()
    {
        // Copies the role's name to the clipboard helper and shows a confirmation containing that
        // name.
        ClipBoardHelp.clipBoard = Role.GetName();
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatIsCopy"), Role.GetName()));
        ClosePanel();
    }

    private void PingBi()
    {
        // The block list (GetFriendCount(false)) is capped at 10 entries; at 10 or more only the
        // limit message appears.
        int MaxNum = CGameWorld.GetSocialityData().GetFriendCount(false);//获取仇敌列表数量
        if (MaxNum >= 10)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendBlackLimit"));
            return;
        }
        CGameWorld.GetSocialityData().SendBlackFriend(Role.GetName(), Role.m_iDataId, true);
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatIsCopy"), Role.GetName()));
        ClosePanel();
    }

    private void SendChat()
    {
        // The panel closes first. With no chat UI open, the map window is swapped for citychat and
        // a private panel opens for the role. Otherwise the open chat's target name is set and its
        // whisper handler called.
        ClosePanel();
        IcChatUIManager temp = IcCommonUIManager.Instance.ChatUIManage;
        if (temp == null)
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.ShowPrivatePanel(Role);
        }
        else
        {
            temp.targetName = Role.GetName();
            temp.ButtonWhispleEvent();
        }
    }

    private void SendTeam()
    {
        // Asks the main role to create a team with this role's data id.
        CGameWorld.MainRole().SendCreateTeamWithMember(Role.m_iDataId);
        ClosePanel();
    }

    private void AddFriend()
    {
        // The friend list (GetFriendCount(true)) is capped at 50. Below that, a request is sent
        // with an empty string and the confirmation uses Role.QualityName.
        int MaxNum = CGameWorld.GetSocialityData().GetFriendCount(true);
        if (MaxNum >= 50)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));
            return;
        }

        CGameWorld.GetSocialityData().SendQingQiuAdd(Role.m_iDataId, string.Empty);
        ClosePanel();
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatApplyForFriend"), Role.QualityName));
    }

    /// <summary>
    /// 判断是否是最近联系人，是则按钮变为灰色
    /// </summary>
    private void IsHistoryFriend(GameObject button)
    {
        // Any existing entry for the role's data id, whatever its state, dims the add-friend
        // button to half alpha.
        IcFriendData frienditem = CGameWorld.GetSocialityData().FindFriend(Role.m_iDataId);
        if (frienditem != null)
        {
            IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f);
        }
    }

    /// <summary>
    /// 判断是否是黑名单
    /// </summary>
    private void IsHistoryBlack(GameObject button)
    {
        // Dims the block button when the entry's m_iState is 2 or when no entry exists at all;
        // entries in any other state leave it at full alpha.
        IcFriendData frienditem = CGameWorld.GetSocialityData().FindFriend(Role.m_iDataId);
        if (frienditem != null)
        {
            if (frienditem.m_iState == 2)
            {
                IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f);
            }
        }
        else
        {
            IcCommonUIManager.Instance.SetAlpha(button.transform, 0.5f);
        }
    }

    private void Start()
    {
        // Must be set before the checks below, which read the role's data id.
        Role = IcCommonUIManager.Instance.GetNPCRole();

        // Buttons sit on a ring of radius about 120: 104 ≈ 120·cos30° and 60 = 120·sin30°. Copy
        // name sits at (0, 120) and check equip at (-104, 60).
        CopyNameVector = new Vector3(0, 120, 0);
        PingBiVector = new Vector3(104, 60, 0);
        ChatVector = new Vector3(104, -60, 0);
        TeamVector = new Vector3(0, -120, 0);
        AddFriendVector = new Vector3(-104, -60, 0);
        CheckEquipVector = new Vector3(-104, 60, 0);

        if (null != m_addFriendButton)
        {
            IsHistoryFriend(m_addFriendButton);
        }
        if (null != m_pingBiButton)
        {
            IsHistoryBlack(m_pingBiButton);
        }
    }
}
