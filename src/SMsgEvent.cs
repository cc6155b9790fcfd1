/// <summary>
/// Sub ids of the event replies 1050 (scene server) and 2004 (login server). Those switches also
/// test the raw values -80 to -25, 74, 104 and 114, so these stay clear of them.
/// </summary>
public static class SMsgEvent
{
    /// <summary>
    /// Ids are positive and start at 1, so none can meet the negative raw range -80 to -25 that the
    /// same switches test.
    /// </summary>
    public const int EVENT_TEAM_FIGHT_END = 1;
    public const int EVENT_GET_VEIW_ROLES = 2;
    public const int EVENT_HP_FOR_PLANE_MONSTER = 3;
    public const int EVENT_INIT_DATA_OVER = 4;
    public const int EVENT_SYNCH_CLIENT_TIME = 5;
    public const int EVENT_SYNCH_VALUE = 6;
    public const int EVENT_SYNCH_CLEAR_VALUE = 7;
    public const int EVENT_CLEAR_DAY_STATE = 8;
    public const int EVENT_UPDATE_VALUE = 9;
    public const int EVENT_UPDATE_SAVE_ATTR = 10;
    public const int EVENT_UPDATE_DOWNTIME = 11;
    public const int EVENT_RAND_JIANG = 12;
    public const int EVENT_IMMED_JIANG = 13;
    public const int EVENT_UPDATE_LIPIN = 14;
    public const int EVENT_UPDATE_JUNXIAN = 15;
    public const int EVENT_MESSAGE_BIG = 16;
    public const int EVENT_RESURRECTION = 17;
    public const int EVENT_RESOURCE_CHANGE = 18;
    public const int EVENT_BATTLE_AWARD = 19;
    public const int EVENT_EXCHANGE = 20;
    public const int EVENT_EVEN_KITE = 21;
    /// <summary>
    /// EVEN_BLACK_STORE, its _RET and EVEN_BUY_BLACK_STORE sit together as 22, 23 and 24; the EVEN_
    /// and EVENT_ prefixes mix freely, and only the value tells ids apart.
    /// </summary>
    public const int EVEN_BLACK_STORE = 22;
    public const int EVEN_BLACK_STORE_RET = 23;
    public const int EVEN_BUY_BLACK_STORE = 24;
    public const int EVENT_ONLINE_GIFT = 25;
    public const int EVENT_DAILY_CONSUME = 26;
    public const int EVENT_GROWTH_PLAN = 27;
    public const int EVEN_SEVEN_DAY_CONSUME = 28;
    public const int EVENT_DAILY_CHARGE = 29;
    public const int EVENT_MONTH_CARD = 30;
    public const int EVENT_FORTUNE_WHEEL = 31;
    public const int EVENT_UPDATE_GOD_STATE = 32;
    public const int EVENT_GIVE_SURPRISE = 33;
    public const int EVENT_GET_SURPRISE_DIAMON = 34;
    public const int EVEN_PROMOTE_INVITE = 35;
    /// <summary>
    /// EVEN_PROMOTE_B_AWARD (36) and EVEN_PROMOTE_B_AWARD_RET (58) share a name stem but are far
    /// apart, as are EVEN_PROMOTE_INVITE (35) and EVEN_PROMOTE_SET (57).
    /// </summary>
    public const int EVEN_PROMOTE_B_AWARD = 36;
    public const int EVEN_PROMOTE_A_AWARD = 37;
    /// <summary>
    /// The TEAM_BIG_BOSS ids form one unbroken block, 38 to 42.
    /// </summary>
    public const int EVEN_TEAM_BIG_BOSS_TEAM = 38;
    public const int EVEN_TEAM_BIG_BOSS_JOIN = 39;
    public const int EVEN_TEAM_BIG_BOSS_LEAVE = 40;
    public const int EVEN_TEAM_BIG_BOSS_LEADER_OK = 41;
    public const int EVEN_TEAM_BIG_BOSS_START = 42;
    public const int EVEN_MEMBER_LOCK = 43;
    public const int EVEN_MAIL_LEFT_UPDATE = 44;
    public const int EVEN_MAIL_LEFT_LOOK = 45;
    public const int EVEN_RANK_PIC = 46;
    public const int EVENT_ERR_ANOTHER_USER_LOGIN = 47;
    public const int EVEN_UPDATE_CAN_PVP_PLAYER = 48;
    public const int EVENT_FIGHT_INFO_RETURN = 49;
    public const int EVENT_ADD_ONE_PVP_JILU = 50;
    public const int EVENT_ALL_PVP_JILU = 51;
    public const int EVEN_PVP_JU_KILL_SUCC = 52;
    public const int EVEN_PVP_JU_KILL_RET = 53;
    public const int EVEN_ARENA_LOOK = 54;
    public const int EVEN_PLUNDER_RESOURCE = 55;
    public const int EVENT_FIGHT_IN = 56;
    public const int EVEN_PROMOTE_SET = 57;
    public const int EVEN_PROMOTE_B_AWARD_RET = 58;
    /// <summary>
    /// EVEN_VIP_PKINFO (59) and EVEN_GET_VIP_PKINFO (60) are adjacent, as are the two REPEAT_CHARGE
    /// ids 61 and 62.
    /// </summary>
    public const int EVEN_VIP_PKINFO = 59;
    public const int EVEN_GET_VIP_PKINFO = 60;
    public const int EVENT_ACTIVITY_REPEAT_CHARGE = 61;
    /// <summary>
    /// This is the highest id, and the run from 1 to 62 has no gaps, so a new id takes 63; ids 63
    /// to 73 stay below the raw 74.
    /// </summary>
    public const int EVENT_ACTIVITY_REPEAT_CHARGE_END = 62;
}
