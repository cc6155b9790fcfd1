using UnityEngine;

/// <summary>
/// The fight screen's attack button: pressing it makes the fighting role swing its basic attack: the
/// ordinary skill whose action state is atk0 (the one the AI swings), used as a skill button uses its skill.
/// </summary>
public class IcAttackOp : MonoBehaviour
{
    void OnClick()
    {
        IcRole role = CGameWorld.FightRole();
        if (role == null || !role.IsAlive() || !role.CanAttack())
        {
            return;
        }
        for (int i = 0; i < 3; i++)
        {
            CBaseSkill skill = role.FindSkill(role.GetOrdinarySkill(i));
            if (skill != null && skill.GetActionState() == eAnimatorState.atk0)
            {
                role.UseSkill(skill.m_iTypeId);
                break;
            }
        }
    }
}
