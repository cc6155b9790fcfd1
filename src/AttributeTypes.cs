/// <summary>
/// Attribute indexes as the recruit and red envelope panels name them. ATTR_RED_ENVELOPE_CASH
/// is a player variable (EVarIndex).
/// </summary>
public enum AttributeTypes
{
    ATTR_LVL = (int)IPD.LEVEL,
    ATTR_HUNQISHU = (int)IPD.FASTANESS,
    ATTR_RED_ENVELOPE_CASH = (int)EVarIndex.RedEnvelopeCashVar,
}
