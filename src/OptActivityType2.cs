/// <summary>Sub ids of command 1009.</summary>
public enum OptActivityType2
{
    OPT_ACTIVITY_TYPE_VIP_LIAOBAO = 1,
}
