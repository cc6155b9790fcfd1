/// <summary>Sub ids of the scene server's reply 1042 (VIP).</summary>
public static class SMsgVIP
{
    public const int VIP_UPDATE_MONEY = 1;
    public const int VIP_UPDATE_LVL = 2;
    public const int VIP_BUY_FINISH = 3;
}
