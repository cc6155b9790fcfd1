using System.Collections.Generic;

/// <summary>
/// The world map: its chapters (lands) with their stage maps, the chapter chests and their awards,
/// and whether the world map view is open.
/// </summary>
public class IcWorldMap
{
    /// <summary>
    /// Chests per chapter.
    /// </summary>
    public const int BAO_XIANG_COUNT = 3;

    /// <summary>
    /// Award items per chest.
    /// </summary>
    public const int AWARD_COUNT = 4;

    /// <summary>
    /// Stages shown on one page of a chapter.
    /// </summary>
    private const int LEVELS_PER_PAGE = 10;

    private static IcWorldMap s_instance = null;

    public static IcWorldMap instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new IcWorldMap();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Chapter by land id.
    /// </summary>
    public Dictionary<int, stMapNodeTrace> mapNodeTrace = new Dictionary<int, stMapNodeTrace>();

    /// <summary>
    /// The stage map ids of each chapter by land id (the node list of mapNodeTrace).
    /// </summary>
    public Dictionary<int, List<int>> nodeTrace = new Dictionary<int, List<int>>();

    /// <summary>
    /// The chest awards of each chapter by land id, BAO_XIANG_COUNT per chapter.
    /// </summary>
    public Dictionary<int, stChapterAward[]> m_oChapterAward = new Dictionary<int, stChapterAward[]>();

    private Dictionary<int, CWorldNode> m_oLands = new Dictionary<int, CWorldNode>();

    /// <summary>
    /// Chests already taken, as bits (1 << index) by land id.
    /// </summary>
    private Dictionary<int, int> m_oTakenBox = new Dictionary<int, int>();

    private bool m_bOpen = false;

    /// <summary>
    /// The chest asked for last, until the server answers.
    /// </summary>
    private int m_iAwardLandId = 0;
    private int m_iAwardBoxIndex = -1;

    /// <summary>
    /// The stage the main task leads to, or 0.
    /// </summary>
    public int TaskMapId
    {
        get
        {
            IcTaskManager taskManager = CGameWorld.GetTaskManager();
            if (taskManager == null)
            {
                return 0;
            }
            IcTask task = taskManager.m_pNowDoTask[(int)IcTask.TaskIdentity.SecondTask];
            return task != null ? task.m_mapId : 0;
        }
    }

    public bool isOpen
    {
        get
        {
            return m_bOpen;
        }
    }

    public bool InitAll()
    {
        return LoadLands() && LoadChapterAwards();
    }

