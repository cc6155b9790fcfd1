/// <summary>
/// Command numbers and sub-commands written by the team and new-user-guide requests
/// (CBaseCreature). SERVERCHAT goes to the login server, whose team replies come back on the same
/// number (CLoginNet binds 2024); ASKROLE is the scene server's role command (1030).
/// </summary>
public static class _PacketInfo
{
    public const short SERVERCHAT = 2024;
    public const short ASKROLE = 1030;

    // sub-commands of SERVERCHAT
    public const sbyte CREATE_TEAM = 1;
    public const sbyte ADD_PLAYER_OR_SERVANT = 2;
    public const sbyte DELETE_TEAM = 3;
    public const sbyte LEAVE_TEAM = 4;

    // sub-command of ASKROLE
    public const sbyte REQ_NEW_USER_GUIDE = 120;
}
