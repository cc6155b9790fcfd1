/// <summary>
/// Sub ids of the login server's reply 1100 (roles). 14 and 61 to 66 are error codes shown as
/// LoginInError_n, so these stay clear of them.
/// </summary>
public static class SMsgLogin_Server
{
    public const int LOGIN_DELETE_ROLE = 1;
    public const int LOGIN_CREATE_ROLE = 2;
}
