/// <summary>
/// Second normal attack; deals its hits, then goes on.
/// </summary>
public class IcRoleStateAtk1 : IcRoleState
{
    public IcRoleStateAtk1(IcRole owner)
        : base(owner, eAnimatorState.atk1, true)
    {
    }
}
