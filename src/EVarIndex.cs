/// <summary>Index of a player variable (IcPlayer.GetPlayerVar), 0 to 47.</summary>
public enum EVarIndex
{
    FortunePlatVar = 0,
    DailyChargeVar = 1,
    GrowthPlanVar = 2,
    DailyChargeSingleVar = 3,
    DailyChargeHistoryVar = 4,
    MonthCardTime = 5,
    VipMoneyVar = 6,
    DayConsumeAwardVar = 7,
    DailyChargeDayVar = 8,
    RedEnvelopeCashVar = 9,
}
