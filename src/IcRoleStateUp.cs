/// <summary>
/// Standing up again.
/// </summary>
public class IcRoleStateUp : IcRoleState
{
    public IcRoleStateUp(IcRole owner)
        : base(owner, eAnimatorState.up, true)
    {
    }
}
