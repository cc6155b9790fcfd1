using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A map the player is on: its setting record (type, sub type, star goals), the roles, monsters,
/// drop items and scene skills on it, its walk grid, its monster waves and the star goals reached
/// in the current fight.
/// </summary>
public class CBaseMap
{
    /// <summary>
    /// Cells per side of the walk grid; one cell is one server coordinate.
    /// </summary>
    public const int GRID_SIZE = 256;

    /// <summary>
    /// The map the new-player guide is played on.
    /// </summary>
    public const int NEW_GUIDE_MAP_ID = 2001;

    public int m_iId;
    public IcMapSetting m_setting;

    /// <summary>
    /// Set while the client waits for the server to settle the fight; a broken link then shows the
    /// reconnect wait.
    /// </summary>
    public bool m_bShowReconnectWaitingUI = false;

    /// <summary>
    /// The escorted NPC that walks its path on this map, and its id.
    /// </summary>
    public IcRole m_triggerCommand = null;
    public long escortRole = 0;

    /// <summary>
    /// Set once the camera has been placed on the player after the map loaded.
    /// </summary>
    public bool CompleteCameraAdjust = false;

    /// <summary>
    /// The fight is run and settled by the client alone (trial, expedition and other client maps).
    /// </summary>
    public bool ClientFight = false;

    /// <summary>
    /// The ground rectangle (x/z) walking is held to; empty holds nothing.
    /// </summary>
    public Rect AstarWalkArea = new Rect(0, 0, 0, 0);

    private int m_currentWave = 0;
    private bool m_bLoaded = false;
    private GameObject m_root = null;
    private IcGridGraph m_gridGraph = null;
    private IcTriggerSystem m_triggerSystem = new IcTriggerSystem();
    private float m_fightTime = 0f;

    private Dictionary<long, IcRole> m_oRoles = new Dictionary<long, IcRole>();
    private List<long> m_monsters = new List<long>();
    private Dictionary<long, CIsObject> m_dropItems = new Dictionary<long, CIsObject>();
    private Dictionary<long, IcSkillScene> m_sceneSkills = new Dictionary<long, IcSkillScene>();
    private Dictionary<int, IcEntityData> m_entityDatas = new Dictionary<int, IcEntityData>();

    /// <summary>
    /// Star goal state: reached or not, and the count the counting goals keep.
    /// </summary>
    private bool[] m_starDone = new bool[3];
    private bool[] m_starFailed = new bool[3];
    private int[] m_starCount = new int[3];

    public CBaseMap(IcMapSetting setting)
    {
        m_setting = setting;
        m_iId = setting.id;
        ResetStarEvents();
    }

    public int currentWave
    {
        get
        {
            return m_currentWave;
        }
    }

    /// <summary>
    /// Whole seconds the fight on this map has lasted.
    /// </summary>
    public int FightUseTime
    {
        get
        {
            return (int)m_fightTime;
        }
    }

    #region 载入

    /// <summary>
    /// Builds the map under parent: its root object and its walk grid. The scene content itself
    /// has nothing to load here.
    /// </summary>
    public void Load(Transform parent)
    {
        m_root = new GameObject(string.IsNullOrEmpty(m_setting.fileName) ? m_iId.ToString() : m_setting.fileName);
        if (parent != null)
        {
            CUtil.AddChild(parent, m_root.transform, true);
        }
        m_gridGraph = new IcGridGraph(Vector3.zero, GRID_SIZE, GRID_SIZE, IcSceneManager.SERVER_UNIT);
        m_fightTime = 0f;
        m_bLoaded = true;
    }

    public void Unload()
    {
        m_oRoles.Clear();
        m_monsters.Clear();
        m_dropItems.Clear();
        foreach (IcSkillScene skill in m_sceneSkills.Values)
        {
            skill.Delete();
        }
        m_sceneSkills.Clear();
        if (m_root != null)
        {
            CUtil.Destroy(m_root);
            m_root = null;
        }
        m_bLoaded = false;
    }

    public bool IsLoaded()
    {
        return m_bLoaded;
    }

    public void Update()
    {
        if (!m_bLoaded)
        {
            return;
        }
        m_fightTime += Time.deltaTime;

        List<long> ended = null;
        foreach (KeyValuePair<long, IcSkillScene> pair in m_sceneSkills)
        {
            pair.Value.Update();
            if (pair.Value.IsDelete())
            {
                if (ended == null)
                {
                    ended = new List<long>();
                }
                ended.Add(pair.Key);
            }
        }
        if (ended != null)
        {
            foreach (long id in ended)
            {
                m_sceneSkills.Remove(id);
            }
        }
    }

