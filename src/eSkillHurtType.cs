/// <summary>
/// Skill hurt types: TYPE_Miss is 1 and TYPE_Hit is 2, so 0 matches neither.
/// </summary>
public enum eSkillHurtType
{
    TYPE_Miss = 1,
    TYPE_Hit = 2,
}
