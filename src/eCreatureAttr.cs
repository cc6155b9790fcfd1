/// <summary>
/// Attribute indexes as the creature info reader names them. The base stats the server sends
/// there (strength, luck and the like) have no slot of their own in IPD and share the
/// elemental slots.
/// </summary>
public enum eCreatureAttr
{
    CREATURE_ATTR_STR = (int)IPD.FIRE_ATK_MAX,
    CREATURE_ATTR_VIT = (int)IPD.ICE_ATK_MAX,
    CREATURE_ATTR_INTELLECT = (int)IPD.POISON_ATK_MAX,
    CREATURE_ATTR_MIN = (int)IPD.THUNDER_ATK_MAX,
    CREATURE_ATTR_LUCKY = (int)IPD.FIRE_RESIST_RATE,
    CREATURE_ATTR_SEX = (int)IPD.ICE_RESIST_RATE,
    CREATURE_ATTR_NATURE = (int)IPD.POISON_RESIST_RATE,
    CREATURE_ATTR_FREEATTR = (int)IPD.THUNDER_RESIST_RATE,
}
