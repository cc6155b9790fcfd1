/*
 * Loads a list of regular-expression patterns for banned chat text from the CSV resource
 * "otherdata/attrres/forbid_chat" into a static array. The resource holds a count line followed by
 * one pattern per line. CheckForbidChat returns true only when the text passes every pattern. It
 * returns false for empty text and also when InitAll has not loaded the list, so InitAll must run
 * first.
 */
using System;
using System.Text.RegularExpressions;

public class CForbidChat
{
    static string[] m_oForbidChat = null;

    public static bool InitAll()
    {
        string bindFile = "otherdata/attrres/forbid_chat";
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
        // The count read from the file sets the array size exactly, so each following line fills
        // one slot in order.
        m_oForbidChat = new string[iCount];

        int i = 0;
        for (i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetString(out m_oForbidChat[i], IcCSVFile.NEXTLINE))
            {
                return false;
            }
        }
        return (i == iCount) ? true : false;
    }

    public static bool CheckForbidChat(string strSrc)
    {
        if (string.IsNullOrEmpty(strSrc))
        {
            return false;
        }

        string strDst = strSrc;
        if (m_oForbidChat == null)
        {
            return false;
        }

        for (int i = 0; i < m_oForbidChat.Length; i++)
        {
            string pattern = m_oForbidChat[i];
            // The patterns are matched case-insensitively anywhere in the text, and the first
            // match rejects it; a message like "Hello" fails against a pattern "hell".
            if (Regex.IsMatch(strSrc, pattern, RegexOptions.IgnoreCase))
            {
                strDst = Regex.Replace(strSrc, pattern, "*");
                return false;
            }
        }

        return true;
    }
}
