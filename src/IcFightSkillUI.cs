using UnityEngine;

/// <summary>
/// One active skill button of the fight screen.
/// </summary>
public class IcFightSkillUI : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private GameObject m_lock;

    private CBaseSkill m_pSkill;

    /// <summary>
    /// Shows the role's skill, or the locked skill iSkillId when the role does not have it.
    /// </summary>
    public void UpdateInfo(IcRole pRole, CBaseSkill pSkill, int iSkillId)
    {
        m_pSkill = pSkill;
        CBaseSkill pShown = pSkill;
        if (pShown == null && iSkillId > 0)
        {
            pShown = CGameWorld.GetSkillManager().FindSkill(iSkillId);
        }
        if (m_name != null)
        {
            m_name.text = pShown != null ? pShown.GetName() : string.Empty;
        }
        if (m_lock != null)
        {
            m_lock.SetActive(pSkill == null);
        }
    }
}
