/*
 * Drives the chat window: five channel tabs, each with its own scrolling panel, plus a text input,
 * a history of sent texts and a voice toggle. Start restores the unsent draft, captures the world
 * panel's clip range and opens the tab that IcCommonUIManager asked for. Each tab handler hides
 * every panel, rebuilds the chosen one from the channel list held by IcChatUIData, and lays out
 * the private-name prefix. Every frame, Update polls the shared IsFinishSend flag and appends the
 * newest message to a panel chosen from its type and the current tab. Entries stack downward on a
 * running height, and the panel springs to follow once that height passes the clip height.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天界面UI管理类
/// </summary>
public class IcChatUIManager : IcSwitchEffect
{
    public Transform worldTr;
    public Transform whispleTr;
    public Transform guildTr;
    public Transform teamTr;
    public Transform systemTr;

    public UISprite buttonDownSprite;

    public UIPanel worldPanel;
    public UIPanel privatePanel;
    public UIPanel guildPanel;
    public UIPanel teamPanel;
    public UIPanel systemPanel;

    public UIDragPanelContents m_contents;

    public GameObject chatlog;
    public IcInput _input;

    public UILabel selectLab;

    public GameObject faceButton;

    public UISprite m_MicSprit;     //语音按钮的图片

    public GameObject m_MicBtn;     //语音按钮

    public GameObject m_RecordBtn;   //录制按钮

    public UISprite m_RecordSprite;   //录制背景框

    public Transform m_speek;

    /// <summary>
    /// Texts sent from this window, oldest first. Update walks this list with the Up and Down arrow
    /// keys, and m_selectIndex keeps its value across key presses and sends rather than being
    /// reset.
    /// </summary>
    private List<string> m_selectList = new List<string>();
    int m_selectIndex = 0;

    /// <summary>
    /// Running height of the entries in the panel being filled. Each new entry is placed at minus
    /// this value, and it goes back to 0 only when a whole panel is rebuilt.
    /// </summary>
    private float chatlogsSizeY = 0;
    /// <summary>
    /// Clip range of the world panel, captured once in InitializePosition as center x, center y,
    /// width and height. Its height is the scroll threshold for every panel, and its y is added to
    /// the reference point in RoleToPosition.
    /// </summary>
    private Vector4 chatClipping;

    [SerializeField]
    private UILabel m_targetName;

    /// <summary>
    /// Name that private messages are sent to. It is set when the private tab is opened from
    /// elsewhere, and it is replaced by the other party whenever a private message arrives while
    /// the private tab is shown.
    /// </summary>
    public string targetName { get; set; }

    /// <summary>
    /// On the private tab, the name prefix is written into the prefix label first, because
    /// CalculateInputPos and RecardBtnPos measure that label's text and width to shift the input.
    /// Any other tab clears the prefix and restores the default input and record-button layout.
    /// </summary>
    public void SetTarName()
    {
        if (CurrentChannel == (int)ChatType.CT_Private)
        {
            if (string.IsNullOrEmpty(targetName))
            {
                PrivateName = string.Empty;
            }
            else
            {
                PrivateName = string.Format("#c02{0}: /c", targetName);
            }
            TargetNameText = targetName;
            CalculateInputPos(true);
            RecardBtnPos(true);
        }
        else
        {
            PrivateName = string.Empty;
            TargetNameText = string.Empty;
            CalculateInputPos(false);
            RecardBtnPos(false);
        }
    }

    private string TargetNameText
    {
        set
        {
            if (null != m_targetName)
            {
                m_targetName.text = value;
            }
        }
    }

    /// <summary>
    /// Per-channel message lists read from IcChatUIData in InitChatList; UpdateChatContent re-reads
    /// some of them from the same source as messages arrive.
    /// </summary>
    List<LogData> m_worldList = null;
    List<LogData> m_privateList = null;
    List<LogData> m_guildList = null;
    List<LogData> m_teamList = null;
    List<LogData> m_systemList = null;

    /// <summary>
    /// Runs after Awake has loaded the lists. The draft restore and the clip capture come before
    /// InitTriggers, because the tab it opens fills a panel and compares heights against
    /// chatClipping.
    /// </summary>
    void Start()
    {
		
		InitInPutData();

        if (worldPanel != null)
        {
            InitializePosition();
        }

        if (buttonDownSprite != null)
        {
            InitializeTransform(buttonDownSprite);
        }

        InitTriggers();

        InitVoice();

        // Registers this window with IcCommonUIManager; OnDestroy clears the same field.
        IcCommonUIManager.Instance.ChatUIManage = this;

        CGameWorld.GetSDKManager().DoSomething("0");

    }
	
	void OnDestroy()
    {		
		IcCommonUIManager.Instance.ChatUIManage = null;
    }

    /// <summary>
    /// Opens the tab that another screen asked for and defaults to world. For a private request,
    /// the stored role name becomes targetName before the tab opens, since SetTarName reads it.
    /// Both requests are then cleared, so the next opening falls back to world.
    /// </summary>
    void InitTriggers()
    {
        switch (IcCommonUIManager.Instance.gotoTarget)
        {
            case EMaterialDefault.EMD_ChatPrivate:
                targetName = CGameWorld.GetUIDataManager().PrivateRoleName; ;
                ButtonWhispleEvent();
                break;
            case EMaterialDefault.EMD_ChatGuild:
                ButtonGuildEvent();
                break;
            default:
                ButtonWorldEvent();
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        CGameWorld.GetUIDataManager().PrivateRoleName = string.Empty;
    }
    /// <summary>
    /// InitializePosition
    /// </summary>
    void InitializePosition()
    {
        chatClipping = worldPanel.clipRange;
    }
	
    /// <summary>
    /// InitInPutData
    /// </summary>
	void InitInPutData()
    {		
		_input.text = CGameWorld.GetUIManager().GetSendChatData().GetDataMsg();
    }

    /// <summary>
    /// Shared preparation for every tab handler. If any tab transform or panel is unassigned, it
    /// returns false and changes nothing. Otherwise it resets all tab labels to white and hides all
    /// five panels, leaving the caller to show one.
    /// </summary>
    bool GetAllOption()
    {
        if (worldTr == null || whispleTr == null 
            || guildTr == null || teamTr == null || systemTr == null
            || worldPanel == null || privatePanel == null
            || guildPanel == null || teamPanel == null
            || systemPanel == null)
        {
            return false;
        }
        else
        {
            SetAllLableWrite();

            worldPanel.alpha = 0;
            privatePanel.alpha = 0;
            guildPanel.alpha = 0;
            teamPanel.alpha = 0;
            systemPanel.alpha = 0;
        }
        return true;
    }

    /// <summary>
    /// ButtonWorldEvent
    /// </summary>
    void ButtonWorldEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(worldTr, worldPanel);

        // CurrentChannel must be set before SetTarName, which picks the private or the default
        // layout from it.
        CurrentChannel = (int)ChatType.CT_World;

        UpdateAllChatData(m_worldList, worldPanel.gameObject, (int)ChatType.CT_World);
        worldPanel.alpha = 1;

        SetTarName();
    }

    /// <summary>
    /// ButtonWhispleEvent
    /// </summary>
    public void ButtonWhispleEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(whispleTr, privatePanel);

        CurrentChannel = (int)ChatType.CT_Private;

        // The private tab lays out the name prefix before the panel becomes visible, and it also
        // clears IcCommonUIManager.ChatTip.
        UpdateAllChatData(m_privateList, privatePanel.gameObject, (int)ChatType.CT_Private);

        SetTarName();

        privatePanel.alpha = 1;

        IcCommonUIManager.Instance.ChatTip = false;
    }

    /// <summary>
    /// ButtonGuildEvent
    /// </summary>
    void ButtonGuildEvent()
    {
        // A player whose guild id is below 1 gets a notice and stays on the current tab; no panel
        // is hidden.
        if (CGameWorld.MainRole().m_iGuildId < 1)
        {
			IcMessageQueue.PushMessage(Language.Get("Text_NoJoinGuild"));
            return;
        }

        if (!GetAllOption())
            return;

        ShowSelectionPanel(guildTr, guildPanel);

        CurrentChannel = (int)ChatType.CT_Guild;

        UpdateAllChatData(m_guildList, guildPanel.gameObject, (int)ChatType.CT_Guild);
        guildPanel.alpha = 1;

        SetTarName();
    }

    /// <summary>
    /// ButtonTeamEvent
    /// </summary>
    void ButtonTeamEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(teamTr, teamPanel);

        CurrentChannel = (int)ChatType.CT_Team;

        UpdateAllChatData(m_teamList, teamPanel.gameObject, (int)ChatType.CT_Team);
        teamPanel.alpha = 1;

        SetTarName();
    }

    /// <summary>
    /// ButtonSystemEvent
    /// </summary>
    void ButtonSystemEvent()
    {
        if (!GetAllOption())
            return;

        ShowSelectionPanel(systemTr, systemPanel);

        CurrentChannel = (int)ChatType.CT_System;

        UpdateAllChatData(m_systemList, systemPanel.gameObject, (int)ChatType.CT_System);
        systemPanel.alpha = 1;

        SetTarName();

    }

    void SetAllLableWrite()
    {
        SetLableWrite(worldTr);
        SetLableWrite(whispleTr);
        SetLableWrite(guildTr);
        SetLableWrite(teamTr);
        SetLableWrite(systemTr);
    }

    /// <summary>
    /// Calls the inherited SetSpriteParent with the tab, copies the tab's label text into
    /// selectLab, and points the shared drag contents at this panel's UIDraggablePanel so that
    /// dragging scrolls the visible panel.
    /// </summary>
    void ShowSelectionPanel(Transform tr, UIPanel panel)
    {
        SetSpriteParent(tr);
        SetSelectLab(tr);

        if (null != m_contents && null != panel.GetComponent<UIDraggablePanel>())
        {
            m_contents.draggablePanel = panel.GetComponent<UIDraggablePanel>();
        }
    }

    void SetLableWrite(Transform tr)
    {
        UILabel lab = tr.GetComponentInChildren<UILabel>();
        if (lab != null)
        {
            lab.color = Color.white;
        }
    }

    /// <summary>
    /// Does nothing when either label is missing.
    /// </summary>
    void SetSelectLab(Transform trs)
    {
        UILabel lab = trs.GetComponentInChildren<UILabel>();
        if (lab == null || selectLab == null)
        { }
        else
        {
            selectLab.text = lab.text;
        }
    }
    /// <summary>
    /// ReducePanelPosition
    /// </summary>
    void ReducePanelPosition()
    {
        // Closes the chat window. It shuts any open record window and deletes the citychat window.
        // It then reopens the guild panel with its background when closeType asks for it, and
        // otherwise the current map window. The draft that InitInPutData reads back on the next
        // opening is cleared here, and closeType is reset so a later close defaults to the map.
        CGameWorld.GetSDKManager().DoSomething("1");

        if (RecordButton.Get() != null)
            RecordButton.Get().closeWindown();

        IcCommonUIManager.Instance.DeleteWindow("citychat");

        switch (CGameWorld.GetUIDataManager().closeType)
        {
            case ECloseType.ECT_GuildPanel:
                {
                    IcCommonUIManager.Instance.SetWindow("myguildpanel", true);

                    IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
                }
                break;
            default:
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                }
                break;
        }

        CGameWorld.GetUIManager().GetSendChatData().Clear();

        IcCommonUIManager.Instance.ChatTip = false;

        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_None;
    }

    /// <summary>
    /// currentChannel
    /// </summary>
    public int CurrentChannel { get; set; }

    /// <summary>
    /// Returns null while no UI manager exists; both callers in this class check for null before
    /// using it.
    /// </summary>
    IcChatUIData ChatData
    {
        get
        {
            if (null != CGameWorld.GetUIManager())
                return CGameWorld.GetUIManager().GetChatUIData();
            else
                return null;
        }
    }

    void Awake()
    {
        InitChatList();
    }

    /// <summary>
    /// Clearing IsFinishSend here means UpdateChatContent appends only messages flagged after this
    /// point; earlier messages appear only through the lists read below.
    /// </summary>
    void InitChatList()
    {
        if (ChatData != null)
        {
            ChatData.IsFinishSend = false;
            m_worldList = ChatData.GetWorldList();
            m_privateList = ChatData.GetPrivateList();
            m_guildList = ChatData.GetGuildList();
            m_teamList = ChatData.GetTeamList();
            m_systemList = ChatData.GetSystemList();
        }

        IcCommonUIManager.Instance.IsFightChat = false;
    }
    /// <summary>
    /// GetData
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private LogData GetData(int id, string sender, string message)
    {
        // Builds a log entry stamped with the local clock in long time format.
        System.DateTime aaa = System.DateTime.Now;
        string bbb = aaa.ToLongTimeString().ToString();
        return new LogData
        {
            m_sender = sender,
            m_id = id,
            m_msg = message,
            m_time = bbb
        };
    }

    /// <summary>
    /// Rebuilds a panel from scratch: it deletes all entries, resets the running height and adds
    /// one chatlog prefab per item, in list order. For example, with heights 40, 60 and 50 the
    /// entries sit at y 0, -40 and -100, and the total of 150 is compared with the clip height
    /// after each add. A prefab without IcChatlog, or a running total still at 0, ends the loop
    /// early and leaves the remaining items out.
    /// </summary>
    void UpdateAllChatData(List<LogData> list, GameObject chatlogs, sbyte channel)
    {
        CUtil.DeleteAllChildren(chatlogs);
        chatlogsSizeY = 0;
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(chatlogs, chatlog);
            IcChatlog cs = go.GetComponent<IcChatlog>();
            if (cs == null)
            {
                return;
            }

            cs.SetRichtextContent(list[i],channel);

            if (list.Count > 1)
            {
                go.transform.localPosition = new Vector3(0, -chatlogsSizeY, -1);
            }
            else
            {
                go.transform.localPosition = new Vector3(0, 0, -1);
            }

            float y = cs.GetChatLogSize();
            chatlogsSizeY += y;
            if (chatlogsSizeY == 0)
            {
                return;
            }

            // Once the stacked height exceeds the clip height, for example 320 against 300,
            // RoleToPosition springs the panel toward the new entry. This repeats for every later
            // item.
            if (chatlogsSizeY > chatClipping.w)
            {
                RoleToPosition(chatlogs.GetComponent<UIPanel>(), go, y);
            }
        }
    }

    /// <summary>
    /// Overload that passes channel -1 to the styling call.
    /// </summary>
    void UpdateCurrentChatInfo(UIPanel chatlogs, List<LogData> list, LogData data)
    {
        UpdateCurrentChatInfo(chatlogs, list, data, -1);
    }
    /// <summary>
    /// 更改聊天Panel 内容
    /// </summary>
    /// <param name="chatlogs">Current Panel Transform</param>
    /// <param name="list">Current Channel data list</param>
    /// <param name="data">Updata product</param>
    void UpdateCurrentChatInfo(UIPanel chatlogs, List<LogData> list, LogData data,sbyte channel)
    {
        // Appends one entry to a panel without rebuilding it. Nothing is added if the panel or the
        // prefab is missing.
        if (chatlogs == null || chatlog == null)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(chatlogs.gameObject, chatlog);
        IcChatlog cs = go.GetComponent<IcChatlog>();
        if (cs == null)
        {
            return;
        }

        // Keeps at most 20 entries. childCount already includes the new entry, so with 23 children
        // the first 3, which have the lowest sibling indices and are the oldest, are destroyed.
        if (chatlogs.cachedTransform.childCount > 20)
        {
            int count = chatlogs.cachedTransform.childCount - 20;
            for (int i = 0; i < count; i++)
            {
                CUtil.Destroy(chatlogs.cachedTransform.GetChild(i).gameObject);
            }
        }

        cs.SetRichtextContent(data, channel);
        // An arriving message whose m_id equals the main role's m_iDataId also clears the input
        // box.
        if (data.m_id == CGameWorld.MainRole().m_iDataId)
            _input.text = string.Empty;

        // When the list holds more than one message, the entry goes below the running height; when
        // it holds one message, the entry goes to the top.
        if (list.Count > 1)
        {
            go.transform.localPosition = new Vector3(0, -chatlogsSizeY, -1);
        }
        else
        {
            go.transform.localPosition = new Vector3(0, 0, -1);
        }

        float y = cs.GetChatLogSize();
        chatlogsSizeY += y;
        if (chatlogsSizeY == 0)
        {
            return;
        }

        if (chatlogsSizeY > chatClipping.w)
        {
            RoleToPosition(chatlogs, go, y);
        }
    }
    /// <summary>
    /// RoleToPosition
    /// </summary>
    /// <param name="mpanel"></param>
    /// <param name="go"></param>
    /// <param name="_y"></param>
    public void RoleToPosition(UIPanel mpanel, GameObject go, float _y)
    {
        Transform tr_panel = mpanel.cachedTransform;

        // Builds a reference point from the panel's local position plus its clip center, with
        // chatClipping.y added to y. The point is moved to world space through the parent and then
        // into panel space as src2.
        Vector4 clip = mpanel.clipRange;

        Vector3 src = tr_panel.localPosition;

        src.x += clip.x;
        src.y += clip.y + chatClipping.y;
        src = tr_panel.parent.TransformPoint(src);

        // Bottom edge of the new entry: its local position minus its height _y. The TransformPoint
        // and InverseTransformPoint pair brings it back into panel space.
        Vector3 offset = go.transform.localPosition - new Vector3(0f, _y, 0f);

        offset = tr_panel.TransformPoint(offset);

        Vector3 loc = tr_panel.InverseTransformPoint(offset);
        Vector3 src2 = tr_panel.InverseTransformPoint(src);

        // dest is how far the entry's bottom lies from the reference point. Axes that the drag
        // component does not scroll on (scale 0) are zeroed, and SpringPanel eases the panel to
        // its position minus dest at strength 8.
        Vector3 dest = loc - src2;

        UIDraggablePanel rp = mpanel.GetComponent<UIDraggablePanel>();

        if (rp.scale.x == 0f) dest.x = 0;
        if (rp.scale.y == 0f) dest.y = 0;
        if (rp.scale.z == 0f) dest.z = 0;

        SpringPanel.Begin(rp.gameObject, tr_panel.localPosition - dest, 8f);
    }
    /// <summary>
    /// 聊天信息发送
    /// </summary>
    void ButtonSendEvent()
    {
        // The system channel cannot be sent to. On other channels, CheckChat vets the text against
        // the current channel and targetName. Only accepted text is sent, added to the arrow-key
        // history and cleared from the input.
        if (CurrentChannel != (int)ChatType.CT_System)
        {
            bool isCanSn = CGameWorld.GetGameHandler().CheckChat((sbyte)CurrentChannel, _input.text, targetName);
            if (isCanSn)
            {
                CGameWorld.GetGameHandler().SendChat((sbyte)CurrentChannel, _input.text, targetName);
                m_selectList.Add(_input.text);
                _input.text = string.Empty;
            }
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("Error_Chat_System"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // New messages are polled every frame, before the history keys are handled.
        UpdateChatContent();

        // Up steps back through the history and wraps from index 0 to the last entry, so with 3
        // sent texts the first press shows the newest one at index 2. Down steps forward and wraps
        // from the last entry back to 0.
        if (Input.GetKeyDown(KeyCode.UpArrow) && m_selectList.Count > 0)
        {
            m_selectIndex--;
            if (m_selectIndex < 0)
            {
                m_selectIndex = m_selectList.Count - 1;
            }
            _input.text = m_selectList[m_selectIndex];
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) && m_selectList.Count > 0)
        {
            m_selectIndex++;
            if (m_selectIndex > m_selectList.Count - 1)
            {
                m_selectIndex = 0;
            }
            _input.text = m_selectList[m_selectIndex];
        }
    }

    void UpdateChatContent()
    {
        // While offline this returns at once, and a raised IsFinishSend flag stays set until the
        // game is online.
        if (!CGameWorld.IsGameOnline())
            return;

        if (ChatData != null && ChatData.IsFinishSend)
        {
            // The flag is cleared before handling, so each raise of the flag appends only
            // CurrentLogData, the latest message, and only once.
            ChatData.IsFinishSend = false;
            switch (ChatData.CurrentLogData.m_type)
            {
                // World messages go to the world panel whatever tab is current, even while that
                // panel is hidden at alpha 0.
                case (sbyte)ChatType.CT_World:
                    {
                        m_worldList = ChatData.GetWorldList();
                        UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (sbyte)ChatType.CT_World);
                    }
                    break;
                case (sbyte)ChatType.CT_Private:
                    {
                        if (CurrentChannel == (int)ChatType.CT_Private)
                        {
                            m_privateList = ChatData.GetPrivateList();
                            UpdateCurrentChatInfo(privatePanel, m_privateList, ChatData.CurrentLogData, (sbyte)ChatType.CT_Private);

                            // On the private tab the reply target follows the conversation. For
                            // the main role's own message it becomes the message's target, and
                            // otherwise it becomes the sender; the prefix is then laid out again.
                            if (ChatData.CurrentLogData.m_id == CGameWorld.MainRole().m_iId)
                            {
                                targetName = ChatData.CurrentLogData.m_target;
                            }
                            else
                            {
                                targetName = ChatData.CurrentLogData.m_sender;
                            }
                            SetTarName();
                        }
                        else
                        {
                            // Private, guild and system messages go to their own panel only when
                            // that tab is active, and otherwise to the world panel. Team messages
                            // go to the world panel only while its tab is active.
                            UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (sbyte)ChatType.CT_Private);
                        }
                    }
                    break;
                case (sbyte)ChatType.CT_Guild:
                    {
                        if (CurrentChannel == (int)ChatType.CT_Guild)
                        {
                            m_guildList = ChatData.GetGuildList();
                            UpdateCurrentChatInfo(guildPanel, m_guildList, ChatData.CurrentLogData, (sbyte)ChatType.CT_Guild);
                        }
                        else
                        {
                            m_worldList = ChatData.GetWorldList();
                            UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (sbyte)ChatType.CT_Guild);
                        }
                    }
                    break;
                case (sbyte)ChatType.CT_Team:
                    {
                        m_teamList = ChatData.GetTeamList();
                        // A team message that arrives while neither the team tab nor the world tab
                        // is current is added to no panel, though the team list is still re-read.
                        if (CurrentChannel == (int)ChatType.CT_Team)
                            UpdateCurrentChatInfo(teamPanel, m_teamList, ChatData.CurrentLogData,(sbyte)ChatType.CT_Team);
                        else if (CurrentChannel == (int)ChatType.CT_World)
                            UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (sbyte)ChatType.CT_Team);
                    }
                    break;
                case (sbyte)ChatType.CT_System:
                    {
                        if (CurrentChannel == (int)ChatType.CT_System)
                        {
                            m_systemList = ChatData.GetSystemList();
                            UpdateCurrentChatInfo(systemPanel, m_systemList, ChatData.CurrentLogData, (sbyte)ChatType.CT_System);
                        }
                        else
                        {
                            m_worldList = ChatData.GetWorldList();
                            UpdateCurrentChatInfo(worldPanel, m_worldList, ChatData.CurrentLogData, (sbyte)ChatType.CT_System);
                        }

                    }
                    break;
            }
        }
    }

    [SerializeField]
    private Transform m_inputTextTrs;

    /// <summary>
    /// Default input position and line width for the layout without a private prefix;
    /// CalculateInputPos shifts from these values.
    /// </summary>
    private Vector3 m_pos0 = new Vector3(-432, 0, 0);

    private int m_lineWidth = 620;

    [SerializeField]
    private IcRichText m_privateNameLab;

    private Vector3 InputTextTrsPos
    {
        set
        {
            if (null != m_inputTextTrs)
            {
                m_inputTextTrs.localPosition = value;
            }
        }
    }

    private string PrivateName
    {
        set
        {
            if (null != m_privateNameLab)
                m_privateNameLab.text = value;
        }
    }

    /// <summary>
    /// Private mode moves the input right by the prefix label's width and shortens its line width
    /// by the same amount. A prefix 105 wide puts the input at x -327 with a line width of 515. An
    /// empty prefix in private mode leaves the current layout as it is.
    /// </summary>
    private void CalculateInputPos(bool isPrivate)
    {
        if (null == m_privateNameLab)
            return;
        if (isPrivate)
        {
            string txt = m_privateNameLab.text;
            if (!string.IsNullOrEmpty(txt))
            {
                float offsetX = m_privateNameLab.size.x;
                InputTextTrsPos = new Vector3(m_pos0.x + offsetX, m_pos0.y, m_pos0.z);
                _input.richtext.maxLineWidth = m_lineWidth - (int)offsetX;
            }
        }
        else
        {
            _input.richtext.maxLineWidth = m_lineWidth;
            InputTextTrsPos = m_pos0;
        }
    }

    [SerializeField]
    private GameObject m_showOperateParent;
    [SerializeField]
    private GameObject m_showOperatePrefab;

    /// <summary>
    /// Replaces any operation popup under m_showOperateParent with a fresh one, and gives that
    /// popup this manager along with the given id and name.
    /// </summary>
    public void ShowChatOperate(int iId, string iStrName)
    {
        if (null == m_showOperateParent || null == m_showOperatePrefab)
            return;
        CUtil.DeleteAllChildren(m_showOperateParent);
        GameObject tGo = CUtil.AddChild(m_showOperateParent, m_showOperatePrefab);
        IcShowChatOperateUI icScoU = tGo.GetComponent<IcShowChatOperateUI>();
        if (null != icScoU)
        {
            icScoU.SetInfo(this, iId, iStrName);
        }
    }

    #region Voice

    /// <summary>
    /// Caches the mute states for music and for sound effects in the public flags, and binds the
    /// mic button's click.
    /// </summary>
    void InitVoice()
    {
        isMusic = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
        isSoundEffect = IcSystemConfig.audioSystem.GetMute(eAudioType.SoundEffect);

        UIEventListener.Get(m_MicBtn).onClick = ButtonMIC;
    }

    void ButtonMIC(GameObject go)
    {
        // The flag flips even when one of the referenced objects is missing, in which case the
        // visuals stay unchanged. Voice mode swaps the icon and shows the record button in place
        // of the text input. Leaving voice mode first closes any open record window.
        CurrentIsVoice = !CurrentIsVoice;
        if (null != m_MicBtn && null != m_MicSprit && null != m_RecordBtn)
        {
            if (CurrentIsVoice)//按下了语音键
            {
                m_MicSprit.spriteName = "keyboard";
                m_RecordBtn.gameObject.SetActive(true);
                m_inputTextTrs.gameObject.SetActive(false);
            }
            else
            {
                
                if (RecordButton.Get() != null)
                    RecordButton.Get().closeWindown();

                m_MicSprit.spriteName = "microphone";
                m_RecordBtn.gameObject.SetActive(false);
                m_inputTextTrs.gameObject.SetActive(true);
            }
        }
    }

    [HideInInspector]
    public bool isMusic = false;
    [HideInInspector]
    public bool isSoundEffect = false;

    private bool CurrentIsVoice = false;

    #endregion Voice

    /// <summary>
    /// Record button position and backdrop scale for the layout without a private prefix;
    /// RecardBtnPos restores these outside private mode.
    /// </summary>
    private Vector3 m_posRecord = new Vector3(-208, 19, -20);
    private Vector3 m_ScaleRecordSplite = new Vector3(620, 45, 1);

    private float boxCenter = 88f;
    private float boxSize = 610f;

    /// <summary>
    /// Private mode shrinks the record backdrop by the prefix width and moves the record button
    /// right. With offsetX 105 the backdrop width is 515 and the button moves by 105 - 53 = 52. The
    /// shift is applied to m_posRecord.x, so repeated calls give the same position.
    /// </summary>
    private void RecardBtnPos(bool isPrivate)
    {
        if (null == m_privateNameLab)
            return;
        if (isPrivate)
        {
            string txt = m_privateNameLab.text;
            if (!string.IsNullOrEmpty(txt))
            {
                float offsetX = m_privateNameLab.size.x;

                float reScaleSpliteBy = m_ScaleRecordSplite.x - offsetX;

                m_RecordSprite.transform.localScale = new Vector3(reScaleSpliteBy, m_ScaleRecordSplite.y, m_ScaleRecordSplite.z);

                // The correction subtracted from the shift depends on the prefix width: 59 by
                // default, 53 for widths strictly between 100 and 110, and 44 for widths from 80
                // up to but not including 100. For a prefix 90 wide, the backdrop is 530 wide and
                // the button sits at -208 + 90 - 44 = -162.
                float offsetNum = 59;

                if (offsetX > 100 && offsetX < 110)
                {
                    offsetNum -= 6;
                }
                else if (offsetX >= 80 && offsetX < 100)
                {
                    offsetNum -= 15;
                }

                float RecordBtnPosX = m_posRecord.x + offsetX - offsetNum;

                m_RecordBtn.transform.localPosition = new Vector3(RecordBtnPosX, m_posRecord.y, m_posRecord.z);

                // Sets the same line width as CalculateInputPos, so the order of the two calls in
                // SetTarName does not change the result.
                _input.richtext.maxLineWidth = m_lineWidth - (int)offsetX;
            }
        }
        else
        {
            _input.richtext.maxLineWidth = m_lineWidth;
            m_RecordBtn.transform.localPosition = m_posRecord;
            m_RecordSprite.transform.localScale = m_ScaleRecordSplite;
        }
    }
}
