using UnityEngine;

/// <summary>
/// The build's settings, from the ini text config/config in Resources: [Main] platform names the
/// section that holds the current platform's CConfig (keys UrlHead, UrlArea, SiteKey, CdKeyUrl, GiftKeyUrl, NoticeId,
/// GameBigCopy, GamePackCopy).
/// </summary>
public class IcGameConfig
{
    public const string PathConfig = "config/config";

    CConfig m_curConfig;

    public void Load()
    {
        m_curConfig = null;
        TextAsset txt = Resources.Load(PathConfig, typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            IcLog.LogError(string.Format("{0} not found.", PathConfig));
            return;
        }

        IcIniFile ini = new IcIniFile(txt.text, PathConfig);
        CIniSection main = ini.GetSection("Main");
        string platform = main != null ? main.GetValue("platform") : null;
        CIniSection section = string.IsNullOrEmpty(platform) ? null : ini.GetSection(platform);
        if (section == null)
        {
            IcLog.LogError(string.Format("{0}: no section for platform '{1}'.", PathConfig, platform));
            return;
        }

        CConfig config = new CConfig();
        config.m_strUrlHead = section.GetValue("UrlHead") ?? string.Empty;
        config.m_strUrlArea = section.GetValue("UrlArea") ?? string.Empty;
        config.m_strSiteKey = section.GetValue("SiteKey") ?? string.Empty;
        config.m_strCdKeyUrl = section.GetValue("CdKeyUrl") ?? string.Empty;
        config.m_strGiftKeyUrl = section.GetValue("GiftKeyUrl") ?? string.Empty;
        int.TryParse(section.GetValue("NoticeId"), out config.m_iNoticeId);
        int.TryParse(section.GetValue("GameBigCopy"), out config.m_iGameBigCopy);
        int.TryParse(section.GetValue("GamePackCopy"), out config.m_iGamePackCopy);
        m_curConfig = config;
    }

    /// <summary>The current platform's settings; null when Load found none.</summary>
    public CConfig GetCurConfig()
    {
        return m_curConfig;
    }

    /// <summary>The full version, "big.pack.resource", e.g. "1.2.5".</summary>
    public string GetCopyRight()
    {
        if (m_curConfig == null)
        {
            return string.Empty;
        }

        return string.Format("{0}.{1}.{2}", m_curConfig.m_iGameBigCopy, m_curConfig.m_iGamePackCopy, IcUpdateAssistant.GetLocalVer());
    }
}
