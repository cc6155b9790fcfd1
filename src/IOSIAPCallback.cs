using UnityEngine;

/// <summary>
/// The App Store purchase callback. It keeps the order of a purchase paid in the store but not yet
/// credited by the server, to send it again after a reconnect. The stand-in store never takes a
/// payment, so no order is ever kept and nothing is credited.
/// </summary>
public class IOSIAPCallback : MonoBehaviour
{
    static IOSIAPCallback s_instance;

    string m_strPendingOrder;

    /// <summary>The callback object, made on first use when none was added.</summary>
    public static IOSIAPCallback Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("IOSIAPCallback");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<IOSIAPCallback>();
            }
            return s_instance;
        }
    }

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    /// <summary>Resends a paid but uncredited order; there is none, as nothing is ever paid.</summary>
    public void PayLostOrder()
    {
        if (string.IsNullOrEmpty(m_strPendingOrder))
        {
            return;
        }

        IcLog.AddLogText(string.Format("pending order {0} kept: the store stand-in takes no payment.", m_strPendingOrder));
    }

    /// <summary>The server credited (or had credited) the order: forget it.</summary>
    public void RemoveOrder()
    {
        m_strPendingOrder = null;
    }
}
