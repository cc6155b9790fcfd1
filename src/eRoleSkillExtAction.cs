/// <summary>
/// Extra skill actions of a role: turnBack 0, disapear_up 1, fall 2.
/// </summary>
public enum eRoleSkillExtAction
{
    turnBack,
    disapear_up,
    fall,
}
