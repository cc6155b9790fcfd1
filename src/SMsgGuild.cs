/// <summary>
/// Sub ids of the guild reply 1103. The guild switch also tests the raw values 30 and 93, so these
/// skip them.
/// </summary>
public static class SMsgGuild
{
    /// <summary>
    /// Ids run from 1 to 29 without gaps and then resume at 31, so 30 stays free for the raw value
    /// the switch tests.
    /// </summary>
    public const int GUILD_OPERATOR_CREATE_OK = 1;
    /// <summary>
    /// GUILD_RESULT_WRONG_ZHIWEI (2) and GUILD_RESULT_WRONG_ZHIWEI_SAME (22) share a stem but are
    /// not adjacent.
    /// </summary>
    public const int GUILD_RESULT_WRONG_ZHIWEI = 2;
    public const int GUILD_RESULT_CREATE_OK = 3;
    public const int GUILD_RESULT_NEW_INFO = 4;
    public const int GUILD_RESULT_GUILD_LIST = 5;
    public const int GUILD_RESULT_DETAIL = 6;
    public const int GUILD_RESULT_NEW_REQUEST = 7;
    public const int GUILD_RESULT_REQUEST_LIST = 8;
    public const int GUILD_RESULT_JUJUE_SUCC = 9;
    public const int GUILD_RESULT_ALLOW_SUCC = 10;
    public const int GUILD_RESULT_JOIN_OK = 11;
    public const int GUILD_RESULT_QUEST_JUJUE = 12;
    public const int GUILD_RESULT_CREATE_SAME = 13;
    public const int GUILD_RESULT_BEJOIN_SAME = 14;
    public const int GUILD_RESULT_MEMBER_LIST = 15;
    public const int GUILD_RESULT_QUEST_LIST_CLEAR = 16;
    public const int GUILD_RESULT_XUANYAN_SUCC = 17;
    public const int GUILD_RESULT_GONGGAO_MODIFY = 18;
    public const int GUILD_RESULT_RIZHI_LIST = 19;
    public const int GUILD_RESULT_WE_BE_REMOVED = 20;
    public const int GUILD_RESULT_REMOVE_SUCC = 21;
    public const int GUILD_RESULT_WRONG_ZHIWEI_SAME = 22;
    public const int GUILD_RESULT_UPDATE_ZHIWEI_SUCC = 23;
    public const int GUILD_RESULT_JUANXIAN_LIST = 24;
    /// <summary>
    /// The MECENARY ids are spread out: 25 to 29, then 42, 52 and 53.
    /// </summary>
    public const int GUILD_RESULT_NEW_MECENARY = 25;
    public const int GUILD_RESULT_NEW_MECENARY_INFO = 26;
    public const int GUILD_RESULT_GET_MECENARY = 27;
    public const int GUILD_RESULT_MECENARY_LE_FIGHT = 28;
    /// <summary>
    /// This is the last id before the gap, so 30 must stay unused.
    /// </summary>
    public const int GUILD_RESULT_MECENARY_LE_INFO = 29;
    /// <summary>
    /// This is the first id after the skipped 30; from here on each value is one more than its
    /// place in the list, so the 30th name holds 31.
    /// </summary>
    public const int GUILD_RESULT_GET_YXSC_PHB = 31;
    public const int GUILD_RESULT_GET_YXSC_FAME_MP = 32;
    public const int GUILD_RESULT_LEAGUE_LE_FIGHTINFO = 33;
    public const int GUILD_RESULT_WEEK_CHALLENGE_LE_FIGHTINFO = 34;
    public const int GUILD_RESULT_JIAOXUE_LE_FIGHTINFO = 35;
    public const int GUILD_RESULT_GUILD_MEMBER_NEW = 36;
    public const int GUILD_RESULT_LEAGUE_LK_FINAL_REWARD = 37;
    public const int GUILD_RESULT_WORLD_START_BACK = 38;
    public const int GUILD_RESULT_WORLD_MODIFY_BACK = 39;
    public const int GUILD_RESULT_WING_ID_OBJ = 40;
    /// <summary>
    /// The YAOQING ids are 41, 43, 44, 45, 46 and 49; 42, 47 and 48 belong to other names, so they
    /// are not one block.
    /// </summary>
    public const int GUILD_RESULT_YAOQING_REQUEST = 41;
    public const int GUILD_RESULT_MECENARY_EXIST = 42;
    public const int GUILD_RESULT_YAOQING_RESULT = 43;
    public const int GUILD_RESULT_YAOQING_REQUEST_OK = 44;
    public const int GUILD_RESULT_YAOQING_REQUEST_REFUSE = 45;
    public const int GUILD_RESULT_YAOQING_WRONG_LVL = 46;
    public const int GUILD_RESULT_NEW_RANGWEI = 47;
    public const int GUILD_RESULT_MATE_CHOOSE_BACK = 48;
    public const int GUILD_RESULT_YAOQING_UPDATE = 49;
    public const int GUILD_GET_ID_BACK = 50;
    public const int GUILD_RESULT_TODAY_JUANXIAN_BACK = 51;
    public const int GUILD_MECENARY_YUYUE_BACK = 52;
    public const int GUILD_MECENARY_JIEYUE_BACK = 53;
    public const int GUILD_WORLD_CHALLENGE_ZHIZAO_BACK = 54;
    /// <summary>
    /// This is the highest id, so a new one takes 56; ids 56 to 92 stay below the raw 93, which
    /// must be skipped if the numbering reaches it.
    /// </summary>
    public const int GUILD_WORLD_CHALLENGE_ZHIZAO_NUM_BACK = 55;
}
