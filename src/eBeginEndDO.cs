/// <summary>
/// Two end actions, teleport and attack, numbered 1 and 2; 0 is unnamed.
/// </summary>
public enum eBeginEndDO
{
    END_TELEPORT = 1,
    END_ATTACK = 2,
}
