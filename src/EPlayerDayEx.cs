/// <summary>Save attributes holding day counters, one decimal digit per counter (IcPlayer.GetDoEven).</summary>
public enum EPlayerDayEx
{
    EPlayerDayEx_Challenge = 8,
    EPlayerDayEx_Get = 9,
    EPlayerDayEx_8DayOpen = 35,
}
