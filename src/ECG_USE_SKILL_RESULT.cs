/// <summary>Result of trying to use a skill.</summary>
public enum ECG_USE_SKILL_RESULT
{
    UR_ok,
    UR_debug_error,
    UR_noSkill,
    UR_cant_cast,
    UR_skilled_busy,
}
