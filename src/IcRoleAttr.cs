/// <summary>
/// Attribute slots of a role read by name.
/// </summary>
public enum IcRoleAttr
{
    EROLE_CAREER = 26,          // 职业 (the metier slot, read as GetAttr(26) elsewhere)
    EROLE_GOLD = (int)ESaveAttrIndex.ESaveAttrIndex_Tongban,    // 金币 (save attribute: money)
    ETRANSFER_OTHER_VALUE1 = 28,    // 转职附加值1
    ETRANSFER_OTHER_VALUE2 = 29,    // 转职附加值2
}
