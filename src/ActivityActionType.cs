/// <summary>Sub ids of CG_CmdID.CG_SHENGYUAN_ACTION.</summary>
public enum ActivityActionType
{
    EAT_Courage_Restart = 1,
}
