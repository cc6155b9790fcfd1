/// <summary>
/// Kind of the floating damage text: its index in IcRole.dmgEffect. The element hits map to 3 to
/// 6 (hit state 26 to 29 minus 26 plus 3), so those four values are kept for them.
/// </summary>
public enum eDamageType
{
    Normal = 0,
    Hit = 2,
    Refelect = 7,
    CriticalStrike = 10,
    Parry = 11,
    Miss = 12,
    XiShou = 13,
    AddHp = 14,
    FightAddHp = 15,
    Immune_p = 16,
    Immune_m = 17,
    Immune = 18,
}
