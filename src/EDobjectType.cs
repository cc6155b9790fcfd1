/// <summary>Sub ids of ECmdType.CMD_DOBJECT.</summary>
public enum EDobjectType
{
    EDOBJECT_TYPE_BIG_BOSS_HELP = 1,
    EDOBJECT_TYPE_BIG_BOSS_INVIT = 2,
}
