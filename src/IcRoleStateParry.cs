/// <summary>
/// Parrying a hit.
/// </summary>
public class IcRoleStateParry : IcRoleState
{
    public IcRoleStateParry(IcRole owner)
        : base(owner, eAnimatorState.parry, true)
    {
    }
}
