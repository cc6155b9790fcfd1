/// <summary>
/// Skill action 4; shows the skill effect and deals its hits.
/// </summary>
public class IcRoleStateSkl4 : IcRoleState
{
    public IcRoleStateSkl4(IcRole owner)
        : base(owner, eAnimatorState.skl4, true)
    {
    }
}
