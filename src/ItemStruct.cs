/// <summary>
/// Sub-commands of the item packets.
/// </summary>
public static class ItemStruct
{
    /// <summary>
    /// After ENetPacketType.ENet_Item.
    /// </summary>
    public enum EItemSub
    {
        EITEM_FIRE = 0,     // 炼化
    }

    /// <summary>
    /// Selling or dismantling items.
    /// </summary>
    public enum ESellFenJieType
    {
        ESF_SELL = 0,       // 出售
        ESF_FENJIE = 1,     // 分解
    }
}
