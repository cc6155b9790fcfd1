using System;
using System.Collections.Generic;

/// <summary>
/// The game's commands (scripted sequences), from a table read by IcCSVFile: after the word
/// "yinku" comes the row count, then one row per step: command id, semantic (an EIcSemantic name,
/// e.g. ICS_TALK) and its words. Rows of one id form that command, in file order.
/// </summary>
public class IcCmdDatabase
{
    static readonly IcCmdDatabase s_instance = new IcCmdDatabase();

    readonly Dictionary<int, IcStatement> m_cmds = new Dictionary<int, IcStatement>();

    public static IcCmdDatabase instance
    {
        get { return s_instance; }
    }

    public bool Load(string strPath)
    {
        m_cmds.Clear();
        IcCSVFile csv = CGameWorld.GetResources() != null ? CGameWorld.GetResources().GetCSVFile(strPath) : null;
        if (csv == null)
        {
            return false;
        }

        int iCount;
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        Dictionary<int, IcStatement> last = new Dictionary<int, IcStatement>();
        for (int i = 0; i < iCount; i++)
        {
            int iId;
            string strSemantic;
            if (!csv.TextGetInt(out iId, IcCSVFile.NEXTWORD) || !csv.TextGetString(out strSemantic, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            EIcSemantic semantic;
            if (!Enum.TryParse(strSemantic, out semantic))
            {
                IcLog.LogWarning(string.Format("command {0}: unknown semantic {1}.", iId, strSemantic));
                return false;
            }

            List<string> args = new List<string>();
            string word;
            while (csv.TextGetString(out word, IcCSVFile.NEXTWORD))
            {
                args.Add(word);
            }
            csv.NextLine();

            IcStatement statement = new IcStatement();
            statement.semantic = semantic;
            statement.args = args.ToArray();

            IcStatement prev;
            if (last.TryGetValue(iId, out prev))
            {
                prev.next = statement;
            }
            else
            {
                m_cmds[iId] = statement;
            }
            last[iId] = statement;
        }
        return true;
    }

    /// <summary>The first step of the command, or null when there is no such command.</summary>
    public IcStatement QueryCmd(int iCmdId)
    {
        IcStatement statement;
        return m_cmds.TryGetValue(iCmdId, out statement) ? statement : null;
    }
}
