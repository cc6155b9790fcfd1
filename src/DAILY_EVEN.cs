/// <summary>Digits of the daily events in EEvenType.EVEN_9.</summary>
public enum DAILY_EVEN
{
    DE_WORLD_BOSS = 1,
}