    /// <summary>
    /// Back in the main city after a reconnect: drops and scene skills are forgotten, the server
    /// sends them again.
    /// </summary>
    public void ClearMapForReconnect()
    {
        m_dropItems.Clear();
        foreach (IcSkillScene skill in m_sceneSkills.Values)
        {
            skill.Delete();
        }
        m_sceneSkills.Clear();
        m_bShowReconnectWaitingUI = false;
    }

    #endregion

    #region 类型

    public eMapType GetMapType()
    {
        return m_setting.mapType;
    }

    public int GetMapTypeSub()
    {
        return (int)m_setting.subType;
    }

    public bool IsMainCityMap()
    {
        return m_setting.mapType == eMapType.MAP_TYPE_CITY;
    }

    public bool IsWorldMap()
    {
        return m_setting.mapType == eMapType.WorldMap;
    }

    /// <summary>
    /// A dungeon instanced for the player alone, its fight run on the client.
    /// </summary>
    public bool IsClientDungeonMap()
    {
        return m_setting.mapType == eMapType.eMapType_dungeon;
    }

    public bool IsTeamMap()
    {
        return m_setting.mapType == eMapType.eMapType_dungeon_team;
    }

    public bool IsNormalTeamMap()
    {
        return IsTeamMap() && m_setting.subType == eMapTypeSub.eMapTypeSub_Dungeon;
    }

    public bool IsDungeonMap()
    {
        return m_setting.IsDungeonMap();
    }

    /// <summary>
    /// A story stage settled by the server (not a client-only fight).
    /// </summary>
    public bool IsNormalClientDungeonMap()
    {
        return IsDungeonMap() && !ClientFight;
    }

    public bool IsTaskMap()
    {
        return m_setting.IsTaskMap();
    }

    public bool IsYuanZhengMap()
    {
        return m_setting.IsYuanZhengMap();
    }

    public bool IsShiLianMap()
    {
        return m_setting.IsShiLianMap();
    }

    public bool IsYuanZhengOrShiLianMap()
    {
        return IsYuanZhengMap() || IsShiLianMap();
    }

    public bool IsSkillShowMap()
    {
        return m_setting.IsSkillShowMap();
    }

    public bool IsChallengeMap()
    {
        return m_setting.IsChallengeMap();
    }

    public bool IsCourageSeaMap()
    {
        return m_setting.IsCourageSeaMap();
    }

    public bool IsGuildLuanZhanMap()
    {
        return m_setting.IsGuildMap();
    }

    public bool IsWorldBossMap()
    {
        return m_setting.subType == eMapTypeSub.MapSub_WorldBoss;
    }

    public bool IsArenaMap()
    {
        return m_setting.subType == eMapTypeSub.eMapTypeSub_Arena;
    }

    public bool IsArenaTowerMap()
    {
        return m_setting.subType == eMapTypeSub.eMapTypeSub_ArenaTower;
    }

    /// <summary>
    /// A floor of the trial tower, fought wave by wave.
    /// </summary>
    public bool IsLouMap()
    {
        return m_setting.subType == eMapTypeSub.eMapTypeSub_Lou;
    }

    public bool IsEscortMap()
    {
        return m_setting.subType == eMapTypeSub.eMapTypeSub_Escort;
    }

    public bool IsBornMap()
    {
        return m_setting.subType == eMapTypeSub.eMapTypeSub_Born;
    }

    public bool IsNewGuideMap()
    {
        return m_iId == NEW_GUIDE_MAP_ID;
    }

    /// <summary>
    /// The opening story map shown at the first login.
    /// </summary>
    public bool IsFirstLoginShowMap()
    {
        return m_iId == Const.FisrtStroyMapId;
    }

    /// <summary>
    /// A time-limited map whose monsters are drawn at random.
    /// </summary>
    public bool IsRandomMap()
    {
        return m_setting.randomTypeId > 0;
    }

    public bool IsHpSkillMap()
    {
        return m_setting.IsStateAttr((long)eMapStateAttr.eMapStateAttr_HpSkill);
    }

    /// <summary>
    /// Only the fighting role enters this map, without the other servants.
    /// </summary>
    public bool IsOnlyFightRoleMap()
    {
        return m_setting.IsStateAttr((long)eMapStateAttr.eMapStateAttr_OnlyFightRole);
    }

