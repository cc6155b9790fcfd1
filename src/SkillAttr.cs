/// <summary>
/// Indexes into a skill's level attributes, read through CBaseSkill.GetAttr.
/// </summary>
public enum SkillAttr
{
    SKILL_CON_MP,           // 消耗法力
    SKILL_MULTY,            // 每级增加的消耗
    SKILL_LASTTIME,         // 持续时间
    SKILL_EFFECTVALUE,      // 效果数值
    SKILL_HITANI,           // 受击特效
}
