/// <summary>EPLAYER_ATTR_VIP_LVL_MAX is the highest VIP level.</summary>
public enum EPlayerInfoAttribute
{
    EPLAYER_ATTR_VIP_LVL_MAX = 15,
}
