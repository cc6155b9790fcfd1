/// <summary>
/// Results of the login server's reply 1001 (login), read as one signed byte. The first three
/// are successes; every other value closes the login connection.
/// </summary>
public static class SMsgLogin_Chat
{
    public const int LOGIN_IN_OK = 1;
    public const int LOGIN_CREATE_IN_OK = 2;
    public const int LOGIN_IN_CHANGE_WORLD = 3;
    public const int LOGIN_IN_NOT_OK_USER = 4;
    public const int LOGIN_IN_NOT_OK_CREATE_USER = 5;
    public const int LOGIN_IN_NOT_OK_NO_USER = 6;
    public const int LOGIN_IN_NOT_OK_PW = 7;
    public const int LOGIN_IN_NOT_OK_HAVE_USER = 8;
    public const int LOGIN_IN_NOT_OK_NOT_SAME_VERSION = 9;
    public const int LOGIN_KICK_OFF_PLAYER = 10;
    public const int LOGIN_IN_NOT_OK_NAME_NOT_SAME = 11;
    public const int LOGIN_IN_NOT_OK_MSG = 12;
    public const int LOGIN_IN_BECK_PLAYER = 13;
}
