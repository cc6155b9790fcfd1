/// <summary>
/// Sub ids of the event reply 977, including the second-level ids of the secret realm and the
/// town-capture messages.
/// </summary>
public static class SMsgNew_2_Event
{
    /// <summary>
    /// Ids run unbroken from 1 to 33; first-level and second-level ids share this one numbering, so
    /// no value is used twice.
    /// </summary>
    public const int EVENT_C_FRIENDSHIP = 1;
    public const int EVENT_C_TOWER_RESET = 2;
    public const int EVENT_C_QUICK_TOWER = 3;
    public const int EVENT_C_QUICK_TOWER_END = 4;
    public const int EVENT_C_LEVEL_UP_HALO = 5;
    public const int EVENT_C_RED_SYS_RESET = 6;
    public const int EVENT_C_RED_SYS_BEGIN = 7;
    public const int EVENT_C_RED_SYS_LE_FIGHT = 8;
    /// <summary>
    /// The MIJING ids form one block, 9 to 14.
    /// </summary>
    public const int EVENT_C_MIJING_UPDATE = 9;
    public const int EVENT_C_MIJING_REQ = 10;
    public const int EVENT_C_MIJING_REQ_INFO_END = 11;
    public const int EVENT_C_MIJING_REQ_REWARD = 12;
    public const int EVENT_C_MIJING_QUICK_REWARD = 13;
    public const int EVENT_C_MIJING_FIGHT_BACK = 14;
    public const int EVENT_C_SHI_LIAN_LE_REQ = 15;
    /// <summary>
    /// The DUOCHENG ids are split: 16, then 22 to 28.
    /// </summary>
    public const int EVENT_C_DUOCHENG_PAO = 16;
    public const int EVENT_C_SHOW_CHENGZHU = 17;
    public const int EVENT_CHALLENGE_SEA_DUNGEON_FREE_RESET_VALUE = 18;
    /// <summary>
    /// EVENT_ARENA_RESULT (19) and EVENT_ARENA_FASLE (20) are adjacent.
    /// </summary>
    public const int EVENT_ARENA_RESULT = 19;
    public const int EVENT_ARENA_FASLE = 20;
    /// <summary>
    /// The CHALLENGE_TOWER_DUNGEON ids are 21, then 31 to 33.
    /// </summary>
    public const int EVENT_CHALLENGE_TOWER_DUNGEON_RANK_AWARD = 21;
    public const int EVENT_C_DUOCHENG_UPDATE_GUILD = 22;
    public const int EVENT_C_DUOCHENG_SYNCH_ZHANDOU = 23;
    public const int EVENT_C_DUOCHENG_SUPPORT = 24;
    public const int EVENT_C_DUOCHENG_MEMBER_ADD = 25;
    public const int EVENT_C_DUOCHENG_INVITE = 26;
    public const int EVENT_C_DUOCHENG_INVITE_RESULT = 27;
    public const int EVENT_C_DUOCHENG_INVADE = 28;
    public const int EVENT_OPEN_ARENA_TOWER_RET = 29;
    public const int EVENT_DEL_FORMATION_HELP_RET = 30;
    public const int EVENT_CHALLENGE_TOWER_DUNGEON_TARGET = 31;
    public const int EVENT_CHALLENGE_TOWER_DUNGEON_UPDATE = 32;
    /// <summary>
    /// This is the highest id; a new one takes 34.
    /// </summary>
    public const int EVENT_CHALLENGE_TOWER_DUNGEON_RESULT = 33;
}
