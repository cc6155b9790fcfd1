/// <summary>Sub ids of EAppMsgType.EAppMsgType_OperationActivity.</summary>
public enum SelfOperatCmdType
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 names no member.
    /// </summary>
    SOT_DailyCharge = 1,
    SOT_DayConsume = 2,
    SOT_ActivityDailyCharge = 3,
    SOT_OnlineGift = 4,
    SOT_GrowthPlan = 5,
}
