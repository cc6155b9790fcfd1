/// <summary>Sub ids of the scene server's reply 1115 (dungeons).</summary>
public static class SMsgDungeon
{
    /// <summary>
    /// Ids run unbroken from 1 to 15, so the next free value is 16.
    /// </summary>
    public const int DUNGEON_ENTER = 1;
    public const int DUNGEON_ENTER_ACTIVITY = 2;
    public const int DUNGEON_C_PVP_READY_OK = 3;
    public const int DUNGEON_C_ROB = 4;
    public const int DUNGEON_ITEM = 5;
    /// <summary>
    /// The RESULT ids form one block, 6 to 10.
    /// </summary>
    public const int DUNGEON_RESULT_OK = 6;
    public const int DUNGEON_RESULT_INIT_CARD = 7;
    public const int DUNGEON_RESULT_STAR_VALUE = 8;
    public const int DUNGEON_RESULT_TELE = 9;
    public const int DUNGEON_RESULT_CARD = 10;
    public const int DUNGEON_BEGIN_MOVIE = 11;
    public const int DUNGEON_QUICK_FIGHT = 12;
    public const int DUNGEON_PVP_END = 13;
    public const int DUNGEON_RAND_SHOW = 14;
    /// <summary>
    /// This is the highest id; a new one would take 16.
    /// </summary>
    public const int DUNGEON_UPJUNXIAN_SKILL_END = 15;
}
