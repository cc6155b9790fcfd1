using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of short messages shown in one label (the chat lines of the city and battle
/// views). The static PushMessage is the game-wide floating tip, which the stand-in shows as a
/// log line.
/// </summary>
public class IcMessageQueue : MonoBehaviour
{
    public UILabel m_label;
    public int m_iMaxCount = 5;

    readonly List<string> m_messages = new List<string>();

    public static void PushMessage(string szMessage)
    {
        if (string.IsNullOrEmpty(szMessage))
        {
            return;
        }

        IcLog.Log(string.Format("[tip] {0}", szMessage));
    }

    /// <summary>Appends a line; the oldest goes once more than m_iMaxCount are shown.</summary>
    public void AddMessage(string szMessage)
    {
        if (szMessage == null)
        {
            return;
        }

        m_messages.Add(szMessage);
        while (m_messages.Count > Mathf.Max(1, m_iMaxCount))
        {
            m_messages.RemoveAt(0);
        }

        if (m_label != null)
        {
            m_label.text = string.Join("\n", m_messages.ToArray());
        }
    }
}
