/// <summary>What a skill does to its target.</summary>
public enum eSkillEffectType
{
    Attack,
    Damage,
    Cure,
    DoubleEdge,
}
