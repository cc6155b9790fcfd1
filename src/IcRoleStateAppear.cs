/// <summary>
/// Appearing (birth animation).
/// </summary>
public class IcRoleStateAppear : IcRoleState
{
    public IcRoleStateAppear(IcRole owner)
        : base(owner, eAnimatorState.appear, true)
    {
    }
}
