/// <summary>
/// Members of the item stat pairs the equipment panels halve (RA_Ap with RA_Apee, ERA_Speed
/// with ERA_AddSpeed): the attack pair 20 and 21, as the equipment box raises them together.
/// </summary>
public static class ERoleAttr
{
    public const int RA_Apee = (int)IPD.RANGE_ATTACK;
    public const int ERA_Speed = (int)IPD.ATTACK;
    public const int ERA_AddSpeed = (int)IPD.RANGE_ATTACK;
}
