/// <summary>
/// Fourth normal attack; deals its hits, then goes on.
/// </summary>
public class IcRoleStateAtk3 : IcRoleState
{
    public IcRoleStateAtk3(IcRole owner)
        : base(owner, eAnimatorState.atk3, true)
    {
    }
}
