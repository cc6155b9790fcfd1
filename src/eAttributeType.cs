/// <summary>Attribute index of the guard distance as the role manager names it (a slot IPD names no member for).</summary>
public enum eAttributeType
{
    AT_GUARD_DIS = 6,
}
