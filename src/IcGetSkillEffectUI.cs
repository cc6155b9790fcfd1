using UnityEngine;

/// <summary>
/// Banner sliding in over the advance screen when a new skill opens: shows the skill's name.
/// </summary>
public class IcGetSkillEffectUI : MonoBehaviour
{
    [SerializeField] private UILabel m_skillName;

    private Transform m_cacheTransform;
    public Transform cacheTransform
    {
        get
        {
            if (m_cacheTransform == null)
            {
                m_cacheTransform = transform;
            }
            return m_cacheTransform;
        }
    }

    public void SetSkill(CBaseSkill pSkill)
    {
        if (pSkill != null && m_skillName != null)
        {
            m_skillName.text = pSkill.GetName();
        }
    }
}
