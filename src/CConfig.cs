/// <summary>
/// Settings of one platform build, read from a section of config/config (see IcGameConfig).
/// </summary>
public class CConfig
{
    /// <summary>Update server address with "{0}" for the platform, e.g. "http://127.0.0.1:8080/{0}".</summary>
    public string m_strUrlHead = string.Empty;
    /// <summary>The game's id on the web services (fgame / businessid).</summary>
    public string m_strUrlArea = string.Empty;
    /// <summary>Key that signs gift-code requests.</summary>
    public string m_strSiteKey = string.Empty;
    /// <summary>Address of the red envelope's exchange code list, the query follows.</summary>
    public string m_strCdKeyUrl = string.Empty;
    /// <summary>Address of the gift code portal (the settings' Account page), the query follows.</summary>
    public string m_strGiftKeyUrl = string.Empty;
    public int m_iNoticeId;
    /// <summary>First and second version numbers of the installed package.</summary>
    public int m_iGameBigCopy;
    public int m_iGamePackCopy;
}
