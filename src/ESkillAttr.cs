/// <summary>Skill attribute columns as the skill effect code names them.</summary>
public enum ESkillAttr
{
    SATTR_CAMERA_SHAKE = 5,
    SATTR_FLY_ID = 6,
    SATTR_INVALID_TYPE = 7,
    SATTR_DAMAGE_SELECT_COUNT = 8,
    SATTR_HP_CONST = 9,
    SATTR_NEED_SCENE_ATTR_TIME = 10,
    SATTR_OFFSETX = 11,
    SATTR_FOLLOW_RANGE = 12,
    SATTR_DIST = 13,
    ESA_cd = 14,
}

// Kept beside ESkillAttr: file names may not differ by case alone.
/// <summary>Skill attribute columns as the fight manager names them.</summary>
public enum eSkillAttr
{
    SKILL_ATT_RESERVE10 = 17,
    SKILL_ATT_LOCKSTATEGROUPID = 18,
}
