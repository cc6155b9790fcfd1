/// <summary>Whom a skill takes effect on.</summary>
public enum eEffectObject
{
    EFFECT_NONE,
    EFFECT_SELF,
    EFFECT_TEAM,
    EFFECT_ENEMY,
    EFFECT_SINGLE_FRIEND,
    EFFECT_CENTER,
    EFFECT_PET,
    EFFECT_SCENE,
    EFFECT_LINE,
}
