/// <summary>State bits of a map setting.</summary>
public enum eMapStateAttr
{
    eMapStateAttr_DynamicLvl = 1,
    eMapStateAttr_HpSkill = 2,
    eMapStateAttr_OnlyFightRole = 4,
}
