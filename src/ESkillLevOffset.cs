/// <summary>Level of a skill table row used for the level requirement.</summary>
public enum ESkillLevOffset
{
    ESLO_NeedLevel = 0,
}
