/*
 * Fills the mail window from data held elsewhere: gift mails from the mail data manager and friend
 * invites from the sociality data, each list rebuilt from scratch into its own grid and then laid
 * out again. Start draws what is already cached and then sends the look request; the reply reaches
 * IcMailDataManage.ReceLiPin, which redraws this panel through the registration made in Awake.
 * Both list updates also refresh the shared empty tip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mail window: the gift mails (IcMailItem) and the friend requests (IcMailFriend); registered
/// with IcCommonUIManager while open. It asks for the mails when it opens.
/// </summary>
public class IcMailPanelManage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_mailGrid;
    [SerializeField]
    private GameObject m_mailPrefab;
    [SerializeField]
    private GameObject m_friendGrid;
    [SerializeField]
    private GameObject m_friendPrefab;
    [SerializeField]
    private UILabel m_tip;
    [SerializeField]
    private GameObject m_closeButton;

    void Awake()
    {
        // Registering here, before Start sends the look request, lets the mail data manager's
        // reply find this panel and redraw it.
        IcCommonUIManager.Instance.MailPanelManage = this;
    }

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClose;
        }
        UpdateAllMail();
        UpdateAllFriendMail();
        // Sent after the cached lists are drawn, so the window shows at once and the reply then
        // rebuilds the mail grid.
        CGameWorld.GetMailDataManage().SendLookMail();
    }

    void OnDestroy()
    {
        // Clears the slot only while it still points here, so a newer panel that registered
        // meanwhile stays registered.
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.MailPanelManage == this)
        {
            IcCommonUIManager.Instance.MailPanelManage = null;
        }
    }

    void OnClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("mailpanel");
        // Brings back the window of the current map type once the mail window is removed.
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// Lists the gift mails, one entry named mail0, mail1, ...
    /// </summary>
    public void UpdateAllMail()
    {
        // Old entries go first so repeated calls never stack copies; an entry whose child cannot
        // be added is skipped.
        CUtil.DeleteAllChildren(m_mailGrid);
        List<stMailInfo> mails = CGameWorld.GetMailDataManage().GetAllMail();
        for (int i = 0; i < mails.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_mailGrid, m_mailPrefab);
            if (go == null)
            {
                continue;
            }
            go.name = "mail" + i;
            IcMailItem pItem = go.GetComponent<IcMailItem>();
            if (pItem != null)
            {
                pItem.UpdateInfo(mails[i]);
            }
        }
        Reposition(m_mailGrid);
        UpdateTip();
    }

    /// <summary>
    /// Lists the friend requests, one entry named friend0, friend1, ...
    /// </summary>
    public void UpdateAllFriendMail()
    {
        CUtil.DeleteAllChildren(m_friendGrid);
        List<strFriendMsg> msgs = CGameWorld.GetSocialityData().GetFriendMsgList((int)EFriendMsgType.FriendMsg_SomeOneInviteFriend);
        for (int i = 0; i < msgs.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_friendGrid, m_friendPrefab);
            if (go == null)
            {
                continue;
            }
            go.name = "friend" + i;
            IcMailFriend pItem = go.GetComponent<IcMailFriend>();
            if (pItem != null)
            {
                pItem.UpdateInfo(msgs[i]);
            }
        }
        Reposition(m_friendGrid);
        UpdateTip();
        // An answered request leaves the city's friend button too.
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.UpdateFriendButton();
        }
    }

    void UpdateTip()
    {
        if (m_tip == null)
        {
            return;
        }
        // The tip shows only when both lists are empty; e.g. one friend invite and no gift mails
        // leaves it blank.
        bool bEmpty = CGameWorld.GetMailDataManage().GetAllMail().Count == 0
            && !CGameWorld.GetSocialityData().IsFriendMsgByType(EFriendMsgType.FriendMsg_SomeOneInviteFriend);
        m_tip.text = bEmpty ? Language.Get("TextNoMail") : string.Empty;
    }

    static void Reposition(GameObject grid)
    {
        // A grid without a UIGrid component keeps its entries where they were added.
        UIGrid pGrid = grid != null ? grid.GetComponent<UIGrid>() : null;
        if (pGrid != null)
        {
            pGrid.Reposition();
        }
    }
}
