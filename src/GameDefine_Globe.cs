/// <summary>Prices and ids of the lottery and the arena maps.</summary>
public static class GameDefine_Globe
{
    /// <summary>Diamonds for one hero draw.</summary>
    public const int iJiangPrice = 300;
    /// <summary>Diamonds for ten hero draws.</summary>
    public const int iJiangPrice10 = 2800;
    /// <summary>Diamonds for one item draw.</summary>
    public const int iItemJiangPrice = 200;
    /// <summary>Diamonds for ten item draws.</summary>
    public const int iItemJiangPrice10 = 1800;
    /// <summary>Item id of the summoning soul.</summary>
    public const int ZHAOMUHUN_ITEMID = 20002;
    public const int MAP_PLUNDER_FIGHT_ID = 2011;
    public const int MAP_LUANZHAN_FIGHT_ID = 2012;
    /// <summary>The trial tower, its floors fought as waves.</summary>
    public const int MAP_TRIAL_TOWER_ID = 1021;
}
