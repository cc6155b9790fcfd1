using UnityEngine;

/// <summary>
/// Popup of the actions on a role named in the chat (private chat, look at). m_name shows the
/// role; the private button turns the chat to a private talk with it, the look button asks for
/// its details; the popup closes after either.
/// </summary>
public class IcShowChatOperateUI : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private GameObject m_privateButton;
    [SerializeField] private GameObject m_lookButton;

    private IcChatUIManager m_pChat;
    private int m_iId;
    private string m_strName = string.Empty;

    public void SetInfo(IcChatUIManager pChat, int iId, string strName)
    {
        m_pChat = pChat;
        m_iId = iId;
        m_strName = strName ?? string.Empty;
        if (m_name != null)
        {
            m_name.text = m_strName;
        }
        if (m_privateButton != null)
        {
            UIEventListener.Get(m_privateButton).onClick = OnClickPrivate;
        }
        if (m_lookButton != null)
        {
            UIEventListener.Get(m_lookButton).onClick = OnClickLook;
        }
    }

    private void OnClickPrivate(GameObject go)
    {
        if (m_pChat != null)
        {
            m_pChat.targetName = m_strName;
            m_pChat.ButtonWhispleEvent();
        }
        CUtil.Destroy(gameObject);
    }

    private void OnClickLook(GameObject go)
    {
        CGameWorld.MainRole().SendLookPlayerInfo(m_iId, m_strName);
        CUtil.Destroy(gameObject);
    }
}
