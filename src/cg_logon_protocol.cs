/// <summary>Sub ids of MsgDefine.CG_LOGON.</summary>
public enum cg_logon_protocol
{
    Code_Chg = 1,
    Code_CreateReq = 2,
    Code_QuitReq = 3,
    /// <summary>Deletes the role of a slot (byte); answered by 1100 / LOGIN_DELETE_ROLE.</summary>
    Code_DeleteReq = 4,
}