    /// <summary>
    /// The map rates the fight with star goals.
    /// </summary>
    public bool IsStarEventMap()
    {
        foreach (stStarEvent ev in m_setting.m_pStarEvent)
        {
            if (ev != null && ev.m_eType != eStarEventType.EventMax)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 角色

    public void AddRole(IcRole role)
    {
        if (role == null)
        {
            return;
        }
        m_oRoles[role.GetId()] = role;
        role.SetMap(this);
    }

    public void RemoveRole(long roleId)
    {
        IcRole role;
        if (m_oRoles.TryGetValue(roleId, out role))
        {
            m_oRoles.Remove(roleId);
            role.LeaveMap(this);
        }
    }

    public IcRole GetRole(long roleId)
    {
        IcRole role = null;
        m_oRoles.TryGetValue(roleId, out role);
        return role;
    }

    /// <summary>
    /// The roles on this map.
    /// </summary>
    public List<IcRole> GetRoles()
    {
        return new List<IcRole>(m_oRoles.Values);
    }

    /// <summary>
    /// Counts the role as one of the monsters to beat on this map.
    /// </summary>
    public void AddMonster(long roleId)
    {
        if (!m_monsters.Contains(roleId))
        {
            m_monsters.Add(roleId);
        }
    }

    private IcRole GetMonster(long roleId)
    {
        return CGameWorld.GetRoleManager().GetRole(roleId);
    }

    public bool IsMonsterAllDead()
    {
        foreach (long id in m_monsters)
        {
            IcRole monster = GetMonster(id);
            if (monster != null && monster.IsAlive())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Kills every monster still standing (with its death animation when bAni).
    /// </summary>
    public void MakeMonsterAllDead(bool bAni)
    {
        foreach (long id in m_monsters)
        {
            IcRole monster = GetMonster(id);
            if (monster != null && monster.IsAlive())
            {
                monster.Dead(bAni);
            }
        }
    }

    /// <summary>
    /// Starts or stops the AI of every monster.
    /// </summary>
    public void MakeMonsterAI(bool bEnable)
    {
        foreach (long id in m_monsters)
        {
            IcRole monster = GetMonster(id);
            if (monster != null)
            {
                monster.SetControlledByAI(bEnable);
            }
        }
    }

    /// <summary>
    /// The creature record of the map's boss, or null.
    /// </summary>
    public IcRoleInfo GetMonsterBoss()
    {
        foreach (long id in m_monsters)
        {
            IcRole monster = GetMonster(id);
            if (monster != null && monster.GetRoleInfo() != null && monster.GetRoleInfo().GetPlayerType() == ERoleType.EROLE_BOSS)
            {
                return monster.GetRoleInfo();
            }
        }
        return null;
    }

    /// <summary>
    /// Places an entity's data on the map (the fight's enemies as the server names them).
    /// </summary>
    public void AddEntityData(IcEntityData data)
    {
        m_entityDatas[data.handleId] = data;
    }

    public IcEntityData GetEntityData(int handleId)
    {
        IcEntityData data = null;
        m_entityDatas.TryGetValue(handleId, out data);
        return data;
    }

    #endregion

    #region 掉落和场景技能

    /// <summary>
    /// An item lying on the ground of the map (dropped by the server; bFromDungeon when it comes
    /// from the dungeon's own drops).
    /// </summary>
    public void AddDropItem(CIsObject pItem, bool bFromDungeon = false)
    {
        if (pItem != null)
        {
            m_dropItems[pItem.m_oId] = pItem;
        }
    }

    public void RemoveDropItem(long id)
    {
        m_dropItems.Remove(id);
    }

    /// <summary>
    /// A client scene skill (an area effect on the ground); it starts at once.
    /// </summary>
    public void AddSceneSkill(IcSkillScene skill)
    {
        if (skill == null)
        {
            return;
        }
        RemoveSceneSkill(skill.m_oId);
        m_sceneSkills[skill.m_oId] = skill;
        skill.Init();
    }

    /// <summary>
    /// A scene skill the server placed: skill type skillTypeId at server position (posX, posY),
    /// cast from (casterX, casterY).
    /// </summary>
    public void AddSceneSkill(long id, int skillTypeId, int posX, int posY, int casterX, int casterY)
    {
        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(skillTypeId);
        if (skill == null)
        {
            IcLog.LogWarning(string.Format("scene skill {0} not found.", skillTypeId));
            return;
        }
        IcSkillScene sceneSkill = skill.CreateSceneSkill();
        if (sceneSkill == null)
        {
            return;
        }
        sceneSkill.m_oId = id;
        sceneSkill.mPosition = CGameWorld.GetSceneManager().GetPosition(posX, posY);
        sceneSkill.m_casterEndPosition = CGameWorld.GetSceneManager().GetPosition(casterX, casterY);
        AddSceneSkill(sceneSkill);
    }

    public void RemoveSceneSkill(long id)
    {
        IcSkillScene skill;
        if (m_sceneSkills.TryGetValue(id, out skill))
        {
            skill.Delete();
            m_sceneSkills.Remove(id);
        }
    }

    #endregion

    #region 寻路

    public IcGridGraph GetGridGraph()
    {
        return m_gridGraph;
    }

    public IcTriggerSystem GetTriggerSystem()
    {
        return m_triggerSystem;
    }

    /// <summary>
    /// True when position is walkable and inside the walk area; otherwise posOut is the nearest
    /// such point (position itself when there is none near).
    /// </summary>
    public bool IsPositionReachable(Vector3 position, out Vector3 posOut)
    {
        posOut = position;
        bool bInArea = AstarWalkArea.width <= 0 || AstarWalkArea.height <= 0
            || AstarWalkArea.Contains(new Vector2(position.x, position.z));
        bool bWalkable = m_gridGraph == null || m_gridGraph.IsWalkable(position);
        if (bInArea && bWalkable)
        {
            return true;
        }

        Vector3 pos = position;
        if (!bInArea)
        {
            pos.x = Mathf.Clamp(pos.x, AstarWalkArea.xMin, AstarWalkArea.xMax);
            pos.z = Mathf.Clamp(pos.z, AstarWalkArea.yMin, AstarWalkArea.yMax);
        }
        if (m_gridGraph != null && !m_gridGraph.IsWalkable(pos))
        {
            int x, z, nx, nz;
            m_gridGraph.WorldToCell(pos, out x, out z);
            if (m_gridGraph.FindNearestWalkable(x, z, 8, out nx, out nz))
            {
                Vector3 cell = m_gridGraph.CellToWorld(nx, nz);
                pos.x = cell.x;
                pos.z = cell.z;
            }
        }
        posOut = pos;
        return false;
    }

    #endregion

    #region 波次

    /// <summary>
    /// The monsters of wave (expedition floors and the trial tower's floors take theirs from the
    /// trial manager, a dungeon the client fights alone its level's), or null.
    /// </summary>
    private stMonsterWave GetWave(int wave)
    {
        if (IsYuanZhengMap())
        {
            stYuanZhengMonster monsters = CGameWorld.GetTrialManager().GetYuanZhengMonsters(wave);
            if (monsters != null && monsters.m_iMapId == m_iId)
            {
                return monsters.m_Monster;
            }
        }
        stTrialLvl floor;
        if (IsLouMap() && CGameWorld.GetTrialManager().GetTrialLevel(wave, out floor))
        {
            return floor.m_Monster;
        }
        if (IsDungeonMap() && ClientFight && wave == 1)
        {
            return CGameWorld.GetSceneManager().GetLevelMonsters(m_iId);
        }
        return null;
    }

    /// <summary>
    /// Hides (bHide) or shows the map's level, as between two waves.
    /// </summary>
    public void HideLevel(bool bHide)
    {
        if (m_root != null)
        {
            m_root.SetActive(!bHide);
        }
    }

    /// <summary>
    /// Makes wave the current wave and spawns its monsters; the fight ends with the death of its
    /// last one.
    /// </summary>
    public void LoadWave(int wave)
    {
        m_currentWave = wave;
        HideLevel(false);
        stMonsterWave monsters = GetWave(wave);
        if (monsters == null)
        {
            return;
        }
        IcRole last = null;
        foreach (stMonsterCluster cluster in monsters.clusters)
        {
            foreach (stMonsterData data in cluster.datas)
            {
                Vector3 pos = CGameWorld.GetSceneManager().GetPosition(data.x, data.z);
                IcRole monster = CGameWorld.GetRoleManager().CreateRole(data.typeId, pos, Quaternion.identity);
                if (monster != null)
                {
                    AddRole(monster);
                    AddMonster(monster.GetId());
                    last = monster;
                }
            }
        }
        if (last != null)
        {
            IcEntityData end = new IcEntityData();
            end.SetData("slowMotion", "1");
            last.SetExtraData(end);
        }
    }

    /// <summary>
    /// Starts the expedition floor over: the monsters are cleared and the first wave comes again.
    /// </summary>
    public void ResetYuanZheng()
    {
        foreach (long id in m_monsters)
        {
            CGameWorld.GetRoleManager().DestroyRole(id);
        }
        m_monsters.Clear();
        m_fightTime = 0f;
        ResetStarEvents();
        int passIndex = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengPass);
        LoadWave(passIndex);
    }

    /// <summary>
    /// The expedition fight is over (won or lost).
    /// </summary>
    public void YuanZhengEnd(bool bWin)
    {
        CGameWorld.MainRole().SendYuanZhengEnd(m_currentWave, bWin);
    }

    /// <summary>
    /// The trial tower's floor (the current wave) is won: the server pays it and answers with the
    /// floor (EVENT_C_QUICK_TOWER), then the next floor comes.
    /// </summary>
    public void LouEnd()
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket cmd = pNet.BeginWrite();
        cmd.WriteShort(977);
        cmd.WriteByte((sbyte)EActSubCmd.EActSubCmd_TowerFloor);
        cmd.WriteShort((short)m_currentWave);
        if (pNet.Send(cmd))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLouEnd);
        }
    }

