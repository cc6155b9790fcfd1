using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A text table read word by word. Each non-blank line is a row; its words are separated by tabs
/// (or by commas when the file has no tab at all) and trimmed of spaces. A cursor stands on one
/// word: TextGet* reads the word under it and then moves on by the given step, NEXTWORD to the
/// next word of the same row, NEXTLINE to the first word of the next row. Reading past the end of
/// a row or of the file fails (returns false) and leaves the cursor where it was.
/// </summary>
public class IcCSVFile
{
    public const int NEXTWORD = 0;
    public const int NEXTLINE = 1;

    readonly List<string[]> m_rows = new List<string[]>();
    int m_iRow;
    int m_iWord;

    public IcCSVFile(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        char separator = text.IndexOf('\t') >= 0 ? '\t' : ',';
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            if (line.Trim().Length == 0)
            {
                continue;
            }

            string[] words = line.Split(separator);
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = words[i].Trim(' ', '\r', '\uFEFF');
            }
            m_rows.Add(words);
        }
    }

    /// <summary>
    /// Moves the cursor forward, from the word under it, to the next word equal to strKey
    /// (rows included), then steps past it. False when the key is not found.
    /// </summary>
    public bool SkipToKeyWord(string strKey, int iStep)
    {
        int row = m_iRow;
        int word = m_iWord;
        while (row < m_rows.Count)
        {
            string[] words = m_rows[row];
            for (; word < words.Length; word++)
            {
                if (words[word] == strKey)
                {
                    m_iRow = row;
                    m_iWord = word;
                    Step(iStep);
                    return true;
                }
            }
            row++;
            word = 0;
        }
        return false;
    }

    /// <summary>Moves the cursor to the first word of the next row.</summary>
    public bool NextLine()
    {
        if (m_iRow >= m_rows.Count)
        {
            return false;
        }

        Step(NEXTLINE);
        return true;
    }

    public bool TextGetString(out string value, int iStep)
    {
        string word;
        if (!Current(out word))
        {
            value = null;
            return false;
        }

        value = word;
        Step(iStep);
        return true;
    }

    /// <summary>An empty word reads as 0; a word that is not a whole number fails.</summary>
    public bool TextGetInt(out int value, int iStep)
    {
        value = 0;
        string word;
        if (!Current(out word))
        {
            return false;
        }

        if (word.Length > 0 && !int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return false;
        }

        Step(iStep);
        return true;
    }

    /// <summary>An empty word reads as 0; a word that is not a number fails.</summary>
    public bool TextGetFloat(out float value, int iStep)
    {
        value = 0f;
        string word;
        if (!Current(out word))
        {
            return false;
        }

        if (word.Length > 0 && !float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return false;
        }

        Step(iStep);
        return true;
    }

    bool Current(out string word)
    {
        word = null;
        if (m_iRow >= m_rows.Count || m_iWord >= m_rows[m_iRow].Length)
        {
            return false;
        }

        word = m_rows[m_iRow][m_iWord];
        return true;
    }

    void Step(int iStep)
    {
        if (iStep == NEXTLINE)
        {
            m_iRow++;
            m_iWord = 0;
        }
        else
        {
            m_iWord++;
        }
    }
}
