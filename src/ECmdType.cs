/// <summary>
/// Three command type ids numbered 1218 to 1220, following ECmdSubject's 1217.
/// </summary>
public enum ECmdType
{
    CMD_BIG_BOSS_TEAM = 1218,
    CMD_SOCIALITY = 1219,
    CMD_DOBJECT = 1220,
}
