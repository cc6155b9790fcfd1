/// <summary>Sub ids of ClientToZoneServer.CTOZS_REQUEST_USEITEM.</summary>
public enum UseItemReq
{
    UseItem_UseObject = 1,
}
