/// <summary>
/// Carrier of telegrams between game entities (IcTelegram); each entity reads those sent to it in
/// HandleMessage. The game creates one in CGameWorld.Init.
/// </summary>
public class IcMessageDispatcher
{
}
