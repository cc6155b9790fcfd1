/// <summary>
/// As the player code names them: EThingAttr_FuBen is a role attribute (the slot IPD calls
/// RANK); EThingAttr_Cp and EThingAttr_JunkXianUplevelAdd index a skill's level table.
/// </summary>
public enum EThingAttr
{
    EThingAttr_FuBen = (int)IPD.RANK,
    EThingAttr_Cp = 28,
    EThingAttr_JunkXianUplevelAdd = 29,
}
