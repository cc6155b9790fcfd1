/// <summary>First digit of the trial counters in EActorDoEvenDay.EADE_DAY; the trial type is added.</summary>
public enum EActorDoEven
{
    EADE_Shi_Lian_Times = 2,
}
