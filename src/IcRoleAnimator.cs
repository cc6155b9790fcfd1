/// <summary>
/// The animator of a role's model; its speed follows the role's animation speed of each state.
/// </summary>
public class IcRoleAnimator : IcAnimator
{
    public override bool InitAnimator()
    {
        if (!base.InitAnimator())
        {
            return false;
        }
        if (m_owner != null)
        {
            SetAnimationSpeed(m_owner.GetAnimationSpeed(m_state, m_owner.GetAnimatorStateInfo(m_state)));
        }
        return true;
    }
}
