/// <summary>Sub ids of CG_CmdID.CG_GAMECONFIG.</summary>
public enum ECG_Sub
{
    ECG_ASSISTANT_NUM = 1,
}