    /// 章节及其关卡
    private bool LoadLands()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/worldmap");
        if (pFile == null)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        int iTemp = 0;
        for (int i = 0; i < iCount; i++)
        {
            stMapNodeTrace trace = new stMapNodeTrace();
            if (!pFile.TextGetInt(out trace.id, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out trace.name, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out trace.strMapIcon, IcCSVFile.NEXTWORD))
                return false;
            int iNodes = 0;
            if (!pFile.TextGetInt(out iNodes, IcCSVFile.NEXTWORD))
                return false;
            for (int j = 0; j < iNodes; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    return false;
                trace.nodeList.Add(iTemp);
            }

            CWorldNode node = new CWorldNode();
            node.id = trace.id;
            node.name = trace.name;

            mapNodeTrace[trace.id] = trace;
            nodeTrace[trace.id] = trace.nodeList;
            m_oLands[trace.id] = node;
            pFile.NextLine();
        }
        return true;
    }

    /// 章节宝箱奖励
    private bool LoadChapterAwards()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/chapteraward");
        if (pFile == null)
            return false;
        if (!pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            int iLandId = 0;
            if (!pFile.TextGetInt(out iLandId, IcCSVFile.NEXTWORD))
                return false;
            stChapterAward[] awards = new stChapterAward[BAO_XIANG_COUNT];
            for (int j = 0; j < BAO_XIANG_COUNT; j++)
            {
                stChapterAward award = new stChapterAward();
                if (!pFile.TextGetInt(out award.m_iMoney, IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out award.m_vipMoney, IcCSVFile.NEXTWORD))
                    return false;
                for (int k = 0; k < AWARD_COUNT; k++)
                {
                    if (!pFile.TextGetInt(out award.m_pItems[k].m_iItemId, IcCSVFile.NEXTWORD))
                        return false;
                    if (!pFile.TextGetInt(out award.m_pItems[k].m_iItemNum, IcCSVFile.NEXTWORD))
                        return false;
                }
                awards[j] = award;
            }
            m_oChapterAward[iLandId] = awards;
            pFile.NextLine();
        }
        return true;
    }

    public void Open()
    {
        m_bOpen = true;
    }

    public void Close()
    {
        m_bOpen = false;
    }

    public stMapNodeTrace FindLevelTrace(int landId)
    {
        stMapNodeTrace trace = null;
        mapNodeTrace.TryGetValue(landId, out trace);
        return trace;
    }

    public CWorldNode SearchLandData(int landId)
    {
        CWorldNode node = null;
        m_oLands.TryGetValue(landId, out node);
        return node;
    }

    /// <summary>
    /// The chapter holding the stage mapId, or 0.
    /// </summary>
    public int GetLandIdByMapId(int mapId)
    {
        foreach (stMapNodeTrace trace in mapNodeTrace.Values)
        {
            if (trace.nodeList.Contains(mapId))
            {
                return trace.id;
            }
        }
        return 0;
    }

    /// <summary>
    /// The stages of one mode: normal stages fill the first half of the chapter's list, hard
    /// stages the second.
    /// </summary>
    private List<int> GetModeStages(int landId, int mode)
    {
        List<int> stages = new List<int>();
        List<int> all;
        if (!nodeTrace.TryGetValue(landId, out all))
        {
            return stages;
        }
        int half = all.Count / 2;
        int start = (mode == 0) ? 0 : half;
        for (int i = start; i < start + half; i++)
        {
            stages.Add(all[i]);
        }
        return stages;
    }

    /// <summary>
    /// The first chapter is always open; a later one opens once the last normal stage of the
    /// chapter before it has a star.
    /// </summary>
    public bool IsCanOpenLand(int landId)
    {
        if (!nodeTrace.ContainsKey(landId))
        {
            return false;
        }
        List<int> prev = GetModeStages(landId - 1, 0);
        if (prev.Count == 0)
        {
            return true;
        }
        return CGameWorld.MainRole().GetGuanStar((short)prev[prev.Count - 1]) > 0;
    }

    /// <summary>
    /// Normal mode is open with the chapter; hard mode once the chapter's last normal stage has a
    /// star.
    /// </summary>
    public bool IsCanOpenMode(int landId, int mode)
    {
        if (!IsCanOpenLand(landId))
        {
            return false;
        }
        if (mode == 0)
        {
            return true;
        }
        List<int> normal = GetModeStages(landId, 0);
        if (normal.Count == 0)
        {
            return false;
        }
        return CGameWorld.MainRole().GetGuanStar((short)normal[normal.Count - 1]) > 0;
    }

    /// <summary>
    /// Whether the chapter has more stages per mode than one page shows.
    /// </summary>
    public bool IsShowChange(int landId)
    {
        return GetModeStages(landId, 0).Count > LEVELS_PER_PAGE;
    }

    /// <summary>
    /// Whether there is a page after (bNext) or before group.
    /// </summary>
    public bool IsNeedChange(int landId, int group, bool bNext)
    {
        if (bNext)
        {
            return (group + 1) * LEVELS_PER_PAGE < GetModeStages(landId, 0).Count;
        }
        return group > 0;
    }

    /// <summary>
    /// The first stage of the mode still without a star (the next one to play), or 0.
    /// </summary>
    public int GetNewMapId(int landId, int mode)
    {
        foreach (int mapId in GetModeStages(landId, mode))
        {
            if (CGameWorld.MainRole().GetGuanStar((short)mapId) == 0)
            {
                return mapId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Stars earned on all stages of the chapter.
    /// </summary>
    public int GetFinishedStar(int landId)
    {
        return CGameWorld.MainRole().GetChapterStar(landId);
    }

    /// <summary>
    /// Stars chest index needs: one star per stage for the first chest, two for the second, three
    /// (all of them) for the third.
    /// </summary>
    public int GetBaoXiangStarNum(int landId, int index)
    {
        List<int> stages;
        if (!nodeTrace.TryGetValue(landId, out stages))
        {
            return 0;
        }
        return stages.Count * (index + 1);
    }

    public bool IsGetChapterBox(int landId, int index)
    {
        int mask = 0;
        m_oTakenBox.TryGetValue(landId, out mask);
        return (mask & (1 << index)) != 0;
    }

    /// <summary>
    /// Sweeps the stage dungeonId count times (a stage already cleared with three stars); the
    /// server answers DUNGEON_QUICK_FIGHT.
    /// </summary>
    public void SendSaoDangDungeon(int dungeonId, int count)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort((short)MsgDefine.CG_DUNGEON_OPERATION);
        packet.WriteByte((sbyte)cg_dungeon_opcode.Code_SaoDangReq);
        packet.WriteShort((short)dungeonId);
        packet.WriteByte((sbyte)count);
        net.SendNew(packet, EWaitType.EWaitTypeWorldMap);
    }

    /// <summary>
    /// Opens chest boxIndex of chapter landId; the server answers DUNGEON_RAND_SHOW, on whose
    /// success the chest counts as taken (ChapterAwardTaken).
    /// </summary>
    public void SendGetChapterAward(short landId, sbyte boxIndex)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        m_iAwardLandId = landId;
        m_iAwardBoxIndex = boxIndex;
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort((short)MsgDefine.CG_DUNGEON_OPERATION);
        packet.WriteByte((sbyte)cg_dungeon_opcode.Code_ChapterAwardReq);
        packet.WriteShort(landId);
        packet.WriteByte(boxIndex);
        net.Send(packet);
    }

    /// <summary>
    /// The server gave the chest last asked for.
    /// </summary>
    public void ChapterAwardTaken()
    {
        if (m_iAwardLandId <= 0 || m_iAwardBoxIndex < 0)
        {
            return;
        }
        int mask = 0;
        m_oTakenBox.TryGetValue(m_iAwardLandId, out mask);
        m_oTakenBox[m_iAwardLandId] = mask | (1 << m_iAwardBoxIndex);
        m_iAwardLandId = 0;
        m_iAwardBoxIndex = -1;
    }
}
