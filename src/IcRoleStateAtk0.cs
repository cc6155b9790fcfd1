/// <summary>
/// First normal attack; deals its hits, then goes on.
/// </summary>
public class IcRoleStateAtk0 : IcRoleState
{
    public IcRoleStateAtk0(IcRole owner)
        : base(owner, eAnimatorState.atk0, true)
    {
    }
}
