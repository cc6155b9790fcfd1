/// <summary>
/// Attribute indexes as the player code names them. EThingAttr_Cp and
/// EThingAttr_JunkXianUplevelAdd index a skill's level table.
/// </summary>
public enum EThingAttr
{
    EThingAttr_Hp = (int)IPD.HP,
    EThingAttr_MaxHp = (int)IPD.MAX_HP,
    EThingAttr_Level = (int)IPD.LEVEL,
    EThingAttr_Def = (int)IPD.DEFENCE,
    EThingAttr_Res = (int)IPD.M_DEFENCE,
    EThingAttr_ExtraAp = (int)IPD.ATTACK,
    EThingAttr_ExtraSp = (int)IPD.RANGE_ATTACK,
    EThingAttr_Start = (int)IPD.POWER,
    EThingAttr_Type = (int)IPD.FLAG,
    EThingAttr_FuBen = (int)IPD.RANK,
    EThingAttr_Cp = 28,
    EThingAttr_JunkXianUplevelAdd = 29,
}
