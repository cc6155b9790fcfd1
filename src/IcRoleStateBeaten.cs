/// <summary>
/// Hit reaction; knocked back to the parameter's target position.
/// </summary>
public class IcRoleStateBeaten : IcRoleState
{
    public IcRoleStateBeaten(IcRole owner)
        : base(owner, eAnimatorState.beaten, true)
    {
    }
}
