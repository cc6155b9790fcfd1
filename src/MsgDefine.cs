/// <summary>
/// Top-level commands of the client's requests. CG_SAY, CG_RUNSCRIPT and CG_LOGON use the
/// numbers of the server's matching replies (999 chat, 1039 script, 1100 login server); the
/// others take fresh numbers, distinct from every other command the client sends.
/// </summary>
public enum MsgDefine
{
    CG_SAY = 999,
    CG_RUNSCRIPT = 1039,
    CG_LOGON = 1100,
    CG_DISCONNECT = 1201,
    CG_DUNGEON_OPERATION = 1202,
    CG_SCENE_OPERATER = 1203,
    CG_TASK_OPERATION = 1234,
}
