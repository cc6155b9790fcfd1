/// <summary>
/// Skill action 2; shows the skill effect and deals its hits.
/// </summary>
public class IcRoleStateSkl2 : IcRoleState
{
    public IcRoleStateSkl2(IcRole owner)
        : base(owner, eAnimatorState.skl2, true)
    {
    }
}
