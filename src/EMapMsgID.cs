/// <summary>Arena sub ids of command 1030.</summary>
public enum EMapMsgID
{
    MAPC_PVP_CLEAN_TIME = 1,
    MAPC_PVP_PLUNDER_FIGHT = 2,
    MAPC_PVP_GET_PLUNDER_GIFT = 3,
}
