/// <summary>Sub ids of MsgDefine.CG_DUNGEON_OPERATION.</summary>
public enum cg_dungeon_opcode
{
    Code_ObjectGroundPickReq = 1,
    Code_FinishTask = 2,
}
