/// <summary>
/// Its 1232 comes after GameCmd's 1231, so no number is shared.
/// </summary>
public enum GameCmdType
{
    CMD_PLAYER = 1232,
}
