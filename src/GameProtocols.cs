/// <summary>
/// Command numbers of the scene server's query module.
/// </summary>
public enum GameProtocols
{
    ENCP_QUERY
}
