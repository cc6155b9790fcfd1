/// <summary>
/// Day-event counters of the lottery read through IcPlayer.GetDoEven: the hero soul exchanges
/// left today are digit 0 of the activity counters (EPlayerDayEx.EPlayerDayEx_Get, whose digit 2
/// is DAILY_EVEN.DE_WORLD_BOSS).
/// </summary>
public static class eEvenType
{
    public const int Even_DuiHuanHun = (int)EPlayerDayEx.EPlayerDayEx_Get;
}
