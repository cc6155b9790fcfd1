/// <summary>
/// Dying: plays the death animation and stays; the role is removed by its dead handling.
/// </summary>
public class IcRoleStateDie : IcRoleState
{
    public IcRoleStateDie(IcRole owner)
        : base(owner, eAnimatorState.die)
    {
    }

    public override void Enter()
    {
        base.Enter();
        m_owner.SetAnimatorParam_dead(true);
    }

    public override void Exit()
    {
        base.Exit();
        m_owner.SetAnimatorParam_dead(false);
    }
}
