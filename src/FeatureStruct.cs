/// <summary>
/// Sub-commands of the feature packets.
/// </summary>
public static class FeatureStruct
{
    /// <summary>
    /// After ENetPacketType.ENet_Feature.
    /// </summary>
    public enum EFeatureSub
    {
        EFEATURE_SHOP_BUY = 0,  // 商店购买
    }
}
