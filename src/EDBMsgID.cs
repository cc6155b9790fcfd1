/// <summary>Arena sub ids of commands 1102 and 1091 on the login server (106 is the ranking request).</summary>
public enum EDBMsgID
{
    DB_GET_PVP_LIST_INFO = 1,
    DB_ARENA_GET_INFO = 2,
    DB_ARENA_UPDATE = 3,
    DB_CHALLEGE_PLAYER = 4,
    DB_RESET_PVP_RANK = 5,
    DB_RESET_LUANZHAN_RANK = 6,
    DB_GET_PVP_RANK_AWARD = 7,
    DB_GET_PVP_ALL_JILU = 8,
    DB_GET_PLUNDER_LIST = 9,
}
