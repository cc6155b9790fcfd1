using UnityEngine;

/// <summary>
/// One row of the favor level list: level, description, and whether the level is reached.
/// </summary>
public class IcAffectDisplay : MonoBehaviour
{
    [SerializeField] UILabel m_level;
    [SerializeField] UILabel m_description;
    [SerializeField] GameObject m_triggerMark;

    private bool m_trigger = false;

    public bool trigger
    {
        get { return m_trigger; }
        set
        {
            m_trigger = value;
            if (m_triggerMark != null)
            {
                m_triggerMark.SetActive(value);
            }
        }
    }

    public void SetLevel(int level)
    {
        if (m_level != null)
        {
            m_level.text = level.ToString();
        }
    }

    public void SetDescription(string description)
    {
        if (m_description != null)
        {
            m_description.text = description;
        }
    }
}
