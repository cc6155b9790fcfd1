/// <summary>
/// Getting up from lying.
/// </summary>
public class IcRoleStateFall_E : IcRoleState
{
    public IcRoleStateFall_E(IcRole owner)
        : base(owner, eAnimatorState.fall_e, true)
    {
    }
}
