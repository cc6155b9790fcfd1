/// <summary>Sub ids of MsgDefine.CG_LOGON.</summary>
public enum cg_logon_protocol
{
    Code_Chg = 1,
    Code_CreateReq = 2,
    Code_QuitReq = 3,
}
