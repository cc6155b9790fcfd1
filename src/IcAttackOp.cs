using UnityEngine;

/// <summary>
/// The fight screen's attack button: pressing it makes the fighting role attack.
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
        role.ChangeState(eAnimatorState.atk0);
    }
}
