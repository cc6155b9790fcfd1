/// <summary>
/// Being knocked down.
/// </summary>
public class IcRoleStateFall_S : IcRoleState
{
    public IcRoleStateFall_S(IcRole owner)
        : base(owner, eAnimatorState.fall_s, true)
    {
    }
}
