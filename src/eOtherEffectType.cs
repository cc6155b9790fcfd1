/// <summary>
/// Other effect types; only eOET_Die is listed, fixed at the value 17.
/// </summary>
public enum eOtherEffectType
{
    eOET_Die = 17,
}
