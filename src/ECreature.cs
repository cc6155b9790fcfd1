/// <summary>
/// Passed to SetAttr without a cast, so constants. Exp takes the experience slot; the other
/// player values share the spare combat slots.
/// </summary>
public static class ECreature
{
    public const int Exp = (int)IPD.LEVEL_EXP;
    public const int TalentPointEx = (int)IPD.FORWARD_DAMAGE;
    public const int TalentPointPVP = (int)IPD.COMBO;
    public const int MonthCardStatus = (int)IPD.MP;
    public const int CampaignPoint = (int)IPD.GAS;
    public const int AllAttr = (int)IPD.FORCE;
    public const int AllAttrRate = (int)IPD.ATTACK_RATE;
    public const int HaloLvl = (int)IPD.SPIRIT_MAX;
    /// <summary>Number of save attributes sent in one full update.</summary>
    public const int Saveend = (int)ESaveAttrIndex.ESaveAttrIndex_Max;
}
