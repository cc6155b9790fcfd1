/// <summary>Sub ids of MsgDefine.CG_DISCONNECT.</summary>
public enum cg_disconnect_protocol
{
    Code_DisConnect = 1,
    Code_DisConnect2 = 2,
}
