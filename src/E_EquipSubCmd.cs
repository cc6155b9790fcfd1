/// <summary>
/// Sub ids of LoginNetCmd.CMD_SERVANT on the scene server; numbered after E_ServantSubCmd so
/// that the two never share a number.
/// </summary>
public enum E_EquipSubCmd
{
    E_SubCmd_ArenaTowerGameEnd = 4,
}
