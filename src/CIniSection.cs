using System;
using System.Collections.Generic;

/// <summary>
/// One [section] of an ini text: its name (tag) and its key=value lines in file order.
/// </summary>
public class CIniSection
{
    public string tag;
    public List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();

    public CIniSection(string strTag)
    {
        tag = strTag;
    }

    /// <summary>Value of the key (case ignored), or null when the section has no such key.</summary>
    public string GetValue(string strKey)
    {
        foreach (KeyValuePair<string, string> pair in keyValuePairs)
        {
            if (string.Equals(pair.Key, strKey, StringComparison.OrdinalIgnoreCase))
            {
                return pair.Value;
            }
        }
        return null;
    }
}
