using UnityEngine;

/// <summary>
/// A role's head display: name/title, description, health bar and quest indicator, kept over
/// the role's head by IcHudRoot.
/// </summary>
public class IcHud : MonoBehaviour
{
    public bool showHP = true;
    public bool showTitle = true;
    public bool showDiscription = false;
    /// <summary>
    /// Set when the model's size changed, so the display height is worked out again.
    /// </summary>
    public bool shouldAdjustHeight = true;

    private IcRole m_owner = null;
    private GameObject m_root = null;
    /// <summary>The title (CGameWorld.AddTitle): made with the first text the role gives it.</summary>
    private IcTitle m_title = null;
    private UILabel m_disc = null;
    private UILabel m_indictor = null;
    private UISlider m_healthBar = null;
    private float m_height = 2f;
    private Color m_hpColor = Color.green;
    private float m_hpValue = 1f;

    public GameObject root
    {
        get { return m_root; }
    }

    public UISlider healthBar
    {
        get { return m_healthBar; }
    }

    public string titleContent
    {
        get { return m_title != null ? m_title.text : string.Empty; }
        set
        {
            if (m_title == null && m_root != null)
            {
                CGameWorld.GetApp().AddTitle(m_root, value, Vector3.zero);
                m_title = m_root.GetComponentInChildren<IcTitle>();
                ShowTitle(showTitle);
            }
            else if (m_title != null)
            {
                m_title.text = value;
            }
        }
    }

    public string discContent
    {
        get { return m_disc != null ? m_disc.text : string.Empty; }
        set
        {
            if (m_disc != null)
            {
                m_disc.text = value;
                m_disc.gameObject.SetActive(showDiscription && !string.IsNullOrEmpty(value));
            }
        }
    }

    public Color hpColor
    {
        get { return m_hpColor; }
        set { m_hpColor = value; }
    }

    /// <summary>
    /// Share of the bar that is full (0..1).
    /// </summary>
    public float hpValue
    {
        get { return m_hpValue; }
        set
        {
            m_hpValue = value;
            if (m_healthBar != null)
            {
                m_healthBar.sliderValue = Mathf.Clamp01(value);
            }
        }
    }

    /// <summary>
    /// Builds the display under the hud root for owner.
    /// </summary>
    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
        if (m_root == null)
        {
            m_root = new GameObject(string.Format("hud_{0}", owner != null ? owner.GetId() : 0));
            m_root.transform.parent = IcHudRoot.GetInstance().transform;
            m_disc = AddChild<UILabel>("description");
            m_indictor = AddChild<UILabel>("indictor");
            m_healthBar = AddChild<UISlider>("healthBar");
            IcHudRoot.GetInstance().Register(this);
        }
        ShowHealthBar(showHP);
        ShowTitle(showTitle);
        discContent = discContent;
        ShowIndictor(eIndictor.None);
    }

    private T AddChild<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = m_root.transform;
        go.transform.localPosition = Vector3.zero;
        return go.AddComponent<T>();
    }

    public void ShowHealthBar(bool show)
    {
        if (m_healthBar != null)
        {
            m_healthBar.gameObject.SetActive(show);
        }
    }

    public void ShowTitle(bool show)
    {
        showTitle = show;
        if (m_title != null)
        {
            m_title.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// The quest mark over an NPC: none, "!" or "?" (grey when the quest cannot be handed in).
    /// </summary>
    public void ShowIndictor(eIndictor indictor)
    {
        if (m_indictor == null)
        {
            return;
        }
        string mark = string.Empty;
        if (indictor == eIndictor.Exclamation)
        {
            mark = "!";
        }
        else if (indictor == eIndictor.Question || indictor == eIndictor.Question_Gray)
        {
            mark = "?";
        }
        m_indictor.text = mark;
        m_indictor.gameObject.SetActive(mark.Length > 0);
    }

    /// <summary>
    /// Puts the display over the owner's head.
    /// </summary>
    public void UpdatePosition()
    {
        if (m_root == null || m_owner == null || !m_owner.IsExist())
        {
            return;
        }
        if (shouldAdjustHeight)
        {
            shouldAdjustHeight = false;
            m_height = m_owner.GetRoleHeight();
        }
        m_root.transform.position = m_owner.GetPosition() + Vector3.up * m_height;
    }

    void OnDestroy()
    {
        if (m_root != null)
        {
            Destroy(m_root);
            m_root = null;
        }
    }
}
