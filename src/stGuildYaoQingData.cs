/// <summary>
/// A guild invitation: guild and its leader.
/// </summary>
public struct stGuildYaoQingData
{
    public int iGuildId;
    public string strGuildName;
    public int iHuiZhangId;
    public string strHuiZhangName;

    /// <summary>
    /// Builds a fresh value on each read, so callers never share one.
    /// </summary>
    public static stGuildYaoQingData Default
    {
        get
        {
            stGuildYaoQingData info = new stGuildYaoQingData();
            // A plain new struct leaves strings null, so both names are set to empty here; the two
            // ids stay 0.
            info.strGuildName = string.Empty;
            info.strHuiZhangName = string.Empty;
            return info;
        }
    }
}
