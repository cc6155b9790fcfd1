/*
 * Runs the client's game-side glue: a per-frame queue of timed events (scripts, role spawns,
 * callbacks, charged attacks and deferred skills), the login role list with select, create and
 * quit requests, reconnection and teardown, and outgoing requests for pickups, scripts, dungeon
 * kill reports and chat. Update drains the delay queue and then refreshes the reconnect wait
 * screen each frame. Server packets enter through ReadAllRoleInfo, AddPlayerRole, DeletePlayerRole
 * and ClientRunScript, which read fields in wire order and may queue further delay events. Chat
 * text that starts with a slash is parsed as a client command instead, and ClearAll and ClearData
 * reset shared world state through CGameWorld after a disconnect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcGameHandler : MonoBehaviour
{
    public const int WIN_ACCEPTTASK = 1;
    [HideInInspector]
    public bool m_bSwitchHeroByUI = false;
    [HideInInspector]
    public bool m_bSwitchHeroByDead = false;
    [HideInInspector]
    public bool m_bAttackButtonPressed = false;
    [HideInInspector]
    public int m_roleId;
    [HideInInspector]
    public string m_roleName;
    /// <summary>
    /// Holds the coroutine that resends the dungeon kill report. SendDungeonKillMonster replaces it
    /// and StopSendDungeonClear stops and clears it, so at most one resend loop is tracked here.
    /// </summary>
    IcCoroutine m_sendDungeonClearHandler = null;
    /// <summary>
    /// Time.time of the last world-channel message sent; CheckChat compares against it for a 5
    /// second cooldown. It starts at 0, so until the first world message the cooldown counts from
    /// game start.
    /// </summary>
    private float m_iWorldChannelSayTime;
    [HideInInspector]
    public int[] m_offlineTestServants = { 1003, 1002, };
    [HideInInspector]
    public bool m_bReplaceServant = true;
    [HideInInspector]
    public int m_showSkillRoleType = (int)eAnimatorParameterState.show1; 
    /// <summary>
    /// Pending timed events, appended by the AddDelay methods and by HandleDelayEvent itself, and
    /// removed by LoopDelayEvent once they come due.
    /// </summary>
    private List<IcDelayEvent> m_oDelayEvent = new List<IcDelayEvent>();
    /// <summary>
    /// One entry per login role slot; indexes 0 to 2 are the only ones RefreshRoleInfo accepts.
    /// </summary>
    private IcLoginRoleInfo[] m_oRoleInfo = new IcLoginRoleInfo[3];

    public bool Init()
    {
        return true;
    }

    /// <summary>
    /// Queues a timed event that fires on the first Update where Time.time minus the start time
    /// reaches the delay; for example, added at Time.time 10 with delay 2, it fires at 12 or later.
    /// The meaning of iValue, iExtraValue, szValue and position depends on eType, as read in
    /// HandleDelayEvent.
    /// </summary>
    public void AddDelayEvent(eDelayEventType eType, float iDelayTime, long iValue, long iExtraValue, string szValue, Vector3 position)
    {
        IcDelayEvent dEvent = new IcDelayEvent();
        dEvent.eEventType = eType;
        dEvent.iStartTime = Time.time;
        dEvent.iDelayTime = iDelayTime;
        dEvent.iValue = iValue;
        dEvent.iExtraValue = iExtraValue;
        dEvent.strValue = szValue;
        dEvent.position = position;
        m_oDelayEvent.Add(dEvent);
    }

    /// <summary>
    /// Queues a callback as an eDelayEventCallFunc event; the id goes into iExtraValue and is
    /// looked up as a role when the event fires. A null callback queues nothing.
    /// </summary>
    public void AddDelayFunc(eDelayFuncType eType, float iDelayTime, IcDelayEvent.DelayFunc delayFunc, long iId, Vector3 position)
    {
        if (delayFunc == null)
        {
            return;
        }
        IcDelayEvent dEvent = new IcDelayEvent();
        dEvent.eEventType = eDelayEventType.eDelayEventCallFunc;
        dEvent.iStartTime = Time.time;
        dEvent.iDelayTime = iDelayTime;
        dEvent.iExtraValue = iId;
        dEvent.position = position;
        dEvent.eFuncType = eType;
        dEvent.delayFunc += delayFunc;
        m_oDelayEvent.Add(dEvent);
    }

    /// <summary>
    /// Defers a skill cast: the caster id goes into iValue and the target id into iExtraValue, and
    /// both are resolved again when the event fires. If either role is gone by then, the cast does
    /// nothing.
    /// </summary>
    public void AddDelaySkill(float iDelayTime, long casterRoleId, long targetRoleId, CBaseSkill skill)
    {
        IcDelayEvent dEvent = new IcDelayEvent();
        dEvent.eEventType = eDelayEventType.eDelaySkill_NoCasterAction;
        dEvent.iStartTime = Time.time;
        dEvent.iDelayTime = iDelayTime;
        dEvent.iValue = casterRoleId;
        dEvent.iExtraValue = targetRoleId;
        dEvent.skill = skill;
        m_oDelayEvent.Add(dEvent);
    }

    private void LoopDelayEvent()
    {
        // Walks backward so RemoveAt(i) only shifts entries already visited. Events appended
        // during this walk (the accumulation case adds one) sit past the starting index and are
        // first checked on the next frame.
        for (int i = m_oDelayEvent.Count - 1; i >= 0; i--)
        {
            IcDelayEvent dEvent = m_oDelayEvent[i];
            if (HandleDelayEvent(dEvent))
            {
                m_oDelayEvent.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns false while the event is not yet due. Once due it returns true in every case, so the
    /// event is removed even when its role is gone or its type has no case here.
    /// </summary>
    private bool HandleDelayEvent(IcDelayEvent data)
    {
        if (Time.time - data.iStartTime < data.iDelayTime)
        {
            return false;
        }
        switch (data.eEventType)
        {
            case eDelayEventType.eDelayEventScript:
                {
                    // The Lua script reads CGameWorld.g_ScriptRole as its subject, so the global
                    // is pointed at the event's role for the run and then restored to its previous
                    // value.
                    IcRole oldRole = CGameWorld.g_ScriptRole;
                    long roleId = data.iValue;
                    CGameWorld.g_ScriptRole = CGameWorld.GetRoleManager().GetRole(roleId);
                    IcLuaEngine.ExecLuaFile(data.strValue);
                    CGameWorld.g_ScriptRole = oldRole;
                }
                break;
            case eDelayEventType.eDelayEventCreateRole:
                {
                    int roleTypeId = (int)data.iValue;
                    long roleId = data.iExtraValue;
                    Vector3 position = data.position;
                    // Spawns the stored role type at the stored position with identity rotation.
                    CGameWorld.GetRoleManager().CreateRole(roleTypeId, position, Quaternion.identity);
                }
                break;
            case eDelayEventType.eDelayEventCallFunc:
                {
                    // Only eDelayFuncProp callbacks are invoked, and only while the role with the
                    // stored id still exists; other func types are dropped when due.
                    if (data.eFuncType == eDelayFuncType.eDelayFuncProp)
                    {
                        long roleId = data.iExtraValue;
                        IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
                        if (role != null)
                        {
                            data.CallDelayFunc();
                        }
                    }
                }
                break;
            // Charged attack queued by ClientRunScript. When the wind-up delay ends and the caster
            // is alive, the caster moves toward the stored area and plays the end state. Its AI is
            // paused for that skill's cost time, and a damage event carrying the same values is
            // queued after the state's hit delay.
            case eDelayEventType.eDelayAccumulation:
                {
                    long casterRoleId = data.iValue;
                    eAnimatorState state = (eAnimatorState)data.iExtraValue;
                    IcRole casterRole = CGameWorld.GetRoleManager().GetRole(casterRoleId);
                    if (casterRole != null && casterRole.IsAlive())
                    {
                        IcStateParam stateParameter = new IcStateParam();
                        stateParameter.mMoveToTarget = true;
                        stateParameter.mTargetPosition = data.position;
                        casterRole.ChangeStateAsync(state, stateParameter);
						
						float duration = casterRole.GetSkillCostTime(state);
                        casterRole.StopAI(duration);
						
                        float hitTime = casterRole.GetHitDelayTime(state);
                        // The radius string in strValue and the area position pass unchanged to
                        // the damage event.
                        AddDelayEvent(eDelayEventType.eDelayAccumulationDamage, hitTime, data.iValue, data.iExtraValue, data.strValue, data.position);
                    }
                }
                break;
            case eDelayEventType.eDelayAccumulationDamage:
                {
                    long casterRoleId = data.iValue;
                    // strValue holds the area radius that ClientRunScript wrote with
                    // float.ToString; it is parsed back here.
                    float distance = CUtil.ParseFloat(data.strValue);

                    IcRole casterRole = CGameWorld.GetRoleManager().GetRole(casterRoleId);

                    if (casterRole != null && casterRole.IsAlive() && CGameWorld.FightRole().IsAlive())
                    {
                        // Comparing squared distances avoids a square root. With radius 2.5 and
                        // the fight role 2 units away, 4 <= 6.25 and the hit applies; at 3 units
                        // away the value is 9 and nothing happens.
                        float distanceSqr = (CGameWorld.FightRole().GetPosition() - data.position).sqrMagnitude;
                        if (distanceSqr <= distance * distance)
                        {
                            // When offline or in a client-run dungeon, the caster's accumulation
                            // Lua runs locally with the caster as script role; otherwise the
                            // server is asked to run it and is given the caster id.
                            if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
                            {
                                IcRole oldRole = CGameWorld.g_ScriptRole;
                                CGameWorld.g_ScriptRole = casterRole;
                                IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/accumulation", casterRole.GetTypeId()));
                                CGameWorld.g_ScriptRole = oldRole;
                            }
                            else
                            {
                                ServerRunScript((int)eRunScriptType.RunScriptRoleAccumulation, 0, (int)casterRole.m_iId);
                            }
                        }
                    }
                }
                break;
            case eDelayEventType.eDelaySkill_NoCasterAction:
                {
                    IcRole casterRole = CGameWorld.GetRoleManager().GetRole(data.iValue);
                    IcRole targetRole = CGameWorld.GetRoleManager().GetRole(data.iExtraValue);
                    if (data.skill != null && casterRole != null && targetRole != null)
                    {
                        // A skill carrying the eOET_Die other-effect is cast even if either role
                        // is dead; any other skill needs both roles alive.
                        if (data.skill.IsOtherEven((int)eOtherEffectType.eOET_Die) || (casterRole.IsAlive() && targetRole.IsAlive()))
                        {
                            casterRole.UseSkillImmediateClient(data.skill, targetRole);
                        }
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Unity calls this each frame; delay events run before the reconnect wait screen is updated.
    /// </summary>
    public void Update()
    {
        LoopDelayEvent();
        HandleReconnectWaitingUI();
    }

    /// <summary>
    /// Reads exactly three slots. Each slot starts with a role id, and only ids above zero are
    /// followed by detail fields, so the reader stays aligned with the packet. m_roleId ends as the
    /// id of the last slot that holds a role. Returns false only for a null packet.
    /// </summary>
    public bool ReadAllRoleInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_oRoleInfo = null;
        m_oRoleInfo = new IcLoginRoleInfo[3];
        for (int index = 0; index < 3; ++index)
        {
            int iRoleId = pPacket.ReadInt();
            IcLoginRoleInfo info = new IcLoginRoleInfo();
            info.m_iDataId = iRoleId;
            if (iRoleId > 0)
            {
                m_roleId = iRoleId;
                info.ReadInfo(pPacket);
            }
            m_oRoleInfo[index] = info;
        }
        return true;
    }

    /// <summary>
    /// Reads the slot index byte, the role id and the details, then stores them; an index of 3 or
    /// more is read but then ignored by RefreshRoleInfo.
    /// </summary>
    public bool AddPlayerRole(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        IcLoginRoleInfo info = new IcLoginRoleInfo();
        byte index = pPacket.ReadByte();//角色索引
        int iRoleId = pPacket.ReadInt();//角色id
        info.m_iDataId = iRoleId;
        info.ReadInfo(pPacket);
        RefreshRoleInfo(index, info);
        return true;
    }

    /// <summary>
    /// Empties a slot by replacing it with a freshly constructed info rather than removing it, so
    /// the array keeps three entries.
    /// </summary>
    public bool DeletePlayerRole(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        byte index = pPacket.ReadByte();
        IcLoginRoleInfo rInfo = new IcLoginRoleInfo();
        RefreshRoleInfo(index, rInfo);
        return true;
    }

    /// <summary>
    /// Ignores indexes outside 0..2 without reporting them.
    /// </summary>
    void RefreshRoleInfo(int index, IcLoginRoleInfo info)
    {
        if (index < 0 || index >= 3)
        {
            return;
        }
        m_oRoleInfo[index] = info;
    }

    /// <summary>
    /// Copies the three slots into listInfo in order and returns true if any slot has a nonzero
    /// data id. A null argument is replaced by a local list, so the caller then gets only the
    /// return value.
    /// </summary>
    public bool GetLoginRoleInfo(List<IcLoginRoleInfo> listInfo)
    {
        if (listInfo == null)
        {
            listInfo = new List<IcLoginRoleInfo>();
        }
        listInfo.Clear();
        foreach (IcLoginRoleInfo info in m_oRoleInfo)
        {
            listInfo.Add(info);
        }

        foreach (IcLoginRoleInfo info in listInfo)
        {
            if (info.m_iDataId != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sends CG_LOGON with Code_Chg and the slot index over the login connection. The index is
    /// cached on the app before sending, and the method returns true even when no connection or
    /// packet is available.
    /// </summary>
    public bool SelectRole(int index)
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                CGameWorld.GetApp().m_cachedSelectedRoleIndex = index;
                packet.WriteShort((short)MsgDefine.CG_LOGON);
                packet.WriteByte((sbyte)cg_logon_protocol.Code_Chg); // character
                packet.WriteByte((sbyte)index);
                net.Send(packet);
            }
        }
        return true;
    }

    /// <summary>
    /// Validates in this order: type index within 0..9, then name length measured in the server's
    /// encoding within MIN_NAME_LENGTH..MAX_NAME_LENGTH, then the forbidden-word checks. Each
    /// failure pushes a localized "LoginInError_{code}" message and returns false before anything
    /// is sent.
    /// </summary>
    public bool CreateRole(string strRoleName, sbyte typeIndex, int uiPos)
    {
        if (typeIndex < 0 || typeIndex >= 10)
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)LOGINERROR.LERR_ERROR_SELECT)));
            return false;
        }

        int nameLength = CUtil.GetServerEncodingLength(strRoleName);
        if (nameLength < (int)Define.MIN_NAME_LENGTH || nameLength > (int)Define.MAX_NAME_LENGTH)
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)LOGINERROR.LERR_WRONG_NAME)));
            return false;
        }
        // 是否包含非法字符
        if (!CForbidName.CheckForbidName(strRoleName) || ! CForbidName.CheckNameOk(strRoleName) )
        {
            IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", (sbyte)LOGINERROR.LERR_WRONG_NAME_HAVE_KEYWORDS)));
            return false;
        }
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                // The login protocol fixes the field order: type index, name, a sex byte of 1, a 0
                // byte, then the UI position.
                packet.WriteShort((short)MsgDefine.CG_LOGON);
                packet.WriteByte((sbyte)cg_logon_protocol.Code_CreateReq);
                packet.WriteByte(typeIndex);
                packet.WriteString(strRoleName); // rolename   
                packet.WriteByte((byte)1); // sex               
                packet.WriteByte((sbyte)0);  // OutOnlyLook
                packet.WriteByte((sbyte)uiPos);
                if ( net.Send(packet) )
                {
                    // The create wait screen opens only when Send reports success.
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeCreate);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Asks the login server to quit with Code_QuitReq; returns true whether or not anything was
    /// sent.
    /// </summary>
    public bool QuitLoginServer()
    {
        CNet net = CGameWorld.GetApp().LoginNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)MsgDefine.CG_LOGON);
                packet.WriteByte((sbyte)cg_logon_protocol.Code_QuitReq);
                net.Send(packet);
            }
        }
        return true;
    }

    /// <summary>
    /// Resolves a clicked GameObject to its role through the IcEntity owner and makes that role the
    /// main role's target; returns false if any link in the chain is missing.
    /// </summary>
    private bool HandleSelection(GameObject go)
    {
        if (go != null)
        {
            IcEntity entity = go.GetComponent<IcEntity>();
            if (entity != null)
            {
                IcRole role = entity.GetOwner() as IcRole;
                if (role != null)
                {
                    CGameWorld.MainRole().SetTargetRole(role);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Sets up the born servant and the offline test servants only when the main role has no born
    /// servant yet.
    /// </summary>
    public void InitOfflineGameData()
    {
        if (CGameWorld.MainRole().GetBornServant() == null)
        {
            IcRole role = CGameWorld.MainRole().InitBornServant();
            CGameWorld.MainRole().InitOtherFightServantForOfflineTest();
        }
    }

    /// <summary>
    /// Acts only when the login connection is flagged as disconnected. In the main city or a client
    /// dungeon it reconnects to the cached login address and port and returns. With no map loaded
    /// it just returns, and on any other map it tears everything down with ClearAll(true).
    /// </summary>
    public void ConnectLoginAgain()
    {
        CNet loginNet = CGameWorld.GetApp().LoginNet;
        if (loginNet == null)
        {
            return;
        }

        if (loginNet.m_bDisconnectLogin == false)
        {
            return;
        }

        CBaseMap currMap = CGameWorld.GetMap();
        if (currMap != null)
        {
            if (currMap.IsClientDungeonMap() || currMap.IsMainCityMap())
            {
                float time = Time.realtimeSinceStartup;
                if (loginNet.Connect(CGameWorld.GetApp().m_cachedLoginIP, CGameWorld.GetApp().m_cachedLoginPort))
                {
                }
                return;
            }
        }
        else
        {
            return;
        }

        ClearAll(true);
    }

    /// <summary>
    /// Runs every frame. With both connections up, it closes the AgainLogin wait screen if a wait
    /// screen is open. With either connection down, it opens that screen in the main city, or in a
    /// client dungeon whose map sets m_bShowReconnectWaitingUI, unless a wait screen is already
    /// open.
    /// </summary>
    void HandleReconnectWaitingUI()
    {
        CNet loginNet = CGameWorld.GetApp().LoginNet;
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (loginNet == null || mapNet == null)
        {
            return;
        }
        if (loginNet.m_bDisconnectLogin == false && mapNet.m_bDisconnectLogin == false)
        {
            if (CGameWorld.GetApp().IsWaitUIOpen())
            {
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeAgainLogin);
            }
        }
        else if (loginNet.m_bDisconnectLogin || mapNet.m_bDisconnectLogin)
        {
            CBaseMap currMap = CGameWorld.GetMap();
            if (currMap != null)  // 这里逻辑偷了个懒,主要想着 : 永远不会有我们所说的斗地主模式,只会是 1)主城, 2)关卡 ,中间不会存在别的
            {
                if (currMap.IsMainCityMap() || (currMap.IsClientDungeonMap() && currMap.m_bShowReconnectWaitingUI))
                {
                    if (!CGameWorld.GetApp().IsWaitUIOpen())
                    {
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeAgainLogin);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 地图连接断了,重新发送登录包
    /// </summary>
    public void LoginAgain()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)MsgDefine.CG_DISCONNECT);
                packet.WriteByte((sbyte)cg_disconnect_protocol.Code_DisConnect);
                net.Send(packet);
            }
        }
        // ClearAll(true) also closes both sockets and sends the client back to account input.
        ClearAll(true);
    }

    /// <summary>
    /// 地图连接断了,重新发送登录包,并回到角色选则界面
    /// </summary>
    public void LoginSelectAgain()
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)MsgDefine.CG_DISCONNECT);
                packet.WriteByte((sbyte)cg_disconnect_protocol.Code_DisConnect2);
                net.Send(packet);
            }
        }
        // Unlike LoginAgain, this sends Code_DisConnect2 and clears only data, leaving the
        // connections and game status as they are.
        ClearAll(false);
    }

    /// <summary>
    /// With bReLogin, the login and map connections are closed and the app is set to return to
    /// account input, with the reconnect and login flags cleared. In both cases the background is
    /// reset and all world data is cleared.
    /// </summary>
    public void ClearAll(bool bReLogin)
    {
        if (bReLogin)
        {
            DisconnectLogin();
            DisconnectMap();

            CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusAccountInput;

            CGameWorld.GetApp().m_bReconnect = false;
            CGameWorld.GetApp().LoginAllOk = false;
        }
		IcCommonUIManager.Instance.SetGameBackground(0);
        ClearData();
    }

    public void DisconnectLogin()
    {
        CGameWorld.GetApp().LoginNet.OnClose(false);
    }

    public void DisconnectMap()
    {
        CGameWorld.GetApp().MapNet.OnClose(false);
    }

    /// <summary>
    /// Resets roles, map, social, achievement, mail, app, debug and team data through CGameWorld's
    /// managers.
    /// </summary>
    public void ClearData()
    {
        // The old roles go first, so that the main role made anew below stays.
        CGameWorld.GetRoleManager().ClearAllRole();
        // Re-creates the main role from its current id; if that fails, the existing main role
        // object is cleared instead.
        if (!CGameWorld.GetApp().InitMainRole(CGameWorld.MainRole().m_iId))
        {
            CGameWorld.MainRole().ClearAll();
        }
        CGameWorld.GetSceneManager().ClearMap();
        CGameWorld.GetSocialityData().ClearAllData();
        CGameWorld.GetChengJiuData().ClearAllData();
        CGameWorld.GetMailDataManage().ClearAll();
        CGameWorld.GetApp().ClearData();
        CGameWorld.GetDebugGizmos().ClearAll();
        CGameWorld.GetTeamManager().DeleteTeam();
    }
    
    /// <summary>
    /// Pickup requests are sent over the map connection, and only when online; the object id is
    /// sent as an int.
    /// </summary>
    public void FetchDropItem( CIsObject item )
    {
        if( item == null )
        {
            return;
        }       
       
        if (!CGameWorld.IsGameOnline())
        {
            return;
        }
		
        // Client-run dungeons use the dungeon pickup opcode; every other map uses the scene pickup
        // opcode.
        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap())
        {
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort((short)MsgDefine.CG_DUNGEON_OPERATION);//向服务器发送命令
                    packet.WriteByte((sbyte)cg_dungeon_opcode.Code_ObjectGroundPickReq);    // 打副本拾取掉落物
                    packet.WriteInt( (int)item.m_oId );
                    net.Send(packet);//和服务器联系
                }
            }
        }
        else
        {
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    packet.WriteShort((short)MsgDefine.CG_SCENE_OPERATER); //向服务器发送命令
                    packet.WriteByte((sbyte)cg_scene_opcode.Code_ObjectPickReq);    // 请求到服务器拾取物品
                    packet.WriteInt( (int)item.m_oId );
                    net.Send(packet);//和服务器联系
                }
            }
        }
    }

    //客户端向服务端发送数据 剧情
    public bool ServerRunScript(int iType, int iScriptId, int npcId)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if( net == null )
        {
            return false;
        }
        CG_CmdPacket packet = net.BeginWrite();
        if( packet == null )
        {
            return false;
        }
        packet.WriteShort((short)MsgDefine.CG_RUNSCRIPT);
        packet.WriteByte((byte)iType);
        switch( iType )
        {
            #region 客户端要求服务器播放剧情
            case (int)eRunScriptType.RunScriptNormal:
            {
                packet.WriteShort((short)iScriptId);	        //剧情ID――种子ID
                int iMapId = 0;
                if( CGameWorld.GetMap() != null )
                {
                    iMapId = CGameWorld.GetMap().m_iId;
                }
                // Map id 0 is sent when no map is loaded.
                packet.WriteShort((short)iMapId);				// 剧情执行的地图ID
                break;
            }

            case (int)eRunScriptType.RunScriptClick:				//传入的NPCID
            {
                packet.WriteInt(npcId);
                // npcId 1 skips the role lookup; any other id must name a loaded role, or the
                // request is not sent and false is returned.
                if (npcId != 1 && CGameWorld.GetRoleManager().GetRole(npcId) == null)
                {
                    return false;
                }
                // A script id of 0 is left out of the packet.
                if( iScriptId != 0 )
                {
                    packet.WriteShort((short)iScriptId);		// 剧情ID，可以不传
                }
                break;
            }

            case (int)eRunScriptType.RunScriptMapGamEnd:			// 副本游戏结束发送通知，传入关卡数	
            {
                packet.WriteShort((short)iScriptId);
                break;
            }

            case (int)eRunScriptType.RunScriptRoleAccumulation: //蓄力剧情传的值；
                {
                    packet.WriteInt(npcId);
                    break;
                }
            #endregion
        }
        // Types without a case send only the header and the type byte.
        net.Send(packet);
        return true;
    }

    //剧情

    public void ClientRunScript(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }
        int type = pPacket.ReadSByte();
        switch (type)
        {
        case (int)eToClientRunScriptType.R2C_RUNSCRIPT:    
            {
                // Both script variants read the seed and the scene id the same way and run the Lua
                // client script named by the seed; the scene id is read to advance the packet.
                int iFightRandSeed = pPacket.ReadShort();            //h 战斗的种子ID
                int iSceneId = pPacket.ReadShort();                  // 场景ID
                IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/client/{0}", iFightRandSeed));
                break;
            }
            case (int)eToClientRunScriptType.R2C_RUNSCRIPT_EX:
            {
                int iFightRandSeed = pPacket.ReadShort();            //h 战斗的种子ID
                int iSceneId = pPacket.ReadShort();                  // 场景ID
                IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/client/{0}", iFightRandSeed));
                break;
            }
        case (int)eToClientRunScriptType.R2C_RUNGOALSCRIPT:       // 客户端服务器蓄力表现同步
        {
            // Wire order is role id, begin state, end state, area id, server x and z, radius in
            // hundredths, then time in milliseconds.
            long roleId = pPacket.ReadInt();
            sbyte beginState = pPacket.ReadSByte();
            sbyte endState = pPacket.ReadSByte();
            int iAreaGuid = pPacket.ReadShort();
            int serverX = pPacket.ReadShort();
            int serverZ = pPacket.ReadShort();
            int radius = pPacket.ReadShort();
            int time   = pPacket.ReadInt();

           
            IcRole role = CGameWorld.GetRoleManager().GetRole(roleId);
            if (role == null)
            {
                return;
            }
            // Unit conversion: a radius of 250 gives 2.5 world units and a 5 unit decal, and a
            // time of 1500 gives 1.5 seconds.
            float fradius = radius / 100f;
            float fiameter = fradius*2f;
            float ftime = time / 1000f;
            Vector3 pos = CGameWorld.GetSceneManager().GetPosition(serverX, serverZ, eMapHeightType.raycast);
				
            CGameWorld.GetEffectManager().AddEffectDecal(iAreaGuid, pos, true, 1080f, fiameter, fiameter, ftime); // 现在效果框架,只支持服务器下发效果

            eAnimatorState beginAnimState = (eAnimatorState)beginState;
            eAnimatorState endAnimState = (eAnimatorState)endState;
            
            // Only when both the begin and end states are real (not none or global) does the role
            // play the begin state and queue the accumulation event to fire after the decal's
            // duration.
            if (beginAnimState != eAnimatorState.none && beginAnimState != eAnimatorState.global && 
                endAnimState != eAnimatorState.none && endAnimState != eAnimatorState.global)
            {
                role.ChangeStateAsync(beginAnimState);
                AddDelayEvent(eDelayEventType.eDelayAccumulation, ftime, roleId, (int)endAnimState, fradius.ToString(), pos);
            }
            break;
        }
        case (int)eToClientRunScriptType.R2C_TISHI:  //领取等级奖励
        {
            // A result byte of TOCLIENTMSG_COMMINPUT_DAILYAWARD means success and is followed by a
            // short award id; any other value is shown as a message and nothing more is read.
            EToClientMsg err = (EToClientMsg)pPacket.ReadByte();
            if (err == EToClientMsg.TOCLIENTMSG_COMMINPUT_DAILYAWARD)
            {
                short iAwardID = pPacket.ReadShort();
                IcCommonUIManager.Instance.LiBaoManage.UpdateAwardItem(iAwardID);
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLevelAward);
                stLevelAward stAward = CGameWorld.GetItemManager().GetLvlAward(iAwardID);
                if (stAward != null)
                {
                    IcGetAward getAward = IcGetAward.CreateInstance();
                    if (getAward != null)
                    {
                        // Each slot of the level award table entry is passed to the award popup
                        // before it animates.
                        for (int i = 0 ; i < (int)AWARD_NUM.MAX_AWARD_NUM ; i++)
                        {
                            getAward.SetAward(i, stAward.m_iAwardType[i], stAward.m_iAwardValue[i]);
                        }
                        getAward.PlayAnimation();
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg( err );
            }
            break;
        }
        case 4:  //领取每日奖励
        {
            EToClientMsg err = (EToClientMsg)pPacket.ReadByte();
            if (err == EToClientMsg.TOCLIENTMSG_COMMINPUT_DAILYAWARD)
            {
                // Here the award id is a single byte; the UI item index is one less than that id,
                // while the table lookup uses the id itself.
                int iAwardID = pPacket.ReadByte();
                IcCommonUIManager.Instance.LiBaoManage.UpdateMeiRiItem(iAwardID - 1); // 原本的机制,只是为了读取表,导致在上线阶段都可以有经济奖励操作;现在修改成上线之前判断一次
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyAward);
                stDayAward stAward = CGameWorld.GetItemManager().GetDayAward(iAwardID);
                if (stAward != null)
                {
                    IcGetAward getAward = IcGetAward.CreateInstance();
                    if (getAward != null)
                    {

                        for (int i = 0 ; i < (int)AWARD_NUM.MAX_AWARD_NUM ; i++)
                        {
                            getAward.SetAward(i, stAward.m_iAwardType[i], stAward.m_iAwardValue[i]);
                        }
                        getAward.PlayAnimation();
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg( err );
            }
            break;
        }
        case (int)eToClientRunScriptType.R2C_TISHI2:  //操作提示,领取vip礼包
        {
            EToClientMsg err = (EToClientMsg)pPacket.ReadByte();
            // Success here is marked by TOCLIENTMSG_COMMINPUT_VIP_CHID followed by a byte id.
            if (err == EToClientMsg.TOCLIENTMSG_COMMINPUT_VIP_CHID)
            {
                int iAwardID = pPacket.ReadByte();
                IcCommonUIManager.Instance.ChargeManage.UpdateVipItem(iAwardID); // 原本的机制,只是为了读取表,导致在上线阶段都可以有经济奖励操作;现在修改成上线之前判断一次
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeVipLiBao);
                stVipLvlPkg stAward = CGameWorld.GetItemManager().GetVipLvlPkg(iAwardID);
                if (stAward != null)
                {
                    IcGetAward getAward = IcGetAward.CreateInstance();
                    if (getAward != null)
                    {
                        // This loop walks MAX_AWARD_NUM + 1 slots of the VIP package item arrays.
                        for (int i = 0 ; i < (int)AWARD_NUM.MAX_AWARD_NUM + 1 ; i++)
                        {
                            getAward.SetAward(i, stAward.m_iItemType[i], stAward.m_iItemValue[i]);
                        }
                        getAward.PlayAnimation();
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg( err );
            }
            break;
        }
        default:
            {
                IcLog.LogError(string.Format("unhandled r2c_runscript command = {0}", type));
            }
            break;
        }
    }


    /// <summary>
    /// A star count above zero starts, or restarts, the repeating report loop. Zero or below sends
    /// one report at once, with no wait screen.
    /// </summary>
    public void SendDungeonKillMonster(int dungeonId, int typeId, int serverX, int serverZ , sbyte iStar)
    {

        if (iStar > 0)
        {
            if (m_sendDungeonClearHandler != null)
            {
                m_sendDungeonClearHandler.Stop();
            }
            //每10秒发一次杀怪数据
            m_sendDungeonClearHandler = new IcCoroutine(LoopSendDungeonClear(dungeonId, typeId, serverX, serverZ, iStar), true);
        }
        else
        {
            //第一次发要快点
            SendDungeonKillMonsterDirectly(dungeonId, typeId, serverX, serverZ, iStar);
        }
    }

    public void StopSendDungeonClear()
    {
        if (m_sendDungeonClearHandler != null)
        {
            m_sendDungeonClearHandler.Stop();
            m_sendDungeonClearHandler = null;
        }
        CloseSendDungeonKillMonsterWait();
    }

    /// <summary>
    /// Repeats until the map changes: it stops as soon as the loaded map is not this dungeon. While
    /// a drama plays it waits one frame at a time without sending; otherwise it sends the report,
    /// opens the wait screen and waits 10 seconds.
    /// </summary>
    IEnumerator LoopSendDungeonClear(int dungeonId, int typeId, int serverX, int serverZ , sbyte iStar)
    {
        while (true)
        {
            if (CGameWorld.GetMap() == null || CGameWorld.GetMap().m_iId != dungeonId)
            {
                // StopSendDungeonClear stops this coroutine through the stored handle and closes
                // the wait screen, and yield break ends the current step.
                StopSendDungeonClear();
                yield break;
            }
            //如果戏没放完,暂停一下
            if( !CGameWorld.GetApp().IsDrama() )
            {
                //发送第一次杀怪请求时会显示等待,10秒后服务器没收到就会断开链接,因此判断服务器是否收到,因此在每次发送前重置服务器发送等待
                //发送杀怪
                SendDungeonKillMonsterDirectly(dungeonId, typeId, serverX, serverZ, iStar);
                //打开服务器发送等待的提示
                BeginSendDungeonKillMonsterWait();
                yield return new WaitForSeconds(10f);
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Packet order is dungeon id, star byte, role type id, then server x and z, with each id or
    /// coordinate written as a short.
    /// </summary>
    public void SendDungeonKillMonsterDirectly(int dungeonId, int typeId, int serverX, int serverZ , sbyte iStar)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)MsgDefine.CG_DUNGEON_OPERATION);//向服务器发送命令
                packet.WriteByte((sbyte)cg_dungeon_opcode.Code_FinishTask);
                packet.WriteShort((short)dungeonId); // dungeon id
                packet.WriteByte(iStar);             // 该关卡的星级
                packet.WriteShort((short)typeId); // role type id
                packet.WriteShort((short)serverX); // server x
                packet.WriteShort((short)serverZ); // server z
                net.Send(packet);//和服务器联系
            }
        }
    }

    void BeginSendDungeonKillMonsterWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeSendDungeonKillMonster);
    }

    void CloseSendDungeonKillMonsterWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSendDungeonKillMonster);
    }

    /// <summary>
    /// The gate run before sending. A level under 18 blocks chat unless running in the game editor
    /// or with a GM power of 1 or more.
    /// </summary>
    public bool CheckChat(sbyte channel, string msg, string targetName)
    {
        //捕获等级限制不能说话
        int iMainLevel = CGameWorld.MainRole().GetLevel();
        if (!CGameWorld.GetApp().IsGameEditor() && iMainLevel < 18 && CGameWorld.GetApp().GMPower < 1)//单机版不受限制
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("RoleMinLevelForChat"), 18));
            return false;
        }

        if (channel == (sbyte)ChatType.CT_World)
        {
            // For example, 1.2 seconds after the last world message, 5 - 1.2 = 3.8 rounds up, so 4
            // seconds are shown as remaining.
            float timeDiff = Time.time - m_iWorldChannelSayTime;
            if (timeDiff < 5f)
            {
                int sec = Mathf.CeilToInt(5f - timeDiff);
                IcMessageQueue.PushMessage(string.Format(Language.Get("WorldChannel_CD_Remain"), sec));
                return false;
            }
        }

        // 是否包含非法字符
        if (!CForbidChat.CheckForbidChat(msg))
        {
            IcMessageQueue.PushMessage(Language.Get("TextChatForbitContent"));
            return false;
        }
        // parse
        if (ParseText(msg))
        {
            return false;
        }
        // Offline, chat never passes, and a private message also needs a target name.
        if (!CGameWorld.IsGameOnline())
        {
            return false;
        }

        if (string.IsNullOrEmpty(targetName) && channel == (sbyte)ChatType.CT_Private)
        {
            IcMessageQueue.PushMessage(Language.Get("Text_SiLiaoDuiXiang"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// A leading slash switches the channel to system. Pending data in the UI's send buffer takes
    /// precedence over msg; otherwise the channel's helper writes the message, and an unmatched
    /// channel sends only the CG_SAY header.
    /// </summary>
    public void SendChat(sbyte channel, string msg, string targetName)
    {
        if (msg.StartsWith("/") == true)
        {
            channel = (sbyte)ChatType.CT_System;
        }

        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket packet = net.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((short)MsgDefine.CG_SAY);

                #region 设置所需要发送的信息
                IcChatInfoData chatData = CGameWorld.GetUIManager().GetSendChatData();
                if (chatData.HaveData())
                {
                    chatData.WriteInfo(packet, channel);
                }
                else
                {
                    IcChatUIData chatDataUI = CGameWorld.GetUIManager().GetChatUIData();
                    switch (channel)
                    {
                        case (sbyte)ChatType.CT_World:// 世界
                            chatDataUI.SendWorldChat(packet, msg);
                            break;
                        case (sbyte)ChatType.CT_Private:// 私聊
                            chatDataUI.SendPrivateChat(packet, msg, targetName);
                            break;
                        case (sbyte)ChatType.CT_Guild: // 公会
                            chatDataUI.SendGuildChat(packet, msg);
                            break;
                        case (sbyte)ChatType.CT_Team://team
                            chatDataUI.SendTeamChat(packet, msg);
                            break;
                        case (sbyte)ChatType.CT_System:// 属性
                            chatDataUI.SendSystemChat(packet, msg);
                            break;
                        default:
                            break;
                    }
                }
                #endregion

                net.Send(packet);

                // The world cooldown clock restarts only after a world message packet has been
                // sent.
                if (channel == (sbyte)ChatType.CT_World)
                {
                    m_iWorldChannelSayTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the text must not be sent as chat: empty text, a lone slash or a slash
    /// followed only by spaces, or a command that ExecClientCommand reports as handled. Text
    /// without a leading slash returns false. For example, "/goto 10 20" becomes the keywords goto,
    /// 10 and 20.
    /// </summary>
    public bool ParseText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }

        if (!text.StartsWith("/"))
        {
            return false;
        }
        text = text.Substring(1);
        string[] keywords = text.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        if (keywords == null || keywords.Length < 1)
        {
            return true;
        }

        return ExecClientCommand(keywords);
    }

    /// <summary>
    /// Matches keywords[0] case-insensitively against each command in turn. Commands that end with
    /// return true are consumed; the others run their action and fall through to the final return
    /// false, so CheckChat lets that text go on to be sent as chat.
    /// </summary>
    private bool ExecClientCommand(string[] keywords)
    {
        if (keywords == null || keywords.Length < 1)
        {
            return true;
        }
        // The background is reset for every command, before any matching.
        IcCommonUIManager.Instance.SetGameBackground(0);

        string strExec = "goto";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // Offline, goto needs two server coordinates and teleports the fight role there.
            // Online, a bare goto snaps the fight role to its own server position, and goto with
            // arguments falls through to the later checks.
            if (!CGameWorld.IsGameOnline())
            {
                if (keywords.Length >= 3)
                {
                    int serverX = CUtil.ParseInt(keywords[1]);
                    int serverZ = CUtil.ParseInt(keywords[2]);
                    Vector3 pos = CGameWorld.GetSceneManager().GetPosition(serverX, serverZ, eMapHeightType.raycast);
                    CGameWorld.FightRole().TelePort(pos);
                }
                return true;
            }

            if (keywords.Length == 1)
            {
                int positionX = CGameWorld.FightRole().m_serverPositionX;
                int positionZ = CGameWorld.FightRole().m_serverPositionZ;
                Vector3 position = CGameWorld.GetSceneManager().GetPosition(positionX, positionZ, eMapHeightType.raycast);
                CGameWorld.FightRole().TelePort(position);
                return true;
            }
        }

        // teleport takes world x and z, snaps them to the ground, and teleports only if a ground
        // point is found; this command is available only offline.
        if (!CGameWorld.IsGameOnline())
        {
            strExec = "teleport";
            if (string.Compare(keywords[0], strExec, true) == 0)
            {
                if (keywords.Length >= 3)
                {
                    Vector3 position = Vector3.zero;
                    position.x = CUtil.ParseFloat(keywords[1]);
                    position.z = CUtil.ParseFloat(keywords[2]);

                    Vector3 pos;
                    if (CGameWorld.GetSceneManager().WorldToGroundPosition(position, out pos))
                    {
                        CGameWorld.FightRole().TelePort(pos);
                    }
                }
                return true;
            }
        }

        strExec = "log";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.MainRole().LogServants();
            return true;
        }

        strExec = "login";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            LoginAgain();
            return true;
        }

        strExec = "loginSelect";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            LoginSelectAgain();
            return true;
        }

        strExec = "leave";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // leave asks the map server to change to map 101.
            CGameWorld.GetSceneManager().ChangeToMapServer(101);
            return true;
        }

        strExec = "changescene";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // changescene acts only with three numeric arguments: source map, target map and
            // entrance id.
            if (keywords.Length >= 4)
            {
                int iFromMapId = CUtil.ParseInt(keywords[1]);
                int nToMapId = CUtil.ParseInt(keywords[2]);
                int iEntranceId = CUtil.ParseInt(keywords[3]);
                CGameWorld.GetSceneManager().ChangeToMapServer(iFromMapId, nToMapId, iEntranceId);
            }
            return true;
        }

        strExec = "skill";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            int skillId = CUtil.ParseInt(keywords[1]);
            if (skillId > 0)
            {
                Vector3 position = CGameWorld.FightRole().GetPosition();
                CGameWorld.GetEffectManager().AddEffectPosition(skillId, position);
            }
        }

        strExec = "courage";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("couragePanel", EWindowOpenType.EWT_None, false);
        }
		
		strExec = "into";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // Defaults to map 1005 without an argument. Offline it changes map locally; online it
            // asks the map server.
            int index = 1005;
            if (keywords.Length >= 2)
            {
                index = CUtil.ParseInt(keywords[1]);
            }
            if (!CGameWorld.IsGameOnline())
            {
                CGameWorld.GetSceneManager().ChangeToMap(index);
            }
            else
            {
                CGameWorld.GetSceneManager().ChangeToMapServer(index);
            }
            return true;
        }

        strExec = "useskill";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.GetSkillManager().SendUseMainSkillInfo();

        }

        strExec = "intotuanzhan";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // The argument defaults to 100 when none is given.
            int ibundName = 100;
            if (keywords.Length >= 2)
            {
                ibundName = CUtil.ParseInt(keywords[1]);
            }
            CGameWorld.GetSceneManager().IntoTuanZhan(ibundName);
            return true;
        }

        strExec = "cmd";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            if(keywords.Length >= 2)
            {
                // Runs the stored command with this id, then closes the city chat window and
                // restores the map window.
                int iCmdId = CUtil.ParseInt(keywords[1]);
                IcCmdParser.instance.Excecute(IcCmdDatabase.instance.QueryCmd(iCmdId));
                IcCommonUIManager.Instance.DeleteWindow("citychat");
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
            }
        }

        strExec = "cellteam";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.GetTeamManager().SendAddBigBoss((short)CUtil.ParseInt(keywords[1]));
        }
        strExec = "checkbox";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.MainRole().CleckChapterBox();
        }

        strExec = "qiyuan";
        if (string.Compare(keywords[0], strExec, true) == 0 && keywords.Length > 1)
        {
            bool bSend = false;
            if (keywords.Length > 2)
                bSend = true;
            CGameWorld.MainRole().SendQiYuan(CUtil.ParseInt(keywords[1]), bSend);
        }
        strExec = "showtask";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            IcCommonUIManager.Instance.DeleteWindow("citychat");
            // Passes the main role's GetZhenServant(1) to the UI before opening the backpack.
            IcCommonUIManager.Instance.g_goToUiRole = CGameWorld.MainRole().GetZhenServant(1);
            IcCommonUIManager.Instance.ConnectBackPack();
        }
        strExec = "levelteam";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.GetTeamManager().SendLeaveBigBoss();
        }
        strExec = "createteam";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.GetTeamManager().SendCreateFriendBigBoss((short)CUtil.ParseInt(keywords[1]));
        }
        strExec = "beginfight";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.GetTeamManager().SendBeginFriendBigBoss();
        }

        strExec = "cell";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // Pushes ten numbered FormatTest lines into chat as system messages.
            for (int i = 0; i < 10; ++i)
            {
                IcChatUIData.PushMessage(string.Format(Language.Get("FormatTest"), i + 1), Language.Get("Hero_System"));
            }

        }

         strExec = "cellmsg";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            for (int i = 0; i < 10; ++i)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatTest"), i + 1));
            }

        }
        strExec = "addhelp";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            IcRole role = CGameWorld.MainRole().FindServantByTypeId(CUtil.ParseInt(keywords[1]));
            if (role != null)
            {
                CGameWorld.MainRole().GiveServantJiang(role.m_iDataId, (sbyte)CUtil.ParseInt(keywords[2]), true);
            }

        }
        strExec = "deletehelp";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.MainRole().GetServantJiang((sbyte)CUtil.ParseInt(keywords[1]), true);

        }
        strExec = "showmail";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
                IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(true);
        }
        strExec = "notshowmail";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
                IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(false);
        }
        strExec = "upmail";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            CGameWorld.GetMailDataManage().SendCheckHaveMail();
        }

        strExec = "resetconfig";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // Deletes every PlayerPrefs key and value.
            PlayerPrefs.DeleteAll();
        }

        strExec = "setversion";
        // Compares at most 10 characters, which is the full length of "setversion", ignoring case.
        // It needs exactly one argument, which is stored as the "Version" preference.
        if (string.Compare(keywords[0], 0, strExec, 0, 10, true) == 0 && keywords.Length == 2)
        {
            PlayerPrefs.SetString("Version", keywords[1]);
        }

        //弹界面
        strExec = "dantiao";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            IcCommonUIManager.Instance.DeleteWindow("citychat");
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Challenge;
        }
        strExec = "dantiaoauto";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
           CGameWorld.GetChallengeManage().EndAutoSelect();
        }

        strExec = "message";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // message alone shows a single box; with one argument it shows OK and Cancel buttons
            // whose callbacks receive the object array 0, 1, 2.
            if (keywords.Length == 1)
                IcMessageBox.ShowMessage(Language.Get("TextTest"));
            else if (keywords.Length == 2)
            {
                IcMessageBox.ShowMessage(Language.Get("TextTest"),
                                                Language.Get("OK"),
                                                Language.Get("Cancel"),
                                                ClickOk,
                                                ClickQuit,
                                                new object[] { 0, 1, 2 });
            }
        }


        strExec = "testtxt";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            for (int i = 0; i < 10; ++i)
            {
                IcChatUIData.PushMessage(Language.Get("TextTest"), string.Empty); 
            }

        }

        strExec = "deleterole";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // Deletes role slot 0 through IcRoleSelected.
            IcRoleSelected.DeleteRole(0); 

        }

        strExec = "saodang";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            int iDunId = CUtil.ParseInt(keywords[1]);
            // The sweep count defaults to 1 when no second argument is given.
            int iCount = 1;
            if (keywords.Length > 2)
            {
                iCount = CUtil.ParseInt(keywords[2]);
            }
            IcWorldMap.instance.SendSaoDangDungeon(iDunId, iCount);
        }

        strExec = "getmapbox";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            short iMapid = (short)CUtil.ParseInt(keywords[1]);
            sbyte iBoxid = (sbyte)CUtil.ParseInt(keywords[2]);
            IcWorldMap.instance.SendGetChapterAward(iMapid, iBoxid);
        }
        strExec = "showwait";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            // The numeric argument is cast directly to EWaitType.
            EWaitType mTYpe = (EWaitType)CUtil.ParseInt(keywords[1]);
            CGameWorld.GetApp().WaitStart(mTYpe);
        }
        strExec = "pvp";
        if (string.Compare(keywords[0], strExec, true) == 0)
        {
            stArenaData stData = new stArenaData();
            // Builds arena data from the id and rank arguments and requests a fight with that
            // rank.
            stData.m_iDataId = CUtil.ParseInt(keywords[1]);
            stData.m_iRank = CUtil.ParseInt(keywords[2]);
            CGameWorld.GetArenaDataManage().SendFightPlayerByRank(stData); 
        }
        return false;
    }

    /// <summary>
    /// Logs the localized OK text followed by each argument from the message box.
    /// </summary>
    private void ClickOk(object[] args)
    {
        IcLog.Log(Language.Get("OK"));
        for (int i = 0, iCount = args.Length; i < iCount; ++i)
        {
            IcLog.Log(args[i]);
        }
    }

    /// <summary>
    /// Logs only the Cancel text; the arguments are ignored.
    /// </summary>
    private void ClickQuit(object[] args)
    {
        IcLog.Log(Language.Get("Cancel"));
    }

}
