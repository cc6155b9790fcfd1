/// <summary>
/// Members of the item stat pairs the equipment panels halve (RA_Ap with RA_Apee, ERA_Speed
/// with ERA_AddSpeed) that IPD names no slot for; they take the defence slots 20 and 21.
/// </summary>
public static class ERoleAttr
{
    public const int RA_Apee = (int)IPD.M_DEFENCE;
    public const int ERA_Speed = (int)IPD.DEFENCE;
    public const int ERA_AddSpeed = (int)IPD.M_DEFENCE;
}
