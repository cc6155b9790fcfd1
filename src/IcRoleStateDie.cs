/// <summary>
/// Dying: plays the death animation and stays; once it has played, the role's dead handling runs
/// (OnPreDead, OnDead) and the role is marked for removal, as IcRole.Dead does at once for a role
/// without the animation. A fight hero of the player stays where it fell, to be resurrected
/// (IcPlayer.ResurrectAll).
/// </summary>
public class IcRoleStateDie : IcRoleState
{
    private bool m_bDeadHandled = false;

    public IcRoleStateDie(IcRole owner)
        : base(owner, eAnimatorState.die, true)
    {
    }

    public override void Enter()
    {
        base.Enter();
        m_bDeadHandled = false;
        m_owner.SetAnimatorParam_dead(true);
    }

    public override void Exit()
    {
        base.Exit();
        m_owner.SetAnimatorParam_dead(false);
    }

    protected override void OnTimeUp()
    {
        if (m_bDeadHandled)
        {
            return;
        }
        m_bDeadHandled = true;
        m_owner.OnPreDead();
        m_owner.OnDead();
        if (!CGameWorld.MainRole().IsFightServant(m_owner))
        {
            m_owner.Delete();
        }
    }
}
