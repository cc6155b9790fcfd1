/// <summary>
/// Standing ready to fight (idle).
/// </summary>
public class IcRoleStateAwait : IcRoleState
{
    public IcRoleStateAwait(IcRole owner)
        : base(owner, eAnimatorState.await)
    {
    }
}
