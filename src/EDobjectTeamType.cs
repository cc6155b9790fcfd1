/// <summary>Sub ids of ECmdType.CMD_BIG_BOSS_TEAM.</summary>
public enum EDobjectTeamType
{
    /// <summary>
    /// Values count up from 1 in declared order, so no member is zero.
    /// </summary>
    EDOBJECT_TEAM_TYPE_ADD = 1,
    EDOBJECT_TEAM_TYPE_LEAVE = 2,
    EDOBJECT_TEAM_TYPE_FRIEND_INVIT = 3,
    EDOBJECT_TEAM_TYPE_BEGIN = 4,
}
