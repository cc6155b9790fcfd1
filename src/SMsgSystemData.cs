/// <summary>Sub ids of the scene server's reply 1051 (world boss ranking and killer).</summary>
public static class SMsgSystemData
{
    public const int BOSS_PAIHANGBANG = 1;
    public const int BOSS_PAIHANGBANG_MYSELF = 2;
    public const int WORLDBOSS_KILLER = 3;
}
