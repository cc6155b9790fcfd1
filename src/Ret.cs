/// <summary>Sub ids of GameCmdType.CMD_PLAYER.</summary>
public enum Ret
{
    RET_RENAME = 1,
}
