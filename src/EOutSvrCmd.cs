/// <summary>Sub ids of ECmdGroup.ECmdGroup_OutMsg.</summary>
public enum EOutSvrCmd
{
    EOutSvrCmd_Arena_Look = 1,
}
