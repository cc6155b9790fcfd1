/// <summary>
/// Standing still out of fight.
/// </summary>
public class IcRoleStateWait : IcRoleState
{
    public IcRoleStateWait(IcRole owner)
        : base(owner, eAnimatorState.wait)
    {
    }
}
