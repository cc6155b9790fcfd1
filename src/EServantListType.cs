/// <summary>
/// The 1000 offset by which servant lists shift model ids 101 to 199.
/// </summary>
public enum EServantListType
{
    EMNL_DAN = 1000,
}
