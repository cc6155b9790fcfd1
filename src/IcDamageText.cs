/*
 * Keeps a damage label on its target. Every LateUpdate, after the frame's movement, moves it to
 * the target's position plus targetOffset. content and pivot pass straight through to a label that
 * is found or made on first use.
 */
using UnityEngine;

/// <summary>
/// A damage number over a role: its text, kept at the target node plus an offset.
/// </summary>
public class IcDamageText : MonoBehaviour
{
    public GameObject target = null;
    public Vector3 targetOffset = Vector3.zero;

    private UILabel m_label = null;

    private UILabel label
    {
        get
        {
            if (m_label == null)
            {
                // A label in the children is used first; failing that, one is added to this
                // object, so a bare object still shows text.
                m_label = GetComponentInChildren<UILabel>();
                if (m_label == null)
                {
                    m_label = gameObject.AddComponent<UILabel>();
                }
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

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.transform.position + targetOffset;
        }
    }
}
