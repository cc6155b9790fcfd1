/// <summary>
/// Skill action 1; shows the skill effect and deals its hits.
/// </summary>
public class IcRoleStateSkl1 : IcRoleState
{
    public IcRoleStateSkl1(IcRole owner)
        : base(owner, eAnimatorState.skl1, true)
    {
    }
}
