/// <summary>Operating activities, in the order of their tabs. TotalNumber counts them.</summary>
public enum eOperatingActivity
{
    OnlineGift,
    FortuneWheel,
    DailyConsume,
    MallQuota,
    DailyCharge,
    GrowthPlan,
    OngoingBuy,
    CollectingExchange,
    StarReviews,
    Onecharge,
    OneAccumulative,
    ManyDaysCharge,
    NoticeBoard,
    HeroHuoYue,
    TotalNumber,
}