    /// <summary>
    /// The hero trial fight is over (won or lost).
    /// </summary>
    public void ShiLianEnd(bool bWin)
    {
        CGameWorld.MainRole().SendShiLianEnd(m_iId, bWin);
    }

    #endregion

    #region 星级评定

    private void ResetStarEvents()
    {
        for (int i = 0; i < m_starDone.Length; i++)
        {
            stStarEvent ev = GetStarEvent(i);
            m_starDone[i] = ev != null && ev.m_iDefault != 0;
            m_starFailed[i] = false;
            m_starCount[i] = 0;
        }
    }

    private stStarEvent GetStarEvent(int index)
    {
        if (m_setting.m_pStarEvent == null || index < 0 || index >= m_setting.m_pStarEvent.Length)
        {
            return null;
        }
        return m_setting.m_pStarEvent[index];
    }

    /// <summary>
    /// Something the star goals of type eType watch happened, with its values.
    /// </summary>
    public void DoStarEvent(eStarEventType eType, int iValue1, int iValue2)
    {
        for (int i = 0; i < m_starDone.Length; i++)
        {
            stStarEvent ev = GetStarEvent(i);
            if (ev == null || ev.m_eType != eType)
            {
                continue;
            }
            switch (eType)
            {
                case eStarEventType.EventPassMap:
                    m_starDone[i] = iValue1 == m_iId;
                    break;
                case eStarEventType.EventKillMonster:
                case eStarEventType.EventKillBox:
                case eStarEventType.EventHeroZhen:
                    if (iValue1 == ev.m_iValue1)
                    {
                        m_starDone[i] = true;
                    }
                    break;
                case eStarEventType.EventHeroDead:
                case eStarEventType.EventJiGuanDamage:
                    // Reached while fewer than m_iValue1 happened.
                    m_starCount[i]++;
                    m_starDone[i] = m_starCount[i] < ev.m_iValue1;
                    break;
                case eStarEventType.EventNpc:
                    if (iValue1 == ev.m_iValue1)
                    {
                        m_starCount[i]++;
                        m_starDone[i] = m_starCount[i] < ev.m_iValue2;
                    }
                    break;
                case eStarEventType.EventPlayerHp:
                    // Once the player fell below m_iValue2 percent the goal is lost.
                    if (iValue1 < ev.m_iValue2)
                    {
                        m_starFailed[i] = true;
                    }
                    m_starDone[i] = !m_starFailed[i];
                    break;
                case eStarEventType.EventBossTime:
                    if (iValue1 == ev.m_iValue1 && iValue2 <= ev.m_iValue2)
                    {
                        m_starDone[i] = true;
                    }
                    break;
                default:
                    m_starDone[i] = true;
                    break;
            }
        }
    }

    public sbyte GetFinishedStarEventNum()
    {
        sbyte num = 0;
        for (int i = 0; i < m_starDone.Length; i++)
        {
            if (GetStarEvent(i) != null && m_starDone[i])
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// The text of star goal index, green when reached, gray otherwise.
    /// </summary>
    public string GetStarEventState(int index)
    {
        stStarEvent ev = GetStarEvent(index);
        if (ev == null)
        {
            return string.Empty;
        }
        return IcColorDB.GetColorFormatStr(m_starDone[index] ? IcColorDB.green : IcColorDB.gray, ev.GetName(m_setting));
    }

    #endregion
}
