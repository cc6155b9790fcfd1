using UnityEngine;

/// <summary>
/// A text on the screen made of number sprites (hit counter, rank); its content is the display
/// string of the number font.
/// </summary>
public class IcScreenText : MonoBehaviour
{
    private UILabel m_label = null;
    private Vector3 m_baseScale = Vector3.one;
    private float m_scaleFrom = 1f;
    private float m_scaleTo = 1f;
    private float m_scaleTime = 0f;
    private float m_scaleStart = 0f;

    private UILabel label
    {
        get
        {
            if (m_label == null)
            {
                m_label = GetComponentInChildren<UILabel>();
                if (m_label == null)
                {
                    m_label = gameObject.AddComponent<UILabel>();
                }
                m_baseScale = transform.localScale;
            }
            return m_label;
        }
    }

    public string content
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public UIWidget.Pivot pivot
    {
        get { return label.pivot; }
        set { label.pivot = value; }
    }

    /// <summary>
    /// Pops the text: scales it from "from" up to "to" and back within duration seconds.
    /// </summary>
    public void TweenScale(float from, float to, float duration)
    {
        UILabel l = label;
        m_scaleFrom = from;
        m_scaleTo = to;
        m_scaleTime = Mathf.Max(0.01f, duration);
        m_scaleStart = Time.time;
    }

    void Update()
    {
        if (m_scaleTime <= 0f)
        {
            return;
        }
        float t = (Time.time - m_scaleStart) / m_scaleTime;
        if (t >= 1f)
        {
            m_scaleTime = 0f;
            transform.localScale = m_baseScale * m_scaleFrom;
            return;
        }
        float s = Mathf.Lerp(m_scaleFrom, m_scaleTo, 1f - Mathf.Abs(2f * t - 1f));
        transform.localScale = m_baseScale * s;
    }
}
