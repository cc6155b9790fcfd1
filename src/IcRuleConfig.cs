using System.Collections.Generic;

/// <summary>
/// The loading screen tips of each level range, from the loading tips table.
/// </summary>
public class IcRuleConfig
{
    private const string LOADING_TIPS_PATH = "otherdata/attrres/loadingtips";

    private class LevelTips
    {
        public int minLevel;
        public int maxLevel;
        public stLogingData data;
    }

    private List<LevelTips> m_loadingTips = new List<LevelTips>();

    /// <summary>
    /// Rows: lowest level, highest level, tip count, then the tips.
    /// </summary>
    public bool Load()
    {
        m_loadingTips.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(LOADING_TIPS_PATH);
        if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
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
            LevelTips tips = new LevelTips();
            tips.data = new stLogingData();
            if (!csv.TextGetInt(out tips.minLevel, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out tips.maxLevel, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out tips.data.iCount, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            tips.data.contents = new string[tips.data.iCount];
            for (int j = 0; j < tips.data.iCount; ++j)
            {
                if (!csv.TextGetString(out tips.data.contents[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_loadingTips.Add(tips);
            csv.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The tips for a role of this level; false when no range holds it or it has no tips.
    /// </summary>
    public bool GetLoadingContents(int level, out stLogingData info)
    {
        foreach (LevelTips tips in m_loadingTips)
        {
            if (level >= tips.minLevel && level <= tips.maxLevel && tips.data.iCount > 0)
            {
                info = tips.data;
                return true;
            }
        }
        info = null;
        return false;
    }
}
