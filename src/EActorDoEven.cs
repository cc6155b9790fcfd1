/// <summary>First digit of the trial counters in EPlayerDayEx.EPlayerDayEx_Get; the trial type is added.</summary>
public enum EActorDoEven
{
    EADE_Shi_Lian_Times = 2,
}
