using UnityEngine;

/// <summary>
/// One active skill button of the fight screen: tapping it makes the role use the skill; its
/// label counts down the cooldown.
/// </summary>
public class IcFightSkillUI : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private GameObject m_lock;
    [SerializeField] private UILabel m_cd;

    private IcRole m_pRole;
    private CBaseSkill m_pSkill;

    /// <summary>
    /// Shows the role's skill, or the locked skill iSkillId when the role does not have it.
    /// </summary>
    public void UpdateInfo(IcRole pRole, CBaseSkill pSkill, int iSkillId)
    {
        m_pRole = pRole;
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

    /// <summary>
    /// A skill still cooling down (CBaseSkill.TryUseSkill 6) is refused with a tip; else the role
    /// uses it (IcRole.UseSkill).
    /// </summary>
    void OnClick()
    {
        if (m_pRole == null || m_pSkill == null || !m_pRole.IsAlive())
        {
            return;
        }
        if (m_pSkill.TryUseSkill(true) == 6)
        {
            float timeSpent, total;
            m_pSkill.GetCoolDownState(out timeSpent, out total);
            IcMessageQueue.PushMessage(string.Format(Language.Get("SkillInCoolDown"), m_pSkill.GetName(), Mathf.CeilToInt(total - timeSpent)));
            return;
        }
        m_pRole.UseSkill(m_pSkill.m_iTypeId);
    }

    void Update()
    {
        if (m_cd == null)
        {
            return;
        }
        float timeSpent, total;
        m_cd.text = m_pSkill != null && m_pSkill.GetCoolDownState(out timeSpent, out total) ? Mathf.CeilToInt(total - timeSpent).ToString() : string.Empty;
    }
}
