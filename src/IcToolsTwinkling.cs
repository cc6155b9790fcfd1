/*
 * After Init(true), each Update adds frame time times m_speed to m_fTime and sets alpha to
 * Mathf.PingPong of it, so with m_speed 1 alpha climbs from 0 to 1 in one second and falls back.
 * Init(false) holds full alpha.
 */
using UnityEngine;

/// <summary>
/// Makes a widget blink (alpha going up and down) while switched on.
/// </summary>
public class IcToolsTwinkling : MonoBehaviour
{
    public float m_speed = 1f;

    private bool m_bTwinkle = false;
    private float m_fTime = 0f;
    private UIWidget m_widget;

    public void Init(bool bTwinkle)
    {
        m_bTwinkle = bTwinkle;
        m_fTime = 0f;
        if (m_widget == null)
        {
            m_widget = GetComponent<UIWidget>();
        }
        if (!bTwinkle && m_widget != null)
        {
            m_widget.alpha = 1f;
        }
    }

    void Update()
    {
        // The widget is only looked up in Init, so nothing blinks before Init has run.
        if (!m_bTwinkle || m_widget == null)
        {
            return;
        }
        m_fTime += Time.deltaTime * m_speed;
        m_widget.alpha = Mathf.PingPong(m_fTime, 1f);
    }
}
