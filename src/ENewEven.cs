/// <summary>
/// Shares a hero lends to the role it helps (GetNewEvenNum); 3 and 4 are the script
/// thresholds.
/// </summary>
public enum ENewEven
{
    ENE_HP = 0,
    ENE_DEFENCE = 1,
    ENE_FORCE_ATTACK = 2,
}
