/// <summary>Sub ids of the scene server's reply 1014 (attribute updates).</summary>
public static class SMsgPlayer
{
    /// <summary>
    /// Ids run unbroken from 1 to 11, so the next free value is 12.
    /// </summary>
    public const int PLAYER_UPDATE_CLIENT_ONE = 1;
    public const int PLAYER_UPDATE_CLIENT_BASE = 2;
    /// <summary>
    /// The SERVANT ids are 3, 4 and 5, then 10 and 11, not one block.
    /// </summary>
    public const int PLAYER_UPDATE_SERVANT_BASE = 3;
    public const int PLAYER_UPDATE_SERVANT_TMPATTR = 4;
    public const int PLAYER_UPDATE_SERVANT_FAC_BASE = 5;
    public const int PLAYER_UPDATE_CARD = 6;
    public const int PLAYER_UPDATE_CARD_ONE = 7;
    public const int PLAYER_UPDATE_PACK_SPACE = 8;
    public const int PLAYER_UPDATE_PACK_STARUP = 9;
    public const int PLAYER_UPDATE_SERVANT_JUNXIAN = 10;
    public const int PLAYER_UPDATE_SERVANT_EXP = 11;
}
