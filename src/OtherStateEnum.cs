/// <summary>
/// A single other-state value, SKILL_NO_SKILL, fixed at 8.
/// </summary>
public enum OtherStateEnum
{
    SKILL_NO_SKILL = 8,
}
