/// <summary>Sub ids of the scene server's reply 1117 (gift packs).</summary>
public static class SMsgLibao
{
    public const int LIBAO_NEW = 0;
    public const int LIBAO_LIBAO_GET_RET = 1;
    public const int LIBAO_ACHIEVEMENT_GET_RET = 2;
    public const int LIBAO_QIANDAO_LOGIN_GET_RET = 3;
    public const int LIBAO_QIANDAO_SUM_GET_RET = 4;
    public const int LIBAO_CON_BUY_GET_RET = 5;
}
