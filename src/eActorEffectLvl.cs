/// <summary>Effect levels of a shown part: none and notes 1 to 3.</summary>
public enum eActorEffectLvl
{
    EFFECT_NONE = 0,
    EFFECT_NOTE3 = 3,
}
