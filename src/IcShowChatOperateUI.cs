using UnityEngine;

/// <summary>
/// Popup of the actions on a role named in the chat (private chat, look at).
/// </summary>
public class IcShowChatOperateUI : MonoBehaviour
{
    public void SetInfo(IcChatUIManager pChat, int iId, string strName)
    {
        throw new System.NotImplementedException();
    }
}
