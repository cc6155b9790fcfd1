/// <summary>Sub ids of LoginNetCmd.CMD_SERVANT on the login server.</summary>
public enum E_ServantSubCmd
{
    E_SubCmd_OpenArenaTower = 1,
    E_SubCmd_ArenaTowerHuFaData = 2,
    E_SubCmd_ArenaTowerSelectServant = 3,
}
