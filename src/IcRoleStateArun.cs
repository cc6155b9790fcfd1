/// <summary>
/// Running.
/// </summary>
public class IcRoleStateArun : IcRoleState
{
    /// <summary>
    /// Not timed, so running lasts until another state replaces it.
    /// </summary>
    public IcRoleStateArun(IcRole owner)
        : base(owner, eAnimatorState.arun)
    {
    }
}
