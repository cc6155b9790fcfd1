/// <summary>
/// Rolling aside.
/// </summary>
public class IcRoleStateRoll : IcRoleState
{
    public IcRoleStateRoll(IcRole owner)
        : base(owner, eAnimatorState.roll, true)
    {
    }
}
