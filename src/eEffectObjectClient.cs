/// <summary>How the client shows a skill's flying effect.</summary>
public enum eEffectObjectClient
{
    EFFECT_NORMAL,
    EFFECT_MISSILE,
    EFFECT_EMISSION,
    EFFECT_THROW_AT,
    EFFECT_VAMPIRE,
    EFFECT_LINEAR_CHASE,
    EFFECT_ROTATE_AROUND,
    EFFECT_SPLIT_SHOT,
}
