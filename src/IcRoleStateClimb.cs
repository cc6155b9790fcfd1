/// <summary>
/// Climbing.
/// </summary>
public class IcRoleStateClimb : IcRoleState
{
    /// <summary>
    /// Not timed, unlike climbEnd, so climbing lasts until changed.
    /// </summary>
    public IcRoleStateClimb(IcRole owner)
        : base(owner, eAnimatorState.climb)
    {
    }
}
