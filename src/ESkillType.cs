/// <summary>
/// Only ESkillType_Initiative is named, with the value 1 and not 0.
/// </summary>
public enum ESkillType
{
    ESkillType_Initiative = 1,
}
