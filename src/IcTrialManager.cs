/*
 * Load reads two CSV tables: the trial tower floors, keyed by level, and the expedition rows, each
 * split into an award entry and a monster entry under the same level. Both tables describe
 * monsters through ReadWave. Each reader returns false at the first field it cannot read, and Load
 * logs which table failed. The quick-trial text lines and awards are plain lists that callers fill
 * and clear.
 */
using System.Collections.Generic;

/// <summary>
/// The trial modes: the floors of the trial tower (shilian) and the expedition (yuanzheng)
/// floors with their awards and monsters; also keeps the award lines of the last quick trial.
/// </summary>
public class IcTrialManager
{
    /// <summary>
    /// A later row with the same level replaces an earlier one, because rows are stored by indexer.
    /// </summary>
    private Dictionary<int, stTrialLvl> m_oTrialLvls = new Dictionary<int, stTrialLvl>();
    private Dictionary<int, stYuanZhengAward> m_oYuanZhengAwards = new Dictionary<int, stYuanZhengAward>();
    private Dictionary<int, stYuanZhengMonster> m_oYuanZhengMonsters = new Dictionary<int, stYuanZhengMonster>();

    /// <summary>
    /// The text lines and the awards of the last quick trial, for its result screen.
    /// </summary>
    private List<string> m_displays = new List<string>();
    /// <summary>
    /// Holds the entries appended by AddAwardItem until ClearAwardList empties it.
    /// </summary>
    private List<stItemInfo> m_awards = new List<stItemInfo>();

    public bool Load()
    {
        if (!LoadTrialLevels())
        {
            IcLog.LogError("trial level load error.");
            return false;
        }
        // Runs only after the tower table loaded, so a tower error leaves the expedition
        // dictionaries untouched.
        if (!LoadYuanZheng())
        {
            IcLog.LogError("yuanzheng load error.");
            return false;
        }
        return true;
    }

    /// 试炼塔层
    private bool LoadTrialLevels()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/trial");
        if (pFile == null)
            return false;
        // Rows start after the keyword "yinku"; the row count is read right after it.
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            stTrialLvl lvl = new stTrialLvl();
            // Row layout: level, minimum level, MAX_AWARD_NUM pairs of item id and count, then the
            // wave.
            if (!pFile.TextGetInt(out lvl.level, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out lvl.minLvl, IcCSVFile.NEXTWORD))
                return false;
            for (int j = 0; j < stTrialLvl.MAX_AWARD_NUM; j++)
            {
                if (!pFile.TextGetInt(out lvl.awardItemId[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out lvl.awardItemNum[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            lvl.m_Monster = ReadWave(pFile);
            if (lvl.m_Monster == null)
                return false;
            m_oTrialLvls[lvl.level] = lvl;
            // Moves to the next line once the row's fields are read, so any extra fields in the
            // row are skipped.
            pFile.NextLine();
        }
        return true;
    }

    /// 远征：每层的奖励、地图和怪物
    private bool LoadYuanZheng()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/yuanzheng");
        if (pFile == null)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        int iLvl = 0;
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            stYuanZhengAward award = new stYuanZhengAward();
            stYuanZhengMonster monster = new stYuanZhengMonster();
            if (!pFile.TextGetInt(out iLvl, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out award.m_iMinLvl, IcCSVFile.NEXTWORD))
                return false;
            // This is the award count; it may be 0 up to the array length.
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            // At most as many awards as the arrays hold.
            if (iTemp < 0 || iTemp > award.m_iAwardType.Length)
                return false;
            award.m_iAwardNum = iTemp;
            // Every slot is read whatever the count says, so each row carries full-length pairs:
            // with arrays of 4 and a count of 2, four type/value pairs are still read.
            for (int j = 0; j < award.m_iAwardType.Length; j++)
            {
                if (!pFile.TextGetInt(out award.m_iAwardType[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out award.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            if (!pFile.TextGetInt(out monster.m_iMapId, IcCSVFile.NEXTWORD))
                return false;
            monster.m_Monster = ReadWave(pFile);
            if (monster.m_Monster == null)
                return false;
            // A row is stored only after all of its fields parsed, so a failing row adds nothing
            // to either dictionary.
            m_oYuanZhengAwards[iLvl] = award;
            m_oYuanZhengMonsters[iLvl] = monster;
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// A wave as written in a table row: the cluster count, then per cluster its monster count and
    /// per monster its type id and server x, z.
    /// </summary>
    private static stMonsterWave ReadWave(IcCSVFile pFile)
    {
        stMonsterWave wave = new stMonsterWave();
        int iClusters = 0;
        // A negative count is rejected before the array is made; zero gives an empty wave. For
        // example, "2 1 101 5 7 2 102 0 0 103 3 3" is two clusters: the first holds type 101 at
        // (5,7), the second holds 102 at (0,0) and 103 at (3,3).
        if (!pFile.TextGetInt(out iClusters, IcCSVFile.NEXTWORD) || iClusters < 0)
            return null;
        wave.clusters = new stMonsterCluster[iClusters];
        for (int i = 0; i < iClusters; i++)
        {
            stMonsterCluster cluster = new stMonsterCluster();
            int iDatas = 0;
            if (!pFile.TextGetInt(out iDatas, IcCSVFile.NEXTWORD) || iDatas < 0)
                return null;
            cluster.datas = new stMonsterData[iDatas];
            for (int j = 0; j < iDatas; j++)
            {
                stMonsterData data = new stMonsterData();
                if (!pFile.TextGetInt(out data.typeId, IcCSVFile.NEXTWORD))
                    return null;
                if (!pFile.TextGetInt(out data.x, IcCSVFile.NEXTWORD))
                    return null;
                if (!pFile.TextGetInt(out data.z, IcCSVFile.NEXTWORD))
                    return null;
                cluster.datas[j] = data;
            }
            wave.clusters[i] = cluster;
        }
        return wave;
    }

    /// <summary>
    /// Returns false with data left at its default when the level has no row.
    /// </summary>
    public bool GetTrialLevel(int iLevel, out stTrialLvl data)
    {
        return m_oTrialLvls.TryGetValue(iLevel, out data);
    }

    public stYuanZhengAward GetYuanZhengAward(int iLvl)
    {
        // Stays null when no expedition row has this level.
        stYuanZhengAward award = null;
        m_oYuanZhengAwards.TryGetValue(iLvl, out award);
        return award;
    }

    public stYuanZhengMonster GetYuanZhengMonsters(int iLvl)
    {
        stYuanZhengMonster monster = null;
        m_oYuanZhengMonsters.TryGetValue(iLvl, out monster);
        return monster;
    }

    public void ClearDisplay()
    {
        m_displays.Clear();
    }

    public void AddDisplay(string str)
    {
        m_displays.Add(str);
    }

    /// <summary>
    /// The text lines of the last quick trial.
    /// </summary>
    public List<string> GetDisplays()
    {
        // Returns the stored list itself, so the caller sees later AddDisplay and ClearDisplay
        // calls; IcTrialMain uses its count as the number of floors.
        return m_displays;
    }

    public void ClearAwardList()
    {
        m_awards.Clear();
    }

    /// <summary>
    /// Keeps the awards read into award; the caller reuses award for the next floor.
    /// </summary>
    public void AddAwardItem(stGetAward award)
    {
        if (award != null)
        {
            // AddRange copies the current entries, so clearing award.m_oAwards afterwards does not
            // empty this list.
            m_awards.AddRange(award.m_oAwards);
        }
    }
}
