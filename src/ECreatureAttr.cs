/// <summary>
/// Attribute indexes as the hero lists name them. ECA_Space4 and ECA_Point are save
/// attributes.
/// </summary>
public enum ECreatureAttr
{
    ECA_Level = (int)IPD.LEVEL,
    ECA_Star = (int)IPD.POWER,
    InfoMaxHp = (int)IPD.MAX_HP,
    HP = (int)IPD.HP,
    Arms = (int)IPD.ARMS,
    ECA_Space4 = (int)ESaveAttrIndex.ESaveAttrIndex_Naili,
    ECA_Point = (int)ESaveAttrIndex.ESaveAttrIndex_SummonPoint,
}

// Kept beside ECreatureAttr: file names may not differ by case alone.
/// <summary>
/// Attribute indexes as the creature info reader names them. The base stats the server sends
/// there (stamina, strength and the like) have no slot of their own in IPD and share the
/// elemental slots.
/// </summary>
public enum eCreatureAttr
{
    CREATURE_ATTR_HP = (int)IPD.HP,
    CREATURE_ATTR_MAX_HP = (int)IPD.MAX_HP,
    CREATURE_ATTR_LEVEL = (int)IPD.LEVEL,
    CREATURE_ATTR_JOB = (int)IPD.METIER,
    CREATURE_ATTR_ARMY_CAMP = (int)IPD.CAMP,
    CREATURE_ATTR_CURRSTAMINA = (int)IPD.ENPERY,
    CREATURE_ATTR_STR = (int)IPD.FIRE_ATK_MAX,
    CREATURE_ATTR_VIT = (int)IPD.ICE_ATK_MAX,
    CREATURE_ATTR_INTELLECT = (int)IPD.POISON_ATK_MAX,
    CREATURE_ATTR_MIN = (int)IPD.THUNDER_ATK_MAX,
    CREATURE_ATTR_LUCKY = (int)IPD.FIRE_RESIST_RATE,
    CREATURE_ATTR_SEX = (int)IPD.ICE_RESIST_RATE,
    CREATURE_ATTR_NATURE = (int)IPD.POISON_RESIST_RATE,
    CREATURE_ATTR_FREEATTR = (int)IPD.THUNDER_RESIST_RATE,
}
