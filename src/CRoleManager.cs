/*
 * Keeps every live role in a table keyed by role id, builds roles of the right subclass from type
 * templates, picks skill targets by distance, cone, rectangle and hit points, and answers lookups
 * into many configuration tables filled by InitAll. InitAll reads each table from a CSV or JSON
 * resource in a fixed order, because later loaders look up models, templates and animator data
 * that earlier ones stored, and it drops the parsed animator data once the models are
 * post-processed. Roles enter through CreateRole and AddRole, which also hand them to the current
 * map. Roles marked for deletion are collected by the next Update, which removes and destroys them
 * before updating the rest. The scene queries and target selectors return shared cached lists, so
 * each call overwrites the previous result, and the remaining methods write small command packets
 * to the map connection or read them back into roles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class CRoleManager
{
    /// <summary>
    /// Axis codes returned by GetAxisBaseButtonGuide and compared by the HorizontalButtonGuides and
    /// VerticalButtonGuides properties; GetMaxGuideIdButtonBaseLvl treats any other value, such as
    /// -1, as no axis and returns null.
    /// </summary>
    private const int HORIZONTAL_INDEX = 0;
    private const int VERTICAL_INDEX = 1;

    /// <summary>
    /// Guide id limits for the two axes: GetAxisBaseButtonGuide puts guide ids below 6 on the
    /// horizontal axis and ids from 11 up to but not including MAX_VERTICAL_NUM on the vertical
    /// one, so ids 6 to 10 and 15 or more belong to neither.
    /// </summary>
    private const int MAX_HORIZONTAL_NUM = 6;
    private const int MAX_VERTICAL_NUM = 15;

    /// <summary>
    /// Number of chapter lists in m_vvMiJing; land ids 1 to 13 map to indexes 0 to 12. AddMapMijng
    /// rejects land ids outside that range, while GetLandMijing falls back to land 1.
    /// </summary>
    public const int MAX_CHAP_NUM = 13;

    /// <summary>
    /// Vertical growth applied to role bounds by the _ExtendY hit tests. Bounds.Expand adds the
    /// amount to the full size, so a box 2 high becomes 12 high, reaching 5 further above and 5
    /// further below its centre, while X and Z stay unchanged.
    /// </summary>
    private static readonly Vector3 s_RoleTouchingExpandAmount = new Vector3(0f, 10f, 0f);

    // 角色表
    private Dictionary<long, IcRole> m_oRole = new Dictionary<long, IcRole>();
    /// <summary>
    /// Scratch list for Update: deleted roles are collected here first and removed afterwards,
    /// because removing entries from m_oRole while enumerating its Values would make the enumerator
    /// throw. It is cleared at the start of every Update, so it carries nothing between calls.
    /// </summary>
    private List<IcRole> m_deleteRoleCache = new List<IcRole>(); // 删除角色缓存

    // 场景中角色
    private List<IcRole> m_sceneRoleCache = new List<IcRole>();
    /// <summary>
    /// Reused result lists: GetSceneRole, GetNpcRole and the three target selectors clear and
    /// refill them on each call and return the same instance, so a caller that keeps a returned
    /// list sees its contents change on the next call.
    /// </summary>
    private List<IcRole> m_npcRoleCache = new List<IcRole>();
    private List<IcRole> m_inRangeRoleCache = new List<IcRole>();
    /// <summary>
    /// Candidates keyed by priority and kept in ascending key order, so the lowest distance score
    /// or hit point rate comes first. SortedList rejects duplicate keys, which is why every insert
    /// goes through AddToRoleCacheSorted.
    /// </summary>
    private SortedList<float, IcRole> m_inRangeRoleCacheSorted = new SortedList<float, IcRole>();

    // 角色基本信息
    private SortedList<int, IcRoleInfo> m_oCreatureTP = new SortedList<int, IcRoleInfo>();
    /// <summary>
    /// Templates whose player type is servant, appended in load order by AppendCreatureTP next to
    /// the full table m_oCreatureTP, a SortedList keyed by type id. GetAllServantTP hands out this
    /// list itself rather than a copy.
    /// </summary>
    private List<IcRoleInfo> m_oServantTP = new List<IcRoleInfo>();

    // 各等级对应玩家经验
    private int[] g_iLevelExe = new int[91];
    /// <summary>
    /// Per-level gains read from the same rows as g_iLevelExe; all three arrays hold 91 entries,
    /// one per row of the level table, with the row for level n stored at index n - 1.
    /// </summary>
    private int[] g_iPaoDianExe = new int[91];
    private int[] g_iFavorExe = new int[91];

    // 各职业升级加点
    public static int[][][] g_LevelAttr = new int[3][][];
    /// <summary>
    /// Monster templates indexed by difficulty 0 to 8 and level 0 to 100. LoadMonLvlInfo fills
    /// exactly 100 of the 101 level slots per difficulty, each at a distinct level, so exactly one
    /// slot of each difficulty stays null and GetMonLvl can return null for it.
    /// </summary>
    private IcRoleInfo[,] m_oMonLvlCre = new IcRoleInfo[9, 101];//怪物战力

    // 模型
    private Dictionary<int, IcRoleModel> m_oRoleModel = new Dictionary<int, IcRoleModel>();

    // 角色展示
    private Dictionary<int, IcRoleShowData> m_oRoleShow = new Dictionary<int, IcRoleShowData>();

    // AnimatorController运行时资源加载信息，key是AssetPath。
    private Dictionary<string, IcRuntimeAnimatorControllerInfo> m_runtimeAnimatorControllerInfo = new Dictionary<string, IcRuntimeAnimatorControllerInfo>();

    // 职业表
    private stJunXianInfo[] m_pAllJunXian = new stJunXianInfo[(int)EDeJunXianId.EDJ_Max];

    // 的玩家身上显示的军衔
    public int[] m_pJunXianSkill = new int[4];

    /// <summary>
    /// Parsed animator description from InitAnimatorInfo. It is only needed while InitAll loads
    /// models and controllers and is set back to null afterwards, so later misses in
    /// GetRuntimeAnimatorControllerInfo can no longer be resolved from it.
    /// </summary>
    private IcAnimatorInfo m_animatorInfo;
    // AnimatorController，key是坐骑模型类型
    private Dictionary<int, IcRuntimeAnimatorControllerInfo> m_animatorController = new Dictionary<int, IcRuntimeAnimatorControllerInfo>();
    // npcPath
    private SortedList<int, IcNPCPath> m_npcPath = new SortedList<int, IcNPCPath>();
    
    // 品质
    public static int[] g_oZhanLiFen = new int[(int)EQzlLvl.Max];
    /// <summary>
    /// Quality rows indexed by quality 0 to stQualityLvlInfo.Max - 1, filled by LoadRoleQuality
    /// with row i at index i and read through GetQualityLvl.
    /// </summary>
    private stQualityLvlInfo[] m_oRoleQuality = new stQualityLvlInfo[(int)stQualityLvlInfo.Max];
    
    // 分解
    private stDecomposeInfo[] m_oRoleDecompose = new stDecomposeInfo[(int)stDecomposeInfo.Max];

    // 招募侠客
    public Dictionary<int, IcRoleInfo> m_oAllZhaoJiang = new Dictionary<int, IcRoleInfo>();
    // 招募侠客物品 （ 注：一个物品刷一个侠客，一个侠客可对应多个侠的物品 例如心怡（1211，1212，1213，1201合刷）
    public Dictionary<int, IcRoleInfo> m_oAllZhaoItem = new Dictionary<int, IcRoleInfo>();

    // 随机姓名
    public List<IcPlayerName> m_oAllPlayerName = new List<IcPlayerName>();

    // 分级引导
    public List<IcGradeGuild> m_oAllGradeGuild = new List<IcGradeGuild>();

    // 功能按钮引导开放
    public List<IcButtonGuide> m_oAllButtonGuide = new List<IcButtonGuide>();

    /// <summary>
    /// Reused result lists behind the HorizontalButtonGuides and VerticalButtonGuides properties;
    /// every read of a property clears and refills its list.
    /// </summary>
    private List<IcButtonGuide> m_horizontalButtonGuides = new List<IcButtonGuide>(); // 横轴
    private List<IcButtonGuide> m_verticalButtonGuides = new List<IcButtonGuide>();   // 竖轴

    // NPC对话内容
    public List<IcNPCDialog> m_oAllNpcDialog = new List<IcNPCDialog>();

    // 密境
    private Dictionary<int, stMiJingData> m_oMiJing = new Dictionary<int, stMiJingData>();
    /// <summary>
    /// One list per chapter, created by InitMiJing; until then every element is null, so
    /// GetLandMijing returns null before loading.
    /// </summary>
    private List<stMiJingData>[] m_vvMiJing = new List<stMiJingData>[MAX_CHAP_NUM];

    //小助手祭祀武将列表
    public List<int> m_assistantRoles = new List<int>();
    //小助手列表
    public List<int> m_assistantLevel = new List<int>();
    //小助手属性
    public List<StAssistantProperty> m_assistantProperty = new List<StAssistantProperty>();

    /// <summary>
    /// Replaced by a new instance on every InitAllTaskNpc call and returned as is by GetTaskNpcPos;
    /// it stays null until that load has run.
    /// </summary>
    private NpcPosInfoData m_npcPosInfoData;

    #region 角色表

    /// <summary>
    /// Returns null for an unknown id, since TryGetValue leaves the out value at its default.
    /// </summary>
    public IcRole GetRole(long roleId)
    {
        IcRole value;
        m_oRole.TryGetValue(roleId, out value);
        return value;
    }

    /// <summary>
    /// Linear scan of every role; when several roles share a data id, the first one met in the
    /// dictionary's enumeration order wins. Null entries are skipped, and null is returned when
    /// nothing matches.
    /// </summary>
    public IcRole GetRoleByDataId(long dataId)
    {
        foreach (var role in m_oRole.Values)
        {
            if (role == null) continue;

            if (role.m_iDataId == dataId)
                return role;
        }
        // 未找到
        return null;
    }

    /// <summary>
    /// String.Compare without options compares by the current culture rather than ordinally; the
    /// first match in enumeration order is returned, or null.
    /// </summary>
    public IcRole GetRoleByName(string szName)
    {
        foreach (var role in m_oRole.Values)
        {
            if (role == null) continue;

            if (String.Compare(role.GetName(), szName) == 0)
                return role;
        }
        // 未找到
        return null;
    }

    /// <summary>
    /// Handles 0 and 1 are answered without looking at the table: 0 gives the main role's born
    /// servant and 1 the current fight role, so a stored role carrying either handle is never
    /// returned here. Every other handle is found by a linear scan, first match in enumeration
    /// order.
    /// </summary>
    public IcRole GetRoleByHandleId(int iHandle)
    {
        if (iHandle == 0)
            return CGameWorld.MainRole().GetBornServant();
        else if (iHandle == 1)
            return CGameWorld.FightRole();

        foreach (var role in m_oRole.Values)
        {
            if (role == null) continue;

            if (role.m_iHandleId == iHandle)
                return role;
        }
        // 未找到
        return null;
    }

    /// <summary>
    /// For the main role's own id the fight role is returned instead of the table entry; any other
    /// id is a plain table lookup and may give null.
    /// </summary>
    public IcRole GetFightRole(long roleId)
    {
        IcRole role = null;
        if (roleId == CGameWorld.MainRole().GetId())
        {
            role = CGameWorld.FightRole();
        }
        else
        {
            role = GetRole(roleId);
        }

        return role;
    }

    /// <summary>
    /// A role whose id is already present replaces the old one: the old entry is removed before
    /// DestroyRole runs on it, and the new role is then added, so Add never meets a duplicate key.
    /// The map call runs whenever a map exists, whether or not anything was stored in the table.
    /// </summary>
    public void AddRole(IcRole role)
    {
        if (role != null)
        {
            long iId = role.m_iId;
            IcRole oldRole = GetRole(iId);
            if (oldRole != null)
            {
                m_oRole.Remove(iId);
                oldRole.DestroyRole();
            }
            // 新角色添加
            m_oRole.Add(iId, role);
        }
        // 添加到场景
        if (CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().AddRole(role);
        }
    }

    /// <summary>
    /// Detaches a role from the table and the current map without destroying it; Update calls
    /// DestroyRole right after this. An unknown id leaves the table unchanged.
    /// </summary>
    public void RemoveRole(long roleId)
    {
        m_oRole.Remove(roleId);

        // 从场景中移除
        if (CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().RemoveRole(roleId);
        }
    }

    // 角色去初始化并移除
    public void DestroyRole(long roleId)
    {
        // Unlike RemoveRole, this destroys the role and takes it out of the table but does not ask
        // the map to remove it. Unknown ids do nothing.
        IcRole role = GetRole(roleId);

        if (role != null)
        {
            m_oRole.Remove(roleId);
            role.DestroyRole();
        }
    }

    // 角色删除 (在下一次Manager.update的时候才会真正的删除角色)
    public void DeleteRoleByHandleId(int iHandle)
    {
        // Handle 0 is refused because GetRoleByHandleId would resolve it to the main role's born
        // servant. Other handles only mark the role; it stays in the table until Update removes
        // and destroys it on its next pass.
        if (iHandle == 0)
            return;

        IcRole role = GetRoleByHandleId(iHandle);
        if (role != null)
            role.Delete();
    }

    // 重新登陆前清除同步角色信息
    public void RemoveRolesForReconnect()
    {
        // Only roles with m_bSyncByBeginSee set are marked for deletion; marking does not change
        // the dictionary, so the enumeration stays valid, and the roles leave the table on the
        // next Update.
        foreach (var role in m_oRole.Values)
        {
            if (role == null) continue;

            if (role.m_bSyncByBeginSee)
            {
                role.Delete();
            }
        }
    }

    /// <summary>
    /// Runs in two passes: roles reporting IsDelete are collected, then removed from the table and
    /// map and destroyed, and only after that are the remaining roles updated, so a deleted role
    /// gets no further Update call.
    /// </summary>
    public void Update()
    {
        // 1. 删除
        m_deleteRoleCache.Clear();
        foreach (var role in m_oRole.Values)
        {
            if (role == null) continue;

            if (role.IsDelete())
            {
                m_deleteRoleCache.Add(role);
            }
        }
        // Removal happens outside the enumeration above. RemoveRole takes the role off the table
        // and the map first, then DestroyRole tears it down.
        for (int i = 0, iLen = m_deleteRoleCache.Count; i < iLen; i++)
        {
            IcRole role = m_deleteRoleCache[i];
            if (role != null)
            {
                RemoveRole(role.GetId());
                role.DestroyRole();
            }
        }
        // 2. 更新
        foreach (var role in m_oRole.Values)
        {
            // The table was just pruned, so every role updated here has passed the deletion check
            // of this same call.
            if(role != null)
                role.Update();
        }
    }

    #endregion

    #region 角色工厂
    
    // 创建角色（自动生成唯一id）
    public IcRole CreateRole(int iRoleType)
    {
        // Passes id 0, which the full overload replaces with a generated id. The role is neither
        // main role nor servant and bAddToManager is false, so it is registered with the entity
        // manager but not placed in this table or on the map.
        return CreateRole(iRoleType, 0, false, false, false);
    }

    // 创建角色
    public IcRole CreateRole(int iRoleType, long iRoleId, bool bDeduceServant = false)
    {
        // With bDeduceServant the servant flag comes from the template's player type, so a servant
        // template yields an IcServant; otherwise the flag stays false. The role is always added
        // to the manager, because the called overload defaults bAddToManager to true.
        bool bServant = false;
        if (bDeduceServant)
        {
            IcRoleInfo tempRole = FindCreatureTP(iRoleType);
            if (tempRole != null && tempRole.GetPlayerType() == ERoleType.EROLE_SERVANT)
            {
                bServant = true;
            }
        }
        
        return CreateRole(iRoleType, iRoleId, false, bServant);
    }
    
    public IcRole CreateRole(int iRoleType, long iRoleId, bool bMainRole, bool bServant, bool bAddToManager = true)
    {
        IcRole role = null;
        // Main factory path: look up the template, build the subclass, Init it from the template,
        // fix its id, create its containers, copy its display equipment, register it with the
        // entity manager and optionally add it to the table and map. An unknown type id logs a
        // warning and returns null.
        IcRoleInfo roleInfo = FindCreatureTP(iRoleType);
        if (roleInfo != null)
        {
            role = CreateRole(roleInfo.GetPlayerType(), bMainRole, bServant);
            if (role != null)
            {
                // Init runs before m_iId is assigned, so at this point the role still has its
                // default id.
                role.Init(roleInfo);
                // Ids below 1 count as unset and are replaced with a new id from the application,
                // so callers may pass 0 to get a fresh one.
                if (iRoleId < 1)
                {
                    iRoleId = CGameWorld.GetApp().CreateId();
                }
                role.m_iId = iRoleId;
                role.InitContainer(bMainRole);

                // 4. 初始化外观
                if (roleInfo.GetRoleShowData() != null && roleInfo.GetRoleShowData().showEquipTable != null)
                {
                    // Array.CopyTo writes the template's whole equipment table into m_showType
                    // from index 0 and throws if m_showType is shorter; InitRoleShow builds these
                    // tables with 7 entries.
                    roleInfo.GetRoleShowData().showEquipTable.CopyTo(role.m_showType, 0);
                }
                // Registration happens whether or not the role joins this table, so arena
                // opponents and servant copies made with bAddToManager false are still known to
                // the entity manager.
                CGameWorld.GetEntityManager().RegisterEntity(role);
                if (bAddToManager)
                {
                    AddRole(role);
                }
            }
            else
            {
                IcLog.LogWarning(string.Format("CreateRole type {0} failed.", roleInfo.GetPlayerType()));
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("role {0} not found.", iRoleType));
        }

        return role;
    }

    private IcRole CreateRole(ERoleType eRoleType, bool bMainRole, bool bServant)
    {
        // Flags win over the type: bMainRole gives IcPlayer, then bServant gives IcServant.
        // Otherwise types from EROLE_MONSTER up to but not including EROLE_BATTLESTATION, plus
        // EROLE_COLLECTION, give IcMonster, EROLE_TRAP gives IcTrap, and every other type a plain
        // IcRole.
        IcRole role = null;

        if (bMainRole)
        {
            role = new IcPlayer();
        }
        else if (bServant)
        {
            role = new IcServant();
        }
        else if (((int)eRoleType >= (int)ERoleType.EROLE_MONSTER && (int)eRoleType < (int)ERoleType.EROLE_BATTLESTATION) || eRoleType == ERoleType.EROLE_COLLECTION)
        {
            role = new IcMonster();
        }
        else if (eRoleType == ERoleType.EROLE_TRAP)
        {
            role = new IcTrap();
        }
        else
        {
            role = new IcRole();
        }

        return role;
    }


    // 创建角色
    public IcRole CreateRole(int iRoleType, float positionX, float positionZ, float rotationY, int iHandle)
    {
        // The Y coordinate is always set to -10 whatever the caller passes, and the rotation is a
        // yaw of rotationY degrees about the Y axis only.
        Vector3 position = new Vector3(positionX, -10.0f, positionZ);
        Quaternion rotation = Quaternion.Euler(0, rotationY, 0);
        
        return this.CreateRole(iRoleType, position, rotation, iHandle);
    }

    // 创建角色
    public IcRole CreateRole(int iRoleType, Vector3 position, Quaternion rotation)
    {
        // Handle 0 means no handle, so the uniqueness check in the next overload is skipped.
        return CreateRole(iRoleType, position, rotation, 0);
    }
    
    public IcRole CreateRole(int iRoleType, Vector3 position, Quaternion rotation, int iHandle)
    {
        // Negative handles are rejected, and a nonzero handle must not already resolve to a role.
        // Since GetRoleByHandleId answers handle 1 with the fight role, handle 1 is refused
        // whenever a fight role exists. On rejection an error is logged and null returned without
        // creating anything.
        if (iHandle < 0)
        {
            IcLog.LogError(string.Format("CreateRole handleId = {0} (< 0 not support).", iHandle));
            return null;
        }
        if (iHandle != 0)
        {
            IcRole roleByHandle = GetRoleByHandleId(iHandle);
            if (roleByHandle != null)
            {
                IcLog.LogError(string.Format("CreateRole handle {0} duplicate.", iHandle));
                return null;
            }
        }
        
        // A fresh id is always generated, and creation goes through the overload that adds the
        // role to the table and map. Handle, AI and the initial pose are applied afterwards;
        // position and rotation are only stored in m_initPosition and m_initRotation, not applied
        // to a transform here.
        long iRoleId = CGameWorld.GetApp().CreateId();
        IcRole role = CreateRole(iRoleType, iRoleId);
        if (role != null)
        {
            role.m_iHandleId = iHandle;
            role.InitAI();

            role.m_initPosition = position;
            role.m_initRotation = rotation;
        }

        return role;
    }

    #endregion

    #region 辅助接口

    public void SetRolePath( int handleId, int pathId )
    {
        // Both lookups run before the checks; a missing role or a missing path logs a warning and
        // leaves the role's path unchanged.
        IcRole npc = GetRoleByHandleId( handleId );
        IcNPCPath path = GetNPCPath( pathId );
        if( npc == null )
        {
            IcLog.LogWarning( string.Format( "role handleId = {0} not found. ", handleId ));
            return;
        }

        if( path == null )
        {
            IcLog.LogWarning( string.Format( "NPCPath {0} not found.", pathId ) );
            return;
        }

        npc.SetNPCPath( path );
    }

    #endregion
    
    #region 角色选取

    public ICollection<IcRole> GetRelatedRole(IcRole role)
    {
        // The role argument is not consulted; the live Values collection of the table is returned,
        // so adding or removing roles while a caller enumerates it makes that enumeration throw.
        return m_oRole.Values;
    }
 
   // 获取场景中角色
    public List<IcRole> GetSceneRole(bool bIncludeDead = true)
    {
        // A role counts as in the scene when it exists and has a map. With bIncludeDead false,
        // roles failing IsAlive are also dropped. The target selectors call this with true and
        // receive the same shared list.
        m_sceneRoleCache.Clear();

        foreach (var role in m_oRole.Values)
        {
            if (role != null && role.IsExist() && role.GetMap() != null)
            {
                if (!bIncludeDead && !role.IsAlive())
                    continue;

                m_sceneRoleCache.Add(role);
            }
        }

        return m_sceneRoleCache;
    }

    // 获取场景中NPC类型角色
    public List<IcRole> GetNpcRole()
    {
        // Scans every role in the table, on a map or not, keeping roles of NPC player type except
        // those with type id 2020.
        m_npcRoleCache.Clear();
        foreach (var role in m_oRole.Values)
        {
            if (role.GetPlayerType() == ERoleType.EROLE_NPC && role.GetTypeId() != 2020)
            {
                m_npcRoleCache.Add(role);
            }
        }

        return m_npcRoleCache;
    }

    // 获取场景中玩家类型角色
    public void GetPlayerRole(List<IcRole> playerList)
    {
        // Fills the caller's list with roles of player type, leaving out the main role's born
        // servant. The list is cleared first, so its earlier contents are lost.
        if (playerList == null)
            playerList = new List<IcRole>();

        playerList.Clear();
        foreach (var role in m_oRole.Values)
        {
            if (role.GetPlayerType() == ERoleType.EROLE_PLAYER && role != CGameWorld.MainRole().GetBornServant())
            {
                playerList.Add(role);
            }
        }
    }

    // 获取特定type的toRole
    public IcRole GetTypeRole(int typeId)
    {
        // Returns the first role in enumeration order whose type id matches, or null when none
        // does.
        foreach (var role in m_oRole.Values)
        {
            if (role.GetTypeId() == typeId)
            {
                return role;
            }
        }

        return null;
    }

    // 清除场景中所有角色
    public void ClearAllRole()
    {
        // Only marks roles for deletion; the table is emptied by the next Update, so every role
        // stays findable until then.
        foreach (var role in m_oRole.Values)
        {
            if (role != null)
                role.Delete();
        }
    }

    /// <summary>
    /// 求范围中的角色，极值点3个目标
    /// <para>myPos（au, av）:50, 50</para>
    /// <para>r:10</para>
    /// <para>角色1:55, 55, 距离平方:50</para>
    /// <para>角色2:58, 50, 距离平方:64</para>
    /// <para>角色3:56, 53, 距离平方:45</para>
    /// <para>角色4:54, 55, 距离平方:41</para>
    /// </summary>
    /// <param name="myPos">自己的位置</param>
    /// <param name="radius">范围半径</param>
    /// <param name="angle">圆锥的顶角，单位°，最大有效值 >0- 360</param>
    /// <param name="myForward">自己的方向</param>
    /// <param name="maxCount">最多选择数量</param>
    /// <param name="eSkillType">技能类目标的类型</param>
    /// <param name="my">自己</param>
    /// <returns></returns>
    public List<IcRole> GetTargetsInRange(Vector3 myPos, float radius, float angle, Vector3 myForward, int maxCount, eSkillEffectType eSkillType, IcRole my)
    {
        // Both shared caches are cleared first, so a list returned by an earlier call to any of
        // the three selectors is emptied here too.
        m_inRangeRoleCache.Clear();	 //目标列表
        m_inRangeRoleCacheSorted.Clear();  //临时排序列表(先把所有在范围内的放进去排好次序)

        // 参数安全
        if (angle <= 0)
            angle = 360;
        if (angle > 360)
            angle = 360;

        // Vector3.Angle gives an unsigned angle from 0 to 180, so the cone extends halfAngle to
        // each side of myForward; with angle 90 a role 40 degrees off forward is inside and one 50
        // degrees off is not. Angles of 0 or below, or above 360, were turned into 360, so
        // halfAngle 180 then accepts every direction.
        float halfAngle = angle / 2;

        // 先检索可能的目标
        List<IcRole> tempRoles = GetSceneRole(true);

        // Candidates are all scene roles including dead ones; which of them may be hit or healed
        // is decided only by CanAttackBy and CanCureBy below.
        if (tempRoles != null && tempRoles.Count > 0)
        {
            for (int i = 0; i < tempRoles.Count; i++)
            {
                IcRole role = tempRoles[i];

                if (role != null && role.IsExist())  //角色是否能选中
                {
                    // Cure keeps roles the caster may heal, Attack keeps roles it may attack, and
                    // DoubleEdge keeps either kind. Any other skill type matches nothing here and
                    // yields an empty list.
                    if (  // 只有名牌的 (十分快速)
                        (eSkillType == eSkillEffectType.Cure && role.CanCureBy(my)) || // 治疗技能
                        (eSkillType == eSkillEffectType.Attack && role.CanAttackBy(my, false)) || // 攻击技能
                        (eSkillType == eSkillEffectType.DoubleEdge && (role.CanCureBy(my) || role.CanAttackBy(my, false)))) // 吸血技能 攻击+治疗
                    {
						//如果是吸血技能  自己不能选中自己
                        if (eSkillType == eSkillEffectType.DoubleEdge && role == my)
                        {
                            // With DoubleEdge the caster can pass the heal test on itself, so it
                            // is skipped explicitly.
                            continue;
                        }
                        Vector3 p = role.GetPosition();
                        // 无视高度
                        Vector3 d = p - myPos;
                        // Height is dropped so selection works on the XZ plane only; a role 3
                        // units above the caster at the same X and Z has distance 0.
                        d.y = 0;
                        float sqrDis = d.sqrMagnitude;  // 距离平方
                        float bRadius = role.GetBRadius();
                        
                        // Distance is measured to the edge of the role's body circle, not its
                        // centre. If the caster is inside that circle the squared distance becomes
                        // 0; otherwise stepping back along d by bRadius gives (|d| - bRadius)
                        // squared. Example: d = (6, 0, 8) and bRadius 2 give (4.8, 0, 6.4) and 64,
                        // which is 8 squared.
                        if (bRadius * bRadius >= sqrDis)
                        {
                            sqrDis = 0;
                        }
                        else
                        {
                            Vector3 temp1 = d - d.normalized * bRadius;
                            sqrDis = temp1.sqrMagnitude;
                        }

                        float r2 = radius * radius;

                        // Roles whose edge is within 1 unit count as hit whatever the facing, so a
                        // target touching the caster is never lost to the cone test. Beyond that,
                        // r2 is compared with the squared edge distance, so radius 10 admits edges
                        // up to 10 away.
                        if (sqrDis < 1) // 必然在范围内
                        {
                            // For attacks the key is the squared edge distance scaled by
                            // CUtil.ConvertAndClamp01 over 0 to r2, so nearer roles sort first.
                            // Every other skill type keys by hit point rate, so the lowest rates
                            // sort first.
                            if (eSkillType == eSkillEffectType.Attack)
                            {
                                // 0-1.0 (0-1), 距离越近权值自然越大
                                sqrDis = CUtil.ConvertAndClamp01(sqrDis, 0, r2);

                                AddToRoleCacheSorted(sqrDis, role);
                            }
                            else
                            {
                                AddToRoleCacheSorted(role.GetHpRate(), role);
                            }
                        }
                        else if (sqrDis <= r2) // 可能在范围内
                        {
                            // Vector3.Angle compares myForward as given with the flattened d, so
                            // only the horizontal direction of the target matters.
                            float a2 = Vector3.Angle(myForward, d);
                            if (a2 <= halfAngle)  // 在范围内的
                            {
                                // 距离权值
                                if (eSkillType == eSkillEffectType.Attack)
                                {
                                    // 0-1.0 (0-1), 距离越近权值自然越大
                                    sqrDis = CUtil.ConvertAndClamp01(sqrDis, 0, r2);

                                    // 0-1.0 (0-1), 角度越小权值越大
                                    angle = CUtil.ConvertAndClamp01(a2, 0, halfAngle);

                                    // The attack key blends 80 percent distance score with 20
                                    // percent angle score, so distance dominates: scaled values
                                    // 0.25 and 0.5 give 0.8 * 0.25 + 0.2 * 0.5 = 0.3. The angle
                                    // parameter is reused as scratch here, but halfAngle was fixed
                                    // before the loop, so cone tests for later roles are
                                    // unchanged.
                                    sqrDis = sqrDis * 0.8f + angle * 0.2f;
                                    AddToRoleCacheSorted(sqrDis, role);
                                }
                                else
                                {
                                    AddToRoleCacheSorted(role.GetHpRate(), role);
                                }
                            }
                        }
                    }
                }
            }
        }
        // Keys ascend, so the first maxCount values are the best-ranked roles. A maxCount of 0 or
        // below always yields an empty list: either there are no candidates, or the first
        // iteration already exceeds the limit.
        if (m_inRangeRoleCacheSorted.Count <= maxCount)
        {
            m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
        }
        else
        {
            int iSelectCount = 0;
            foreach (IcRole role in m_inRangeRoleCacheSorted.Values)
            {
                ++iSelectCount;
                // The counter is checked before each add, so exactly maxCount roles are taken.
                if (iSelectCount > maxCount) break;

                m_inRangeRoleCache.Add(role);
            }
        }

        // The result is the shared m_inRangeRoleCache; a caller that keeps it past the next
        // selector call has to copy it.
        return m_inRangeRoleCache;
    }


    /// <summary>
    /// 求范围中的角色，极值点3个目标，复活操作
    /// </summary>
    /// <param name="myPos">自己的位置</param>
    /// <param name="radius">范围半径</param>
    /// <param name="angle">圆锥的顶角，单位°，最大有效值 >0- 360</param>
    /// <param name="myForward">自己的方向</param>
    /// <param name="maxCount">最多选择数量</param>
    /// <param name="my">自己</param>
    /// <returns></returns>
    public List<IcRole> GetReviveTargetsInRange(Vector3 myPos, float radius, float angle, Vector3 myForward, int maxCount, IcRole my)
    {
        // Same selection as GetTargetsInRange, with CanReviveBy as the only filter. Scene roles do
        // not have to pass IsExist here, and every accepted role, near or inside the cone, is
        // keyed by hit point rate, so the lowest rates are picked first.
        m_inRangeRoleCache.Clear();	 //目标列表
        m_inRangeRoleCacheSorted.Clear();  //临时排序列表(先把所有在范围内的放进去排好次序)

        // 参数安全
        if (angle <= 0)
            angle = 360;
        if (angle > 360)
            angle = 360;

        float halfAngle = angle / 2;

        // 先检索可能的目标
        List<IcRole> tempRoles = GetSceneRole(true);

        if (tempRoles != null && tempRoles.Count > 0)
        {
            for (int i = 0; i < tempRoles.Count; i++)
            {
                IcRole role = tempRoles[i];

                if (role != null)  //角色是否能选中
                {
                    // Whether a role is eligible, dead or alive, is left entirely to CanReviveBy.
                    if (role.CanReviveBy(my))
                    {
                        Vector3 p = role.GetPosition();
                        // 无视高度
                        Vector3 d = p - myPos;
                        d.y = 0;
                        float sqrDis = d.sqrMagnitude;  // 距离平方
                        float bRadius = role.GetBRadius();
                        // Edge distance works as in GetTargetsInRange: 0 inside the body circle,
                        // otherwise (|d| - bRadius) squared.
                        if (bRadius * bRadius >= sqrDis)
                        {
                            sqrDis = 0;
                        }
                        else
                        {
                            Vector3 temp1 = d - d.normalized * bRadius;
                            sqrDis = temp1.sqrMagnitude;
                        }

                        float r2 = radius * radius;

                        if (sqrDis < 1) // 必然在范围内
                        {
                            // Within 1 unit of the edge the facing is ignored, exactly as in the
                            // attack and cure selector.
                            AddToRoleCacheSorted(role.GetHpRate(), role);
                        }
                        else if (sqrDis <= r2) // 可能在范围内
                        {
                            float a2 = Vector3.Angle(myForward, d);
                            if (a2 <= halfAngle)  // 在范围内的
                            {
                                // 距离权值
                                AddToRoleCacheSorted(role.GetHpRate(), role);
                            }
                        }
                    }
                }
            }
        }
        // Truncation to maxCount follows the same rule as the other selectors, including an empty
        // result for maxCount 0 or below.
        if (m_inRangeRoleCacheSorted.Count <= maxCount)
        {
            m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
        }
        else
        {
            int iSelectCount = 0;
            foreach (IcRole role in m_inRangeRoleCacheSorted.Values)
            {
                ++iSelectCount;
                if (iSelectCount > maxCount) break;

                m_inRangeRoleCache.Add(role);
            }
        }

        return m_inRangeRoleCache;
    }

    /// <summary>
    /// 求范围中的角色，极值点3个目标
    /// </summary>
    /// <param name="myPos">自己的位置</param>
    /// <param name="length">矩形范围长度(m)</param>
    /// <param name="width">矩形范围宽度(m)</param>
    /// <param name="forward">自己的方向</param>
    /// <param name="maxCount">最多选择数量</param>
    /// <param name="eSkillType">技能类目标的类型</param>
    /// <param name="my">自己</param>
    /// <returns></returns>
    public List<IcRole> GetTargetsInRectRange(Vector3 myPos, float length, float width, Vector3 forward, int maxCount, eSkillEffectType eSkillType, IcRole my)
    {
        // A null caster returns null rather than the shared list, so callers have to handle both a
        // null and an empty result.
        if (my == null) return null;

        m_inRangeRoleCache.Clear();	 //目标列表
        m_inRangeRoleCacheSorted.Clear();  //临时排序列表(先把所有在范围内的放进去排好次序)

        // 作用范围显示
        if (CGameWorld.GetDebugGizmos().m_drawSkill)
        {
            // Debug drawing only: verticalForward is forward turned -90 degrees about Y, so
            // forward (0, 0, 1) gives (-1, 0, 0). The outline starts width to that side of myPos
            // and spans 2 * width across and length along forward, matching the hit test below,
            // where width acts as a half width.
            Vector3 verticalForward = Quaternion.Euler(0, -90, 0) * forward;
            Vector3 v1 = myPos + verticalForward * width;
            Vector3 v2 = v1 + forward * length;
            Vector3 v3 = v2 - verticalForward * 2 * width;
            Vector3 v4 = v1 - verticalForward * 2 * width;
            
            List<Vector3> points = new List<Vector3>();
            points.Add(v1);
            points.Add(v2);
            points.Add(v3);
            points.Add(v4);
            IcDebugGizmos.DrawLines(points, IcColorDB.purple, 1);
        }

        // 先检索可能的目标
        List<IcRole> tempRoles = GetSceneRole(true);
        if (tempRoles != null && tempRoles.Count > 0)
        {
            int index;
            for (index = 0; index < tempRoles.Count; index++ )
            {
                IcRole role = tempRoles[index];

                if (role != null && role.IsExist())  //角色是否能选中
                {
                    if (  // 只有名牌的 (十分快速)
                        (eSkillType == eSkillEffectType.Cure && role.CanCureBy(my)) || // 治疗技能
                        (eSkillType == eSkillEffectType.Attack && role.CanAttackBy(my, false)) || // 攻击技能
                        (eSkillType == eSkillEffectType.DoubleEdge && (role.CanCureBy(my) || role.CanAttackBy(my, false)))) // 吸血技能 攻击+治疗
                     {
                        //如果是吸血技能  自己不能选中自己
                        if (eSkillType == eSkillEffectType.DoubleEdge && role == my)
                        {
                            continue;
                        }
                         
                         Vector3 p = role.GetPosition();
                         // 无视高度
                         Vector3 d = p - myPos;
                         d.y = 0;
                         float bRadius = role.GetBRadius();
                         float widthTempRadius = bRadius + width;  // 矩形宽为width时包含角色所需的正方形边长
                         float lengthTempRadius = bRadius + length;// 矩形宽为length时包含角色所需的正方形边长
						 // With a unit forward, the length of Cross(forward, d) is the sideways
						 // distance from the centre line and Dot(forward, d) the distance ahead;
						 // both scale with the length of forward otherwise. Example: forward (0,
						 // 0, 1), d (1.5, 0, 4), bRadius 0.5, width 2 and length 5 give 1.5 < 2.5
						 // and 0 < 4 < 5.5, so the role is taken.
						 Vector3 axisZ = Vector3.Cross(forward,d);
                         float projectionZ = Vector3.Dot(forward, d);
                         // A role is in when its centre lies ahead of the caster, less than width
                         // + bRadius to either side and less than length + bRadius ahead. Roles
                         // whose centre is level with or behind the caster are excluded even if
                         // their body reaches forward, and there is no close-range shortcut like
                         // the sub-1 case of the cone selector.
                         bool inRectRange = axisZ.sqrMagnitude < widthTempRadius * widthTempRadius && projectionZ > 0 && Mathf.Abs(projectionZ) < lengthTempRadius;
                         
						 if( inRectRange ) // 可能在范围内
						 {
                             // 距离权值
                             if (eSkillType == eSkillEffectType.Attack)
                             {
								 // 0-1.0 (0-1), 离矩形中心线越近权值自然越大
								float tempSpace = CUtil.ConvertAndClamp01(d.sqrMagnitude, 0, (width*width + length*length));
                                // The attack key is the caster-to-centre squared distance
                                // d.sqrMagnitude scaled by CUtil.ConvertAndClamp01 over 0 to
                                // width*width + length*length, so nearer roles come first; other
                                // skill types key by hit point rate.
                                AddToRoleCacheSorted(tempSpace, role);
                             }
                             else
                             {
                                 AddToRoleCacheSorted(role.GetHpRate(), role);
                             }
                         }
					}
				}
            }
        }
	
        if (m_inRangeRoleCacheSorted.Count <= maxCount)
        {
            m_inRangeRoleCache.AddRange(m_inRangeRoleCacheSorted.Values);
        }
        else
        {
            int iSelectCount = 0;
            foreach (IcRole role in m_inRangeRoleCacheSorted.Values)
            {
                ++iSelectCount;
                if (iSelectCount > maxCount) break;

                m_inRangeRoleCache.Add(role);
            }
        }

        return m_inRangeRoleCache;
    }

    /// <summary>
    /// Keeps priorities unique, because SortedList.Add throws on an existing key. A null role is
    /// ignored. Ties are common, for example several roles at the same hit point rate, and are
    /// broken by random nudges.
    /// </summary>
    private void AddToRoleCacheSorted(float priority, IcRole role)
    {
        if (role == null) return;
        int count = 0;
        while (m_inRangeRoleCacheSorted.ContainsKey(priority))
        {
            // Each nudge moves the key by a random amount in [-0.01, 0.01], so tied roles end up
            // in random relative order and a nudged key may cross a neighbouring key that differs
            // by less than the nudge.
            priority = priority + UnityEngine.Random.Range(-0.01f, 0.01f);
            count++;
            if (count > 10) 
                break;
        }
        // The role is added only if a free key turned up within 10 nudges; when ten nudges all
        // land on taken keys, the role is dropped from this selection.
        if(count <= 10)
            m_inRangeRoleCacheSorted.Add(priority, role);
    }

    /// 判断某个点上是不是有敌人
    public IcRole GetEnemyBoundsContainsPoint(IcRole my, Vector3 position)
    {
        // Returns the first role, in enumeration order, that the caster may attack and whose
        // axis-aligned bounds contain the point; null when there is none.
        foreach(var role in m_oRole.Values)
        {
            // 1. 角色不空
            // 2. 角色是敌人(不把自己算在内)
            if (role == null || !role.CanAttackBy(my, false))
                continue;

            // GetBounds is used unexpanded here, unlike the _ExtendY variants.
            Bounds bound = role.GetBounds();
            if (bound.Contains(position))
                return role;
        }

        return null;
    }

    /// <summary>
    /// Role ids in excludeRole are skipped, and a null or empty list excludes nothing. The first
    /// qualifying role in enumeration order whose vertically grown bounds contain the point is
    /// returned, or null.
    /// </summary>
    public IcRole GetEnemyBoundsContainsPoint_ExtendY(IcRole my, Vector3 position, List<long> excludeRole, bool doubleEdge = false)
    {
        foreach (var role in m_oRole.Values)
        {
            // 1. 角色不空
            if (role == null)
                continue;

            if (excludeRole != null)
            {
                if (excludeRole.Count > 0 && excludeRole.Contains(role.GetId()))
                    continue;
            }

            // && binds tighter than ||, so this reads (doubleEdge && role != my) || CanAttackBy:
            // with doubleEdge every role other than the caster qualifies, allies included, and
            // without it only attackable roles do.
            if(doubleEdge && role != my || role.CanAttackBy(my, false))
            {
                Bounds bound = role.GetBounds();
                // Growing the bounds by s_RoleTouchingExpandAmount lets a point somewhat above or
                // below the role's box still register as touching it.
                bound.Expand(s_RoleTouchingExpandAmount);

                if (bound.Contains(position))
                    return role;
            }            
        }

        return null;
    }

    /// <summary>
    /// Same filtering as GetEnemyBoundsContainsPoint_ExtendY, but the test is overlap with an
    /// axis-aligned cube around position instead of containment of the point.
    /// </summary>
    public IcRole GetEnemyBoundsIntersectsEffectBounds_ExtendY(IcRole my, Vector3 position, float size, List<long> excludeRole, bool doubleEdge = false)
    {
        foreach (var role in m_oRole.Values)
        {
            // 1. 角色不空
            if (role == null)
                continue;

            if (excludeRole != null)
            {
                if (excludeRole.Count > 0 && excludeRole.Contains(role.GetId()))
                    continue;
            }

            if (doubleEdge && role != my || role.CanAttackBy(my, false))
            {
                Bounds roleBounds = role.GetBounds();
                roleBounds.Expand(s_RoleTouchingExpandAmount);

                // Bounds takes the full size, so size 2 gives a cube reaching 1 unit from position
                // in every direction.
                Vector3 boundsSize = Vector3.one * size;
                Bounds effectBounds = new Bounds(position, boundsSize);

                if (roleBounds.Intersects(effectBounds))
                    return role;
            }
        }

        return null;
    }

    //求某个位置是否有角色
    IcRole GetRoleOwnPoint(Vector3 position)
    {
        // Looks for a role whose centre lies strictly inside a 2 by 2 square around the point on
        // the XZ plane, height ignored; a role at (10, y, 10) matches any point with 9 < x < 11
        // and 9 < z < 11. The first match in enumeration order is returned. With no access
        // modifier the method is private.
        foreach(var role in m_oRole.Values)
        {
            if (role == null)
                continue;
            
            if (position.x > role.GetPosition().x - 1.0f
                && position.x < role.GetPosition().x + 1.0f
                && position.z > role.GetPosition().z - 1.0f
                && position.z < role.GetPosition().z + 1.0f)
                return role;
        }

        return null;
    }

    #endregion

    #region 角色基本信息
    
    /// <summary>
    /// A null template returns false. A repeated type id is logged and then overwrites the earlier
    /// entry while still returning true, and a servant template is appended to m_oServantTP whether
    /// or not its id was already present.
    /// </summary>
    public bool AppendCreatureTP(IcRoleInfo role)
    {
        if (role == null)
            return false;

        if (m_oCreatureTP.ContainsKey(role.GetTypeId()))
        {
            IcLog.LogWarning(string.Format("role duplicate {0}", role.GetTypeId()));
        }

        m_oCreatureTP[role.GetTypeId()] = role;

        if (role.GetPlayerType() == ERoleType.EROLE_SERVANT)
            m_oServantTP.Add(role);

        return true;
    }

    /// <summary>
    /// Returns null for an unknown type id; the backing SortedList finds keys by binary search.
    /// </summary>
    public IcRoleInfo FindCreatureTP(int iTypeId)
    {
        IcRoleInfo value;
        m_oCreatureTP.TryGetValue(iTypeId, out value);
        return value;
    }

    /// <summary>
    /// Returns the manager's own list, so changes made by a caller show up in later calls.
    /// </summary>
    public List<IcRoleInfo> GetAllServantTP()
    {
        return m_oServantTP;
    }

    // 获取需要招募的侠客
    public List<IcRoleInfo> GetNeedZhaoMuServant()
    {
        // Builds a new list on each call holding servant templates, in load order, for which the
        // main role has no servant of that type id.
        IcPlayer player = CGameWorld.MainRole();
        List<IcRoleInfo> list = new List<IcRoleInfo>();
        for (int i = 0; i < m_oServantTP.Count; i++)
        {
            if (player.FindServantByTypeId(m_oServantTP[i].GetTypeId()) == null)
                list.Add(m_oServantTP[i]);
        }

        return list;
    }

    #endregion

    #region 各等级经验

    /// <summary>
    /// Levels 1 to 90 are valid and read index level - 1, so level 1 reads index 0; any other level
    /// returns 0.
    /// </summary>
    public int GetLevelExe(int iLevel)
    {
        if (iLevel < 1 || iLevel >= 91)
            return 0;
        return g_iLevelExe[iLevel - 1];
    }

    /// <summary>
    /// Indexes by the level itself, 0 to 89, so GetPaoDianExe(5) reads the row listed as level 6
    /// while GetLevelExe(5) reads the row for level 5. Other values return 0.
    /// </summary>
    public int GetPaoDianExe(int iLevel)
    {
        if (iLevel < 0 || iLevel >= 90)
            return 0;
        return g_iPaoDianExe[iLevel];
    }

    /// <summary>
    /// Same indexing as GetPaoDianExe: levels 0 to 89 read index level, and anything outside
    /// returns 0.
    /// </summary>
    public int GetFavorExe(int iLevel)
    {
        if (iLevel < 0 || iLevel >= 90)
            return 0;
        return g_iFavorExe[iLevel];
    }

    #endregion

    #region 怪物战力
    //获取怪物等级信息
    public IcRoleInfo GetMonLvl(int monDifficultyLvl, int iLvl)
    {
        // Difficulties outside 0 to 8 return null. Levels outside 0 to 100, low or high, are
        // clamped to 100, so -3 and 150 both read level 100. The slot found may still be null,
        // since each difficulty file fills only 100 of the 101 levels.
        if (monDifficultyLvl < 0 || monDifficultyLvl >= 9)
            return null;

        if (iLvl < 0 || iLvl >= 101)
            iLvl = 100;

        return m_oMonLvlCre[monDifficultyLvl, iLvl];
    }

    #endregion

    #region 模型
    
    /// <summary>
    /// Returns null when the model id is unknown.
    /// </summary>
    public IcRoleModel GetRoleModel(int modelId)
    {
        IcRoleModel value = null;
        m_oRoleModel.TryGetValue(modelId, out value);
        return value;
    }

    /// <summary>
    /// Linear scan; the first model in enumeration order whose name equals modelName exactly is
    /// returned, or null.
    /// </summary>
    public IcRoleModel GetRoleModel(string modelName)
    {
        IcRoleModel value = null;
        foreach (IcRoleModel roleModel in m_oRoleModel.Values)
        {
            if (roleModel != null && roleModel.modelName == modelName)
            {
                value = roleModel;
                break;
            }
        }
        return value;
    }
    #endregion

    #region 角色展示
    
    /// <summary>
    /// Returns null for an unknown show id.
    /// </summary>
    public IcRoleShowData GetRoleShow(int roleId)
    {
        IcRoleShowData value = null;
        m_oRoleShow.TryGetValue(roleId, out value);
        return value;
    }
    #endregion

    #region 动作状态机

    /// <summary>
    /// Lazily caches controller info by asset path. On a miss it asks m_animatorInfo and caches
    /// only non-null answers. After InitAll sets m_animatorInfo to null, only paths cached during
    /// loading can still be found; every other path returns null each time.
    /// </summary>
    private IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo(string assetPath)
    {
        IcRuntimeAnimatorControllerInfo runtimeInfo = null;

        if (!m_runtimeAnimatorControllerInfo.TryGetValue(assetPath, out runtimeInfo))
        {
            if (m_animatorInfo != null)
            {
                IcAnimatorModelInfo animatorModelInfo = m_animatorInfo.GetAnimatorModelInfo(assetPath, false);

                if (animatorModelInfo != null)
                {
                    runtimeInfo = animatorModelInfo.GetRuntimeAnimatorControllerInfo();
                    if (runtimeInfo != null)
                    {
                        // Dictionary.Add cannot meet a duplicate here, because this branch only
                        // runs after TryGetValue missed the same path.
                        m_runtimeAnimatorControllerInfo.Add(assetPath, runtimeInfo);
                    }
                }
            }
        }

        return runtimeInfo;
    }

    #endregion

    #region 加载 Init

    /// <summary>
    /// Loads every table in a fixed order and stops at the first failure, logging which one; tables
    /// loaded before the failure stay loaded. The order carries dependencies: InitRoleModel needs
    /// m_animatorInfo from InitAnimatorInfo, the transition, timer, parameter and show loaders need
    /// the role models, PostProcessRoleModel needs the loaded events and parameters, and
    /// InitRoleEffect and InitZhaoJiang need the creature templates.
    /// </summary>
    public bool InitAll()
    {
        if (!InitLevelExe())
        {
            IcLog.LogError("LevelExe init error.");
            return false;
        }

        // 职业选择
        if(!LoadAllJunXian())
        {
            IcLog.LogError("JunXian init error.");
            return false;
        }

        if (!InitNPCPath())
        {
            IcLog.LogError("NPCPath init error.");
            return false;
        }

        if (!InitAnimatorInfo())
        {
            IcLog.LogError("AnimatorInfo init error.");
            return false;
        }

        if (!InitRoleModel())
        {
            IcLog.LogError("RoleModel init error.");
            return false;
        }

        if (!LoadAnimatorController())
        {
            IcLog.LogError("Ride AnimatorController init error.");
            return false;
        }

        if (!InitAnimatorTransitionToDefault())
        {
            IcLog.LogError("AnimatorTransition init error.");
            return false;
        }

        if (!InitAnimatorTimerEvent())
        {
            IcLog.LogError("AnimatorTimerEvent init error.");
            return false;
        }

        if (!InitAnimatorOtherParameter())
        {
            IcLog.LogError("AnimatorMoveDistance init error.");
            return false;
        }

        if (!PostProcessRoleModel())
        {
            IcLog.LogError("PostProcessRoleModel error.");
            return false;
        }
        // The parsed animator data is released here; only the model and controller loaders before
        // this point use it, so they have to stay ahead of this line.
        m_animatorInfo = null;

        if (!InitRoleShow())
        {
            IcLog.LogError("RoleShow init error.");
            return false;
        }

        // 加载TaskNpcs
        if (!InitAllTaskNpc())
        {
            IcLog.LogError("TaskNpc init error.");
            return false;
        }

        // 升级加点
        for (int i = 1; i < 4; i++)
        {
            // Metiers 1 to 3 each have their own level-up table; InitLevelUpAward stores metier n
            // at g_LevelAttr[n - 1].
            if (!InitLevelUpAward(i))
            {
                IcLog.LogError("LevelUp init error.");
                return false;
            }
        }

        // Monster level tables load before InitCreatureTP, which calls SetMonAttrByLvl on monster,
        // trap and path NPC templates.
        if (!LoadMonLvlInfo())
        {
            IcLog.LogError(string.Format("LoadMonLvlInfo error."));
            return false;
        }

        if (!InitCreatureTP())
        {
            IcLog.LogError("Role init error.");
            return false;
        }
        // Role effects attach to templates found by type id, so they can only load once
        // InitCreatureTP has filled m_oCreatureTP.
        if (!InitRoleEffect())
        {
            IcLog.LogError("InitRoleEffect error.");
            return false;

        }

        if (!LoadRoleQuality())
        {
            IcLog.LogError("LoadRoleQuality error");
            return false;
        }

        if (!LoadRoleDecompose())
        {
            IcLog.LogError("LoadRoleDecompose error");
            return false;
        }

        if (!LoadZhanLi())
        {
            IcLog.LogError("LoadZhanLi error");
            return false;
        }

        // Recruitment rows look up creature templates and item ids, so this load follows
        // InitCreatureTP.
        if (!InitZhaoJiang())
        {
            IcLog.LogError("Init ZhaoJiang error");
            return false;
        }

        if (!InitPlayerName())
        {
            IcLog.LogError("Init PlayerName error");
            return false;
        }

        if (!InitNpcDialog())
        {
            IcLog.LogError("Init NpcDialog error");
            return false;
        }

        if (!InitAllGradeGuild())
        {
            IcLog.LogError("Init GradeGuide error");
            return false;
        }

        if (!InitAllButtonGuide())
        {
            IcLog.LogError("Init ButtonGuide error");
            return false;
        }

        if (!InitMiJing())
        {
            IcLog.LogError("Init InitMiJing error");
            return false;
        }

        if (!InitAssistantLevel())
        {
            IcLog.LogError("Init assistant_Level error");
            return false;
        }

        if (!InitAssistantProperty())
        {
            IcLog.LogError("Init assistant_property error");
            return false;
        }

        // Reaching here means every loader returned true.
        return true;
    }

    /// <summary>
    /// 加载各等级经验
    /// </summary>
    bool InitLevelExe()
    {
        // Layout shared by the CSV loaders here: skip to the marker keyword, read the row count,
        // then read one row per entry field by field and move on with NextLine. This table needs
        // at least 91 rows and reads exactly 91; extra rows are ignored.
        string resPath = "otherdata/attrres/playlevelup";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
            return false;

        // 1. k-v对数目
        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int iLevelExeCount = 0;
        if (!csvContent.TextGetInt(out iLevelExeCount, IcCSVFile.NEXTLINE))
            return false;

        // A declared count below 91 fails before any row is read.
        if (iLevelExeCount < 91)
            return false;

        // 2. k-v对
        int i;
        for (i = 0; i < 91; ++i)
        {
            int bufInt = 0;
            int iLevel = 0;

            // 等级
            if (!csvContent.TextGetInt(out iLevel, IcCSVFile.NEXTWORD))
                return false;
            // Rows must be in order: row i must carry level i + 1, so a missing or swapped level
            // fails the whole load.
            if (iLevel != i + 1)
                return false;

            // 升级所需经验
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
                return false;
            // Every value in the row must be at least 1; a zero or negative entry logs a warning
            // and aborts, leaving earlier rows already written.
            if (bufInt < 1)
            {
                IcLog.LogWarning(string.Format("LevelExe error, level={0}, num={1}", iLevel, bufInt));
                return false;
            }
            g_iLevelExe[i] = bufInt;

            // 升级所得侠义点
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
                return false;
            if (bufInt < 1)
            {
                IcLog.LogWarning(string.Format("FavorExe error, level={0}, num={1}", iLevel, bufInt));
                return false;
            }
            g_iFavorExe[i] = bufInt;

            // 升级所得泡点
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
                return false;
            if (bufInt < 1)
            {
                IcLog.LogWarning(string.Format("PaoDianExe error, level={0}, num={1}", iLevel, bufInt));
                return false;
            }
            g_iPaoDianExe[i] = bufInt;

            csvContent.NextLine();
        }

        // The loop only ends normally with i at 91, so reaching here always gives true.
        return i == 91 ? true : false;
    }

    #endregion

    #region 加载 Init LevelExe 
    //加载升级加点
    bool InitLevelUpAward(int iMetier)
    {
        // Only metiers 1 to 3 are accepted, and the table name is RoleUp_ followed by the metier
        // number. The table needs at least 90 rows and is read as exactly 90 rows of a level
        // column plus 7 values.
        if (iMetier <= 0 || iMetier >= 4)
            return false;
        //RoleUp_1 RoleUp_2 RoleUp_3
        string resPath = string.Format("otherdata/attrres/RoleUp_{0}", iMetier);
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);

        if (csvContent == null)
            return false;

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int tempCount = 0;
        if (!csvContent.TextGetInt(out tempCount, IcCSVFile.NEXTLINE))
            return false;

        // Fewer than 90 declared rows fail before anything is read.
        if (tempCount < 90)
            return false;

        int bufLvl = 0;
        int bufData = 0;

        int[][] mettierContent = new int[90][];
        for (int i = 0; i < 90; ++i)
        {
            int[] levelContent = new int[7];
            // 等级
            if (!csvContent.TextGetInt(out bufLvl, IcCSVFile.NEXTWORD))
                return false;
            // Levels must run 1 to 90 in order, so bufLvl - 1 always equals i.
            if (bufLvl != i + 1 || bufLvl > 90)
                return false;

            for (int j = 0; j < 7; ++j)
            {
                if (!csvContent.TextGetInt(out bufData, IcCSVFile.NEXTWORD))
                    return false;
                levelContent[j] = bufData;
            }

            mettierContent[bufLvl - 1] = levelContent;
            csvContent.NextLine();
        }

        // The finished table is published only after every row succeeded, so a failed load leaves
        // the earlier entry for this metier untouched.
        g_LevelAttr[iMetier - 1] = mettierContent;
        return true;
    }


    #endregion

    #region 加载 Init CreatureTP

    /// <summary>
    /// Each row is parsed by IcRoleInfo.Load and stored through AppendCreatureTP; a failed row logs
    /// its type id and aborts. A negative row count skips the loop and fails the final comparison,
    /// while a count of 0 returns true.
    /// </summary>
    bool InitCreatureTP()
    {
        string resPath = "otherdata/attrres/roleinfo";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
            return false;

        // 1. k-v对数目
        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int iRoleCount = 0;
        if (!csvContent.TextGetInt(out iRoleCount, IcCSVFile.NEXTLINE))
            return false;

        // 2. k-v对
        int i;
        for (i = 0; i < iRoleCount; ++i)
        {
            IcRoleInfo roleInfo = new IcRoleInfo();
            // The || short-circuits, so AppendCreatureTP only runs for rows that Load parsed.
            if (!roleInfo.Load(csvContent) || !AppendCreatureTP(roleInfo))
            {
                IcLog.LogWarning(string.Format("InitRole error, typeId={0}", roleInfo.GetTypeId()));
                return false;
            }


            // Monster, trap and path NPC templates with a level table index from 0 to 8 get their
            // attributes set from their own LEVEL attribute; every other template keeps what Load
            // read.
            if (roleInfo.IsMonster(true) || roleInfo.IsTrap() || roleInfo.IsPathNpc())
            {
                if (roleInfo.GetMonlvlIndex() >= 0 && roleInfo.GetMonlvlIndex() < 9)
                {
                    roleInfo.SetMonAttrByLvl(roleInfo.GetAttr((int)IPD.LEVEL));
                }
            }
            csvContent.NextLine();
        }

        return i == iRoleCount ? true : false;
    }

    #endregion

    #region 加载 Init RoleEffect

    /// <summary>
    /// Each row attaches static effect data to an existing template: type id, a text column that is
    /// read and discarded, the death effect id, the actor node name and a follow flag. An unknown
    /// type id logs a warning and aborts.
    /// </summary>
    bool InitRoleEffect()
    {
        string resPath = "otherdata/attrres/role_effect";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);

        if (csvContent == null)
        {
            return false;
        }

        // 1. k-v对数目
        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iStaticEffectCount = 0;
        if (!csvContent.TextGetInt(out iStaticEffectCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        // 2. k-v对
        int i;
        for (i = 0; i < iStaticEffectCount; ++i)
        {
            int bufInt = 0;
            int roleTypeId = 0;

            if (!csvContent.TextGetInt(out roleTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            IcRoleInfo roleInfo = FindCreatureTP(roleTypeId);
            if (roleInfo == null)
            {
                IcLog.LogWarning(string.Format("InitRoleEffect error, roleTypeId={0} not found", roleTypeId));
                return false;
            }

            stRoleEffectData data = new stRoleEffectData();
            // The data object is attached before its fields are read, so a row that fails midway
            // leaves a partly filled object on the template.
            roleInfo.SetStaticEffectData(data);

            string bufStr;
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            
            if (!csvContent.TextGetInt(out data.deathEffectId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Enum.Parse is case-sensitive and throws ArgumentException on a name that is not an
            // eActorNode member; nothing in this method catches it, so the exception leaves
            // InitAll.
            data.actorNode = (eActorNode)Enum.Parse(typeof(eActorNode), bufStr);
            
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Any nonzero value turns bFollow on; 0 leaves it at its default.
            if (bufInt != 0)
                data.bFollow = true;

            csvContent.NextLine();
        }

        return i == iStaticEffectCount ? true : false;
    }

    #endregion

    #region 加载 Init

    /// <summary>
    /// Reads nine files, monlvl_0 to monlvl_8, one per difficulty, storing each row at its
    /// difficulty and its own LEVEL attribute.
    /// </summary>
    bool LoadMonLvlInfo()
    {
        for (int iLvl = 0; iLvl < 9; iLvl++)
        {
            string resPath = string.Format("otherdata/attrres/monlvl_{0}", iLvl);
            IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
            if (csvContent == null)
            {
                return false;
            }

            if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                return false;
            }
            int iLvlMonCount = 0;
            if (!csvContent.TextGetInt(out iLvlMonCount, IcCSVFile.NEXTLINE))
            {
                return false;
            }
            // Each file must declare exactly 100 rows; any other count logs an error and aborts.
            if (iLvlMonCount != 100)
            {
                IcLog.LogError(string.Format("LoadMonLvlInfo error, monDifficultyLvl={0}, count != {1}", iLvl, 100));
                return false;
            }
            for (int i = 0; i < iLvlMonCount; ++i)
            {
                IcRoleInfo monRoleInfo = new IcRoleInfo();

                // 战力怪
                if (!monRoleInfo.LoadMonLvlInfo(csvContent))
                {
                    IcLog.LogError(string.Format("LoadMonLvlInfo error, monDifficultyLvl={0}, typeId={1}", iLvl, monRoleInfo.GetTypeId()));
                    return false;
                }

                int lvl = monRoleInfo.GetAttr((int)IPD.LEVEL);
                // The row's level must fit the 101 level slots, 0 to 100.
                if (lvl < 0 || lvl >= 101)
                {
                    IcLog.LogError(string.Format("LoadMonLvlInfo error, lvl out of range, monDifficultyLvl={0}, typeId={1}", iLvl, monRoleInfo.GetTypeId()));
                    return false;
                }

                // Two rows of one file may not share a level; the second one logs an error and
                // aborts.
                if (m_oMonLvlCre[iLvl, lvl] != null)
                {
                    IcLog.LogError(string.Format("LoadMonLvlInfo error, data duplicate, monDifficultyLvl={0}, typeId={1}, lvl={2}", iLvl, monRoleInfo.GetTypeId(), lvl));
                    return false;
                }

                m_oMonLvlCre[iLvl, lvl] = monRoleInfo;
                csvContent.NextLine();
            }
        }

        return true;
    }

    /// <summary>
    /// Rows give id, icon, model name and path. Repeated ids abort. The animator entry is matched
    /// by model name, and a model without one is still kept, just without animator data.
    /// </summary>
    bool InitRoleModel()
    {
        string resPath = "otherdata/attrres/role/model";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iModelCount = 0;
        if (!csvContent.TextGetInt(out iModelCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < iModelCount; ++i)
        {
            IcRoleModel roleModel = new IcRoleModel();
            int bufInt = 0;
            string bufStr = null;

            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            roleModel.id = bufInt;

            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            roleModel.icon = bufStr;

            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            roleModel.modelName = bufStr;

            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            roleModel.path = bufStr;

            // Model ids must be unique; the first repeat logs a warning and fails the load.
            if (GetRoleModel(roleModel.id) != null)
            {
                IcLog.LogWarning(string.Format("RoleModel duplicate, model = {0}-{1}", roleModel.id, roleModel.modelName));
                return false;
            }

            m_oRoleModel.Add(roleModel.id, roleModel);

            // The model is already stored when this check runs, so InitAnimatorInfo must have
            // succeeded first or the load fails with one model present.
            if(m_animatorInfo == null)
            {
                return false;
            }

            IcAnimatorModelInfo animatorModelInfo = m_animatorInfo.GetAnimatorModelInfo(roleModel.modelName, false);

            if (animatorModelInfo != null)
            {
                roleModel.SetAnimatorModelInfo(animatorModelInfo);
            }

            csvContent.NextLine();
        }

        return i == iModelCount ? true : false;
    }

    /// <summary>
    /// Rows attach timed animation events to models. Empty state names or event types and a
    /// normalized time outside 0 to 1 abort the load. There is no final row-count check, so the
    /// result is true whenever every read succeeds.
    /// </summary>
    bool InitAnimatorTimerEvent()
    {
        string resPath = "otherdata/attrres/animator/timerEvent";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int animatorModelEventCount = 0;
        if (!csvContent.TextGetInt(out animatorModelEventCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < animatorModelEventCount; ++i)
        {
            int modelId = 0;
            if (!csvContent.TextGetInt(out modelId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            IcRoleModel roleModel = GetRoleModel(modelId);
            if (roleModel == null)
            {
                // A row naming an unknown model is skipped with a warning instead of failing; the
                // rest of that row is left unread and NextLine moves past it.
                IcLog.LogWarning(string.Format("InitAnimatorTimerEvent warning, model {0} not found.", modelId));
                csvContent.NextLine();
                continue;
            }

            string stateName = null;
            if (!csvContent.TextGetString(out stateName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (string.IsNullOrEmpty(stateName))
            {
                return false;
            }

            string eventType = null;
            if (!csvContent.TextGetString(out eventType, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (string.IsNullOrEmpty(eventType))
            {
                return false;
            }

            float normalizedTime = 0.0f;
            if (!csvContent.TextGetFloat(out normalizedTime, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Normalized time is a fraction of the state's length, so only 0 to 1 inclusive is
            // accepted.
            if (normalizedTime < 0 || normalizedTime > 1.0)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTimerEvent warning, normalizedTime {0} out of range.", normalizedTime));
                return false;
            }

            string stringParameter = null;
            float floatParameter = 0;
            int intParameter = 0;

            if (!csvContent.TextGetString(out stringParameter, IcCSVFile.NEXTWORD))
            {
                return false; 
            }
            if (!csvContent.TextGetFloat(out floatParameter, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csvContent.TextGetInt(out intParameter, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            IcAnimatorTimerEvent animatorModelEvent = new IcAnimatorTimerEvent();
            animatorModelEvent.stateName = stateName;
            animatorModelEvent.eventType = eventType;
            animatorModelEvent.normalizedTime = normalizedTime;
            animatorModelEvent.stringParamter = stringParameter;
            animatorModelEvent.floatParameter = floatParameter;
            animatorModelEvent.intParameter = intParameter;

            // The state is found from the Animator.StringToHash hash of the state name through
            // IcAnimatorState.GetState.
            int stateHash = Animator.StringToHash(animatorModelEvent.stateName);
            animatorModelEvent.state = (eAnimatorState)IcAnimatorState.GetState(stateHash);
            roleModel.AddAnimatorTimerEvent(animatorModelEvent);

            csvContent.NextLine();
        }

        return true;
    }

    #region 职业

    /// <summary>
    /// Requires exactly EDJ_Max rows whose ids run 0, 1, 2 and so on, each stored at the index
    /// equal to its id.
    /// </summary>
    bool LoadAllJunXian()
    {
        string resPath = "otherdata/attrres/junxian";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iJunXianCount = 0;
        if (!csvContent.TextGetInt(out iJunXianCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iJunXianCount != (int)EDeJunXianId.EDJ_Max)
        {
            return false;
        }

        int defSkillIndex = 0;

        for (int i = 0; i < iJunXianCount; ++i)
        {
            stJunXianInfo info = new stJunXianInfo();

            int bufInt = 0;
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Ids must match the row position, so gaps or reordering fail the load.
            if (bufInt != i)
            {
                return false;
            }
            // A second load fails here, since the ranks stored by the first load are still in
            // place.
            if (FindJunXian(bufInt) != null)
            {
                return false;
            }
            info.iId = bufInt;

            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iNeedShengWang = bufInt;

            string bufStr = string.Empty;
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.strName = bufStr;

            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.iSkillId = bufInt;
            // Positive skill ids are collected into m_pJunXianSkill in row order, skipping one
            // that repeats the id stored just before, until its 4 slots are full. Skill ids 0,
            // 101, 101, 102 give 101 then 102; 101, 102, 101 would store 101 twice.
            if (bufInt > 0)
            {
                if (defSkillIndex < m_pJunXianSkill.Length)
                {
                    if (defSkillIndex > 0)
                    {
						if (m_pJunXianSkill[defSkillIndex - 1] != bufInt)
                        {
                            m_pJunXianSkill[defSkillIndex] = bufInt;
                            defSkillIndex++;
                        }
                    }
                    else
                    {
                        m_pJunXianSkill[defSkillIndex] = bufInt;
                        defSkillIndex++;
                    }
                }
            }

            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.strInfo = bufStr;

            // Rows are stored only after every field was read, so a failing row leaves its slot
            // empty.
            m_pAllJunXian[info.iId] = info;
            csvContent.NextLine();
        }
        return true;
    }


    //根据军衔等级获取所有增加的技能
    public List<int> GetJunXianSkillById(int iJunXianid)
    {
        // Ranks are scanned from id 0 upward. Each rank with a positive skill id contributes that
        // id once if its rank id is at most iJunXianid; the first skill-bearing rank above it ends
        // the scan. With skills on ranks 2 and 4, iJunXianid 3 gives only the skill of rank 2. Ids
        // below 1 give an empty list.
        List<int> listSkillId = new List<int>();
        if (iJunXianid < 1)
            return listSkillId;

        stJunXianInfo eDeJunXian = null;
        for (int i = 0; i < (int)EDeJunXianId.EDJ_Max; i++)
        {
            eDeJunXian = m_pAllJunXian[i];
            if (eDeJunXian == null) continue;
            if (eDeJunXian.iSkillId > 0)
            {
                // The scan relies on rank ids ascending with the index, which LoadAllJunXian
                // enforces.
                if (eDeJunXian.iId <= iJunXianid)
                {
                    if (listSkillId.Contains(eDeJunXian.iSkillId) == false)
                    {
                        listSkillId.Add(eDeJunXian.iSkillId);
                    }
                }
                else
                    break;
            }
        }
        return listSkillId;
    }

    /// <summary>
    /// Ids outside 0 to EDJ_Max - 1 return null.
    /// </summary>
    public stJunXianInfo FindJunXian(int id)
    {
        if (id < 0 || id >= (int)EDeJunXianId.EDJ_Max)
            return null;

        return m_pAllJunXian[id];
    }

    /// <summary>
    /// Returns the lowest rank carrying this skill id, or null when no rank has it.
    /// </summary>
    public stJunXianInfo FindSkillOpenJunXian(int iSkillId)
    {
        stJunXianInfo eDeJunXian = null;
        for (int i = 0; i < (int)EDeJunXianId.EDJ_Max; i++)
        {
            eDeJunXian = m_pAllJunXian[i];
            if (eDeJunXian == null) continue;
            if (eDeJunXian.iSkillId == iSkillId) return eDeJunXian;
           
        }
        return null;
    }

    /// <summary>
    /// Walks from the highest rank down to rank 1 and returns the first whose iNeedShengWang is at
    /// most iFenNum, the highest rank the value reaches. Rank 0 is never returned, and a value
    /// below rank 1's need gives null. Entries are not null-checked, so LoadAllJunXian must have
    /// filled every slot.
    /// </summary>
    public stJunXianInfo GetNextJunXian(long iFenNum)
    {
        stJunXianInfo eDeJunXian = null;
        for (int i = (int)EDeJunXianId.EDJ_Max-1; i > 0; i--)
        {
            eDeJunXian = m_pAllJunXian[i];
            if (iFenNum >= eDeJunXian.iNeedShengWang)
            {
                return eDeJunXian;
            }
        }
        return null;
    }
    
    /// <summary>
    /// For each skill unlocked at the main role's rank, looks at the next skill level and returns
    /// true as soon as one is affordable: the experience pool covers the scaled experience, the
    /// credits cover the daily maximum, and the main role's rank reaches the requirement. Index i
    /// into the skill list also selects the role's skill level.
    /// </summary>
    public bool IsContainNewJunXianSkill()
    {
        int iJunXianId = CGameWorld.MainRole().m_iJunXianId;

        List<int> listSkillId = GetJunXianSkillById(iJunXianId);

        for (int i = 0; i < listSkillId.Count; i++)
        {
            CBaseSkill cSkill = CGameWorld.GetSkillManager().FindSkill(listSkillId[i]);

            int iLvl = CGameWorld.MainRole().GetJunXianSkillLvl(i);

            //增加熟练度
            long iExeNum = cSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, (int)eSkillField.SF_Experience) * (95 + 5 * (iLvl + 1)) / 100;

            // Scaling example: at skill level 3 the next level is 4, giving 95 + 20 = 115, so a
            // level needing 1000 experience asks for 1150 in the pool; at skill level 0 the factor
            // is exactly 100.
            long iPlayerExe = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_ExpPool);//玩家经验池的经验

            if (iPlayerExe < iExeNum)
                continue;

            // The daily maximum for the next level is compared with the main role's credits; a
            // shortfall moves on to the next skill.
            long iDayExeNum = cSkill.GetSkillInfo().GetLevelInfo(iLvl + 1, (int)eSkillField.SF_DayMaxExp);

            long iDayExeMaxNum = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Credits);

            if (iDayExeMaxNum < iDayExeNum)
                continue;

            // The rank requirement starts at the skill's level-1 peerage and rises by one every
            // four levels in integer steps: next level 4 adds 1, next level 8 adds 2.
            int iJunXianIdNum = cSkill.GetSkillInfo().GetLevelInfo(1, (int)eSkillField.SF_Peerage) + (iLvl + 1)/4;
            if (iJunXianIdNum > CGameWorld.MainRole().m_iJunXianId)
                continue;

            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Runs after events and parameters are loaded: each model checks its run speed, sorts and
    /// validates its timed events, and then builds its time spans.
    /// </summary>
    bool PostProcessRoleModel()
    {
        foreach (IcRoleModel roleModel in m_oRoleModel.Values)
        {
            if (roleModel != null)
            {
                roleModel.CheckRunSpeed();

                // A model whose events fail validation aborts the whole pass, leaving later models
                // unprocessed.
                if (!roleModel.SortAndCheckEvent())
                {
                    return false;
                }
                roleModel.InitTimeSpan();
            }
        }
        return true;
    }

    #region 默认转场

    /// <summary>
    /// Rows give model id, from state and default target state. Unlike the timer and parameter
    /// loaders, an unknown model aborts here, as does a from state the model lacks or a transition
    /// it refuses.
    /// </summary>
    bool InitAnimatorTransitionToDefault()
    {
        string resPath = "otherdata/attrres/animator/transition";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!csvContent.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < iCount; ++i)
        {
            int modelId = 0;
            if (!csvContent.TextGetInt(out modelId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            IcRoleModel roleModel = GetRoleModel(modelId);
            if (roleModel == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTransitionDefault failed, model {0} not found.", modelId));
                return false;
            }

            string bufStr = null;
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Enum.Parse throws ArgumentException on a name outside eAnimatorState, and nothing
            // here catches it.
            eAnimatorState fromState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), bufStr);

            IcAnimatorStateInfo fromAnimatorStateInfo = roleModel.GetAnimatorStateInfo(fromState);
            if (fromAnimatorStateInfo == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorTransitionDefault failed, model {0}-{1}, state {2} not found.", modelId, roleModel.modelName, fromState));
                return false;
            }

            string toStateString = null;
            if (!csvContent.TextGetString(out toStateString, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            eAnimatorState toState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), toStateString);

            // SetTransitionToDefault decides whether the target is acceptable; a refusal logs both
            // states and aborts.
            if (!fromAnimatorStateInfo.SetTransitionToDefault(toState))
            {
                IcLog.LogWarning(string.Format("InitAnimatorTransitionDefault failed, model {0}-{1}, {2}->{3} failed.", modelId, roleModel.modelName, fromState, toState));
                return false;
            }

            csvContent.NextLine();
        }

        return true;
    }

    #endregion

    #region 其它参数

    /// <summary>
    /// Rows give model id, state, run speed and motion distance, and overwrite those two values on
    /// the model's state info.
    /// </summary>
    bool InitAnimatorOtherParameter()
    {
        string resPath = "otherdata/attrres/animator/otherParameter";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int animatorModelOtherParameterCount = 0;
        if (!csvContent.TextGetInt(out animatorModelOtherParameterCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        for (int i = 0; i < animatorModelOtherParameterCount; ++i)
        {
            int modelId = 0;
            if (!csvContent.TextGetInt(out modelId, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            IcRoleModel roleModel = GetRoleModel(modelId);
            if (roleModel == null)
            {
                IcLog.LogWarning(string.Format("InitAnimatorOtherParameter warning, model {0} not found.", modelId));
                // Rows for unknown models are skipped with a warning, their remaining columns left
                // unread.
                csvContent.NextLine();
                continue;
            }

            string bufStr = null;
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            eAnimatorState state = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), bufStr);

            float runSpeed = 0;
            if (!csvContent.TextGetFloat(out runSpeed, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (state == eAnimatorState.arun || state == eAnimatorState.run)
            {
                // For run states a speed below 0.1 is logged and replaced with 5.0; other states
                // keep the value as read, even 0.
                if (runSpeed < 0.1f) 
                {
                    IcLog.LogWarning(string.Format("InitAnimatorOtherParameter warning, model = {0}, runSpeed = {1}.", modelId, runSpeed));
                    runSpeed = 5.0f;
                }
            }

            float motionDistance = 0;
            if (!csvContent.TextGetFloat(out motionDistance, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // The state info is taken from the model and written in place, so the values are
            // shared by every role using this model.
            IcAnimatorStateInfo animatorStateInfo = roleModel.GetAnimatorStateInfo(state);
            animatorStateInfo.runSpeed = runSpeed;
            animatorStateInfo.motionDistance = motionDistance;

            csvContent.NextLine();
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Parses the animator description JSON with LitJson's JsonMapper. A missing file, a parse
    /// exception or a missing animators list returns false; exceptions are logged rather than
    /// passed on.
    /// </summary>
    bool InitAnimatorInfo()
    {
        TextAsset animatorInfoTextAsset = CGameWorld.GetResources().GetJsonFile("otherdata/attrres/animator/animatorInfo");
        if (animatorInfoTextAsset == null)
        {
            IcLog.LogError(string.Format("{0} not found. use [Customize/AnimatorExporter] to generate file.", "otherdata/attrres/animator/animatorInfo"));
            return false;
        }

        try
        {
            m_animatorInfo = JsonMapper.ToObject<IcAnimatorInfo>(animatorInfoTextAsset.text);
            // A parse that yields an object without its animators list counts as failure too.
            if (m_animatorInfo == null || m_animatorInfo.animators == null)
            {
                return false;
            }
        }
        catch (Exception e)
        {
            IcLog.LogException(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rows give show id, model id, two scales, three display flags, animation speed, run and
    /// attack turn times and 7 equipment ids. Scales or animation speed below 0.01, a repeated id
    /// or an unknown model abort the load.
    /// </summary>
    bool InitRoleShow()
    {
        string resPath = "otherdata/attrres/role/roleShow";
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!csvContent.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int i;
        for (i = 0; i < iCount; ++i)
        {
            int bufInt = 0;
            int id = 0;
            int modelId = 0;
            float modelScale = 0.0f;
            float modelViewScale = 0.0f;

            // id和modelId
            if (!csvContent.TextGetInt(out id, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csvContent.TextGetInt(out modelId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // 放大倍率
            if (!csvContent.TextGetFloat(out modelScale, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Scales below 0.01 would shrink the model to almost nothing, so they count as bad
            // data and fail the load.
            if (modelScale < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow modelScale < 0.01, id = {0}", id));
                return false;
            }
            // 界面放大倍率
            if (!csvContent.TextGetFloat(out modelViewScale, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (modelViewScale < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow modelViewScale < 0.01, id = {0}", id));
                return false;
            }
            // HP TilteName Shadow
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // Flag columns read 0 as off and any other value as on.
            bool bShowHP = bufInt != 0 ? true : false;
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            bool bShowTitle = bufInt != 0 ? true : false;
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            bool bShowShadow = bufInt != 0 ? true : false;

            // 执行速度倍率
            float animationSpeedRate = 1.0f;
            float runTurnTime = 0.2f;
            float attackTurnTime = 0.1f;
            if (!csvContent.TextGetFloat(out animationSpeedRate, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (animationSpeedRate < 0.01f)
            {
                IcLog.LogWarning(string.Format("RoleShow animationSpeedRate < 0.01, id = {0}", id));
                return false;
            }

            if (!csvContent.TextGetFloat(out runTurnTime, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csvContent.TextGetFloat(out attackTurnTime, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // 展示装备
            int[] showEquipTable = new int[7];
            // These 7 entries are what CreateRole later copies into a role's m_showType.
            for (int iSlotType = 0; iSlotType < 7; ++iSlotType)
            {
                if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                showEquipTable[iSlotType] = bufInt;
            }

            // 唯一性检查
            if (GetRoleShow(id) != null)
            {
                IcLog.LogWarning(string.Format("RoleShow duplicate, id = {0}", id));
                return false;
            }

            // The model lookup is why this loader runs after InitRoleModel; an unknown model id
            // fails the load.
            IcRoleModel roleModel = GetRoleModel(modelId);
            if (roleModel == null)
            {
                IcLog.LogWarning(string.Format("RoleModel id = {0} not found.", modelId));
                return false;
            }

            IcRoleShowData roleShow = new IcRoleShowData();
            roleShow.id = id;
            roleShow.model = roleModel;
            roleShow.modelScale = modelScale;
            roleShow.modelViewScale = modelViewScale;
            roleShow.bShowHP = bShowHP;
            roleShow.bShowTitle = bShowTitle;
            roleShow.bShowShadow = bShowShadow;
            roleShow.showEquipTable = showEquipTable;
            roleShow.animationSpeedRate = animationSpeedRate;
            roleShow.runTurnTime = runTurnTime;
            roleShow.attackTurnTime = attackTurnTime;

            m_oRoleShow.Add(id, roleShow);

            csvContent.NextLine();
        }

        return i == iCount ? true : false;
    }

    /// <summary>
    /// 读取npc位置列表
    /// </summary>
    /// <returns></returns>
    public bool InitAllTaskNpc()
    {
        // Load from txt
        string resPath = "otherdata/attrres/task/tasknpc";

        // Rows give id, map id and integer x and z coordinates.
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int nNpcPosCnt = 0;
        if (!csvContent.TextGetInt(out nNpcPosCnt, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int nIdxRow = 0;

        // A new container replaces the old one on each call, so earlier positions are dropped
        // rather than merged.
        m_npcPosInfoData = new NpcPosInfoData();

        for (nIdxRow = 0; nIdxRow < nNpcPosCnt; ++nIdxRow)
        {
            NPCPOSINFO npcPosInfo;
            npcPosInfo = new NPCPOSINFO();

            int tp = 0;

            if (!csvContent.TextGetInt(out tp, IcCSVFile.NEXTWORD))
                return false;
            npcPosInfo.id = tp;

            if (!csvContent.TextGetInt(out tp, IcCSVFile.NEXTWORD))
                return false;
            npcPosInfo.mapId = tp;
            
            if (!csvContent.TextGetInt(out tp, IcCSVFile.NEXTWORD))
                return false;
            npcPosInfo.x = tp;

            if (!csvContent.TextGetInt(out tp, IcCSVFile.NEXTWORD))
                return false;
            npcPosInfo.z = tp;

            // Each row is added as soon as it is read, so a failure midway leaves a partly filled
            // container in place.
            m_npcPosInfoData.Add(npcPosInfo, true);

            csvContent.NextLine();
        }

        return nIdxRow == nNpcPosCnt;
    }
    public NpcPosInfoData GetTaskNpcPos()
    {
        return m_npcPosInfoData;
    }
    #region  读取AnimatorController

    /// <summary>
    /// Rows map a ride id to an animator controller asset path; rows with ride id 0 or below are
    /// read and ignored.
    /// </summary>
    private bool LoadAnimatorController()
    {
        string resPath = "otherdata/attrres/equip/animatorController";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }
        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!csvContent.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int rideId = 0;
        string controllerPath = string.Empty;

        for (int i = 0; i < iCount; ++i )
        {
            if (!csvContent.TextGetInt(out rideId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!csvContent.TextGetString(out controllerPath, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            // The lookup needs m_animatorInfo for paths not yet cached, so this loader must run
            // before InitAll releases it; an unresolved path logs an error and aborts.
            if (rideId > 0)
            {
                IcRuntimeAnimatorControllerInfo controllerInfo = CGameWorld.GetRoleManager().GetRuntimeAnimatorControllerInfo(controllerPath);
                if (controllerInfo == null)
                {
                    IcLog.LogError(string.Format("rideid={0},{1} RuntimeAnimatorController Info not found.", rideId, controllerPath));
                    return false;
                }
                // Dictionary.Add throws ArgumentException on a repeated ride id.
                m_animatorController.Add(rideId, controllerInfo);

            }
            csvContent.NextLine();
        }

        return true;
    }

    /// 获得坐骑的runtimeAnimatorController
    public IcRuntimeAnimatorControllerInfo GetRideAnimatorControllerInfo(int rideShowTypeId)
    {
        // Ids below 1 and unknown ids return null.
        if (rideShowTypeId < 1)
            return null;

        IcRuntimeAnimatorControllerInfo runtimeAnimatorControllerInfo = null;
        if (m_animatorController.TryGetValue(rideShowTypeId, out runtimeAnimatorControllerInfo))
        {
            return runtimeAnimatorControllerInfo;
        }
        return null;
    }

    #endregion

    #endregion

    #region 侠客外观
    /// <summary>
    /// 战将详情-战将面板-替补按钮事件处理
    /// 通知GS进行替补，包装数据包，封发
    /// </summary>
    /// <param name="iTypeId"></param>
    public void SendAddServant(short iTypeId)
    {
        // Nothing is sent when there is no map connection or no packet could be started, and the
        // caller is not told.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                // Packet layout: command short, sub-command byte, then the type id as a short.
                pPacket.WriteShort((short)CG_CmdID.CG_ENTITY_CMD);
                pPacket.WriteByte((sbyte)ECD_Sub.ECD_ADD_SERVANT);
                pPacket.WriteShort(iTypeId);
                net.Send(pPacket);
            }
        }
    }

    /// <summary>
    /// 战将详情-战将面板-出战按钮事件处理
    /// </summary>
    /// <param name="iDataId"></param>
    public void SendChangeFightServant(int iDataId)
    {
    }

    /// <summary>
    /// 创建侠客
    /// </summary>
    /// <param name="iRoleType"></param>
    /// <param name="iRoleId"></param>
    /// <param name="iDataId"></param>
    /// <returns></returns>
    public IcRole CreateServant(int iRoleType, long iRoleId, int iDataId)
    {
        // Creates a servant-class role with the given id, added to this table and the map; an
        // unknown type returns null and nothing else happens.
        IcRole servant = CreateRole(iRoleType, iRoleId, false, true);
        if (servant != null)
        {
            // The servant is disabled before it gets its data id and is handed to the main role's
            // servant list.
            servant.Disable();
            servant.m_iDataId = iDataId;
            CGameWorld.MainRole().AddServant(servant);
        }

        return servant;
    }

    // 设置侠客当前侠客
    public void ChangeServant(CG_CmdPacket pPacket)
    {
        // Reads role id and data id as ints and a short type id. If the role id is the main
        // role's, the role stored under the data id becomes the fight role; otherwise the role
        // with that id takes the new appearance and the rest of the packet is read into it.
        if (pPacket == null) return;

        long roleId = pPacket.ReadInt();
        long dataId = pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();

        // 玩家自己
        if (roleId == CGameWorld.MainRole().GetId())
        {
            // 战斗替补
            // 将现在替补设置为出战侠客
            IcRole role = GetRole(dataId);
            if (role != null)
            {
                // The automation system is switched to the new servant only when it already holds
                // data for the old fight role.
                IcRole oldFightServant = CGameWorld.FightRole();
                if (CGameWorld.GetAutoSystem().GetData(oldFightServant) != null)
                {
                    CGameWorld.GetAutoSystem().SetCurrentServant(role, false);
                }

                // The UI is told about the change before the fight role is replaced.
                IcCommonUIManager.Instance.ChangeHero(roleId, dataId);
                CGameWorld.SetFightRole(role, true);
           
                // 替补成功需要进行引导操作
                if (IcNewGuideManagerUI.Instance != null)
                    IcNewGuideManagerUI.Instance.SetGuildId();
            }
            else
            {
                // When nothing is stored under the data id the change is only logged, and the rest
                // of the packet is left unread.
                IcLog.LogWarning(string.Format("servant not found. id={0}, type={1}", dataId, iTypeId));
            }
        }
        else    // 其他玩家
        {
            IcRole role = GetRole(roleId); //应该是找兄弟
            if (role != null)
            {
                // 在这是侠客角色
                role.m_initPosition = role.GetPosition();
                // The current pose is copied into the init fields before ChangeRoleAppearance
                // disables and re-enables the role.
                role.m_initRotation = role.GetRotation();

                // 1 先彻底卸载之前的角色换装信息
                ChangeRoleAppearance(role, iTypeId);
                
                // 0. 读取模型
                int lvl = pPacket.ReadSByte();
                // The rest of the packet is read only in this branch, so its order must match the
                // sender: a signed byte level, four shorts, then 7 pairs of a short show type and
                // a signed byte effect.
                int attackDis = pPacket.ReadShort();
                int guardDis = pPacket.ReadShort();
                int flagMin = pPacket.ReadShort();

                int flagMax = pPacket.ReadShort();

                // 模型额外显示
                for (int k = 0; k < 7; k++)
                {
                    // Show types and effects are written slot by slot, 7 in all, matching the size
                    // of the equipment tables.
                    role.m_showType[k] = pPacket.ReadShort();
                    role.m_showEffect[k] = pPacket.ReadSByte();
                }

                // The attack and guard distances go into the permanent and temporary SCAN_RADIUS
                // values, and flagMin and flagMax into the permanent and temporary AT_GUARD_DIS
                // values.
                role.SetAttr((int)IPD.LEVEL, lvl);
                role.SetAttr((int)IPD.SCAN_RADIUS, attackDis);
                role.SetTmpAttr((int)IPD.SCAN_RADIUS, guardDis);
                role.SetAttr((int)eAttributeType.AT_GUARD_DIS, flagMin);
                role.SetTmpAttr((int)eAttributeType.AT_GUARD_DIS, flagMax);
            }
        }
    }

    /// <summary>
    /// A null role is ignored; an unknown type only logs a warning and leaves the role as it was.
    /// </summary>
    public void ChangeRoleAppearance(IcRole role, int roleTypeId)
    {
        if (role == null) return;

        IcRoleInfo zsInfo = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
        if (zsInfo != null)
        {
            // After copying the template's appearance the role is disabled and enabled again, so
            // its parts load anew.
            role.CopyRoleAppearance(zsInfo);
            
            // 3,重新显示, 重新加载可能的变化部件
            role.Disable();
            role.Enable();
        }
        else
        {
            IcLog.LogWarning(string.Format("role Type {0} not found.", roleTypeId));
        }
    }

    #endregion

    #region 战将详情展示

    /// <summary>
    /// 客户端根据动作本地创建一个角色
    /// </summary>
    public IcRole CreateClientSpecialFightRole(int roleType)
    {
        // Creates a role with a fresh id, taking the servant flag from the template, then sets
        // level 1 and born skills before running the per-type Lua script
        // initClientSpecialFightRole.
        long iRoleId = CGameWorld.GetApp().CreateId();
        IcRole role = CGameWorld.GetRoleManager().CreateRole(roleType, iRoleId, true);

        if (role != null)
        {
            role.SetAttr((int)IPD.LEVEL, 1);

            role.InitBornSkill();

            IcRole oldRole = CGameWorld.g_ScriptRole;
            // The script sees this role as CGameWorld.g_ScriptRole; the previous value is put back
            // afterwards, so whatever role was set before survives the call.
            CGameWorld.g_ScriptRole = role;
            IcLuaEngine.ExecLuaFile( string.Format( "otherdata/lua/role/{0}/initClientSpecialFightRole", roleType ));
            CGameWorld.g_ScriptRole = oldRole;
        }

        return role;
    }

    /// <summary>
    /// 创建竞技场用的对手战将
    /// </summary>
    /// <param name="iRoleType">战将typeId</param>
    /// <returns>创建好的战将(这里null可能亿)</returns>
    public IcRole CreateArenaOpponent(int iRoleType)
    {
        // 新生成一个ID， 这是为了与原战将ID不同
        long iRoleId = CGameWorld.GetApp().CreateId();
        // 创建角色
        IcRole role = CreateRole(iRoleType, iRoleId, false, true,false);

        // Returns a servant-class role with a new id that bAddToManager false keeps out of this
        // table and the map; CreateRole still registers it with the entity manager. An unknown
        // type gives null.
        return role;
    }

    /// <summary>
    /// 创建战将的一个拷贝
    /// </summary>
    /// <param name="pRole">原战将</param>
    public IcRole CreateServantCopy(IcRole pRole)
    { 
        // A null source gives null. The copy uses the source's type id and a new id, stays out of
        // this table and the map, and takes over the source's data through CopyRole.
        if (pRole == null)
        {
            return null;
        }
        // 新生成一个ID， 这是为了与原战将ID不同
        long iRoleId = CGameWorld.GetApp().CreateId();
        // 创建角色
        IcRole role = CreateRole(pRole.GetTypeId(), iRoleId, false, true,false);

        if (role != null)
        {
            role.CopyRole(pRole);
        }
        return role;
    }
    #endregion

    #region NPCPath

    /// <summary>
    /// Reads all NPC paths from JSON into m_npcPath keyed by path id. A missing file returns false,
    /// while a null parse result returns true with no paths.
    /// </summary>
    bool InitNPCPath()
    {
        string resPath = "otherdata/attrres/npcPath";

        TextAsset pathFile = CGameWorld.GetResources().GetJsonFile(resPath);
        if (pathFile == null)
        {
            return false;
        }

        IcNPCPathList npcPathList = JsonMapper.ToObject<IcNPCPathList>(pathFile.text);

        if (npcPathList != null)
        {
            int maxId = 0;

            foreach (var path in npcPathList.paths)
            {
                if (path != null)
                {
                    // SortedList.Add throws ArgumentException on a repeated path id.
                    m_npcPath.Add(path.pathId, path);
                    if (maxId < path.pathId)
                        maxId = path.pathId;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns null for an unknown path id.
    /// </summary>
    public IcNPCPath GetNPCPath(int pathId)
    {
        IcNPCPath value;
        m_npcPath.TryGetValue(pathId, out value);
        return value;
    }

    #endregion

    #region 主角升级

    /// <summary>
    /// Reads a role id as int and the new level as signed byte, then levels up the main role's
    /// servant with that id. An unknown id does nothing.
    /// </summary>
    public void ReadRoleUp(CG_CmdPacket pPacket)
    {

        int roleId = pPacket.ReadInt();
        int lvl = (int)pPacket.ReadSByte();

        IcRole role = CGameWorld.MainRole().GetServant(roleId);
        if( role != null )
        {
            role.LevelUp(lvl);
            
            // Only the born servant's level is mirrored onto the main role; other servants level
            // up alone.
            if (role.m_iDataId == CGameWorld.MainRole().m_iBornServantDataId)
            {
                // The born servant's level is the main role's (the city shows it at once).
                CGameWorld.MainRole().SetAttr((int)IPD.LEVEL, role.GetAttr((int)IPD.LEVEL));
                // 如果是自己的出生战将，提交数据平台
                CGameWorld.GetApp().GatherUserDataEnterGame();
            }
        }
        if (role != null)
        {
            // Feedback effect, level text, UI flags and the FBEventInfo event run only when the
            // servant was found.
            CGameWorld.GetEffectManager().AddEffectPosition(3001, role.GetPosition());

            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(2, role.GetAttr((int)IPD.LEVEL));

            CGameWorld.GetUIDataManager().BLvlUp = true;
            // RoleLvl takes the main role's level, which changes here only when the born servant
            // levelled.
            CGameWorld.GetUIDataManager().RoleLvl = CGameWorld.MainRole().GetLevel();
            CGameWorld.GetSDKManager().FBEventInfo("Level_UP", lvl.ToString());
        }
    }

    #endregion

    #region 侠客品质

    /// <summary>
    /// Needs at least stQualityLvlInfo.Max rows and reads exactly that many.
    /// </summary>
    bool LoadRoleQuality()
    {
        string resPath = "otherdata/attrres/rolequality";
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!csvContent.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iCount < stQualityLvlInfo.Max)
        {
            return false;
        }

        int iTempData = 0;
        stQualityLvlInfo pInfo = null;
        CItemManager pItemMgr = CGameWorld.GetItemManager();
        for (int i = 0; i < stQualityLvlInfo.Max; ++i)
        {
            // 记下等级， 跳过履历、 备注：这里的iTempData 只是用来记录等级的.
            if (!csvContent.TextGetInt(out iTempData, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // Each row's first column must equal its position, so rows have to be ordered 0, 1, 2
            // and so on.
            if (i != iTempData)
            {
                return false;
            }

            pInfo = new stQualityLvlInfo();

            // 独立属性
            if (!csvContent.TextGetInt(out pInfo.m_iOpenLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // Each row then gives Need_Max pairs of item id and count, followed by the money
            // needed.
            for (int j = 0; j < stQualityLvlInfo.Need_Max; j++)
            {
                if (!csvContent.TextGetInt(out pInfo.m_iItemId[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                if (!csvContent.TextGetInt(out pInfo.m_iItemNum[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            if (!csvContent.TextGetInt(out pInfo.m_iNeedMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            m_oRoleQuality[i] = pInfo;
            csvContent.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Qualities outside 0 to stQualityLvlInfo.Max - 1 give null.
    /// </summary>
    public stQualityLvlInfo GetQualityLvl(int iQuality)
    {
        if (iQuality < 0 || iQuality >= stQualityLvlInfo.Max)
        {
            return null;
        }

        return m_oRoleQuality[iQuality];
    }

    /// <summary>
    /// Values outside 0 to 50 give 0.
    /// </summary>
    public static float GetQualityAddCoef(float iQlvl)
    {
        if (iQlvl < 0 || iQlvl > 50)
        {
            return 0;
        }

        // After dividing by 5 the result is q * (3q + 10): 10 gives 2 * 16 = 32, 50 gives 10 * 40
        // = 400, and 7 gives 1.4 * 14.2 = 19.88.
        iQlvl /= 5;

        return iQlvl * (iQlvl * 3.0f + 10);
    }
    #endregion

    #region 侠客分解

    /// <summary>
    /// Needs at least stDecomposeInfo.Max rows and reads exactly that many; each row gives money,
    /// m_iFengMoShi and Need_Max item id and count pairs.
    /// </summary>
    bool LoadRoleDecompose()
    {
        string resPath = "otherdata/attrres/roleDecompose";
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!csvContent.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iCount < stDecomposeInfo.Max)
        {
            return false;
        }

        int iTempData = 0;
        CItemManager pItemMgr = CGameWorld.GetItemManager();
        for (int i = 0; i < stDecomposeInfo.Max; ++i)
        {
            if (!csvContent.TextGetInt(out iTempData, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // The first column must lie in 1 to 5 but is not used as the index.
            if ((iTempData <1) || (iTempData >5))
            {
                return false;
            }

            stDecomposeInfo pInfo = new stDecomposeInfo();
            if (!csvContent.TextGetInt(out pInfo.m_iMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            if (!csvContent.TextGetInt(out pInfo.m_iFengMoShi, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            for (int j = 0; j < stDecomposeInfo.Need_Max; j++)
            {
                if (!csvContent.TextGetInt(out pInfo.m_iItemId[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }

                if (!csvContent.TextGetInt(out pInfo.m_iItemNum[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }

            // Row i is stored at index i, whatever its first column says.
            m_oRoleDecompose[i] = pInfo;
            csvContent.NextLine();
        }

        return true;
    }

    /// <summary>
    /// iStar outside 0 to stDecomposeInfo.Max - 1 gives null; the index is the row position, not
    /// the row's first column.
    /// </summary>
    public stDecomposeInfo GetRoleDecompose(int iStar)
    {
        if (iStar < 0 || iStar >= stDecomposeInfo.Max)
        {
            return null;
        }

        return m_oRoleDecompose[iStar];
    }
    #endregion

    #region 领取免费体力

    /// <summary>
    /// Only index 0 or 1 is accepted. The result is net.Send's result, or false when no connection
    /// or packet is available.
    /// </summary>
    public bool SendGetFreeTiLi(sbyte iIndex)
    {
        if (iIndex < 0 || iIndex >= 2)
        {
            return false;
        }

        // The state bit checked is 2 shifted by the index, 2 for index 0 and 4 for index 1; when
        // it is already set a message is shown and nothing is sent.
        int iStateMaskField = (2 << iIndex);

        if (CGameWorld.MainRole().IsSaveState((ESaveAttrStateType)iStateMaskField))
        {
            // 数据处理
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Already);
            return false;
        }

        // 通知服务器资质
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_ENTITY_CMD);
                pPacket.WriteByte((sbyte)ECD_Sub.ECD_GET_FREE_TILI);
                pPacket.WriteByte(iIndex);
                return net.Send(pPacket);
            }
        }

        return false;
    }

    #endregion

    #region 玩家战力
    /// <summary>
    /// Needs at least EQzlLvl.Max rows and reads exactly that many, storing each row's second
    /// column in the static g_oZhanLiFen.
    /// </summary>
    bool LoadZhanLi()
    {
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/zhanli");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iRedCount = 0;
        if (!csvContent.TextGetInt(out iRedCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        if (iRedCount < (int)EQzlLvl.Max)
        {
            return false;
        }

        int bufInt = 0;
        for (int i = 0; i < (int)EQzlLvl.Max; i++)
        {
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // The first column must equal the row position, so a misplaced row fails the load.
            if (i != bufInt) //位置写错了
            {
                return false;
            }

            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            g_oZhanLiFen[i] = bufInt;
            csvContent.NextLine();
        }

        return true;
    }
    #endregion

    #region 招侠客、名称
    /// <summary>
    /// 读取招侠客数据
    /// </summary>
    /// <returns></returns>
    bool InitZhaoJiang()
    {
        // Rows name a template type id, then two integer columns of which only the second is kept
        // as the debris item id.
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/role/zhaomu");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iCount = 0;
        if (!csvContent.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int bufInt = 0;
        int tempType = 0;
        for (int i = 0; i < iCount; ++i)
        {
            // 读取typeId
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // 查找战侠
            IcRoleInfo cre = FindCreatureTP(bufInt);
            // The type id must name a loaded creature template, so this runs after InitCreatureTP.
            if (cre == null)
            {
                return false;
            }

            // 碎片招侠
            if (!csvContent.TextGetInt(out tempType, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // 跳过名字
            if (!csvContent.TextGetInt(out tempType, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            // 数据验证
            if (CGameWorld.GetItemManager().Search(tempType) == null)
            {
                return false;
            }

            // The item id must already be known to the item manager. The template is then indexed
            // under both its type id and the item id, and Dictionary.Add throws on a repeat of
            // either key.
            cre.SetNeedDebrisTypeId(tempType);
            m_oAllZhaoJiang.Add(bufInt, cre);
            m_oAllZhaoItem.Add(tempType, cre);

            // Type ids 1211 to 1213 also pass the debris item to the template 210 lower when it
            // exists, for example 1212 to 1002.
            if (cre.GetTypeId() >= 1211 && cre.GetTypeId() <= 1213) // ！暂时特殊处理心怡、心缘、心柔能招募或拥有时，回调将心怡的ID通知相关组件。
            {
                cre = FindCreatureTP(bufInt - 210);
                if (cre != null)
                {
                    cre.SetNeedDebrisTypeId(tempType);
                }
            }

            csvContent.NextLine();
        }

        return true;
    }

    /// <summary>
    /// 根据职业获取相关侠客列表
    /// </summary>
    /// <param name="iMetire"></param>
    /// <returns></returns>
    public List<IcRoleInfo> GetServantListByMetire(int iMetire)
    {
        // Metiers 0 to 3 are accepted, 0 meaning all; other values give an empty list.
        List<IcRoleInfo> list = new List<IcRoleInfo>();

        if (iMetire < 0 || iMetire >= 4)
        {
            return list;
        }
        //如果有出生侠客
        if(CGameWorld.MainRole().GetBornServant()!= null)
        {
            // The main role's born servant template comes first whenever it exists, regardless of
            // the metier.
            IcRoleInfo rInfo = CGameWorld.MainRole().GetBornServant().GetRoleInfo();
            list.Add(rInfo);
        }

        // 查找侠客类型
        foreach (IcRoleInfo cre in m_oAllZhaoJiang.Values)
        {
            if (cre.GetPlayerType() != ERoleType.EROLE_PLAYER)
            {
                // Then recruitable templates not of player type and whose attribute 26 equals the
                // metier, in dictionary enumeration order.
                if (iMetire == 0 || cre.GetAttr(26) == iMetire)
                {
                    list.Add(cre);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Returns the recruitable template for this role type id, or null.
    /// </summary>
    public IcRoleInfo GetZhaoMuJiangByJiangId(int iTpeId)
    {
        IcRoleInfo cre = null;
        m_oAllZhaoJiang.TryGetValue(iTpeId, out cre);
        return cre;
    }
    /// <summary>
    /// Looks up by debris item id; several items may lead to one template, but each item id leads
    /// to exactly one.
    /// </summary>
    public IcRoleInfo GetZhaoMuJiangByItemId(int iTpeId)
    {
        IcRoleInfo cre = null;
        m_oAllZhaoItem.TryGetValue(iTpeId, out cre);

        return cre;
    }

    /// <summary>
    /// Returns 0 for items not tied to a recruitable template.
    /// </summary>
    public int GetZhaoMuRetItemNum(int iTypeId)
    {
        IcRoleInfo cre = GetZhaoMuJiangByItemId(iTypeId);
        
        if (cre != null)
        {
            return cre.GetReturnDebrisNum();
        }

        return 0;
    }

    /// <summary>
    /// True when any recruitable template passes IsCanRecruit right now.
    /// </summary>
    public bool IsHasRecruitedRole()
    {
        foreach (IcRoleInfo cre in m_oAllZhaoJiang.Values)
        {
            if (IsCanRecruit(cre))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A null template, a type the main role already owns or too few debris items make recruitment
    /// impossible; the needed count comes from GetNeedDebrisNumByStar(-1).
    /// </summary>
    public bool IsCanRecruit(IcRoleInfo pCre)
    {
        if (pCre == null)
        {
            return false;
        }

        // 如果战将已经有了
        if (CGameWorld.MainRole().FindServantByTypeId(pCre.GetTypeId()) != null)
        {
            return false;
        }

        // 碎片是否足够
        if (CGameWorld.GetDebrisManage().GetDebrisCount(pCre.GetNeedDebrisTypeId()) < pCre.GetNeedDebrisNumByStar(-1))
        {
            return false;
        }

        return true;
    }
    #endregion

    #region 姓名、名称
    /// <summary>
    /// 读取随机名称列表，并重名规则检测
    /// </summary>
    /// <returns></returns>
    bool InitPlayerName()
    {
        // Rows give a family name, then a given name; every row is appended, duplicates included.
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/role/playerName");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iTotal = 0;
        if (!csvContent.TextGetInt(out iTotal, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        string bufStr = string.Empty;
        IcPlayerName pName = null;
        for (int i = 0; i < iTotal; i++)
        {
            pName = new IcPlayerName();

            // 姓 
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pName.lastname = bufStr;

            // 名
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pName.firstname = bufStr;

            // 加到表单中
            m_oAllPlayerName.Add(pName);
            csvContent.NextLine();
        }
        
        return true;
    }
    #endregion

    #region 检测随机名称列表中姓名合法性，非法需将违规姓名表给策划修改
    /// <summary>
    /// Coroutine that checks every family and given name against the forbidden-word and name rules
    /// and logs each failing name.
    /// </summary>
    IEnumerator CheckAllRandName()
    {
        int iErrorCount = 0;
        string strName = string.Empty;
        for (int i = 0; i < m_oAllPlayerName.Count; i++)
        {
            strName = m_oAllPlayerName[i].firstname;
            if (!CForbidName.CheckForbidName(strName) || !CForbidName.CheckNameOk(strName))
            {
                IcLog.LogError(string.Format("姓名表的违法字符：{0}",strName));
                iErrorCount ++;
            }

            strName = m_oAllPlayerName[i].lastname;
            if (!CForbidName.CheckForbidName(strName) || !CForbidName.CheckNameOk(strName))
            {
                IcLog.LogError(string.Format("姓名表的违法字符：{0}", strName));
                iErrorCount++;
            }

            // It waits 0.01 s per entry, so 1000 entries take at least 10 s.
            yield return new WaitForSeconds(0.01f); //  每隔0.01秒check一次
        }

        // check完提示出有几个非法字符串，需要和策划讲一下修改。
        IcLog.LogError("非法字符串验证完成！");
        // The closing message is logged at error level whether or not any name failed.
        yield return null;
    }
    #endregion
    #region 分级引导
    /// <summary>
    /// 读取分级引导信息
    /// </summary>
    /// <returns></returns>
    bool InitAllGradeGuild()
    {
        // Rows give level, panel, name, child index, a count and that many panel ids, appended in
        // file order, so lookups return the first matching row.
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/grade_guild");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iTotal = 0;
        if (!csvContent.TextGetInt(out iTotal, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int bufInt = 0;
        string bufStr = string.Empty;
        IcGradeGuild pGuild = null;
        for (int i = 0; i < iTotal; i++)
        {
            pGuild = new IcGradeGuild();

            // 引导界面开放等级
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pGuild.iLvl = bufInt;

            // 引导界面开放面板
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pGuild.iPanel = bufInt;

            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pGuild.iName = bufStr;

            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pGuild.iChildIndex = bufInt;

            // 下列面板个数
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pGuild.iCount = bufInt;
            // The panel list is sized from the count column, and exactly that many ids follow in
            // the row.
            pGuild.iContents = new int[bufInt];

            for (int j = 0; j < pGuild.iCount; j++)
            {
                // 下列面板界面
                if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pGuild.iContents[j] = bufInt;
            }
            // 加到表单中
            m_oAllGradeGuild.Add(pGuild);
            csvContent.NextLine();
        }

        return true;
    }

    /// <summary>
    /// 通过等级获取对应界面
    /// </summary>
    /// <param name="lvl"></param>
    /// <returns></returns>
    public int GetGuildPanelName(int lvl)
    {
        // Panel of the first row with exactly this level, or -1.
        for (int i = 0; i < m_oAllGradeGuild.Count; i++)
        {
            if (m_oAllGradeGuild[i].iLvl == lvl)
                return m_oAllGradeGuild[i].iPanel;
        }
        return -1;
    }

    

    /// <summary>
    /// 根据等级获取显示情况
    /// </summary>
    /// <param name="lvl"></param>
    /// <returns></returns>
    public IcGradeGuild GetGuildByLvl(int lvl)
    {
        // First row with exactly this level, or null.
        for (int i = 0; i < m_oAllGradeGuild.Count; i++)
        {
            if (m_oAllGradeGuild[i].iLvl == lvl)
            {
                IcGradeGuild guild = m_oAllGradeGuild[i];
                return guild;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据界面名称获取情况
    /// </summary>
    /// <param name="panelType"></param>
    /// <returns></returns>
    public IcGradeGuild GetGuildByPanel(EMaterialDefault panelType)
    {
        // Compares the enum's integer value with the stored panel and returns the first match, or
        // null.
        int type = (int)panelType;
        for(int i=0; i < m_oAllGradeGuild.Count; i++)
        {
            if (type == m_oAllGradeGuild[i].iPanel)
            {
                IcGradeGuild guild = m_oAllGradeGuild[i];
                return guild;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据界面获取开启等级
    /// </summary>
    /// <param name="panelType"></param>
    /// <returns></returns>
    public int GetLevelLimitByPanel(EMaterialDefault panelType)
    {
        // Gives 0 when no row names the panel.
        IcGradeGuild guild = GetGuildByPanel(panelType);
        return (guild == null) ? 0 : guild.iLvl;
    }

    /// <summary>
    /// 判断相关等级中是否包含该界面
    /// </summary>
    /// <param name="iLvl"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsContainGradeStep(int iLvl,Grade_Type type)
    {
        // True only when the first row for this level lists the panel among its iCount entries.
        IcGradeGuild guild = GetGuildByLvl(iLvl);
        if (guild == null)
        {
            return false;
        }

        int paneltype = (int)type;

        for (int i = 0; i < guild.iCount; i++)
        {
            if (paneltype == guild.iContents[i])
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 按钮引导
    /// <summary>
    /// 读取按钮开放表
    /// </summary>
    /// <returns></returns>
    bool InitAllButtonGuide()
    {
        // Rows give open level, guide id and button index, appended in file order.
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/button_guide");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iTotal = 0;
        if (!csvContent.TextGetInt(out iTotal, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int bufInt = 0;
        string bufStr = string.Empty;
        IcButtonGuide pInfo = null;
        for (int i = 0; i < iTotal; i++)
        {
            pInfo = new IcButtonGuide();

            // 开放等级
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iLvl = bufInt;

            // 引导按钮顺序
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iGuideId = bufInt;

            // 按钮索引
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iButtonIndex = bufInt;

            // 加到表单中
            m_oAllButtonGuide.Add(pInfo);
            csvContent.NextLine();
        }

        return true;
    }

    /// <summary>
    ///  根据等级获取功能开放按钮
    /// </summary>
    /// <param name="iLvl"></param>
    /// <returns></returns>
    public IcButtonGuide GetButtonGuideBaseLvl(int iLvl)
    {
        // Levels outside 1 to 90 return null; otherwise the first row with that level.
        IcButtonGuide pInfo = null;
        // 等级不符合直接return
        if (iLvl < 1 || iLvl > 90)
        {
            return null;
        }
        for(int i=0; i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iLvl == iLvl)
            {
                pInfo = m_oAllButtonGuide[i];
                break;
            }
        }
        return pInfo;
    }

    /// <summary>
    /// 根据引导ID获取功能开发按钮
    /// </summary>
    /// <param name="iGuideId"></param>
    /// <returns></returns>
    public IcButtonGuide GetButtonGuideBaseGuideId(int iGuideId)
    {
        // First row with this guide id, or null.
        IcButtonGuide pInfo = null;
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iGuideId == iGuideId)
            {
                pInfo = m_oAllButtonGuide[i];
                break;
            }
        }
        return pInfo;
    }

    /// <summary>
    /// 根据引导ID获取功能开发等级
    /// </summary>
    /// <param name="iGuideId"></param>
    /// <returns></returns>
    public int GetButtonLvlBaseGuideId(int iGuideId)
    {
        // Level of the first row with this guide id, or 0 when there is none.
        int lvl = 0;
        for(int i=0;i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iGuideId == iGuideId)
            {
                lvl = m_oAllButtonGuide[i].m_iLvl;
                break;
            }
        }
        return lvl;

    }

    /// <summary>
    /// 根据引导Id判断功能开发是否开发完
    /// </summary>
    /// <param name="iGuideId"></param>
    /// <returns></returns>
    public bool IsButtonGuideShow(int iGuideId)
    {
        // False for unknown guide ids; otherwise the stored show flag.
        IcButtonGuide bGuide = GetButtonGuideBaseGuideId(iGuideId);

        if (bGuide == null)
        {
            return false;
        }

        return bGuide.m_iShow;
    }

    /// <summary>
    /// 重制按鈕顯示
    /// 備注根据当前等级之前的按钮都开发完成
    /// </summary>
    /// <param name="iLvl"></param>
    public void SetInitButtonGuide(int iLvl)
    {
        // Resets every flag: rows at or below iLvl become shown and all rows above it hidden.
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            bool bShow = (m_oAllButtonGuide[i].m_iLvl <= iLvl) ? true : false;
            m_oAllButtonGuide[i].m_iShow = bShow;
        }
    }

    /// <summary>
    /// 当前等级全部开发
    /// </summary>
    /// <param name="iLvl"></param>
    public void SetCurrentLvlButtonGuide(int iLvl)
    {
        // Only switches rows of exactly this level on; all other flags stay as they are.
        for (int i = 0; i < m_oAllButtonGuide.Count; i++)
        {
            if (m_oAllButtonGuide[i].m_iLvl == iLvl)
            {
                m_oAllButtonGuide[i].m_iShow = true;
            }
        }
    }

    /// <summary>
    /// 根据等级获取是开发完成按钮
    /// </summary>
    /// <param name="ilvl"></param>
    /// <param name="isHorzontical"></param>
    /// <returns></returns>
    public IcButtonGuide GetMaxGuideIdButtonBaseLvl(int ilvl, out bool isHorzontical)
    {
        // Finds the row for this level and its axis, then walks guide ids downward for the nearest
        // lower guide on that axis. Show flags are not consulted. No row, no axis or nothing lower
        // gives null, and isHorzontical is true only for the horizontal axis.
        isHorzontical = false;
        IcButtonGuide buttonCur = GetButtonGuideBaseLvl(ilvl);
        if (buttonCur == null)
        {
            return null;
        }

        int iCurAxis = GetAxisBaseButtonGuide(buttonCur);

        // Guide ids 6 to 10 and 15 or more have no axis, so their levels give null.
        if (iCurAxis < 0 || iCurAxis > 1)
        {
            return null;
        }

        isHorzontical = (iCurAxis == 0) ? true : false;

        IcButtonGuide needButton = null;
        if (iCurAxis == 0)
        {
            // Horizontal guides search from id - 1 down to EBG_JueSe; the first existing row wins.
            for (int i = (buttonCur.m_iGuideId - 1); i >= (int)EButtonGuide.EBG_JueSe; i--)
            {
                needButton = GetButtonGuideBaseGuideId(i);
                if (needButton != null)
                {
                    break;
                }
            }
        }
        else
        {
            // Vertical guides search from id - 1 down to EBG_ZhaoHuan in the same way.
            for (int j = (buttonCur.m_iGuideId -1); j >= (int)EButtonGuide.EBG_ZhaoHuan; j--)
            {
                needButton = GetButtonGuideBaseGuideId(j);
                if (needButton != null)
                {
                    break;
                }
            }
        }

        return needButton;
    }

    /// <summary>
    /// 根据引导界面类目获取是横轴还是竖轴
    /// </summary>
    /// <param name="pGuide"></param>
    /// <returns></returns>
    int GetAxisBaseButtonGuide(IcButtonGuide pGuide)
    {
        // Guide ids below 6 are horizontal (0), ids 11 to 14 vertical (1); other ids, or a null
        // row, give -1.
        int iAxis = -1;
        if (pGuide == null)
        {
            return -1;
        }

        if (pGuide.m_iGuideId < 6)
        {
            iAxis = HORIZONTAL_INDEX;
        }
        else if (pGuide.m_iGuideId < MAX_VERTICAL_NUM && pGuide.m_iGuideId >= 11)
        {
            iAxis = VERTICAL_INDEX;
        }

        return iAxis;
    }

    /// <summary>
    /// 返回当前开发完成引导列表
    /// </summary>
    public List<IcButtonGuide> HorizontalButtonGuides
    {
        // Rebuilds the shared list from shown horizontal rows in file order on every read.
        get 
        {
            m_horizontalButtonGuides.Clear();
            for (int i = 0; i < m_oAllButtonGuide.Count; i++)
            {
                if (m_oAllButtonGuide[i].m_iShow && GetAxisBaseButtonGuide(m_oAllButtonGuide[i]) == HORIZONTAL_INDEX)
                {
                    m_horizontalButtonGuides.Add(m_oAllButtonGuide[i]);
                }
            }
            return m_horizontalButtonGuides; 
        }
    }

    /// <summary>
    /// 返回当前竖轴引导列表
    /// </summary>
    public List<IcButtonGuide> VerticalButtonGuides
    {
        // Same as HorizontalButtonGuides, for the vertical axis.
        get 
        {
            m_verticalButtonGuides.Clear();
            for (int i = 0; i < m_oAllButtonGuide.Count; i++)
            {
                if (m_oAllButtonGuide[i].m_iShow && GetAxisBaseButtonGuide(m_oAllButtonGuide[i]) == VERTICAL_INDEX)
                {
                    m_verticalButtonGuides.Add(m_oAllButtonGuide[i]);
                }
            }
            return m_verticalButtonGuides; 
        }
    }

    #endregion

    #region NPC对话内容
    /// <summary>
    /// 读取NPC对话表
    /// </summary>
    /// <returns></returns>
    bool InitNpcDialog()
    {
        // Rows give id, dialog text, a voice count and that many voice file names, appended in
        // file order.
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/role/npcDialog");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iTotal = 0;
        if (!csvContent.TextGetInt(out iTotal, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int bufInt = 0;
        int Count = 0;//居民响应信息id个数
        string bufStr = string.Empty;
        IcNPCDialog pNpcInfo = null;
        for (int i = 0; i < iTotal; i++)
        {
            pNpcInfo = new IcNPCDialog();

            // Id
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pNpcInfo.iId = bufInt;

            // 对话信息
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pNpcInfo.iDialog = bufStr;

            // 对白语音个数
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pNpcInfo.iMusicCount = bufInt;
            // The count column sets how many file names are read from the same row.
            Count = bufInt;
            List<string> iList = new List<string>();
            for (int j = 0; j < Count; j++)
            {
                // 音频文件名
                if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                iList.Add(bufStr);
            }
            pNpcInfo.iMusicList = iList;
  
            // 加到表单中
            m_oAllNpcDialog.Add(pNpcInfo);
            csvContent.NextLine();
        }

        return true;
    }

    /// <summary>
    /// Text of the first row with this id, skipping null rows, or null.
    /// </summary>
    public string GetNpcDialogById(int id)
    {
        for (int i = 0; i < m_oAllNpcDialog.Count; i++)
        {
            if (m_oAllNpcDialog[i] == null)
            {
                continue;
            }
            if (m_oAllNpcDialog[i].iId == id)
            {
                return m_oAllNpcDialog[i].iDialog;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the stored voice list itself, so changes by a caller persist; null for unknown ids.
    /// </summary>
    public List<string> GetNpcMusicById(int id)
    {
        for (int i = 0; i < m_oAllNpcDialog.Count; i++)
        {
            if (m_oAllNpcDialog[i] == null)
            {
                continue;
            }
            if (m_oAllNpcDialog[i].iId == id)
            {
                return m_oAllNpcDialog[i].iMusicList;
            }
        }

        return null;
    }
    #endregion

    #region 密境
    /// <summary>
    /// Rows give id, name, land id, star need, 5 fight name and id pairs, 2 award type and value
    /// pairs, extra index, boss type and description.
    /// </summary>
    public bool InitMiJing()
    {
        // ！加载密境列表:
        string resPath = "otherdata/attrres/mijing";

        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile(resPath);
        if (csvContent == null)
            return false;

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;

        int iMiJingCount = 0;
        if (!csvContent.TextGetInt(out iMiJingCount, IcCSVFile.NEXTLINE))
            return false;

        int i;
        // ！预创建二级容器:
        for (i = 0; i < MAX_CHAP_NUM; i++)
        {
            // The 13 chapter lists are rebuilt on every call, while m_oMiJing keeps entries from
            // earlier calls.
            m_vvMiJing[i] = new List<stMiJingData>();
        }

        stMiJingData oMiJingData = null;
        // ！加载所有项目:
        for (i = 0; i < iMiJingCount; i++)
        {
            oMiJingData = new stMiJingData();
            if(!csvContent.TextGetInt(out oMiJingData.iId, IcCSVFile.NEXTWORD))
                return false;
            if(!csvContent.TextGetString(out oMiJingData.strName, IcCSVFile.NEXTWORD))
                return false;
            if(!csvContent.TextGetInt(out oMiJingData.iLandId, IcCSVFile.NEXTWORD))
                return false;
            if (!csvContent.TextGetInt(out oMiJingData.iNeedStar, IcCSVFile.NEXTWORD))
                return false;
            for(int j=0; j<5; j++)
            {
                if(!csvContent.TextGetString(out oMiJingData.strFgtName[j], IcCSVFile.NEXTWORD))
                    return false;
                if(!csvContent.TextGetInt(out oMiJingData.iFightId[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            for (int j = 0; j < 2; j++ )
            {
                if (!csvContent.TextGetInt(out oMiJingData.iAwardType[j], IcCSVFile.NEXTWORD))
                    return false;
                if (!csvContent.TextGetInt(out oMiJingData.iAwardVals[j], IcCSVFile.NEXTWORD))
                    return false;
            }
            
            if (!csvContent.TextGetInt(out oMiJingData.iExtraIdx, IcCSVFile.NEXTWORD))
                return false;
            if (!csvContent.TextGetInt(out oMiJingData.iBossType, IcCSVFile.NEXTWORD))
                return false;

            if (!csvContent.TextGetString(out oMiJingData.strDesc, IcCSVFile.NEXTWORD))
                return false;

            // The indexer overwrites an entry with a repeated id instead of throwing.
            m_oMiJing[oMiJingData.iId] = oMiJingData;

            // A land id outside 1 to 13 aborts the load after the entry was already stored in
            // m_oMiJing.
            if(!AddMapMijng(oMiJingData.iLandId, oMiJingData))
                return false;

            csvContent.NextLine();
        }
  
        // A negative row count skips the loop and fails this comparison; otherwise reaching here
        // means every row loaded.
        return i == iMiJingCount ? true : false;
    }

    // 查找密境ID
    public stMiJingData FindMiJing(int iId)
    {
        // Returns null for an unknown id.
        stMiJingData pInfo = null;
        m_oMiJing.TryGetValue(iId, out pInfo);

        return pInfo;
    }

    /// <summary>
    /// Appends to the chapter list of land iLandId and records the entry's position there, so the
    /// third entry of land 2 gets iIndex 2 in m_vvMiJing[1].
    /// </summary>
    private bool AddMapMijng(int iLandId, stMiJingData pInfo)
    {
        // ！所属地图不合法:
        if ( (iLandId < 1) || (iLandId > MAX_CHAP_NUM) )
        {
            return false;
        }

        m_vvMiJing[iLandId - 1].Add(pInfo);
        pInfo.iIndex = m_vvMiJing[iLandId - 1].Count - 1;
        return true;
    }

    // 查找某章的所有信息
    public List<stMiJingData> GetLandMijing(int iLandId)
    {
        // ！范围强制:
        if ( (iLandId < 1) || (iLandId > MAX_CHAP_NUM) )
        {
            // Out-of-range land ids fall back to land 1 instead of failing.
            iLandId = 1;
        }

        // Returns the live chapter list, not a copy.
        return m_vvMiJing[iLandId - 1];
    }

    #endregion

    #region 武将升星
    /// <summary>
    /// 武将红升星
    /// </summary>
    /// <param name="cRole">要升的武将</param>
    public void SendHeroLvlStar(CBaseCreature cRole)
    {
        // Checks run before anything is sent, each showing its own message: enough debris items
        // for the next star, a star below ESTAR_MAX - 1, and enough quality.
        if (cRole == null)
            return;

        //  碎片足够判断
        if (CGameWorld.GetDebrisManage().GetDebrisCount(cRole.GetNeedDebrisTypeId()) < cRole.GetNeedDebrisNumByStar(true))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoDebris);
            return;
        }

        // 是不是达到满星了
        int iStar = cRole.GetAttr((int)IPD.POWER);
        // The star is read from the POWER attribute.
        if (iStar >= (int)EStarLvl.ESTAR_MAX - 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullStar);
            return;
        }

        // 是否红品满足
        if (cRole.GetAttr((int)IPD.QUALITY) < ((iStar + 1) * (int)EStarLvl.ESTAR_STEP))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Quality);
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_ENTITY_CMD);
                pPacket.WriteByte((sbyte)ECD_Sub.ECD_HERO_UPSTAR);
                pPacket.WriteInt(cRole.m_iDataId);
                net.Send(pPacket);
                // The wait of type EWaitTypeUpStar starts only after the packet was sent.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpStar);
            }

        }
    }

    #endregion

    #region 小助手
    /// <summary>
    /// Each row gives a level threshold and a note; thresholds are kept in file order and notes
    /// discarded.
    /// </summary>
    bool InitAssistantLevel()//等级表
    {
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/assistant_level");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iTotal = 0;
        if (!csvContent.TextGetInt(out iTotal, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int bufInt = 0;
        string bufStr = string.Empty;
        for (int i = 0; i < iTotal; i++)
        {
            // 开放等级
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
           
            m_assistantLevel.Add(bufInt);
            //备注
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }

            csvContent.NextLine();
        }

        return true;
    }

    //增加属性
    public void AddRoleUpAttr()
    {
        // Counts how many of the first 8 thresholds the main role's level reaches; with thresholds
        // 10, 20, 30 and level 25 the count is 2.
        int attributeCount = 0;
        int lv = CGameWorld.MainRole().GetLevel();
        for (int i = 0; i < 8; i++)
        {
            if (m_assistantLevel.Count > i && lv >= m_assistantLevel[i])
                attributeCount++;
        }

        // Nothing is sent unless m_assistantRoles holds exactly that many roles.
        if (m_assistantRoles.Count != attributeCount)
        {
            return;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_GAMECONFIG);
                pPacket.WriteByte((sbyte)ECG_Sub.ECG_ASSISTANT_NUM);
                pPacket.WriteByte((sbyte)attributeCount);
                // For each slot the packet carries its index as a byte and the role id as an int,
                // after the count byte.
                for (int i = 0; i < attributeCount; i++)
                {
                    pPacket.WriteByte((sbyte)i);
                    if (i > m_assistantRoles.Count - 1)
                    {
                        pPacket.WriteInt(0);
                    }
                    else
                    {
                        pPacket.WriteInt(m_assistantRoles[i]);
                    }
                }
            }

            net.Send(pPacket);
        }
    }

    /// <summary>
    /// Rows give the number of servants needed, the starting servant index, a description, a
    /// property type and a value, appended in file order.
    /// </summary>
    bool InitAssistantProperty()//属性表
    {
        IcCSVFile csvContent = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/assistant_property");
        if (csvContent == null)
        {
            return false;
        }

        if (!csvContent.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }

        int iTotal = 0;
        if (!csvContent.TextGetInt(out iTotal, IcCSVFile.NEXTLINE))
        {
            return false;
        }

        int bufInt = 0;
        string bufStr = string.Empty;
        StAssistantProperty info = null;
        for (int i = 0; i < iTotal; i++)
        {
            info = new StAssistantProperty();

            // 属性所需侠客数
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.assistantCount = bufInt;

            // 开启的侠客下标
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.assistantStart = bufInt;

            // 属性描述
            if (!csvContent.TextGetString(out bufStr, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.des = bufStr;

            // 属性类型
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.property = bufInt;

            // 属性值
            if (!csvContent.TextGetInt(out bufInt, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            info.assistantValue = bufInt;

            m_assistantProperty.Add(info);
            csvContent.NextLine();
        }

        return true;
    }
    #endregion

    #region 品质
    /// <summary>
    /// 武将红品升级
    /// </summary>
    /// <param name="cRole">要升星的武将</param>
    public void SendHeroLvlQuality(IcRole cRole)
    {
        // Only a null role is refused; the command carries the role's data id, and the wait of
        // type EWaitTypeHero starts after sending.
        if (cRole == null)
            return;
        
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pPacket = net.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)CG_CmdID.CG_ENTITY_CMD);
                pPacket.WriteByte((sbyte)ECD_Sub.ECD_HERO_UPQZL);
                pPacket.WriteInt(cRole.m_iDataId);
                net.Send(pPacket);

                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
            }

        }
    }
    #endregion
}
