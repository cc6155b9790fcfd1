public enum ESkillOtherEven
{
    SOEN_NOSELECT_TARGET = 6,
    SOEN_LINK = 7,
    SOEN_EXP_MORE = 9,
}

// Kept beside ESkillOtherEven: file names may not differ by case alone.
public enum eSkillOtherEven
{
    kSKILL_OE_SCENE_TARGET_CENTER = 10,
    kSKILL_OE_TELEKILL = 11,
    SKILL_OE_RESURRECT = 12,
}
