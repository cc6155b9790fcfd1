/// <summary>
/// Attribute indexes as the soul engraving code names them. EPLAYER_ATTR_VIP_LVL_MAX is the
/// highest VIP level.
/// </summary>
public enum EPlayerInfoAttribute
{
    EPLAYER_ATTR_MINGKE_EFFECT = (int)IPD.MINGKE_EFFECT,
    EPLAYER_ATTR_VIP_LVL_MAX = 15,
}
