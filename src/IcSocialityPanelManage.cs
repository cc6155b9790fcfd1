/*
 * Runs the social window's tabbed panel: a friends list, a paged list of recommended players, a
 * list of friends who sent TiLi, and a blacklist. Each tab click goes through TriggerButton, which
 * sets m_buttonIndex and calls TriggerButtonevent. That method skips a repeat of the tab last
 * drawn, and otherwise hides every tab object and calls UpdatePanel to rebuild that tab's rows
 * from the prefab. The recommend tab sends a network request first; its list is filled later by
 * ReadFriendSelect, which forces a redraw. A pop-up menu for the chosen friend sends chat, look,
 * delete and blacklist requests.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcSocialityPanelManage : MonoBehaviour
{
    /// <summary>
    /// Values double as indices into m_allButtons and m_diffObjs. BT_Close (4) has no case in
    /// TriggerButton, so it reaches the default branch, which closes the window.
    /// </summary>
    private enum Button_Type
    {
        BT_MyFriend = 0,
        BT_RecommendFriend = 1,
        BT_TakeTiLi = 2,
        BT_Backlist = 3,
        BT_Close = 4,
        BT_MaxButtonNum = 5,
    }

    /// <summary>
    /// Number of recommended players shown per page of the recommend tab.
    /// </summary>
    const int MAX_LOOK_FRIEND_NUM_PAGE = 5;

    public const int BUTTON_FRIEND_NUM = (int)Button_Type.BT_MyFriend; 

    public const int BUTTON_INVITE_NUM = (int)Button_Type.BT_RecommendFriend;

    public const int BUTTON_ACCEPT_TILI_NUM = (int)Button_Type.BT_TakeTiLi;

    public const int BUTTON_BLACK_LIST_NUM = (int)Button_Type.BT_Backlist;

    /// <summary>
    /// Counts the four tabs without the close button. It sizes m_diffObjs and bounds
    /// UpdateTitleByButton and the hide loop in TriggerButtonevent.
    /// </summary>
    public const int MAX_BUTTON_NUM = 4;

    private const int FRIEND_BUTTON_NUM = 4;

    /// <summary>
    /// Counts all five entries of m_allButtons, close button included.
    /// </summary>
    private const int ALL_BUTTON_NUM = 5;

    [SerializeField]
    private UIAtlas m_shareUIAtlas;

    /// <summary>
    /// Cached in CacheAtlas and enabled again by UpdateSelectFriendPanel, so "add all" can be
    /// pressed once per shown page.
    /// </summary>
    private BoxCollider m_allAddButtonCollider;

    [SerializeField]
    private UILabel m_friendNum;

    [SerializeField]
    private GameObject m_myFriendpanel;

    [SerializeField]
    private GameObject m_tuiJianPanel;

    [SerializeField]
    private GameObject m_acceptTiLiPanel;

    [SerializeField]
    private GameObject m_blacklistPanel;

    [SerializeField]
    private GameObject m_friendPrefab;

    /// <summary>
    /// Zero-based page of m_oListSelectFriend on view. ReadFriendSelect resets it to 0 and
    /// TriggerUpdateButton advances it.
    /// </summary>
    private int m_iNowIndex;

    [SerializeField]
    private GameObject m_UpdateButton;

    [SerializeField]
    private GameObject m_allAddButton;

    [SerializeField]
    private GameObject m_SelelctButton;
    [SerializeField]
    private GameObject m_GetTiLiButton;

    [SerializeField]
    private UIInput m_Input;

    /// <summary>
    /// Sized to the four tabs.
    /// </summary>
    [SerializeField]
    private UISprite[] m_buttonColors = new UISprite[MAX_BUTTON_NUM];

    [SerializeField]
    private UISprite m_selectButtonbg;

    [SerializeField]
    private UISprite m_selectButtonEffect;

    private Color m_beforeColor = new Color(0.506f, 0.29f, 0.06f);

    private Color m_afterColor = new Color(255f / 255f, 153f / 255f, 0f / 255f);

    [SerializeField]
    private UILabel m_friendTip;

    private List<IcFriendData> m_friendList = new List<IcFriendData>();

    /// <summary>
    /// Recommended or searched players, filled only through AddSelectFriend from ReadFriendSelect.
    /// </summary>
    private List<IcFriendData> m_oListSelectFriend = new List<IcFriendData>();

    private List<IcFriendData> m_acceptTiLiList = new List<IcFriendData>();

    private List<IcFriendData> m_backlistList = new List<IcFriendData>();

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[ALL_BUTTON_NUM];

    /// <summary>
    /// Tab in effect; -1 until the first TriggerButton call. UpdatePanel casts it back to
    /// Button_Type.
    /// </summary>
    private int m_buttonIndex = -1;

    private int m_sendFriendTiLiNum;

	[SerializeField]
	private UILabel m_tipaddtili;

    [SerializeField]
    private UILabel m_shengYuLingQuNum;

    //when sub ui widget active change tip,then compared,equal return,just refresh list
    private int m_buttonIndexByCompared = -1;

    /// <summary>
    /// One object per tab. TriggerButtonevent deactivates all of them, then UpdateTitleByButton
    /// activates the current one.
    /// </summary>
    [SerializeField]
    private GameObject[] m_diffObjs = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Row components on the recommend page now shown. TriggerAllAddButton invites each entry.
    /// </summary>
    private List<IcFriendItemUI> m_allFriendItems = new List<IcFriendItemUI>();

    /// <summary>
    /// Registers this instance with the shared UI manager so other code can reach it through
    /// SocialityPanelManage. OnDestroy sets it back to null.
    /// </summary>
    private void Awake()
    {
        CacheAtlas();

        IcCommonUIManager.Instance.SocialityPanelManage = this;
    }

    private void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }
        if(m_allAddButton != null)
        {
            m_allAddButtonCollider = m_allAddButton.GetComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Click handlers are hooked before InitTrigger opens the first tab, so the panel is live when
    /// the first draw or request happens.
    /// </summary>
    private void Start()
    {
        InitButtons();

        InitFriendInfoButtons();

        InitTrigger();
    }

    /// <summary>
    /// Chooses the opening tab from IcCommonUIManager.gotoTarget: EMD_Sociality opens recommend,
    /// EMD_BlackList opens blacklist, and anything else opens my friends. The target is then reset
    /// to EMD_None, so a later call without a new target falls back to my friends. Clearing
    /// m_buttonIndexByCompared first makes the redraw happen even if that tab was the last one
    /// drawn.
    /// </summary>
    public void InitTrigger()
    {
        m_buttonIndexByCompared = -1;
        switch (IcCommonUIManager.Instance.gotoTarget)
        {
            case EMaterialDefault.EMD_Sociality:
                {
                    GameObject button = m_allButtons[BUTTON_INVITE_NUM];
                    if (button != null)
                    {
                        TriggerButton(button, BUTTON_INVITE_NUM);
                    }
                }
                break;

            case EMaterialDefault.EMD_BlackList:
                {
                    GameObject button = m_allButtons[BUTTON_BLACK_LIST_NUM];
                    if (button != null)
                    {
                        TriggerButton(button, BUTTON_BLACK_LIST_NUM);
                    }
                }
                break;

            default:
                {
                    GameObject button = m_allButtons[BUTTON_FRIEND_NUM];
                    if (button != null)
                    {
                        TriggerButton(button, BUTTON_FRIEND_NUM);
                    }

                }break;
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Row that AddTiLiSucces refreshes. Nothing in this class assigns it.
    /// </summary>
    public IcFriendItemUI NowFriend
    {
        get;
        set;
    }

    private string FriendNum
    {
        set
        {
            if (m_friendNum != null)
            {
                m_friendNum.text = value;
            }
        }
    }

    /// <summary>
    /// Destroys old rows and builds one prefab row per entry of m_friendList. Each row gets the
    /// current tab index so it can adapt its display. The grid is then repositioned to lay the new
    /// children out.
    /// </summary>
    private void UpdateMyFriendPanelInfo()
    {
        CUtil.DeleteAllChildren(m_myFriendpanel);
        for (int i = 0; i < m_friendList.Count; ++i)
        {
            GameObject pFriend = CUtil.AddChild(m_myFriendpanel, m_friendPrefab);
            IcFriendItemUI pFriendUI = pFriend.GetComponent<IcFriendItemUI>();
            if (pFriendUI != null)
            {
                pFriendUI.UpdateFriendInfo(this, m_friendList[i], m_buttonIndex);
            }
        }
        UIGrid grid = m_myFriendpanel.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Draws one page of m_oListSelectFriend. Example: 12 candidates on page 2 gives iNum = 12 - 10
    /// = 2 and lookIndex = 10, so entries 10 and 11 are shown. On page 0 with 3 candidates, iNum =
    /// 3. The "add all" button's atlas state and collider are restored each time, and the search
    /// input is cleared.
    /// </summary>
    private void UpdateSelectFriendPanel()
    {
        if (m_allAddButton != null)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allAddButton, false);
        }
        if (m_allAddButtonCollider != null)
        {
            m_allAddButtonCollider.enabled = true;
        }
        m_Input.text = string.Empty;
        CUtil.DeleteAllChildren(m_tuiJianPanel);
        int iNum = m_oListSelectFriend.Count - MAX_LOOK_FRIEND_NUM_PAGE * m_iNowIndex;
        if (iNum > MAX_LOOK_FRIEND_NUM_PAGE)
        {
            iNum = MAX_LOOK_FRIEND_NUM_PAGE;
        }
        int lookIndex = MAX_LOOK_FRIEND_NUM_PAGE * m_iNowIndex;

        m_allFriendItems.Clear();
        // The lookIndex bound stops the loop when iNum is zero or negative and keeps every access
        // inside the list.
        for (int i = 0; i < iNum && lookIndex < m_oListSelectFriend.Count; ++i)
        {
            GameObject pFriend = CUtil.AddChild(m_tuiJianPanel, m_friendPrefab);
            IcFriendItemUI pFriendUI = pFriend.GetComponent<IcFriendItemUI>();
            m_allFriendItems.Add(pFriendUI);
            if (pFriendUI != null)
            {
				pFriendUI.UpdateFriendInfo(this, m_oListSelectFriend[lookIndex], m_buttonIndex);
                lookIndex++;
                // Only the first row of the page gets the guide hook.
                if (i == 0)
                {
                    pFriendUI.GuideAddFriend();
                }
            }
        }
        UIGrid grid = m_tuiJianPanel.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void UpdateAcceptTiLiPanelInfo()
    {
        CUtil.DeleteAllChildren(m_acceptTiLiPanel);
        for (int i = 0; i < m_acceptTiLiList.Count; ++i)
        {
            GameObject pFriend = CUtil.AddChild(m_acceptTiLiPanel, m_friendPrefab);
            IcFriendItemUI pFriendUI = pFriend.GetComponent<IcFriendItemUI>();
            if (pFriendUI != null)
            {
                pFriendUI.UpdateFriendInfo(this, m_acceptTiLiList[i], m_buttonIndex);
            }
        }
        UIGrid grid = m_acceptTiLiPanel.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Unlike the other panel builders, this one returns early when its panel is unassigned.
    /// </summary>
    private void UpdateBlacklistPanelInfo()
    {
        if(m_blacklistPanel == null)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_blacklistPanel);
        for (int i = 0; i < m_backlistList.Count; ++i)
        {
            GameObject pFriend = CUtil.AddChild(m_blacklistPanel, m_friendPrefab);
            IcFriendItemUI pFriendUI = pFriend.GetComponent<IcFriendItemUI>();
            if (pFriendUI != null)
            {
                pFriendUI.UpdateFriendInfo(this, m_backlistList[i], m_buttonIndex);
            }
        }
        UIGrid grid = m_blacklistPanel.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Clears the compare guard so the current tab is rebuilt even though it did not change.
    /// </summary>
    public void Refresh()
    {
        m_buttonIndexByCompared = -1;
        TriggerButtonevent();
    }

    /// <summary>
    /// Returns early if any of the four action buttons is missing. In that case the tab buttons in
    /// m_allButtons are not hooked either.
    /// </summary>
    private void InitButtons()
    {
        if (null == m_UpdateButton || m_allAddButton == null)
        {
            return;
        }
        if (null == m_SelelctButton)
        {
            return;
        }
        if (null == m_GetTiLiButton)
        {
            return;
        }

        UIEventListener.Get(m_UpdateButton).onClick = TriggerUpdateButton;
        UIEventListener.Get(m_allAddButton).onClick = TriggerAllAddButton;
        UIEventListener.Get(m_SelelctButton).onClick = TriggerSelectButton;
        UIEventListener.Get(m_GetTiLiButton).onClick = TriggerGetTiLiButton;

        for (int i = 0; i < ALL_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                // The index passed to UIEventListener.Get comes back as iIndex in TriggerButton,
                // which maps it to Button_Type.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButton;
            }
        }
        // Clears the manager's pointer that Awake set.
        IcCommonUIManager.Instance.SocialityPanelManage = null;
    }

    /// <summary>
    /// My friends, TiLi and blacklist redraw at once through TriggerButtonevent. My friends also
    /// clears the guard, so it always redraws. Recommend only records the tab and sends a recommend
    /// request on LoginNet. Its list appears when ReadFriendSelect is called with the reply. The
    /// default branch (close button, index 4) deletes this window and shows the map window.
    /// </summary>
    void TriggerButton(GameObject go, int iIndex)
    {
        Button_Type eButtonType = (Button_Type)iIndex;
        switch (eButtonType)
        {
            case Button_Type.BT_MyFriend:
                {
                    m_buttonIndexByCompared = -1;
                    m_buttonIndex = iIndex;
                    TriggerButtonevent();
                }
                break;

            case Button_Type.BT_RecommendFriend:
                {
                    m_buttonIndex = iIndex;
                    CNet net = CGameWorld.GetApp().LoginNet;
                    if (net != null)
                    {
                        CG_CmdPacket packet = net.BeginWrite();
                        if (packet != null)
                        {
                            packet.WriteShort((short)ENetModule.ENetModule_Main_Friend);
                            packet.WriteByte((sbyte)EM_FriendSubType.EM_FriendSubType_RecFriend);
                            // The wait starts only if Send reports success. BeginWait passes
                            // EndWait as the callback to WaitStart.
                            if (net.Send(packet))
                            {
                                BeginWait();
                            }
                        }
                    }
                }
                break;

            case Button_Type.BT_TakeTiLi:
                {
                    m_buttonIndex = iIndex;
                    TriggerButtonevent();
                }
                break;

            case Button_Type.BT_Backlist:
                {
                    m_buttonIndex = iIndex;
                    TriggerButtonevent();
                }
                break;

            default:
                {
                    IcCommonUIManager.Instance.DeleteWindow("socialitypanel");
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),true);
                }break;
        }
    }

    /// <summary>
    /// Starts a friend-type wait. EndWait is handed over as its completion callback, and CloseWait
    /// ends it by type.
    /// </summary>
    public void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeFriend, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFriend);
    }

    /// <summary>
    /// Switches to my friends through the normal click path.
    /// </summary>
    public void EndWait()
    {
        GameObject button = m_allButtons[BUTTON_FRIEND_NUM];
        if (button != null)
        {
            TriggerButton(button, BUTTON_FRIEND_NUM);
        }
    }

    /// <summary>
    /// Moves to the next recommend page. Example with 12 candidates: going to page 1 gives 12 - 5 =
    /// 7 remaining, so page 1 is drawn. Going to page 2 gives 2, which is under 5. The same happens
    /// when the index reaches 10. Then the code sets gotoTarget to EMD_Sociality and calls
    /// InitTrigger, which sends a new recommend request; the reply resets the page to 0.
    /// </summary>
    void TriggerUpdateButton(GameObject go)
    {
        m_iNowIndex = m_iNowIndex + 1;
        int iNumAgain = m_oListSelectFriend.Count - MAX_LOOK_FRIEND_NUM_PAGE * m_iNowIndex;
        if(m_iNowIndex >= 10 || iNumAgain < MAX_LOOK_FRIEND_NUM_PAGE)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Sociality;
            InitTrigger();
            return;
        }
        UpdateSelectFriendPanel();
    }

    /// <summary>
    /// Refuses with a limit message once GetFriendCount(true) reaches 50. Otherwise it calls
    /// TriggerButtonInvite on every row of the current page. It then sets the button's atlas state
    /// with true and disables its collider until UpdateSelectFriendPanel restores them.
    /// </summary>
    void TriggerAllAddButton(GameObject go)
    {
        int iCount = CGameWorld.GetSocialityData().GetFriendCount(true);
        if( iCount >= 50 )
        {
            IcMessageQueue.PushMessage(Language.Get("TextFriendNormalLimit"));   
            return;
        }
        for (int i = 0; i < m_allFriendItems.Count; ++i )
        {
            m_allFriendItems[i].TriggerButtonInvite(null);
        }
        CGameWorld.GetUIDataManager().SetSpritesAtlas(go, true);
        if (m_allAddButtonCollider != null)
        {
            m_allAddButtonCollider.enabled = false;
        }
    }

    /// <summary>
    /// Checks run in this order before any request: empty input, a name already in the friend data,
    /// and the player's own name. Each failure pushes its own message and sends nothing. A passing
    /// name is sent as a select-friend request on LoginNet, and the wait starts only after a
    /// successful send.
    /// </summary>
    void TriggerSelectButton(GameObject go)
    {
        string strName = m_Input.text;
        if (string.IsNullOrEmpty(strName))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseInputName"));
            return;
        }

        IcFriendData pData = CGameWorld.GetSocialityData().FindFriendByName(strName);
        if (pData != null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsYourFriend"));
            return;
        }

        if ( CGameWorld.MainRole().GetName() == strName )
        {
            IcMessageQueue.PushMessage(Language.Get("TextCanNotAddMe"));
            return;
        }

        

        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)ENetModule.ENetModule_Main_Friend);
                packet.WriteByte((sbyte)EM_FriendSubType.EM_FriendSubType_SelectFriend);
				packet.WriteString(strName);
                if (net.Send(packet))
                {
                    BeginWait();
                }
            }
        }
    }

    void TriggerGetTiLiButton(GameObject go)
    {
        // Passes 0 to SendGetTiLi, which sends the collect request. The list redraws when
        // ReadGetTiLi is called.
        CGameWorld.GetSocialityData().SendGetTiLi(0);
    }

    /// <summary>
    /// Ends the friend wait, resets to page 0 and empties the candidate list before reading. The
    /// list stays empty if no sociality data exists. With bSelect true, one record is read and kept
    /// if ReadCmd succeeds. Otherwise up to 50 records are read, stopping at the first failed
    /// ReadCmd. Existing friends (by m_iDataId) and the player's own name are skipped.
    /// </summary>
    public void ReadFriendSelect(CG_CmdPacket pPacket, bool bSelect = false)
    {
        CloseWait();
        m_iNowIndex = 0;
        m_oListSelectFriend.Clear();
        IcSocialityData pSocialityData = CGameWorld.GetSocialityData();
        if (pSocialityData == null)
        {
            return;
        }

        if (bSelect )
        {
            IcFriendData pData = new IcFriendData();
            if (pData.ReadCmd(pPacket, false))
            {
                AddSelectFriend(pData);
            }
            else
            {
                pData = null;
            }
        }
        else
		{
			string roleName = CGameWorld.MainRole().GetName();
			for ( int i = 0; i < 50; ++i ) 
			{
				IcFriendData pData = new IcFriendData();
				if ( pData.ReadCmd( pPacket, false ) )
				{
					if ( pSocialityData.FindFriend( pData.m_iDataId ) == null && roleName != pData.m_strName )
					{
						AddSelectFriend( pData ); 
					}
				}
				else
				{ 
					pData = null;
					break;
				}
			}
		}
        
        // Resetting the compare index forces TriggerButtonevent to redraw the new list even though
        // the tab has not changed.
        m_buttonIndexByCompared = -1;
        TriggerButtonevent();
    }

    /// <summary>
    /// Rejects null and returns whether the player was added. Duplicates are not checked.
    /// </summary>
    bool AddSelectFriend(IcFriendData pFriend)
    {
        if (pFriend == null)
        {
            return false;
        }

        m_oListSelectFriend.Add(pFriend);
        return true;
    }

    /// <summary>
    /// The guard makes a repeat click on the drawn tab a no-op. Example: with my friends drawn,
    /// clicking TiLi changes m_buttonIndex from 0 to 2, so the tab is drawn; clicking TiLi again
    /// returns here. Callers that need a redraw of the same tab set m_buttonIndexByCompared to -1
    /// first.
    /// </summary>
    void TriggerButtonevent()
    {
        if (m_buttonIndexByCompared == m_buttonIndex)
        {
            return;
        }
        m_buttonIndexByCompared = m_buttonIndex;
        SetSelectButtonEffect(m_buttonIndex);
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_diffObjs[i] != null)
            {
                if (m_diffObjs[i].activeSelf)
                {
                    m_diffObjs[i].SetActive(false);
                }
            }
        }
        UpdatePanel();
    }

    /// <summary>
    /// Re-parents the highlight sprite under the matching tab button and places it 25 units below
    /// that button's origin. An index outside 0 to 4, such as -1, matches no button and leaves the
    /// highlight where it was.
    /// </summary>
    void SetSelectButtonEffect(int index)
    {
        for (int i = 0; i < ALL_BUTTON_NUM; ++i)
        {
            if (index == i)
            {
                m_selectButtonbg.cachedTransform.parent = m_allButtons[i].transform;
                m_selectButtonbg.cachedTransform.localPosition = Vector3.zero + new Vector3(0, -25, 0);
            }
        }
    }


    private string FriendTip
    {
        set
        {
            if (m_friendTip != null)
            {
                m_friendTip.text = value;
            }
        }
    }

    private string ShengYuLingQuNum
    {
        set
        {
            if (m_shengYuLingQuNum != null)
            {
                m_shengYuLingQuNum.text = value;
            }
        }
    }

    /// <summary>
    /// UpdateTitleByButton runs first, so the current tab's object is active again after
    /// TriggerButtonevent hid them all. The recommend and TiLi tabs show the size of m_friendList
    /// as last loaded by the my-friends tab.
    /// </summary>
    void UpdatePanel()
    {
        UpdateTitleByButton();
        Button_Type eButtonType = (Button_Type)m_buttonIndex;
        switch (eButtonType)
        {
            case Button_Type.BT_MyFriend:
                {
                    m_friendList.Clear();
                    // The result replaces the list object; the rows are then rebuilt from it.
                    m_friendList = CGameWorld.GetSocialityData().GetFriendList(true, false);
                    FriendNum = string.Format("{0}:{1}/{2}",Language.Get("TextNoFriend"), m_friendList.Count, 50);

					// Remaining sends are 10 minus m_iAddTiLiNum; for example, 3 used leaves 7 for
					// the formatted tip.
					m_sendFriendTiLiNum = 10 - CGameWorld.GetSocialityData().m_iAddTiLiNum;
					m_tipaddtili.text = string.Format(Language.Get("TextTipAddTiLi_1"),m_sendFriendTiLiNum);
                    if (m_friendList.Count == 0)
                    {
                        FriendTip = Language.Get("TextGoAddFriend");
                    }
                    else
                    {
                        FriendTip = string.Empty;
                    }
                    UpdateMyFriendPanelInfo();
                }
                break;

            case Button_Type.BT_RecommendFriend:
                {
                    FriendNum = string.Format("{0}:{1}/{2}", Language.Get("TextNoFriend"), m_friendList.Count, 50);
                    FriendTip = string.Empty;
                    UpdateSelectFriendPanel();
                }
                break;

            case Button_Type.BT_TakeTiLi:
                {
                    FriendNum = string.Format("{0}:{1}/{2}", Language.Get("TextNoFriend"), m_friendList.Count, 50);
                    m_acceptTiLiList.Clear();
                    // Only messages whose m_iTarId still matches a friend from FindFriend produce
                    // rows. The rest are dropped.
                    List<strFriendMsg> msgList = CGameWorld.GetSocialityData().GetFriendMsgList(43);
                    IcSocialityData pData = CGameWorld.GetSocialityData();
                    IcFriendData pFriendData = null;
                    for (int i = 0; i < msgList.Count; ++i)
                    {
                        pFriendData = pData.FindFriend(msgList[i].m_iTarId);
                        if(pFriendData != null)
                        {
                            m_acceptTiLiList.Add(pFriendData);
                        }
                    }

                    if (m_acceptTiLiList.Count == 0)
                    {
                        FriendTip = Language.GetToClientMsg(EToClientMsg.Msg_Err_NoGiveTiLi);
                    }
                    else
                    {
                        FriendTip = string.Empty;
                    }

                    // Shows 10 minus m_iGetTiLiNum as the remaining collections for the day.
                    ShengYuLingQuNum = string.Format(Language.Get("FormatDaySruplusGet"), 10 - CGameWorld.GetSocialityData().m_iGetTiLiNum);
                    UpdateAcceptTiLiPanelInfo();
                }
                break;

            case Button_Type.BT_Backlist:
                {
                    m_backlistList.Clear();
                    m_backlistList = CGameWorld.GetSocialityData().GetFriendList(false, false);
                    // The blacklist tab shows its own label with a cap of 10 instead of the
                    // friends cap of 50.
                    FriendNum = string.Format("{0}:{1}/{2}", Language.Get("TextFriendBlackNum"), m_backlistList.Count, 10);

					m_sendFriendTiLiNum = 10 - CGameWorld.GetSocialityData().m_iAddTiLiNum;
					m_tipaddtili.text = string.Format(Language.Get("TextTipAddTiLi_1"),m_sendFriendTiLiNum);

                    if (m_backlistList.Count == 0)
                    {
                        FriendTip = Language.Get("Text_YouIsGood");
                    }
                    else
                    {
                        FriendTip = string.Empty;
                    }
                    
                    UpdateBlacklistPanelInfo();
                }
                break;

            // Any index outside the four tabs, including -1, falls back to InitTrigger to choose a
            // tab.
            default:
                {
                    InitTrigger();
                }break;
        }
    }

    /// <summary>
    /// Leaves all tab objects hidden when the index is not one of the four tabs.
    /// </summary>
    void UpdateTitleByButton()
    {
        if (m_buttonIndex < 0 || m_buttonIndex >= MAX_BUTTON_NUM)
        {
            return;
        }
        if (m_diffObjs[m_buttonIndex] != null)
        {
            m_diffObjs[m_buttonIndex].SetActive(true);
        }
    }

	/// <summary>
	/// iNum is the number of sends used, so the tip shows 10 - iNum remaining. NowFriend is
	/// refreshed in my-friends mode with the updated data.
	/// </summary>
	public void AddTiLiSucces(IcFriendData pData, int iNum)
    {
		m_sendFriendTiLiNum = 10 - iNum;
		m_tipaddtili.text = string.Format(Language.Get("TextTipAddTiLi_1"),m_sendFriendTiLiNum);
        if (null != NowFriend)
        {
            NowFriend.UpdateFriendInfo(this, pData, BUTTON_FRIEND_NUM);
        }
    }


    /// <summary>
    /// Redraws only when the TiLi tab is showing. It calls UpdatePanel directly, so the same-tab
    /// guard in TriggerButtonevent does not block it.
    /// </summary>
    public void ReadGetTiLi()
    {
        if (m_buttonIndex == BUTTON_ACCEPT_TILI_NUM)
        {
            FriendTip = string.Empty;
            UpdatePanel();
        }
    }

    #region 菜单

    [SerializeField]
    private UILabel m_LableFriendInfo;
    [SerializeField]
    private GameObject m_FriendInfoUi;
    /// <summary>
    /// Friend the pop-up menu acts on; it is null while the menu is hidden. Each menu action
    /// returns at once when it is null.
    /// </summary>
    private IcFriendData m_pNowFriend = null;
    [SerializeField]
    private GameObject m_InfoSiLiao = null;
    [SerializeField]
    private GameObject m_InfoLook = null;
    [SerializeField]
    private GameObject m_InfoDelete = null;
    [SerializeField]
    private GameObject m_InfoAddBlackList = null;
    [SerializeField]
    private GameObject m_InfoClose = null;


    /// <summary>
    /// Always hides and clears the menu first, so a null argument leaves it closed. It then stores
    /// the friend, fills the label and shows the menu.
    /// </summary>
    public void ShowFriendInfoUi(IcFriendData pData)
    {
        ClearFriendInfoUi();
        if (pData == null)
        {
            return;
        }
        m_pNowFriend = pData;
        m_LableFriendInfo.text = string.Format(Language.Get("FormatSayByFriend"), pData.m_strName);
        m_FriendInfoUi.SetActive(true);
    }

    private void ClearFriendInfoUi()
    {
        m_FriendInfoUi.SetActive(false);
        m_pNowFriend = null;
    }

    private void InitFriendInfoButtons()
    {
        UIEventListener.Get(m_InfoSiLiao).onClick = ClickInfoSiLiao;
        UIEventListener.Get(m_InfoLook).onClick = ClickInfoLook;
        UIEventListener.Get(m_InfoDelete).onClick = ClickInfoDelete;
		UIEventListener.Get(m_InfoClose).onClick = ClickInfoClose;

        if (m_InfoAddBlackList != null)
        {
            UIEventListener.Get(m_InfoAddBlackList).onClick = AddBlackList;
        }
    }

    /// <summary>
    /// An m_iLine of 0 blocks private chat with a message. Otherwise it closes this window and
    /// opens the chat window with gotoTarget set to EMD_ChatPrivate. It also stores the friend's
    /// name as PrivateRoleName.
    /// </summary>
    private void ClickInfoSiLiao(GameObject go)
    {
        if (m_pNowFriend == null)
        {
            return;
        }

        if (m_pNowFriend.m_iLine == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("Sociality_OutLine_PrivateChat"));
            return;
        }
        IcCommonUIManager.Instance.DeleteWindow("socialitypanel");
        IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ChatPrivate;

        CGameWorld.GetUIDataManager().PrivateRoleName = m_pNowFriend.m_strName;
        ClearFriendInfoUi();
    }

    /// <summary>
    /// Same m_iLine check as private chat. The equipment look request goes over MapNet, not
    /// LoginNet, and carries the friend's m_iDataId. A look-player wait starts with no callback.
    /// </summary>
    private void ClickInfoLook(GameObject go)
    {
        if (m_pNowFriend == null)
        {
            return;
        }

        if (m_pNowFriend.m_iLine == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("Sociality_OutLine_CheckEquip"));
            return;
        }
        // If the network is missing, no request is sent but the menu still closes.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)ENetModule.ENetModule_Main_Look);
                packet.WriteByte((sbyte)EM_LookSubType.EM_LOOKSUBTYPE_PLAYEREQUIP);
                packet.WriteInt(m_pNowFriend.m_iDataId);
                net.Send(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookPlayer, null);
            }
        }
        
        ClearFriendInfoUi();

    }

    /// <summary>
    /// Sends the delete by m_iDataId and closes the menu. The lists redraw only through later calls
    /// such as Refresh.
    /// </summary>
    private void ClickInfoDelete(GameObject go)
    {
        if (m_pNowFriend == null)
        {
            return;
        }
        IcSocialityData data = CGameWorld.GetSocialityData();
        if (data == null)
        {
            return;
        }
        data.SendDeleteFriend(m_pNowFriend.m_iDataId);
        ClearFriendInfoUi();
    }

    void ClickInfoClose(GameObject go)
    {
        ClearFriendInfoUi();
    }

    #endregion
    /// <summary>
    /// Looks the friend up again by id in the current data. When that record's m_iState is 2, a
    /// message is pushed and nothing is sent. Otherwise a blacklist request goes out with the name,
    /// the id and true.
    /// </summary>
    void AddBlackList(GameObject go)
    {
        if (m_pNowFriend == null)
        {
            return;
        }
        IcFriendData pFriend = CGameWorld.GetSocialityData().FindFriend(m_pNowFriend.m_iDataId);
        if (pFriend != null && pFriend.m_iState == 2)
        {
            IcMessageQueue.PushMessage("对方已经在你的黑名单里面");
            return;
        }
        CGameWorld.GetSocialityData().SendBlackFriend(m_pNowFriend.m_strName, m_pNowFriend.m_iDataId, true);
        ClearFriendInfoUi();
    }
}
