/// <summary>
/// Numbers shared by the code that places servants.
/// </summary>
public static class IcServantManager
{
    /// <summary>
    /// Formation slots a servant can fight in.
    /// </summary>
    public const int SERVANT_FORMATION_MAX = CFormation.MAX_POS_NUM;
}
