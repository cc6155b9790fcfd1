/// <summary>Digits of the daily events in EPlayerDayEx.EPlayerDayEx_Get.</summary>
public enum DAILY_EVEN
{
    DE_WORLD_BOSS = 2,
}
