/// <summary>
/// Commands sent to the scene server. CG_INFO is written as a single byte ahead of its sub id,
/// so it stays below 128.
/// </summary>
public enum CG_CmdID
{
    CG_INFO = 1,
    CG_GAME_INFO = 1204,
    CG_ENTITY_CMD = 1205,
    CG_GAMECONFIG = 1206,
    CG_SHENGYUAN_ACTION = 1207,
}
