/// <summary>
/// Third normal attack; deals its hits, then goes on.
/// </summary>
public class IcRoleStateAtk2 : IcRoleState
{
    public IcRoleStateAtk2(IcRole owner)
        : base(owner, eAnimatorState.atk2, true)
    {
    }
}
