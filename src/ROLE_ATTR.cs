/// <summary>
/// Role and skill attribute indexes as the skill code names them. ROLE_ATT_LEVEL is a role
/// attribute; the others index a skill's level table (CBaseSkill.GetAttr).
/// </summary>
public enum ROLE_ATTR
{
    ROLE_ATT_LEVEL = (int)IPD.LEVEL,
    ROLE_ATTR_DURATION = (int)SkillAttr.SKILL_LASTTIME,
    ROLE_ATTR_EFFECT_BLOOD = (int)SkillAttr.SKILL_HITANI,
    ROLE_ATTR_DAMAGE_RANGE_ANGLE = (int)eSkillFunctionType.DamageAngle,
    ROLE_ATTR_EFFECT_SKILL = 25,
    ROLE_ATTR_EFFECT_SKILL_FOLLOW = 26,
    ROLE_ATTR_STATE = 27,
}
