/// <summary>Sub ids of ECmdGroup.ECmdGroup_OutMsg.</summary>
public enum EOutSvrCmd
{
    /// <summary>
    /// The sub ids run from 1 to 5, with no gaps and no repeats.
    /// </summary>
    EOutSvrCmd_Arena_Look = 1,
    EOutSvrCmd_Promote_Set = 2,
    EOutSvrCmd_Promote_B_List = 3,
    EOutSvrCmd_Promote_A_Award = 4,
    EOutSvrCmd_Promote_B_Award = 5,
}
