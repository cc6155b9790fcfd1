/// <summary>
/// Role attributes as the buff code names them (a_ entries and CloneScale); a_physical and
/// mLiveTime index the buff skill's own level table.
/// </summary>
public enum eAttrType
{
    a_level = (int)IPD.LEVEL,
    a_health = (int)IPD.HP,
    a_maxHealth = (int)IPD.MAX_HP,
    a_summonAp = (int)IPD.ATTACK,
    CloneScale = (int)IPD.ROLE_IMAGE,
    a_physical = 30,
    mLiveTime = (int)SkillAttr.SKILL_LASTTIME,
}
