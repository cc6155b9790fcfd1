using System;
using System.Collections.Generic;

/// <summary>
/// Ini text: "[name]" opens a section, "key=value" lines fill it, lines starting with ';', '#' or
/// "//" and blank lines are skipped. Keys before the first section are ignored.
/// </summary>
public class IcIniFile
{
    public List<CIniSection> sections = new List<CIniSection>();

    /// <summary>strPath names where the text came from; the text alone is read.</summary>
    public IcIniFile(string text, string strPath)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        CIniSection current = null;
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim().TrimStart('\uFEFF');
            if (line.Length == 0 || line[0] == ';' || line[0] == '#' || line.StartsWith("//"))
            {
                continue;
            }

            if (line[0] == '[')
            {
                int end = line.IndexOf(']');
                string name = (end > 0 ? line.Substring(1, end - 1) : line.Substring(1)).Trim();
                current = new CIniSection(name);
                sections.Add(current);
                continue;
            }

            int eq = line.IndexOf('=');
            if (current == null || eq <= 0)
            {
                continue;
            }

            string key = line.Substring(0, eq).Trim();
            string value = line.Substring(eq + 1).Trim();
            current.keyValuePairs.Add(new KeyValuePair<string, string>(key, value));
        }
    }

    /// <summary>The first section of that name (case ignored), or null.</summary>
    public CIniSection GetSection(string strName)
    {
        foreach (CIniSection section in sections)
        {
            if (string.Equals(section.tag, strName, StringComparison.OrdinalIgnoreCase))
            {
                return section;
            }
        }
        return null;
    }
}
