/*
 * Keeps one static message queue, ordered from the highest Priority value down, and shows its head
 * on a label. Each Update after the show time ends shows the head for SHOW_TIME seconds, uses up
 * one of its showings, and drops it once none are left.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scrolling announcement at the top of the screen. Messages wait in a queue, higher
/// priority first, and each is shown the number of times asked.
/// </summary>
public class IcBillboard : MonoBehaviour
{
    public enum Priority
    {
        System,
        YaoYan,
    }

    private class Message
    {
        public string text;
        public Priority priority;
        public int times;
    }

    private const float SHOW_TIME = 5f;

    private static List<Message> s_messages = new List<Message>();

    [SerializeField] UILabel m_label;
    private float m_showEnd = 0f;

    public static void PushMessage(string text, Priority priority, int times)
    {
        if (string.IsNullOrEmpty(text) || times < 1)
        {
            return;
        }
        Message message = new Message();
        message.text = text;
        message.priority = priority;
        message.times = times;
        // New messages go before the first message of lower priority, so equal priorities keep
        // arrival order. For a queue [YaoYan, System], a new System message gives -1 and goes at
        // the end, and a new YaoYan message gives 1 and goes after the existing YaoYan.
        int index = s_messages.FindIndex(m => m.priority < priority);
        if (index < 0)
        {
            s_messages.Add(message);
        }
        else
        {
            s_messages.Insert(index, message);
        }
    }

    void Update()
    {
        if (Time.time < m_showEnd)
        {
            return;
        }
        if (s_messages.Count == 0)
        {
            if (m_label != null)
            {
                m_label.text = string.Empty;
            }
            return;
        }
        Message message = s_messages[0];
        // A message stays at the head until all its showings are used. With times 2, it shows
        // twice in a row, then is removed.
        if (--message.times < 1)
        {
            s_messages.RemoveAt(0);
        }
        if (m_label != null)
        {
            m_label.text = message.text;
        }
        m_showEnd = Time.time + SHOW_TIME;
    }
}
