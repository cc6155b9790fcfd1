using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of short messages shown in one label (the chat lines of the city and battle
/// views). The static PushMessage is the game-wide floating tip: it goes to the tip queue of the
/// common UI layer (IcCommonUIManager.TipQueue), whose lines each show for m_fShowTime seconds.
/// </summary>
public class IcMessageQueue : MonoBehaviour
{
    public UILabel m_label;
    public int m_iMaxCount = 5;
    /// <summary>Seconds each line shows; 0 keeps it until newer lines push it out.</summary>
    public float m_fShowTime = 0f;

    readonly List<string> m_messages = new List<string>();
    readonly List<float> m_times = new List<float>();

    public static void PushMessage(string szMessage)
    {
        if (string.IsNullOrEmpty(szMessage))
        {
            return;
        }

        IcLog.Log(string.Format("[tip] {0}", szMessage));
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.TipQueue != null)
        {
            IcCommonUIManager.Instance.TipQueue.AddMessage(szMessage);
        }
    }

    void Update()
    {
        if (m_fShowTime > 0f && m_times.Count > 0 && Time.time >= m_times[0] + m_fShowTime)
        {
            m_messages.RemoveAt(0);
            m_times.RemoveAt(0);
            ShowMessages();
        }
    }

    /// <summary>Appends a line; the oldest goes once more than m_iMaxCount are shown.</summary>
    public void AddMessage(string szMessage)
    {
        if (szMessage == null)
        {
            return;
        }

        m_messages.Add(szMessage);
        m_times.Add(Time.time);
        while (m_messages.Count > Mathf.Max(1, m_iMaxCount))
        {
            m_messages.RemoveAt(0);
            m_times.RemoveAt(0);
        }
        ShowMessages();
    }

    void ShowMessages()
    {
        if (m_label != null)
        {
            m_label.text = string.Join("\n", m_messages.ToArray());
        }
    }
}
