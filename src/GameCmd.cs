/// <summary>
/// GeneralCmdAction lists C_GENERAL_CMD's sub ids; 1230 and 1231 come after EProtoCategary's 1229.
/// </summary>
public enum GameCmd
{
    C_GENERAL_CMD = 1230,
    C_COMPOSE_CMD = 1231,
}
