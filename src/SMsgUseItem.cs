/// <summary>Sub ids of the scene server's reply 1013 (using an item).</summary>
public static class SMsgUseItem
{
    public const int USE_ITEM_SMELT = 1;
}
