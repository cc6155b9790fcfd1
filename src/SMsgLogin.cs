/// <summary>Sub ids of the scene server's reply 1001 (entering the scene).</summary>
public static class SMsgLogin
{
    public const int LOGIN_IN_OK = 1;
    public const int LOGIN_RESET_DATA = 2;
    public const int LOGIN_RESET_VALUE = 3;
    public const int LOGIN_IN_KICK = 4;
}
