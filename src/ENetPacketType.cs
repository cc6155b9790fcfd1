/// <summary>
/// Ids 1225 and 1226 come before EPackStart's 1227; FeatureStruct.EFeatureSub lists the sub ids
/// that follow ENet_Feature.
/// </summary>
public enum ENetPacketType
{
    ENet_Feature = 1225,
    ENet_Item = 1226,
}
