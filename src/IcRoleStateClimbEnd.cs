/// <summary>
/// Finishing a climb.
/// </summary>
public class IcRoleStateClimbEnd : IcRoleState
{
    public IcRoleStateClimbEnd(IcRole owner)
        : base(owner, eAnimatorState.climbEnd, true)
    {
    }
}
