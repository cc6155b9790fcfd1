using System.Collections.Generic;

/// <summary>
/// The game's texts by key. The table is the text file otherdata/attrres/language (downloaded
/// update first, then the shipped copy), one "key&lt;TAB&gt;text" per line; "\n" in a text stands
/// for a line break. It is read on first use. A key with no text comes back as the key itself.
/// </summary>
public static class Language
{
    public const string PathLanguage = "otherdata/attrres/language";

    static Dictionary<string, string> s_texts;

    public static string Get(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }

        if (s_texts == null)
        {
            Load();
        }

        string text;
        return s_texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>Text of a server result code; its key is the code's name, e.g. "Msg_Err_Gold".</summary>
    public static string GetToClientMsg(EToClientMsg eMsg)
    {
        return Get(eMsg.ToString());
    }

    /// <summary>Shows the text of a server result code as a floating tip.</summary>
    public static void ShowToClientMsg(EToClientMsg eMsg)
    {
        IcMessageQueue.PushMessage(GetToClientMsg(eMsg));
    }

    static void Load()
    {
        s_texts = new Dictionary<string, string>();
        string content = IcResources.LoadText(PathLanguage);
        if (string.IsNullOrEmpty(content))
        {
            IcLog.LogWarning(string.Format("language table {0} not found.", PathLanguage));
            return;
        }

        foreach (string raw in content.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            int tab = line.IndexOf('\t');
            if (tab <= 0)
            {
                continue;
            }

            string key = line.Substring(0, tab).Trim();
            s_texts[key] = line.Substring(tab + 1).Replace("\\n", "\n");
        }
    }
}
