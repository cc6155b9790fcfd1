/// <summary>
/// Attribute indexes as the recruit and prop panels name them. ATTR_SIZE indexes an item's
/// data (its count).
/// </summary>
public enum enumATTRIBUTE
{
    ATTR_SIZE = 0,
    ATTR_INC = (int)IPD.POWER,
    ATTR_QUALITY = (int)IPD.POWER,
    ATTR_PARTNER_TYPE = (int)IPD.FLAG,
}
