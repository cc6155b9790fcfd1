/// <summary>
/// Fight modes: NORMAL_MODE is 0 and the default, AUTO_MODE is 1.
/// </summary>
public enum eFightMode
{
    NORMAL_MODE,
    AUTO_MODE,
}
