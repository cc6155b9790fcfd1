/// <summary>
/// Kind of the floating damage text. The element hits map to 3 to 6 (hit state 26 to 29 minus
/// 26 plus 3), so those four values are kept for them.
/// </summary>
public enum eDamageType
{
    Normal = 0,
    Hit = 1,
    CriticalStrike = 2,
    AddHp = 7,
    FightAddHp = 8,
    XiShou = 9,
    Immune = 10,
    Immune_p = 11,
    Immune_m = 12,
    Parry = 13,
    Miss = 14,
    Refelect = 15,
}
