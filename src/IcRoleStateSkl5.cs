/// <summary>
/// Skill action 5; shows the skill effect and deals its hits.
/// </summary>
public class IcRoleStateSkl5 : IcRoleState
{
    public IcRoleStateSkl5(IcRole owner)
        : base(owner, eAnimatorState.skl5, true)
    {
    }
}
