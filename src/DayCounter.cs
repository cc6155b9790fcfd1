/// <summary>
/// Day counters kept in the player's save attributes (read with IcPlayer.GetDoEven).
/// </summary>
public static class DayCounter
{
    public enum DayCounterNUM
    {
        /// <summary>Save attribute counting today's bought courage sea restarts.</summary>
        DAY_BUY_RESTART_COURAGE_SEA = (int)EPlayerDayEx.EPlayerDayEx_Challenge,
    }
}
