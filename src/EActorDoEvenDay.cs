/// <summary>Day counter block of the expedition trials.</summary>
public enum EActorDoEvenDay
{
    EADE_DAY = (int)EPlayerDayEx.EPlayerDayEx_Get,
}
