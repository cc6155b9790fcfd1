/// <summary>Index of a player variable (IcPlayer.GetPlayerVar), 0 to 47. IcDailyConsumeAwardItem
/// reads today's spending in 14 and the daily spending awards taken (one bit each) in 5.</summary>
public enum EVarIndex
{
    FortunePlatVar = 0,
    DailyChargeVar = 1,
    GrowthPlanVar = 2,
    DailyChargeSingleVar = 3,
    DailyChargeHistoryVar = 4,
    MonthCardTime = 10,
    VipMoneyVar = 6,
    DayConsumeAwardVar = 14,
    DailyChargeDayVar = 8,
    RedEnvelopeCashVar = 9,
}
