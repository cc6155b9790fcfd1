/// <summary>
/// Skill effect types; the members have the explicit values 13 and 14.
/// </summary>
public enum eSkillEffType
{
    SKILL_OTHER_EVEN_SHUANGJI = 13,
    SKILL_OTHER_EVEN_HIT = 14,
}
