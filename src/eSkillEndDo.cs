/// <summary>
/// eSkillEndDo values, explicitly numbered 3 to 5; 0 to 2 match no member.
/// </summary>
public enum eSkillEndDo
{
    NotLose = 3,
    GanRan = 4,
    seDoInterval = 5,
}
