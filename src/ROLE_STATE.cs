/// <summary>Passed to SetStateAttr without a cast, so a constant.</summary>
public static class ROLE_STATE
{
    public const int ROLE_STATE_ATTACK_MOVE_FLAG = 16;
}
