using UnityEngine;

/// <summary>
/// A hero shown as a slot with its name.
/// </summary>
public class IcServantSlot : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_slot = null;
    [SerializeField]
    private UILabel m_name = null;

    public void InitData(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        if (m_slot != null)
        {
            m_slot.ServedObj = pRole;
        }
        if (m_name != null)
        {
            m_name.text = pRole.QualityName;
        }
    }
}
