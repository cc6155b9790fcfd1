/// <summary>
/// Attribute indexes as the role manager and HUD name them. AT_ExpPool and AT_CREDITS are save
/// attributes.
/// </summary>
public enum eAttributeType
{
    Hp = (int)IPD.HP,
    MAX_HP = (int)IPD.MAX_HP,
    Level = (int)IPD.LEVEL,
    AT_LVL = (int)IPD.LEVEL,
    AT_CUR_LVL = (int)IPD.LEVEL,
    AT_NOTES = (int)IPD.POWER,
    AT_QzlValue = (int)IPD.QUALITY,
    Camp = (int)IPD.CAMP,
    AT_ATTACK_DIS = (int)IPD.SCAN_RADIUS,
    AT_GUARD_DIS = (int)IPD.RANGE_ATTACK,
    AT_ExpPool = (int)ESaveAttrIndex.ESaveAttrIndex_ExpPool,
    AT_CREDITS = (int)ESaveAttrIndex.ESaveAttrIndex_Credits,
}
