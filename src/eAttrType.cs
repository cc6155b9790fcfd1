/// <summary>
/// As the buff code names them: CloneScale is a role attribute (the slot IPD calls ROLE_IMAGE);
/// a_physical indexes the buff skill's own level table.
/// </summary>
public enum eAttrType
{
    CloneScale = (int)IPD.ROLE_IMAGE,
    a_physical = 30,
}
