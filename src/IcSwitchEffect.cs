using UnityEngine;

/// <summary>
/// A tabbed window's highlight: one sprite that moves under the selected tab.
/// </summary>
public class IcSwitchEffect : MonoBehaviour
{
    private Transform m_switchSprite = null;

    /// <summary>
    /// The sprite that marks the selected tab.
    /// </summary>
    protected void InitializeTransform(UISprite sprite)
    {
        m_switchSprite = sprite != null ? sprite.transform : null;
    }

    /// <summary>
    /// Puts the highlight under the tab tr.
    /// </summary>
    protected void SetSpriteParent(Transform tr)
    {
        if (m_switchSprite == null || tr == null)
        {
            return;
        }
        m_switchSprite.parent = tr;
        m_switchSprite.localPosition = Vector3.zero;
        m_switchSprite.gameObject.SetActive(true);
    }
}
