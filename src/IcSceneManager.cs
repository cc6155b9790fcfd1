using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads and changes the map the player is on, keeps the map tables (map settings, dungeons,
/// bosses, group battles, courage seas), the scene roots roles and effects hang under, and turns
/// server coordinates into world positions and back.
/// </summary>
public class IcSceneManager : MonoBehaviour
{
    /// <summary>
    /// World units per server coordinate.
    /// </summary>
    public const float SERVER_UNIT = 1f;
    /// <summary>How far ahead of the player's born point an arena rival's team starts.</summary>
    private const float ARENA_DISTANCE = 8f;
    private const int MONSTER_CAMP = 3;

    /// <summary>
    /// Star goals per map.
    /// </summary>
    private const int STAR_EVENT_NUM = 3;

    /// <summary>
    /// The window that shows a settled dungeon.
    /// </summary>
    public const string COMBAT_SETTLEMENT_UI = "combatsettlement";

    private Dictionary<int, IcMapSetting> m_oMapSettings = new Dictionary<int, IcMapSetting>();
    private Dictionary<int, IcDungeonInfo> m_oDungeons = new Dictionary<int, IcDungeonInfo>();
    private Dictionary<int, CBigBossBaseInfo> m_oBigBoss = new Dictionary<int, CBigBossBaseInfo>();
    private Dictionary<int, stTuanZhanInfo> m_oTuanZhan = new Dictionary<int, stTuanZhanInfo>();

    /// <summary>
    /// The courage sea stages, in table order.
    /// </summary>
    public List<stCourageInfo> m_oAllCourages = new List<stCourageInfo>();

    private CBaseMap m_currentMap = null;

    /// <summary>
    /// The main city the player was last in, where ReturnToCity goes.
    /// </summary>
    private int m_iCityMapId = 0;

    private Transform m_sceneRoot = null;
    private Transform m_roleRoot = null;
    private Transform m_effectRoot = null;
    private Transform m_shadowRoot = null;
    private Transform m_damageRoot = null;

    /// <summary>
    /// Set while the camera dwells on a dying boss in slow motion.
    /// </summary>
    public bool isSlowMotion = false;
    private float m_slowMotionEnd = 0f;

    public bool Init()
    {
        IcMapSetting.SetNoMaCode();

        m_sceneRoot = new GameObject("SceneRoot").transform;
        m_roleRoot = NewRoot("Roles");
        m_effectRoot = NewRoot("Effects");
        m_shadowRoot = NewRoot("Shadows");
        m_damageRoot = NewRoot("Damages");

        if (!LoadMapSettings())
        {
            IcLog.LogError("map setting load error.");
            return false;
        }
        if (!LoadDungeons())
        {
            IcLog.LogError("dungeon load error.");
            return false;
        }
        if (!LoadBigBoss())
        {
            IcLog.LogError("big boss load error.");
            return false;
        }
        if (!LoadTuanZhan())
        {
            IcLog.LogError("tuanzhan load error.");
            return false;
        }
        if (!LoadCourages())
        {
            IcLog.LogError("courage load error.");
            return false;
        }
        if (!LoadLevelMonsters())
        {
            IcLog.LogError("mapmonster load error.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The monsters each map's level places (mapmonster: map, handle, type, server x, z, end), as one wave by map id:
    /// a dungeon fought by the client alone (a secret realm's fight) spawns them.
    /// </summary>
    private Dictionary<int, stMonsterWave> m_oLevelMonsters = new Dictionary<int, stMonsterWave>();

    private bool LoadLevelMonsters()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/mapmonster");
        int iCount = 0;
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            int iMapId, iHandle;
            stMonsterData data = new stMonsterData();
            if (!pFile.TextGetInt(out iMapId, IcCSVFile.NEXTWORD) || !pFile.TextGetInt(out iHandle, IcCSVFile.NEXTWORD)
                || !pFile.TextGetInt(out data.typeId, IcCSVFile.NEXTWORD) || !pFile.TextGetInt(out data.x, IcCSVFile.NEXTWORD)
                || !pFile.TextGetInt(out data.z, IcCSVFile.NEXTWORD))
                return false;
            stMonsterWave wave;
            if (!m_oLevelMonsters.TryGetValue(iMapId, out wave))
            {
                wave = new stMonsterWave();
                wave.clusters = new stMonsterCluster[] { new stMonsterCluster() };
                m_oLevelMonsters[iMapId] = wave;
            }
            List<stMonsterData> datas = new List<stMonsterData>(wave.clusters[0].datas);
            datas.Add(data);
            wave.clusters[0].datas = datas.ToArray();
            pFile.NextLine();
        }
        return true;
    }

    public stMonsterWave GetLevelMonsters(int iMapId)
    {
        stMonsterWave wave;
        m_oLevelMonsters.TryGetValue(iMapId, out wave);
        return wave;
    }

    private Transform NewRoot(string name)
    {
        GameObject go = new GameObject(name);
        CUtil.AddChild(m_sceneRoot, go.transform, true);
        return go.transform;
    }

    #region 表

    /// 地图配置，星级评定
    private bool LoadMapSettings()
    {
        Dictionary<int, stStarEvent> starEvents = new Dictionary<int, stStarEvent>();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/starevent");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        int iTemp = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            stStarEvent ev = new stStarEvent();
            if (!pFile.TextGetInt(out ev.m_iId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out ev.m_strName, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            ev.m_eType = (eStarEventType)iTemp;
            if (!pFile.TextGetString(out ev.m_strFormatName, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out ev.m_iDefault, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out ev.m_iValue1, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out ev.m_iValue2, IcCSVFile.NEXTWORD))
                return false;
            starEvents[ev.m_iId] = ev;
            pFile.NextLine();
        }

        pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/mapsetting");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            IcMapSetting setting = new IcMapSetting();
            if (!pFile.TextGetInt(out setting.id, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out setting.name, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            setting.mapType = (eMapType)iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            setting.subType = (eMapTypeSub)iTemp;
            if (!pFile.TextGetInt(out setting.dungeonId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            setting.dungeonDifficulty = (eDungeonDifficulty)iTemp;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            setting.stateAttr = iTemp;
            if (!pFile.TextGetString(out setting.display, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.weather, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out setting.path, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out setting.streamedPath, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out setting.fileName, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out setting.sceneMusic, IcCSVFile.NEXTWORD))
                return false;
            for (int j = 0; j < setting.m_awardItemId.Length; j++)
            {
                if (!pFile.TextGetInt(out setting.m_awardItemId[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            if (!pFile.TextGetInt(out setting.intoLvl, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.recomFight, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.exhaustion, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.limitTime, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.limitNum, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.m_awardExp, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.m_awardMoney, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.randomTypeId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.randomCount, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out setting.mapDesc, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            setting.bAccount = iTemp != 0;
            if (!pFile.TextGetInt(out setting.bornPointX, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.bornPointY, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetFloat(out setting.bornRotation, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out setting.dynamicLvlDiff, IcCSVFile.NEXTWORD))
                return false;
            // Star goals by id; 0 or an unknown id leaves the slot empty.
            for (int j = 0; j < STAR_EVENT_NUM; j++)
            {
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    return false;
                stStarEvent ev = null;
                starEvents.TryGetValue(iTemp, out ev);
                setting.m_pStarEvent[j] = ev;
            }
            m_oMapSettings[setting.id] = setting;
            pFile.NextLine();
        }
        return true;
    }

    /// 副本
    private bool LoadDungeons()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/dungeon");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            IcDungeonInfo info = new IcDungeonInfo();
            if (!pFile.TextGetInt(out info.id, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out info.name, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out info.description, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetFloat(out info.posX, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetFloat(out info.posY, IcCSVFile.NEXTWORD))
                return false;
            for (int j = 0; j < info.maps.Length; j++)
            {
                if (!pFile.TextGetInt(out info.maps[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            m_oDungeons[info.id] = info;
            pFile.NextLine();
        }
        return true;
    }

    /// 首领
    private bool LoadBigBoss()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/bigboss");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        int iTemp = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            CBigBossBaseInfo info = new CBigBossBaseInfo();
            if (!pFile.TextGetInt(out info.m_iId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out info.m_iMapId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            info.m_iStyle = (EBigBossType)iTemp;
            if (!pFile.TextGetInt(out info.m_iFbLvl, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out info.m_name, IcCSVFile.NEXTWORD))
                return false;
            m_oBigBoss[info.m_iId] = info;
            pFile.NextLine();
        }
        return true;
    }

    /// 团战
    private bool LoadTuanZhan()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/tuanzhan");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        int iTemp = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            stTuanZhanInfo info = new stTuanZhanInfo();
            if (!pFile.TextGetInt(out info.iId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetString(out info.name, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                return false;
            info.bPk = iTemp != 0;
            if (!pFile.TextGetInt(out info.iMaxRole, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out info.iBeginTime, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out info.iEndTime, IcCSVFile.NEXTWORD))
                return false;
            for (int j = 0; j < info.iBrithX.Length; j++)
            {
                if (!pFile.TextGetInt(out info.iBrithX[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out info.iBrithY[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            // Three level brackets, each with its map.
            for (int j = 0; j < info.mapSetting.Length; j++)
            {
                if (!pFile.TextGetInt(out info.iMinLvl[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out info.iMaxLvl[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out iTemp, IcCSVFile.NEXTWORD))
                    return false;
                info.mapSetting[j] = GetMapSetting(iTemp);
            }
            m_oTuanZhan[info.iId] = info;
            pFile.NextLine();
        }
        return true;
    }

    /// 勇气之海
    private bool LoadCourages()
    {
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/courage");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
            return false;
        for (int i = 0; i < iCount; i++)
        {
            stCourageInfo info = new stCourageInfo();
            if (!pFile.TextGetInt(out info.m_iId, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out info.m_iOpenLvl, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetInt(out info.m_iMapId, IcCSVFile.NEXTWORD))
                return false;
            float x, y, z;
            if (!pFile.TextGetFloat(out x, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetFloat(out y, IcCSVFile.NEXTWORD))
                return false;
            if (!pFile.TextGetFloat(out z, IcCSVFile.NEXTWORD))
                return false;
            info.m_iPosition = new Vector3(x, y, z);
            for (int j = 0; j < info.m_iAwardType.Length; j++)
            {
                if (!pFile.TextGetInt(out info.m_iAwardType[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!pFile.TextGetInt(out info.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            for (int j = 0; j < info.m_iMonsterId.Length; j++)
            {
                if (!pFile.TextGetInt(out info.m_iMonsterId[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            m_oAllCourages.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    public IcMapSetting GetMapSetting(int mapId)
    {
        IcMapSetting setting = null;
        m_oMapSettings.TryGetValue(mapId, out setting);
        return setting;
    }

    public IcDungeonInfo GetDungeonInfo(int dungeonId)
    {
        IcDungeonInfo info = null;
        m_oDungeons.TryGetValue(dungeonId, out info);
        return info;
    }

    public CBigBossBaseInfo FindBigBoss(int iId)
    {
        CBigBossBaseInfo info = null;
        m_oBigBoss.TryGetValue(iId, out info);
        return info;
    }

    public List<CBigBossBaseInfo> FindBigBossList(EBigBossType eType)
    {
        List<CBigBossBaseInfo> list = new List<CBigBossBaseInfo>();
        foreach (CBigBossBaseInfo info in m_oBigBoss.Values)
        {
            if (info.m_iStyle == eType)
            {
                list.Add(info);
            }
        }
        return list;
    }

    public stTuanZhanInfo FindTuanZhanInfo(int iId)
    {
        stTuanZhanInfo info = null;
        m_oTuanZhan.TryGetValue(iId, out info);
        return info;
    }

    #endregion

    #region 场景节点

    public Transform GetSceneRoot()
    {
        return m_sceneRoot;
    }

    public Transform GetRoleRoot()
    {
        return m_roleRoot;
    }

    public Transform GetEffectRoot()
    {
        return m_effectRoot;
    }

    public Transform GetShadowRoot()
    {
        return m_shadowRoot;
    }

    public Transform GetDamageRoot()
    {
        return m_damageRoot;
    }

    #endregion

    #region 切换地图

    public CBaseMap GetCurrentMap()
    {
        return m_currentMap;
    }

    /// <summary>
    /// Leaves the current map and loads map mapId on the client. The player keeps the position
    /// given him (by the server or the caller) when bKeepPosition or not bBornPoint; otherwise he
    /// starts on the map's born point.
    /// </summary>
    public void ChangeToMap(int mapId, bool bKeepPosition = false, bool bBornPoint = true)
    {
        LoadMap(mapId, bKeepPosition || !bBornPoint, false);
    }

    /// <summary>
    /// Loads a map whose fight the client runs (bClientFight) or the server settles (bFromServer).
    /// </summary>
    public void ChangeToClientMap(int mapId, bool bClientFight = true, bool bFromServer = false)
    {
        LoadMap(mapId, false, bClientFight && !bFromServer);
    }

    public void ChangeToArena()
    {
        ChangeToSubTypeMap(eMapTypeSub.eMapTypeSub_Arena);
    }

    /// <summary>
    /// A plunder fight is fought on the plunder map, an arena map.
    /// </summary>
    public void ChangeToPlunder()
    {
        ChangeToClientMap(GameDefine_Globe.MAP_PLUNDER_FIGHT_ID, true, false);
    }

    public void ChangeToArenaTower()
    {
        ChangeToSubTypeMap(eMapTypeSub.eMapTypeSub_ArenaTower);
    }

    /// <summary>
    /// The guild melee is fought on a guild map.
    /// </summary>
    public void ChangeToLuanZhan()
    {
        ChangeToSubTypeMap(eMapTypeSub.eMapTypeSub_Guild);
    }

    private void ChangeToSubTypeMap(eMapTypeSub subType)
    {
        foreach (IcMapSetting setting in m_oMapSettings.Values)
        {
            if (setting.subType == subType)
            {
                ChangeToClientMap(setting.id, true, false);
                return;
            }
        }
        IcLog.LogError(string.Format("no map of sub type {0}.", subType));
    }

    /// <summary>
    /// Enters group battle iId on the map of the player's level bracket.
    /// </summary>
    public void IntoTuanZhan(int iId)
    {
        stTuanZhanInfo info = FindTuanZhanInfo(iId);
        if (info == null)
        {
            IcLog.LogError(string.Format("tuanzhan {0} not found.", iId));
            return;
        }
        int index = info.GetIndex(CGameWorld.MainRole().GetLevel());
        if (index < 0 || info.mapSetting[index] == null)
        {
            return;
        }
        if (CGameWorld.IsGameOnline())
        {
            ChangeToMapServer(info.mapSetting[index].id);
        }
        else
        {
            ChangeToMap(info.mapSetting[index].id);
        }
    }

    /// <summary>
    /// Asks the server to move the player to map mapId.
    /// </summary>
    public void ChangeToMapServer(int mapId)
    {
        CBaseMap map = GetCurrentMap();
        ChangeToMapServer(map != null ? map.m_iId : 0, mapId, 0);
    }

    /// <summary>
    /// Asks the server to move the player from map fromMapId to map toMapId through entrance
    /// entranceId.
    /// </summary>
    public void ChangeToMapServer(int fromMapId, int toMapId, int entranceId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort((short)MsgDefine.CG_SCENE_OPERATER);
        packet.WriteByte((sbyte)cg_scene_opcode.Code_ChangeSceneReq);
        packet.WriteShort((short)fromMapId);
        packet.WriteShort((short)toMapId);
        packet.WriteShort((short)entranceId);
        net.Send(packet);
    }

    /// <summary>
    /// Tells the server the player leaves the dungeon he is in.
    /// </summary>
    public void SendDungeonLeave()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CBaseMap map = GetCurrentMap();
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort((short)MsgDefine.CG_DUNGEON_OPERATION);
        packet.WriteByte((sbyte)cg_dungeon_opcode.Code_LeaveReq);
        packet.WriteShort((short)(map != null ? map.m_iId : 0));
        net.Send(packet);
    }

    /// <summary>
    /// The fight role asks to stand up in place (0, as IcServant.OnResurrect writes it): 1019
    /// when the heroes have all fallen in a dungeon (the server answers EVENT_RESURRECTION), 1028
    /// when the resurrection panel revives them (the server answers with the relive, 1028).
    /// </summary>
    public void SendResurrection(short cmdId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return;
        }
        CG_CmdPacket packet = net.BeginWrite();
        packet.WriteShort(cmdId);
        packet.WriteByte(0);
        net.Send(packet);
    }

    /// <summary>
    /// Back to the main city: online the server is told the dungeon is left (it then sends the
    /// city), offline the city is loaded at once.
    /// </summary>
    public void ReturnToCity()
    {
        if (CGameWorld.IsGameOnline())
        {
            SendDungeonLeave();
            return;
        }
        if (m_iCityMapId > 0)
        {
            ChangeToMap(m_iCityMapId);
        }
    }

    /// <summary>
    /// The enemies of the fight on the map just entered: count, then for each its placement
    /// (handle id, creature type, server x and z) and whether the fight ends with its death. Each
    /// is placed on the map with that data; all but the traps count as the monsters to beat.
    /// </summary>
    public void ReadFightBaseInfo(CG_CmdPacket pPacket)
    {
        CBaseMap map = GetCurrentMap();
        int count = pPacket.ReadSByte();
        for (int i = 0; i < count; i++)
        {
            IcEntityData data = new IcEntityData();
            data.handleId = pPacket.ReadShort();
            data.entityType = eEntityType.role;
            data.roleTypeId = pPacket.ReadShort();
            int x = pPacket.ReadShort();
            int z = pPacket.ReadShort();
            if (pPacket.ReadSByte() != 0)
            {
                data.SetData("slowMotion", "1");
            }
            if (map == null)
            {
                continue;
            }
            map.AddEntityData(data);
            IcRole monster = CGameWorld.GetRoleManager().CreateRole(data.roleTypeId, GetPosition(x, z), Quaternion.identity, data.handleId);
            if (monster == null)
            {
                continue;
            }
            monster.SetExtraData(data);
            map.AddRole(monster);
            if (!monster.IsTrap())
            {
                map.AddMonster(monster.GetId());
            }
        }
    }

    /// <summary>
    /// The server settled the dungeon: map id, stars, experience and money won. The fight is
    /// over; the settlement window shows the result.
    /// </summary>
    public void RecvDungeonClear(CG_CmdPacket pPacket)
    {
        int mapId = pPacket.ReadShort();
        int stars = pPacket.ReadSByte();
        int exp = pPacket.ReadInt();
        int money = pPacket.ReadInt();

        IcCommonUIManager.Instance.IsWin = true;
        // The escort's Go waits for this result.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEscort);
        if (IcCommonUIManager.Instance.FightUIMessageManage != null)
        {
            IcCommonUIManager.Instance.FightUIMessageManage.CancleAutoFight();
        }
        IcCommonUIManager.Instance.ShowWindow(COMBAT_SETTLEMENT_UI, EWindowOpenType.EWT_None, false);
        if (IcCommonUIManager.Instance.CombatSettlementManage != null)
        {
            IcCommonUIManager.Instance.CombatSettlementManage.SetResult(mapId, stars, exp, money);
        }
    }

    /// <summary>
    /// A team fight is over: map id and whether it was won. The player is told and goes back to
    /// the city.
    /// </summary>
    public void TeamFightEnd(CG_CmdPacket pPacket)
    {
        pPacket.ReadShort();
        bool bWin = pPacket.ReadSByte() != 0;
        IcCommonUIManager.Instance.IsWin = bWin;
        if (IcCommonUIManager.Instance.FightUIMessageManage != null)
        {
            IcCommonUIManager.Instance.FightUIMessageManage.CancleAutoFight();
        }
        IcMessageBox.ShowMessage(Language.Get(bWin ? "TextFightWin" : "TextFightLose"), Language.Get("OK"), string.Empty, OnTeamFightEndOk);
    }

    private void OnTeamFightEndOk(object[] args)
    {
        ReturnToCity();
    }

    private void LoadMap(int mapId, bool bKeepPosition, bool bClientFight)
    {
        IcMapSetting setting = GetMapSetting(mapId);
        if (setting == null)
        {
            IcLog.LogError(string.Format("map {0} not found.", mapId));
            return;
        }

        string oldWindow = IcCommonUIManager.Instance.GetMapType();
        List<IcRole> keep = new List<IcRole>();
        if (m_currentMap != null)
        {
            foreach (IcRole role in m_currentMap.GetRoles())
            {
                if (IsPlayerRole(role))
                {
                    keep.Add(role);
                }
                else
                {
                    role.Delete();
                }
                m_currentMap.RemoveRole(role.GetId());
            }
        }
        ClearMap();

        CBaseMap map = new CBaseMap(setting);
        map.ClientFight = bClientFight;
        map.Load(m_sceneRoot);
        m_currentMap = map;
        if (map.IsMainCityMap())
        {
            m_iCityMapId = mapId;
        }

        SetUpFightRoles(map);
        IcRole fightRole = CGameWorld.FightRole();
        if (fightRole != null && !bKeepPosition)
        {
            fightRole.m_initPosition = GetPosition(setting.bornPointX, setting.bornPointY);
            fightRole.m_initRotation = Quaternion.Euler(0, setting.bornRotation, 0);
        }
        if (CGameWorld.MainRole() != null && !keep.Contains(CGameWorld.MainRole()))
        {
            keep.Add(CGameWorld.MainRole());
        }
        if (fightRole != null && !keep.Contains(fightRole))
        {
            keep.Add(fightRole);
        }
        foreach (IcRole role in keep)
        {
            map.AddRole(role);
        }
        if (fightRole != null)
        {
            // The fighting role shows on the new map (the main role starts disabled).
            fightRole.Enable();
            fightRole.TelePort(fightRole.m_initPosition);
            if ((IsFormationMap(map) || map.IsYuanZhengMap() || map.IsCourageSeaMap()) && CGameWorld.MainRole() != null)
            {
                // The other heroes of the formation come beside it.
                CGameWorld.MainRole().EnableAssistFightServant(null, null);
                CGameWorld.MainRole().AddFightServantEnterMap();
            }
        }

        string newWindow = IcCommonUIManager.Instance.GetMapType();
        if (newWindow != oldWindow)
        {
            IcCommonUIManager.Instance.DeleteWindow(oldWindow);
        }
        bool built = CGameWorld.GetUIManager() != null && CGameWorld.GetUIManager().GetWindow(newWindow) == null;
        IcCommonUIManager.Instance.ShowWindow(newWindow, EWindowOpenType.EWT_None, false);
        // A fight window just built registers itself only when it starts: it is told the map here.
        GameObject win = CGameWorld.GetUIManager() != null ? CGameWorld.GetUIManager().GetWindow(newWindow) : null;
        IcFightUIMessage fightUI = win != null ? win.GetComponent<IcFightUIMessage>() : null;
        if (fightUI != null)
        {
            fightUI.UpdateInfo(map);
            if (built)
            {
                StartCoroutine(TellStartedFightWindow(fightUI, map));
            }
        }
        if (map.IsArenaMap() || map.IsArenaTowerMap() || map.IsGuildLuanZhanMap())
        {
            StartArenaFight(map, setting);
        }
        if (map.IsLouMap())
        {
            // The trial tower is climbed from its first floor; the activities window closes.
            IcCommonUIManager.Instance.DeleteWindow("activitypanel");
            map.LoadWave(1);
        }
        else if (map.IsDungeonMap() && map.ClientFight)
        {
            // A dungeon the client fights alone (a secret realm's fight): the world map it was chosen on closes and
            // the level's monsters come.
            IcCommonUIManager.Instance.DeleteWindow("worldmapui");
            IcWorldMap.instance.Close();
            map.LoadWave(1);
        }
        else if (map.IsYuanZhengMap())
        {
            // The expedition's stage: its wave comes, the chosen heroes fight it.
            IcCommonUIManager.Instance.DeleteWindow("activitypanel");
            map.ResetYuanZheng();
        }
        if (map.IsCourageSeaMap())
        {
            // The courage sea's window (from the activities window or on its own) closes for the fight.
            IcCommonUIManager.Instance.DeleteWindow("activitypanel");
            IcCommonUIManager.Instance.DeleteWindow("couragePanel");
        }
        if (map.IsEscortMap() || setting.IsMoWangBoxMap())
        {
            // The escort and the treasure hunt are entered from the activities window: it closes.
            IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        }
        if (map.IsWorldBossMap())
        {
            // The world boss window the challenge was made from closes for the fight.
            IcCommonUIManager.Instance.DeleteWindow(IcActivityWorldBossUI.WINDOW_NAME);
        }
        if (!string.IsNullOrEmpty(setting.sceneMusic))
        {
            IcAudioSystem.Instance.PlayBGMusic(setting.sceneMusic);
        }
    }

    /// <summary>
    /// A fight window built for the map starts (its Start hides the Go button) after it was told
    /// the map: once started it is told again, as a window is told a map that finished loading.
    /// </summary>
    private System.Collections.IEnumerator TellStartedFightWindow(IcFightUIMessage fightUI, CBaseMap map)
    {
        yield return null;
        if (fightUI != null && CGameWorld.GetMap() == map)
        {
            fightUI.UpdateInfo(map);
        }
    }

    /// <summary>
    /// An arena (arena tower, guild melee) map just entered: the rival team the server sent comes in facing
    /// the player's, ARENA_DISTANCE ahead of the born point, and the time-out countdown starts.
    /// </summary>
    private void StartArenaFight(CBaseMap map, IcMapSetting setting)
    {
        Quaternion facing = Quaternion.Euler(0, setting.bornRotation, 0);
        Vector3 rivalPoint = GetPosition(setting.bornPointX, setting.bornPointY) + facing * Vector3.forward * ARENA_DISTANCE;
        Quaternion rivalFacing = Quaternion.Euler(0, setting.bornRotation + 180f, 0);
        System.Action<IcRole> enter = delegate(IcRole role)
        {
            // Enemies of the player's side: the monsters' camp (IcRoleInfo).
            role.SetAttr((int)IPD.CAMP, MONSTER_CAMP);
            map.AddRole(role);
            role.Enable();
            role.TelePort(role.m_initPosition);
        };
        // The activities window the challenge was made from closes for the fight.
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        if (map.IsArenaTowerMap())
        {
            // The heroes picked in the tower come in line at the born point.
            CGameWorld.MainRole().EnableAssistArenaTowerServant(GetPosition(setting.bornPointX, setting.bornPointY), facing, delegate(IcRole role)
            {
                map.AddRole(role);
                role.TelePort(role.m_initPosition);
            }, null);
            CGameWorld.MainRole().AddFightServantEnterMap();
            IcArenaTower.Instance.LoadOpponent(rivalPoint, rivalFacing, enter);
            IcArenaTower.Instance.StartCountdown();
        }
        else
        {
            CGameWorld.GetArenaDataManage().LoadOpponent(rivalPoint, rivalFacing, enter);
            CGameWorld.GetArenaDataManage().StartCountdown();
        }
        if (IcCommonUIManager.Instance.ArenaFightUI != null)
        {
            IcCommonUIManager.Instance.ArenaFightUI.SetFigntRole();
        }
    }

    /// <summary>
    /// A dungeon (a story stage the server settles, or a secret realm's fight the client settles)
    /// and the arena: the heroes of the formation fight it. The other maps whose fight the client settles (arena tower, expedition, trial, ...)
    /// set their fighters up before they are loaded.
    /// </summary>
    private static bool IsFormationMap(CBaseMap map)
    {
        return (map.IsClientDungeonMap() && !map.ClientFight || map.IsDungeonMap()) && !map.IsCourageSeaMap() || map.IsArenaMap() || map.IsGuildLuanZhanMap();
    }

    /// <summary>
    /// Who fights on the new map: in the main city the player walks himself and his heroes wait;
    /// on a story dungeon the heroes of the formation fight, led by the first of them.
    /// </summary>
    private void SetUpFightRoles(CBaseMap map)
    {
        IcPlayer player = CGameWorld.MainRole();
        if (player == null)
        {
            return;
        }
        if (map.IsMainCityMap())
        {
            foreach (IcRole servant in player.m_fightServants)
            {
                if (servant != null && servant != (IcRole)player)
                {
                    servant.Disable();
                }
            }
            CGameWorld.SetFightRole(player, false);
        }
        else if (IsFormationMap(map))
        {
            player.InitZhenFigthServants();
            IcRole first = player.GetFightServant(0);
            if (first != null)
            {
                CGameWorld.SetFightRole(first, true);
                player.InitAllFightServantHp(map);
            }
        }
        else if ((map.IsYuanZhengMap() || map.IsCourageSeaMap() || map.IsArenaTowerMap()) && player.GetFightServant(0) != null)
        {
            // The heroes chosen for the expedition, the courage sea or the arena tower were put in
            // the fight list before the map.
            CGameWorld.SetFightRole(player.GetFightServant(0), true);
        }
    }

    /// <summary>
    /// The player's own roles (the main role, the fighting role and his servants) go with him
    /// from map to map.
    /// </summary>
    private static bool IsPlayerRole(IcRole role)
    {
        IcPlayer mainRole = CGameWorld.MainRole();
        if (role == null || mainRole == null)
        {
            return false;
        }
        return role == mainRole || role == CGameWorld.FightRole() || mainRole.GetServantByDataId(role.m_iDataId) == role;
    }

    /// <summary>
    /// Unloads the current map.
    /// </summary>
    public void ClearMap()
    {
        if (m_currentMap != null)
        {
            m_currentMap.Unload();
            m_currentMap = null;
        }
    }

    #endregion

    #region 坐标

    /// <summary>
    /// The ground position of server coordinates (x, z).
    /// </summary>
    public Vector3 GetPosition(int x, int z)
    {
        return new Vector3(x * SERVER_UNIT, GetGroundHeight(), z * SERVER_UNIT);
    }

    /// <summary>
    /// The position of server coordinates (x, z) at the height heightType asks for (the ground).
    /// </summary>
    public Vector3 GetPosition(int x, int z, eMapHeightType heightType)
    {
        return GetPosition(x, z);
    }

    public void GetServerPosition(Vector3 worldPos, out int x, out int z)
    {
        x = Mathf.RoundToInt(worldPos.x / SERVER_UNIT);
        z = Mathf.RoundToInt(worldPos.z / SERVER_UNIT);
    }

    private float GetGroundHeight()
    {
        if (m_currentMap != null && m_currentMap.GetGridGraph() != null)
        {
            return m_currentMap.GetGridGraph().origin.y;
        }
        return 0f;
    }

    /// <summary>
    /// worldPos put down on the ground; false when it lies off the current map.
    /// </summary>
    public bool WorldToGroundPosition(Vector3 worldPos, out Vector3 groundPos)
    {
        groundPos = new Vector3(worldPos.x, GetGroundHeight(), worldPos.z);
        if (m_currentMap == null || m_currentMap.GetGridGraph() == null)
        {
            return false;
        }
        int x, z;
        m_currentMap.GetGridGraph().WorldToCell(groundPos, out x, out z);
        return m_currentMap.GetGridGraph().IsInside(x, z);
    }

    /// <summary>
    /// The ground point under screen position screenPos, seen through the main camera.
    /// </summary>
    public bool ScreenToGroundPosition(Vector3 screenPos, out Vector3 groundPos)
    {
        groundPos = Vector3.zero;
        Camera camera = CGameWorld.GetCameraManager() != null ? CGameWorld.GetCameraManager().mainCamera : null;
        if (camera == null)
        {
            return false;
        }
        Vector3 near = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 1f));
        Vector3 far = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 100f));
        Vector3 dir = far - near;
        float height = GetGroundHeight();
        if (Mathf.Abs(dir.y) < 0.0001f)
        {
            return false;
        }
        float t = (height - near.y) / dir.y;
        if (t < 0)
        {
            return false;
        }
        return WorldToGroundPosition(near + dir * t, out groundPos);
    }

    #endregion

    /// <summary>
    /// Dwells on role (a dying boss) in slow motion: time runs at timeScale for duration real
    /// seconds.
    /// </summary>
    public void CameraFocus(IcRole role, float timeScale, float distance, float height, float duration, float blendTime)
    {
        isSlowMotion = true;
        Time.timeScale = timeScale;
        m_slowMotionEnd = Time.realtimeSinceStartup + duration;
    }

    public void OnUpdate()
    {
        if (isSlowMotion && Time.realtimeSinceStartup >= m_slowMotionEnd)
        {
            isSlowMotion = false;
            Time.timeScale = 1f;
        }
    }
}
