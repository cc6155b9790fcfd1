/// <summary>Sub ids of GameCmd.C_COMPOSE_CMD.</summary>
public enum ComposeCmdAction
{
    CL_COMPOSE_CMD_SERVANT_DECOMPOSE = 1,
}
