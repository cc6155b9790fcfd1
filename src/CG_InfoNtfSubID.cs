/// <summary>Sub ids of CG_CmdID.CG_INFO.</summary>
public enum CG_InfoNtfSubID
{
    CG_INFO_MSG = 1,
}
