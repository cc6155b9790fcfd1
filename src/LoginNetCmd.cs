/// <summary>
/// Holds a single login command number, CMD_SERVANT.
/// </summary>
public enum LoginNetCmd
{
    CMD_SERVANT = 1208,
}
