/*
 * Loads stat bonuses per metier and level for favor and for zhuhun, plus the zhuhun cost per
 * level, from three CSV tables, and answers lookups from them. Load reads the tables in order and
 * stops at the first one that fails, so any table after it stays as it was. Both bonus tables go
 * through the same row reader and are keyed by metier and level packed into one long. The cost
 * table fills three int maps keyed by level. Lookups return null or 0 for absent keys.
 */
using System.Collections.Generic;

/// <summary>
/// Favor and soul-casting (zhuhun) level bonuses of each metier, and the cost of each zhuhun
/// level. Read from the attribute tables at start.
/// </summary>
public class IcAffectManger
{
    private const string FAVOR_PATH = "otherdata/attrres/favoraffect";
    private const string ZHUHUN_PATH = "otherdata/attrres/zhuhunaffect";
    private const string ZHUHUN_COST_PATH = "otherdata/attrres/zhuhuncost";

    private Dictionary<long, stAffect> m_favorAffects = new Dictionary<long, stAffect>();
    private Dictionary<long, stAffect> m_zhuHunAffects = new Dictionary<long, stAffect>();
    /// <summary>
    /// The three cost maps share their keys: each cost row writes the same level into all of them.
    /// </summary>
    private Dictionary<int, int> m_zhuHunNeedCount = new Dictionary<int, int>();
    private Dictionary<int, int> m_zhuHunNeedMoney = new Dictionary<int, int>();
    private Dictionary<int, int> m_zhuHunSucceedRate = new Dictionary<int, int>();

    public bool Load()
    {
        if (!LoadAffects(FAVOR_PATH, m_favorAffects))
        {
            return false;
        }
        if (!LoadAffects(ZHUHUN_PATH, m_zhuHunAffects))
        {
            return false;
        }
        // Reached only when both bonus tables loaded, and its result becomes the result of Load.
        return LoadZhuHunCost();
    }

    /// <summary>
    /// Rows: metier, level, hp, attack, defence, magic defence, element attack, fire, ice,
    /// poison and thunder resistance.
    /// </summary>
    private bool LoadAffects(string path, Dictionary<long, stAffect> affects)
    {
        // Clearing first makes a repeated Load replace the table rather than merge into it; if a
        // row then fails, the rows read before it remain.
        affects.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(path);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        // The row count comes from the line after the keyword; a count of 0 leaves the table empty
        // and still succeeds.
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < count; ++i)
        {
            stAffect affect = new stAffect();
            if (!csv.TextGetInt(out affect.iMetier, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iLevel, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iHpAugm, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iAttackAugm, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iDefAugm, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iMagicDefen, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iEleAtt, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iFireFastness, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iIceFastness, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iDuFastness, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out affect.iLeiFastness, IcCSVFile.NEXTWORD))
            {
                IcLog.LogWarning(string.Format("{0} row {1} error.", path, i));
                return false;
            }
            // A later row with the same metier and level overwrites the earlier one.
            affects[Key(affect.iMetier, affect.iLevel)] = affect;
            csv.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Rows: level, needed count, needed money, success rate in percent.
    /// </summary>
    private bool LoadZhuHunCost()
    {
        m_zhuHunNeedCount.Clear();
        m_zhuHunNeedMoney.Clear();
        m_zhuHunSucceedRate.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(ZHUHUN_COST_PATH);
        if (csv == null)
        {
            return false;
        }
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < count; ++i)
        {
            int level, needCount, needMoney, rate;
            if (!csv.TextGetInt(out level, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out needCount, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out needMoney, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out rate, IcCSVFile.NEXTWORD))
            {
                IcLog.LogWarning(string.Format("{0} row {1} error.", ZHUHUN_COST_PATH, i));
                return false;
            }
            m_zhuHunNeedCount[level] = needCount;
            m_zhuHunNeedMoney[level] = needMoney;
            m_zhuHunSucceedRate[level] = rate;
            csv.NextLine();
        }
        return true;
    }

    private static long Key(int metier, int level)
    {
        // Metier fills the upper 32 bits and level the lower 32. The uint cast zero-extends level,
        // so a negative level cannot set the upper bits and change the metier part. Example:
        // metier 2, level 5 gives 2 << 32 = 8589934592, OR 5 = 8589934597.
        return ((long)metier << 32) | (uint)level;
    }

    /// <summary>
    /// Null when the table has no row for this metier and level.
    /// </summary>
    public stAffect GetFavorAffect(int metier, int level)
    {
        stAffect affect;
        return m_favorAffects.TryGetValue(Key(metier, level), out affect) ? affect : null;
    }

    public stAffect GetZhuHunAffect(int metier, int level)
    {
        stAffect affect;
        return m_zhuHunAffects.TryGetValue(Key(metier, level), out affect) ? affect : null;
    }

    public int GetZhuHunNeedCount(int level)
    {
        int value;
        // A level missing from the cost table reads as 0, the same as a row whose value is 0.
        return m_zhuHunNeedCount.TryGetValue(level, out value) ? value : 0;
    }

    public int GetZhuHunNeedMoney(int level)
    {
        int value;
        return m_zhuHunNeedMoney.TryGetValue(level, out value) ? value : 0;
    }

    public int GetZhuHunSucceedRate(int level)
    {
        int value;
        // Returned as the stored integer, not divided by 100.
        return m_zhuHunSucceedRate.TryGetValue(level, out value) ? value : 0;
    }
}
