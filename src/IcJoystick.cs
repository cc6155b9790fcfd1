using UnityEngine;

/// <summary>
/// The on-screen move stick: its direction (length up to 1), zero while untouched.
/// </summary>
public class IcJoystick : MonoBehaviour
{
    private static IcJoystick s_instance = null;

    private bool m_enable = true;
    private Vector2 m_direction = Vector2.zero;

    public static IcJoystick instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("IcJoystick");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<IcJoystick>();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// A disabled stick reports no direction.
    /// </summary>
    public bool enable
    {
        get { return m_enable; }
        set
        {
            m_enable = value;
            if (!value)
            {
                m_direction = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Set by the stick's touch handling; longer directions are cut to length 1.
    /// </summary>
    public Vector2 direction
    {
        get { return m_enable ? m_direction : Vector2.zero; }
        set { m_direction = value.sqrMagnitude > 1f ? value.normalized : value; }
    }

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }
}
