/// <summary>Sub ids of the query command GameProtocols.ENCP_QUERY.</summary>
public enum EPRM_QuerySubCmdType
{
    EPRM_PlayerInfo = 1,
}
