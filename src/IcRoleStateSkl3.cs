/// <summary>
/// Skill action 3; shows the skill effect and deals its hits.
/// </summary>
public class IcRoleStateSkl3 : IcRoleState
{
    public IcRoleStateSkl3(IcRole owner)
        : base(owner, eAnimatorState.skl3, true)
    {
    }
}
