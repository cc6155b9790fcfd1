/*
 * Checks character names against a regex ban list and a fixed set of banned characters. InitAll
 * loads the patterns from "otherdata/attrres/forbid_name" in the same count-then-lines layout the
 * chat list uses. CheckForbidName rejects a name when any pattern matches it case-insensitively.
 * CheckNameOk rejects a name that contains any listed character. Both checks return false for null
 * or empty names.
 */
using System.Text.RegularExpressions;


public class CForbidName
{
    static string[] m_oForbidName = null;

    public static bool InitAll()
    {
        string bindFile = "otherdata/attrres/forbid_name";
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile(bindFile);
        if (pFile == null)
        {
            return false;
        }

        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE)) 
        {
            return false;
        }
        m_oForbidName = new string[iCount];

        int i = 0;
        for (i = 0; i < iCount; i++)
        {
            // If any line fails to read, the method returns false early and the rest of the array
            // stays unset.
            if (!pFile.TextGetString(out m_oForbidName[i], IcCSVFile.NEXTLINE))
            {
                return false;
            }
        }
        return (i == iCount) ? true : false;
    }

    public static bool CheckForbidName(string strSrc)
    {
        if (string.IsNullOrEmpty(strSrc))
        {
            return false;
        }
        
        // Unlike the chat check, a list that was never loaded lets every non-empty name pass.
        if (m_oForbidName == null)
        {
            return true;
        }

        for (int i = 0; i < m_oForbidName.Length; i++)
        {
            string pattern = m_oForbidName[i];
            if (Regex.IsMatch(strSrc, pattern, RegexOptions.IgnoreCase))
            {
                return false;
            }
        }

        return true;
    }

    public static bool CheckNameOk(string strCreName)
    {
        if (string.IsNullOrEmpty(strCreName))
        {
            return false;
        }

        // The first banned character rejects the name: apostrophe, NUL, ASCII space, forward or
        // back slash, CR, LF, tab, '#', or the full-width space. For example, "Ann Lee" fails on
        // its space.
        for (int i = 0, len = strCreName.Length; i < len; i++)
        {
            if (strCreName[i] == '\'' ||
                strCreName[i] == '\0' ||
                strCreName[i] == ' ' ||
                strCreName[i] == '/' ||
                strCreName[i] == '\\' ||
                strCreName[i] == '\r' ||
                strCreName[i] == '\n' ||
                strCreName[i] == '\t' ||
                strCreName[i] == '#' ||
                strCreName[i] == '　')	//全角
            {
                return false;
            }
        }

        return true;
    }
}
