/// <summary>Sub ids of CG_CmdID.CG_GAME_INFO.</summary>
public enum CG_GameInfoSubID
{
    CG_LEAVE_GAME = 1,
    CG_GAME_INFO_REQ_CHANGE_RECONNECT = 2,
    CG_GAME_INFO_SELECT_REQ_CHANGE_RECONNECT = 3,
}
