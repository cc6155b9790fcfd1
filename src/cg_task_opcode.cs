/// <summary>Sub ids of MsgDefine.CG_TASK_OPERATION.</summary>
public enum cg_task_opcode
{
    Code_AcceptReq = 1,
    Code_AwardReq = 2,
    Code_FuMoAcceptReq = 3,
}
