/// <summary>Sub ids of MsgDefine.CG_DUNGEON_OPERATION.</summary>
public enum cg_dungeon_opcode
{
    /// <summary>
    /// Numbering starts at 1, so the enum's default 0 names no member.
    /// </summary>
    Code_ObjectGroundPickReq = 1,
    Code_FinishTask = 2,
    Code_LeaveReq = 3,
    Code_SaoDangReq = 4,
    Code_ChapterAwardReq = 5,
    Code_ChallengeSelectReq = 6,
}
