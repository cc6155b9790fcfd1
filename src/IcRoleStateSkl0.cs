/// <summary>
/// Skill action 0; shows the skill effect and deals its hits.
/// </summary>
public class IcRoleStateSkl0 : IcRoleState
{
    public IcRoleStateSkl0(IcRole owner)
        : base(owner, eAnimatorState.skl0, true)
    {
    }
}
