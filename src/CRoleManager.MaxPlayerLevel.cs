public partial class CRoleManager
{
    /// <summary>
    /// Highest player level: the level tables hold the experience of levels 1 to 91 and the
    /// awards of the 90 level-ups up to it.
    /// </summary>
    public const int MAX_PLAYER_LEVEL = 91;
}
