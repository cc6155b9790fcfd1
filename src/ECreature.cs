/// <summary>
/// Passed to SetAttr without a cast, so constants. These player values have no slot of their
/// own in IPD and share the spare combat slots.
/// </summary>
public static class ECreature
{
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
