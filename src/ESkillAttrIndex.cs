/// <summary>Skill attribute columns as the HP recovery and upgrade code names them.</summary>
public enum ESkillAttrIndex
{
    SKILL_ATTR_EFFECT_16 = 15,
    SKILL_ATTR_UPGRADE_COST = 16,
}
