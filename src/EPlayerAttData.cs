/// <summary>Player variable indexes as the operating activities name them.</summary>
public enum EPlayerAttData
{
    EPA_DaliyCharge = (int)EVarIndex.DailyChargeVar,
    EPA_DaliyChargeDay = (int)EVarIndex.DailyChargeDayVar,
    EPA_DayConsumeAward = (int)EVarIndex.DayConsumeAwardVar,
}
