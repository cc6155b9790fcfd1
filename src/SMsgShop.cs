/// <summary>Sub ids of the scene server's reply 1041 (shop).</summary>
public static class SMsgShop
{
    public const int SHOP_SELL_ITEM_DONE = 1;
    public const int SHOP_SMELT_ITEM_DONE = 2;
    public const int SHOP_BUY_ITEM_DONE = 3;
    public const int SHOP_REFRESH_LIMIT = 4;
}
