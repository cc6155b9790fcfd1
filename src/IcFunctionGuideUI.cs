using UnityEngine;

/// <summary>
/// Guide mark added to a button for a function guide step (m_type, with m_keyId telling which
/// button of that step).
/// </summary>
public class IcFunctionGuideUI : MonoBehaviour
{
    public EFunctionGuideType m_type = EFunctionGuideType.EFT_None;
    public int m_keyId = 0;

    private bool m_bGuiding = false;

    /// <summary>
    /// The mark is live while the function guide running is this button's (m_type).
    /// </summary>
    public void Init()
    {
        m_bGuiding = m_type != EFunctionGuideType.EFT_None
            && CGameWorld.GetUIDataManager().FunctionGuideType == m_type;
    }

    /// <summary>
    /// The guided button was pressed: that function guide is done.
    /// </summary>
    void OnClick()
    {
        if (!m_bGuiding)
        {
            return;
        }
        m_bGuiding = false;
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.DeleteFunctionGuide(false, m_type);
        }
    }
}
