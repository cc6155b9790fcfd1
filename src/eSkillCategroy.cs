/// <summary>
/// Skill categories; only Ordinary is listed, taking the default value 0.
/// </summary>
public enum eSkillCategroy
{
    Ordinary,
}
