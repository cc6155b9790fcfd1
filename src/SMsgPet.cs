/// <summary>Sub ids of the scene server's reply 1006 (heroes).</summary>
public static class SMsgPet
{
    /// <summary>
    /// Ids run unbroken from 1 to 21, so the next free value is 22.
    /// </summary>
    public const int PET_CMD_GIVE_ITEM_OK = 1;
    public const int PET_CMD_GET_ITEM_OK = 2;
    public const int PET_CMD_ADD_OK = 3;
    public const int PET_CMD_CHANGE = 4;
    public const int PET_CMD_LEARNSKILL = 5;
    public const int PET_CMD_WINMONEY = 6;
    /// <summary>
    /// ZHEN_OK (7), ZHEN_FAIL (8) and OPEN_ZHEN (9) form one block.
    /// </summary>
    public const int PET_CMD_ZHEN_OK = 7;
    public const int PET_CMD_ZHEN_FAIL = 8;
    public const int PET_CMD_OPEN_ZHEN = 9;
    public const int PET_CMD_SELL_OK = 10;
    public const int PET_CMD_REBORN_FINISH = 11;
    public const int PET_CMD_RESTORE_OK = 12;
    public const int PET_CMD_PLAYER_DEAD = 13;
    public const int PET_CMD_LEVEL_UP = 14;
    public const int PET_CMD_FAVORARBLE = 15;
    public const int PET_CMD_UPGRADE = 16;
    public const int PET_CMD_UPSTAR = 17;
    public const int PET_CMD_BASE_ATTR_CHANGE = 18;
    /// <summary>
    /// SERVANT_ACTION (19), ZHAOLAI_SERVANT_SHOW (20) and DELETE_SERVANT (21) close the run as one
    /// block of SERVANT ids.
    /// </summary>
    public const int PET_CMD_SERVANT_ACTION = 19;
    public const int PET_CMD_ZHAOLAI_SERVANT_SHOW = 20;
    public const int PET_CMD_DELETE_SERVANT = 21;
}
