/// <summary>Attribute index of the guard distance as the role manager names it (the slot IPD calls RANGE_ATTACK).</summary>
public enum eAttributeType
{
    AT_GUARD_DIS = (int)IPD.RANGE_ATTACK,
}
