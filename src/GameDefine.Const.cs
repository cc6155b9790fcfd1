/// <summary>
/// Table sizes the item manager checks its data files against (the enums of this name's file
/// are in GameDefine.cs).
/// </summary>
public static class GameDefine
{
    /// <summary>Days of the daily login award.</summary>
    public const int MAX_DAYAWARD = 30;
    /// <summary>Rows of the level award table.</summary>
    public const int MAX_LVLAWARD = 20;
    /// <summary>Highest VIP level; the VIP power table has one row more (level 0).</summary>
    public const int VIP_MAX_LVL = 15;
    /// <summary>VIP levels counting level 0.</summary>
    public const int MAX_VIP_LVL = VIP_MAX_LVL + 1;
    /// <summary>Items in one VIP level pack.</summary>
    public const int MAX_VIP_LVLPKG = 6;
    public const int MAX_ENHANCE_OTHER_ATTR = 4;
    public const int MAX_HEROSHILIAN_PAGE = 5;
    /// <summary>Star-up levels per item kind.</summary>
    public const int MAX_STAR_UP = 10;
    /// <summary>Materials one star-up step needs.</summary>
    public const int MAX_STAR_NEED = 3;
    public const int MAX_ONLINE_GIFT_AWARD = 4;
    public const int MAX_CONSUME_AWARD_COUNT = 4;
    /// <summary>Upper bound a consume award's diamond requirement must stay below.</summary>
    public const int MAX_CONSUME_AWARD_NEED_CONSUME_VIP_MONEY = 1000000;
    /// <summary>Packs of the seven-day gift (the item manager keeps three).</summary>
    public const int MAX_QIRI_LIBAO = 3;
    public const int MAX_QIRI_LIBAO_AWARD_COUNT = 4;
    public const int MAX_QIRI_HUOYUE_COUNT = 7;
    public const int MAX_QIRI_HUOYUE_AWARD_COUNT = 4;
    public const int MAX_QIRI_QIANDAO_CNT = 7;
    public const int MAX_QIRI_QIANADO_ATTR = 4;
    public const int MAX_BONUS_AWARD_COUNT = 4;
    public const int MAX_JIZI_ITEM_COUNT = 4;
}
