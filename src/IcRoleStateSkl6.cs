/// <summary>
/// Lasting skill action; lasts the skill duration given in the parameter.
/// </summary>
public class IcRoleStateSkl6 : IcRoleState
{
    public IcRoleStateSkl6(IcRole owner)
        : base(owner, eAnimatorState.skl6, true)
    {
    }
}
