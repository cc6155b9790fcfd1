/// <summary>Sub ids of command 1009.</summary>
public enum OptActivityType2
{
    OPT_ACTIVITY_TYPE_VIP_LIAOBAO = 1,
    /// <summary>The daily login award of a day (answered by CG_RUNSCRIPT 4).</summary>
    OPT_ACTIVITY_TYPE_DAY_AWARD = 2,
}
