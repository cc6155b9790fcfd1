using UnityEngine;

/// <summary>
/// One active skill button of the fight screen.
/// </summary>
public class IcFightSkillUI : MonoBehaviour
{
    /// <summary>
    /// Shows the role's skill, or the locked skill iSkillId when the role does not have it.
    /// </summary>
    public void UpdateInfo(IcRole pRole, CBaseSkill pSkill, int iSkillId)
    {
        throw new System.NotImplementedException();
    }
}
