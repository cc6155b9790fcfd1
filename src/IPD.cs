/// <summary>
/// Index of a role attribute (CBaseCreature.GetAttr, SetAttr, GetTmpAttr, GetValidAttr), 0 to
/// ATTR_MAX - 1. The numbers the code names are kept: 1 max HP, 14 HP, 20 and 21 the defence
/// pair, 22 level, 23 experience, 24 camp (CanAttackBy), 26 metier, 43 star, 46 soul level. The other
/// attribute enums of the panels alias these values. GUILD_ID and EMENY_ID double as the
/// flag bits of the guild block in a role's see data, so they are powers of two.
/// </summary>
public enum IPD
{
    /// <summary>Not a role attribute: the save attribute of the player's money (GetSaveAttr).</summary>
    MONEY = 0,
    MAX_HP = 1,
    SPEED = 2,
    ATTACK_RATE = 3,
    RANGE_ATTACK = 6,
    ENPERY = 7,
    FASTANESS = 8,
    FAVOR = 9,
    FORCE = 10,
    GAS = 11,
    QUALITY = 12,
    ROLE_IMAGE = 13,
    HP = 14,
    ATTACK = 15,
    GUILD_ID = 16,
    MON_LVL_INDEX = 17,
    HP_AUTO_RECOVER = 18,
    HP_RATE_ADD = 19,
    DEFENCE = 20,
    M_DEFENCE = 21,
    LEVEL = 22,
    LEVEL_EXP = 23,
    CAMP = 24,
    FLAG = 25,
    METIER = 26,
    RANK = 27,
    ELEMENT = 28,
    FAMILARITY = 29,
    FAMILARITY_LVL = 30,
    DELIVERY = 31,
    EMENY_ID = 32,
    SPIRIT_MAX = 33,
    BLOCK = 34,
    FIRE_ATK_MAX = 35,
    ICE_ATK_MAX = 36,
    POISON_ATK_MAX = 37,
    THUNDER_ATK_MAX = 38,
    FIRE_RESIST_RATE = 39,
    ICE_RESIST_RATE = 40,
    POISON_RESIST_RATE = 41,
    THUNDER_RESIST_RATE = 42,
    /// <summary>The hero's star.</summary>
    POWER = 43,
    SCAN_RADIUS = 44,
    PHYLE = 45,
    ZHUHUN = 46,
    MP = 47,
    COMBO = 48,
    FORWARD_DAMAGE = 49,
    ARMS = 50,
    MINGKE_EFFECT = 51,
    ATTR_MAX = 52,
}
