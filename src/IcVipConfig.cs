/*
 * Reads the VIP description table with Load and then hands out the lines of one level by level
 * number from a dictionary. Load returns false as soon as a read fails, keeping the rows read
 * before that point.
 */
using System.Collections.Generic;

/// <summary>
/// The text lines describing each VIP level (vipconfig table): a heading, then the privileges.
/// </summary>
public class IcVipConfig
{
    Dictionary<int, List<string>> m_oContents = new Dictionary<int, List<string>>();

    /// <summary>
    /// Per row: the VIP level, the number of lines and the lines.
    /// </summary>
    public bool Load()
    {
        m_oContents.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/vipconfig");
        if (pFile == null)
        {
            return false;
        }
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The count sits on the line after the keyword and gives the number of rows; a count of
        // zero leaves the table empty and Load still returns true.
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        int iLvl = 0;
        int iNum = 0;
        string szTemp = null;
        for (int i = 0; i < iCount; i++)
        {
            if (!pFile.TextGetInt(out iLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out iNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            List<string> lines = new List<string>();
            for (int j = 0; j < iNum; j++)
            {
                if (!pFile.TextGetString(out szTemp, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                lines.Add(szTemp);
            }
            // A level listed twice keeps only its later row.
            m_oContents[iLvl] = lines;
            pFile.NextLine();
        }
        return true;
    }

    public bool GetVipContents(int iVipLvl, out List<string> contents)
    {
        // An unknown level returns false, with contents set to null.
        return m_oContents.TryGetValue(iVipLvl, out contents);
    }
}
