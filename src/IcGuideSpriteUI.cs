using UnityEngine;

/// <summary>
/// The hint sprite of a menu button, shown while the new-player guide points at that button.
/// </summary>
public class IcGuideSpriteUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_guideSprite = null;

    public void SetNewGuide()
    {
        if (m_guideSprite != null)
        {
            m_guideSprite.SetActive(true);
        }
    }
}
