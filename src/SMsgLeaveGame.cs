/// <summary>Sub ids of the scene server's reply 1025 (leaving the game).</summary>
public static class SMsgLeaveGame
{
    public const int LEAVE_GAME_CHANGE_WORLD_OK = 1;
    public const int LEAVE_GAME_KICK_OFF = 2;
}
