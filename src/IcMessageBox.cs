using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Modal message box with an OK and an optional cancel button. Messages are queued: the box
/// shows one at a time and opens the next after a button was pressed. The box is the window
/// "messagebox"; its OK/cancel buttons call the callbacks with the arguments given.
/// </summary>
public class IcMessageBox : MonoBehaviour
{
    public delegate void Callback(params object[] args);

    public const string WINDOW_NAME = "messagebox";

    private class Message
    {
        public string m_strText;
        public string m_strOk;
        public string m_strCancel;
        public Callback m_okCallback;
        public Callback m_cancelCallback;
        public object[] m_args;
    }

    private static Queue<Message> s_messages = new Queue<Message>();
    private static IcMessageBox s_current = null;

    public UILabel m_text;
    public UILabel m_okText;
    public UILabel m_cancelText;
    public GameObject m_okButton;
    public GameObject m_cancelButton;

    private Message m_message;

    public static void ShowMessage(string strText)
    {
        ShowMessage(strText, Language.Get("OK"), null, null, null);
    }

    public static void ShowMessage(string strText, Callback okCallback)
    {
        ShowMessage(strText, Language.Get("OK"), null, okCallback, null);
    }

    public static void ShowMessage(string strText, string strOk, Callback okCallback)
    {
        ShowMessage(strText, strOk, null, okCallback, null);
    }

    /// <summary>
    /// Queues a message; an empty cancel text shows no cancel button.
    /// </summary>
    public static void ShowMessage(string strText, string strOk, string strCancel, Callback okCallback, Callback cancelCallback = null, params object[] args)
    {
        Message msg = new Message();
        msg.m_strText = strText;
        msg.m_strOk = strOk;
        msg.m_strCancel = strCancel;
        msg.m_okCallback = okCallback;
        msg.m_cancelCallback = cancelCallback;
        msg.m_args = args;
        s_messages.Enqueue(msg);
        ShowNext();
    }

    /// <summary>
    /// A plain message with an OK button only.
    /// </summary>
    public static void PushMessage(string strText)
    {
        ShowMessage(strText);
    }

    /// <summary>
    /// Closes the box and drops the messages still waiting.
    /// </summary>
    public static void CloseMessageBox()
    {
        s_messages.Clear();
        if (s_current != null)
        {
            s_current.Close();
        }
    }

    private static void ShowNext()
    {
        if (s_current != null || s_messages.Count == 0 || IcCommonUIManager.Instance == null)
        {
            return;
        }
        IcCommonUIManager.Instance.ShowWindow(WINDOW_NAME, EWindowOpenType.EWT_None, false);
        GameObject win = CGameWorld.GetUIManager().GetWindow(WINDOW_NAME);
        IcMessageBox box = win != null ? win.GetComponent<IcMessageBox>() : null;
        if (box == null)
        {
            return;
        }
        s_current = box;
        box.SetMessage(s_messages.Dequeue());
    }

    private void SetMessage(Message msg)
    {
        m_message = msg;
        if (m_text != null)
        {
            m_text.text = msg.m_strText;
        }
        if (m_okText != null)
        {
            m_okText.text = msg.m_strOk;
        }
        bool bCancel = !string.IsNullOrEmpty(msg.m_strCancel);
        if (m_cancelText != null && bCancel)
        {
            m_cancelText.text = msg.m_strCancel;
        }
        if (m_cancelButton != null)
        {
            m_cancelButton.SetActive(bCancel);
            UIEventListener.Get(m_cancelButton).onClick = OnClickCancel;
        }
        if (m_okButton != null)
        {
            UIEventListener.Get(m_okButton).onClick = OnClickOk;
        }
    }

    private void OnClickOk(GameObject go)
    {
        Message msg = m_message;
        Close();
        if (msg != null && msg.m_okCallback != null)
        {
            msg.m_okCallback(msg.m_args);
        }
        ShowNext();
    }

    private void OnClickCancel(GameObject go)
    {
        Message msg = m_message;
        Close();
        if (msg != null && msg.m_cancelCallback != null)
        {
            msg.m_cancelCallback(msg.m_args);
        }
        ShowNext();
    }

    private void Close()
    {
        m_message = null;
        if (s_current == this)
        {
            s_current = null;
        }
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
    }
}
