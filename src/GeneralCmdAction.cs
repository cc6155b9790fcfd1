/// <summary>Sub ids of GameCmd.C_GENERAL_CMD.</summary>
public enum GeneralCmdAction
{
    CL_GENERAL_CMD_CS = 1,
}
