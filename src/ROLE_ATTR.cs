/// <summary>Indexes of a skill's level table (CBaseSkill.GetAttr) as the skill code names them.</summary>
public enum ROLE_ATTR
{
    ROLE_ATTR_EFFECT_SKILL = 25,
    ROLE_ATTR_EFFECT_SKILL_FOLLOW = 26,
    ROLE_ATTR_STATE = 27,
}
