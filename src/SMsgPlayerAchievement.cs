/// <summary>Sub ids of the scene server's reply 1111 (achievements).</summary>
public static class SMsgPlayerAchievement
{
    /// <summary>
    /// Ids run unbroken from 1 to 11, so the next free value is 12.
    /// </summary>
    public const int ACHIEVEMENT_TRIGGER = 1;
    public const int ACHIEVEMENT_FETCH_AWARD = 2;
    public const int ACHIEVEMENT_UPDATE = 3;
    public const int ACHIEVEMENT_ACTIVE = 4;
    /// <summary>
    /// The ACTIVE ids are 4 to 6.
    /// </summary>
    public const int ACHIEVEMENT_ACTIVE_UPDATE = 5;
    public const int ACHIEVEMENT_ACTIVE_STATE_CHANGE = 6;
    /// <summary>
    /// The HERO_HUOYUE ids form one block, 7 to 10.
    /// </summary>
    public const int ACHIEVEMENT_HERO_HUOYUE = 7;
    public const int ACHIEVEMENT_HERO_HUOYUE_UPDATE = 8;
    public const int ACHIEVEMENT_HERO_HUOYUE_AWARD = 9;
    public const int ACHIEVEMENT_HERO_HUOYUE_ZHAOHUAN = 10;
    public const int ACHIEVEMENT_DUIHUAN = 11;
}
