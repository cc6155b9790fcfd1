/// <summary>
/// Passed to SetAttr without a cast, so constants. These player values have no slot of their
/// own in IPD and share the spare combat slots; a servant's experience and its soul (zhu hun)
/// level stand where their readers look (LEVEL_EXP, ZHUHUN).
/// </summary>
public static class ECreature
{
    public const int TalentPointEx = (int)IPD.FORWARD_DAMAGE;
    public const int TalentPointPVP = (int)IPD.LEVEL_EXP;
    public const int MonthCardStatus = (int)IPD.MP;
    public const int CampaignPoint = (int)IPD.GAS;
    public const int AllAttr = (int)IPD.FORCE;
    public const int AllAttrRate = (int)IPD.ATTACK_RATE;
    public const int HaloLvl = (int)IPD.ZHUHUN;
    /// <summary>Number of save attributes sent in one full update.</summary>
    public const int Saveend = (int)ESaveAttrIndex.ESaveAttrIndex_Max;
}
