/// <summary>
/// Two directions coded 0 and 1, with -1 for none.
/// </summary>
public enum EDemoDir
{
    EDIR_NONE = -1,
    EDIR_LEFT = 0,
    EDIR_RIGHT = 1
}
