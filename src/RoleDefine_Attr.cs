/// <summary>Attribute indexes as the item use panels name them. AMOUNT indexes an item's data.</summary>
public enum RoleDefine_Attr
{
    AMOUNT = 0,
    LEVEL = (int)IPD.LEVEL,
    EXP = (int)IPD.LEVEL_EXP,
}
