/*
 * Runs the client side of the arena tower. It is a singleton MonoBehaviour that loads its own map
 * and camera, swaps the camera, input and music when opened or closed, and trades servant-command
 * packets with the server. Opening the tower sends a request, and the reply sets the current floor
 * and creates up to three upcoming opponents on the stairs. Choosing a challenge sends the chosen
 * servant ids; the reply builds up to ten opponent roles and changes scene, and LoadOpponent
 * places them in a formation. A wipe or a timeout ends the fight and reports the result over the
 * map connection, and on a win the award screen opens only once both end replies have arrived, in
 * either order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 竞技塔
/// </summary>
public class IcArenaTower : MonoBehaviour
{
    /// <summary>
    /// Floors run from 1 to this value: IcArenaTowerAward rejects floors outside that range, and
    /// ZhuShouArenaTowerRet picks a different message when the reported floor reaches it.
    /// </summary>
    public const int MAX_ARENA_TOWER_COUNT = 50;                //最大层数
    /// <summary>
    /// Fixed slot count for both teams: every servant list sent or read has exactly this many
    /// entries, with 0 standing for an empty slot.
    /// </summary>
    public const int MAX_ARENA_TOWER_SERVANT_NUM = 10;          //竞技场最大人数
    /// <summary>
    /// Size of m_pNextRoles; ReadNextRoles reads at most this many opponents even when the packet
    /// announces more.
    /// </summary>
    public const int MAX_ARENA_TOWER_LOOK_NUM = 3;              //竞技场界面显示的人物数量
    public const int NEED_NAILI_BY_CHALLENGE_ARENA_TOWER = 2;   //挑战一层需要的耐力
    public const int NEED_LEVEL_BY_ARENA_TOWER = 50;            //竞技塔需要开放的等级
    public const int NEED_LEVEL_BY_SERVANT_ARENA_TOWER = 40;    //竞技塔护法需要开放的等级
    public const int MAX_ARENA_TOWER_AWARD_ITEM_NUM = 4;        //竞技塔奖励物品数量
    public const int LOSE_TIME = 300;                           //300秒，5分钟时间到算战斗失败

    private static IcArenaTower mInstance;

    static public IcArenaTower Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Any earlier instance is passed to CUtil.Destroy, so Instance points to the component that
    /// awoke last.
    /// </summary>
    void Awake()
    {
        if (null != mInstance)
        {
            CUtil.Destroy(mInstance);
        }
        mInstance = this;
    }

    /// <summary>
    /// 对应面板是否打开
    /// </summary>
    public bool isOpen
    {
        get
        {
            return this.gameObject.activeSelf;
        }
    }
    
    public GameObject mapRoot;
    public Camera m_Camera;
    /// <summary>
    /// Created by Load and set to null by UnLoad. Open and Close use it directly, so Load must have
    /// run with mapRoot set before either is called.
    /// </summary>
    public CAddonMap map
    {
        get;
        private set;
    }

    /// <summary>
    /// Unloads first, so calling Load twice still leaves a single map. If mapRoot is unset, no map
    /// is created.
    /// </summary>
    public void Load()
    {
        UnLoad();
        if (mapRoot != null)
        {
            this.gameObject.SetActive(true);
            map = new CAddonMap(this.mapRoot, m_Camera, "arena_2", IcConfig.PathArenaTower);
            map.Load();
        }
    }

    /// <summary>
    /// The tower object is deactivated only when a map existed, while the tower camera is hidden in
    /// every case.
    /// </summary>
    public void UnLoad()
    {
        if (map != null)
        {
            CUtil.Destroy(map.gameObject);
            map = null;
            this.gameObject.SetActive(false);
        }
        if (null != m_Camera)
        {
            m_Camera.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while the panel is already active. It gives rendering and ray casting to the
    /// tower camera, turns off the joystick and the main camera, and places the fight role on the
    /// stairs.
    /// </summary>
    public void Open()
    {
        if (!isOpen)
        {
            this.gameObject.SetActive(true);
            CGameWorld.GetCameraManager().mainCamera.enabled = false;
            if (map.IsLoaded())
            {
                map.ConfigureMapSettings(false);
            }
            IcJoystick.instance.enable = false;
            CGameWorld.GetGestureHandler().ConfigRayCaster(m_Camera, ~CUtil.WorldMapLayer);
            AudioClip serverSelectClip = IcAudioSystem.Instance.m_worldMapClip;
            IcAudioSystem.Instance.PlayBGMusic(serverSelectClip);

            // Because of the decrement in OpenArenaTowerRet, a held floor of 1 gives 0 here, so
            // the role is placed as the main monster and any stored challenge target is dropped.
            if (m_iNowCeng < 1)
            {
                ClearNowChallengeRole();
                CStairsCen.Instance.SetMainMonstor(CGameWorld.FightRole());
            }
            else
            {
                // bHalf is set when the Challenge button in IcArenaTowerMain has stored a target.
                // SetMainNpc receives it together with the floor.
                bool bHalf = false;
                if (null != m_pNowChallengeRole)
                {
                    bHalf = true;
                }
                CStairsCen.Instance.SetMainNpc(CGameWorld.FightRole(), m_iNowCeng, bHalf);
            }
        }
    }

    /// <summary>
    /// Reverses Open and destroys the preview opponents. It switches back to the scene music only
    /// when the current map and its settings exist.
    /// </summary>
    public void Close()
    {
        if (isOpen)
        {
            CGameWorld.GetCameraManager().mainCamera.enabled = true;
            this.gameObject.SetActive(false);
            map.RestoreMapSettings(false);
            IcJoystick.instance.enable = true;
            CGameWorld.GetGestureHandler().RestoreRayCaster();
            ClearAllMonsters();

            CBaseMap saveMap = CGameWorld.GetMap();
            if (null != saveMap)
            {
                IcMapSetting settings = saveMap.m_setting;
                if (null != settings)
                {
                    IcAudioSystem.Instance.PlayBGMusic(settings.sceneMusic);
                }
            }
        }
    }

    /// <summary>
    /// 下一个挑战对象
    /// </summary>
    public IcRole[] m_pNextRoles = new IcRole[MAX_ARENA_TOWER_LOOK_NUM];

    /// <summary>
    /// 当前层数
    /// </summary>
    public int m_iNowCeng = 0;

    /// <summary>
    /// 本地临时对象，只用于控制其特效状态和控制UI
    /// </summary>
    public IcRole m_pNowChallengeRole = null;

    /// <summary>
    /// 打开竞技塔界面
    /// </summary>
    public void OpenArenaTower()
    {
        // Sends the servant command with the open-tower sub command and no payload. The wait
        // indicator starts only when Send succeeds, and OpenArenaTowerRet closes it.
        CNet LoginNet = CGameWorld.GetApp().LoginNet;
        if (null != LoginNet)
        {
            CG_CmdPacket packet = LoginNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((int)LoginNetCmd.CMD_SERVANT);
                packet.WriteByte((sbyte)E_ServantSubCmd.E_SubCmd_OpenArenaTower);
                if (LoginNet.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
                }
            }
        }
    }

    /// <summary>
    /// 打开竞技塔结果
    /// </summary>
    /// <param name="pPacket"></param>
    public void OpenArenaTowerRet(CG_CmdPacket pPacket)
    {
        // Reply layout: a result byte, a floor byte, and then, only for a nonzero result, the
        // opponent list that ReadNextRoles consumes.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
        sbyte byRet = pPacket.ReadSByte();
        m_iNowCeng = pPacket.ReadSByte();
        if (0 == byRet)
        {
            // A zero result shows the floor in a message box whose callback, OpenZhuShouServant,
            // switches to the tower panel.
            IcMessageBox.ShowMessage(string.Format(Language.Get("TextZhuShouNoPeople"), m_iNowCeng), OpenZhuShouServant);
        }
        else
        {
            // The stored floor is one less than the server's; for example, a reply of 5 is stored
            // as 4.
            m_iNowCeng--;
            ReadNextRoles(pPacket);
            IcCommonUIManager.Instance.OpenArenaTowerUI("arenaTowerPanel");
        }
    }

    /// <summary>
    /// 读取下三个挑战对象
    /// replyfightlist
    /// </summary>
    /// <param name="pPacket"></param>
    private void ReadNextRoles(CG_CmdPacket pPacket)
    {
        // Reads a count byte. Then, for each of the first min(count, 3) entries, it reads a short
        // data id, followed by that role's fight info only when the id is at least 1 and a role is
        // created.
        int iSnum = pPacket.ReadSByte();
        for (int i = 0; i < MAX_ARENA_TOWER_LOOK_NUM; i++)
        {
            if (i >= iSnum)
            {
                break;
            }
            short iDataId = pPacket.ReadShort();
            if (iDataId < 1)
            {
                continue;
            }
            IcRole pNewRole = CGameWorld.GetRoleManager().CreateRole(iDataId, 0, false, true);
            if (null != pNewRole)
            {
                pNewRole.IsLoadRide = false;
                pNewRole.ReadDbFightInfo(pPacket);
                // The handler is attached before AddRole so that onTarRoleLoaded can place the
                // role on its stair once the role has loaded.
                pNewRole.OnRoleLoaded += onTarRoleLoaded;
                CGameWorld.GetRoleManager().AddRole(pNewRole);
                m_pNextRoles[i] = pNewRole;
            }
        }
    }

    /// <summary>
    /// 移除将要挑战的角色
    /// </summary>
    private void ClearAllMonsters()
    {
        // Destroys each preview role by id and nulls its slot, so GetNowChallengeRole returns null
        // afterwards.
        for (int i = 0; i < MAX_ARENA_TOWER_LOOK_NUM; i++)
        {
            if (null != m_pNextRoles[i])
            {
                CGameWorld.GetRoleManager().DestroyRole(m_pNextRoles[i].GetId());
                m_pNextRoles[i] = null;
            }
        }
    }

    /// <summary>
    /// 清除临时对象
    /// </summary>
    /// <param name="pRole"></param>
    public void ClearNowChallengeRole(IcRole pRole = null)
    {
        // Sets as well as clears: the Challenge button passes the chosen target, and other callers
        // pass nothing to reset it. Open and onTarRoleLoaded read a non-null value as a challenge
        // in progress.
        m_pNowChallengeRole = pRole;
    }

    /// <summary>
    /// 获取挑战对象
    /// </summary>
    /// <returns></returns>
    public IcRole GetNowChallengeRole()
    {
        // Slot 0 is the nearest opponent, the one IcArenaTowerMain challenges.
        return m_pNextRoles[0];
    }

    private void onTarRoleLoaded(IcRole pRole)
    {
        if (null == pRole)
        {
            return;
        }
        for (int i = 0; i < MAX_ARENA_TOWER_LOOK_NUM; i++)
        {
            if (pRole == m_pNextRoles[i])
            {
                // Slot i stands i floors below m_iNowCeng, and one floor lower again while a
                // target is set. For example, with m_iNowCeng at 4 and a target set, slot 0 goes
                // to 3 and slot 2 to 1.
                CStairsCen.Instance.SetMonstorNpc(pRole, null != m_pNowChallengeRole ? m_iNowCeng - i - 1 : m_iNowCeng - i);
                break;
            }
        }
    }

    /// <summary>
    /// 设置对象
    /// </summary>
    /// <param name="bFightEnd"></param>
    public void SetAllMonstor(bool bFightEnd)
    {
        // Uses the same placement as onTarRoleLoaded for every present role at once, with
        // bFightEnd choosing the extra shift. For example, with m_iNowCeng at 4, slot 1 goes to 2
        // when bFightEnd is true and to 3 when it is false.
        IcRole pRole = null;
        for (int i = 0; i < MAX_ARENA_TOWER_LOOK_NUM; i++)
        {
            pRole = m_pNextRoles[i];
            if (null != pRole)
            {
                CStairsCen.Instance.SetMonstorNpc(pRole, bFightEnd ? m_iNowCeng - i - 1 : m_iNowCeng - i);
            }
        }
    }

    /// <summary>
    /// Message-box callback that sets the UI return target and swaps the activity panel for the
    /// tower panel.
    /// </summary>
    private void OpenZhuShouServant(object[] arg)
    {
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_EquipZhaoHuan;
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        IcCommonUIManager.Instance.ShowWindow("arenaTowerPanel");
    }

    /// <summary>
    /// 告知服务器护法配置信息
    /// </summary>
    /// <param name="pList"></param>
    public void SendZhuShouArenaTower(List<int> pList)
    {
        // Writes exactly ten ints: the first ten list entries, then zeros. For example, a list of
        // 3 ids gives those 3 followed by 7 zeros, and any entries past ten are left out.
        CNet LoginNet = CGameWorld.GetApp().LoginNet;
        if (null != LoginNet)
        {
            CG_CmdPacket packet = LoginNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((int)LoginNetCmd.CMD_SERVANT);
                packet.WriteByte((sbyte)E_ServantSubCmd.E_SubCmd_ArenaTowerHuFaData);
                for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++)
                {
                    if (i < pList.Count)
                    {
                        packet.WriteInt(pList[i]);
                    }
                    else
                    {
                        packet.WriteInt(0);
                    }
                }
                if (LoginNet.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
                }
            }
        }
    }

    /// <summary>
    /// 护法配置信息 结果
    /// </summary>
    /// <param name="pPacket"></param>
    public void ZhuShouArenaTowerRet(CG_CmdPacket pPacket)
    {
        // Picks one of three messages by comparing the returned floor with m_iNowCeng, which
        // itself is not updated here. Afterwards it always returns to the activity panel with the
        // tower as the goto target.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
        int iCeng = pPacket.ReadSByte();
        if (m_iNowCeng != iCeng)
        {
            if (iCeng < MAX_ARENA_TOWER_COUNT)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("TextZhuShouJingJiTa2"), m_iNowCeng, iCeng));
            }
            else
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("TextZhuShouJingJiTa1"), m_iNowCeng));
            }
        }
        else
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("TextZhuShouJingJiTa"), iCeng));
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
        IcCommonUIManager.Instance.DeleteWindow("arenaTowerPanel");
        IcCommonUIManager.Instance.ShowWindow("activitypanel");
    }

    /// <summary>
    /// 设置竞技塔挑战
    /// </summary>
    /// <param name="pList"></param>
    public void SendChallengeArenaTower(int iCeng, List<int> pList)
    {
        // Uses the same ten-slot padding as SendZhuShouArenaTower, preceded by the floor narrowed
        // to a signed byte.
        CNet LoginNet = CGameWorld.GetApp().LoginNet;
        if (null != LoginNet)
        {
            CG_CmdPacket packet = LoginNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((int)LoginNetCmd.CMD_SERVANT);
                packet.WriteByte((sbyte)E_ServantSubCmd.E_SubCmd_ArenaTowerSelectServant);
                packet.WriteByte((sbyte)iCeng);
                for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++)
                {
                    int iNumber = 0;
                    if (i < pList.Count)
                    {
                        iNumber = pList[i];
                    }
                    packet.WriteInt(iNumber);
                }
                if (LoginNet.Send(packet))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
                }
            }
        }
    }

    /// <summary>
    /// 读取对手信息
    /// </summary>
    /// <param name="pPacket"></param>
    public void ChallengeArenaTowerRet(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
        // Any status other than Msg_None is shown to the player and nothing more is read.
        EToClientMsg msg = (EToClientMsg)pPacket.ReadSByte();
        if (EToClientMsg.Msg_None != msg)
        {
            Language.ShowToClientMsg(msg);
            return;
        }

        // The opponent state is rebuilt from scratch. Each of the ten slots is read in order as a
        // short id, with fight info following only for a role that was created.
        m_iTarServantCount = 0;
        m_iNowCeng = pPacket.ReadSByte();
        m_pTarLeader = null;
        for (int j = 0; j < MAX_ARENA_TOWER_SERVANT_NUM; j++)
        {
            m_pTarServants[j] = null;
            short iDataId = pPacket.ReadShort();
            if (iDataId < 1)
            {
                continue;
            }
            IcRole mServantsData = CGameWorld.GetRoleManager().CreateArenaOpponent(iDataId);
            if (null != mServantsData)
            {
                mServantsData.ReadDbFightInfo(pPacket);
                mServantsData.SetAttr(RoleAttribut.ROLE_ATT_ARENA_FLAG, (int)E_ArenaFlag.E_ArenaFlag_Opponent);
                m_pTarServants[j] = mServantsData;
                m_iTarServantCount++;
                // The leader is the first created role unless a player-type role appears, in which
                // case the last player type wins. For example, the order servant, player, servant
                // makes the player the leader.
                if (null == m_pTarLeader || mServantsData.GetPlayerType() == ERoleType.EROLE_PLAYER)
                {
                    m_pTarLeader = mServantsData;
                }
            }
        }
        // m_pMyServants must already have been filled through SetMyServant, because the local
        // fight list is rebuilt from it here, before the scene changes.
        IcArenaTowerPanel.Instance.OnClose();
        InitMyFightServantList();
        //进入地图
        CGameWorld.GetSceneManager().ChangeToArenaTower();
    }

    /// <summary>
    /// 竞技场排名更改
    /// </summary>
    public void NoticeUpdateArenaTower()
    {
        // Closes any pending wait and asks for confirmation. The confirm callback only queues a
        // notice.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
        IcMessageBox.ShowMessage("您的竞技塔排名已经变更，是否立即刷新竞技塔？",ClickUpdateArenaTower);
    }

    /// <summary>
    /// 刷新竞技塔
    /// </summary>
    /// <param name="arg"></param>
    private void ClickUpdateArenaTower(object[] arg)
    {
        IcMessageQueue.PushMessage("刷新竞技塔！");
    }

    /// <summary>
    /// 本地护法信息
    /// </summary>
    private IcRole[] m_pTarServants = new IcRole[MAX_ARENA_TOWER_SERVANT_NUM];
    /// <summary>
    /// Indexed by formation slot. SetMyServant fills it, and InitMyFightServantList and
    /// SendArenaTowerFightEnd read it.
    /// </summary>
    private IcRole[] m_pMyServants = new IcRole[MAX_ARENA_TOWER_SERVANT_NUM];

    public void SetMyServant(int iIndex, IcRole pRole)
    {
        // Out-of-range indices are ignored, and passing null clears a slot.
        if (iIndex < 0 || iIndex >= MAX_ARENA_TOWER_SERVANT_NUM)
        {
            return;
        }
        m_pMyServants[iIndex] = pRole;
    }


    /// <summary>
    /// 队长，取对方或者自己护法里的主角，没有则取第一个
    /// </summary>
    public IcRole m_pTarLeader = null;
    public IcRole m_pMyLeader = null;
    private int m_iMyServantCount = 0;
    private int m_iTarServantCount = 0;
    /// <summary>
    /// Set by SetFightingEnd and cleared by LoadOpponent, so OnBattleRoleDead cannot report a
    /// result twice for one fight.
    /// </summary>
    private bool m_bBattleEnded = false;
    /// <summary>
    /// Clears the main role's fight list and re-adds each non-null local servant, counting them and
    /// choosing the leader by the same rule as the opponent side.
    /// </summary>
    public void InitMyFightServantList()
    {
        m_pMyLeader = null;
        m_iMyServantCount = 0;

        CGameWorld.MainRole().ClearFightServant();
        for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++)
        {
            if (null != m_pMyServants[i])
            {
                CGameWorld.MainRole().AddServantToFightList(m_pMyServants[i]);
                m_iMyServantCount++;
                if (null == m_pMyLeader || m_pMyServants[i].GetPlayerType() == ERoleType.EROLE_PLAYER)
                {
                    m_pMyLeader = m_pMyServants[i];
                }
            }
        }
    }

    /// <summary>
    /// 加载对方护法
    /// </summary>
    public void LoadOpponent(Vector3 bornpoint, Quaternion rotation, Action<IcRole> action)
    {
        // index counts only the opponents present, so empty slots leave no gaps in the formation,
        // and the parity of the count selects the layout in GetRolePosition. Each role gets a
        // fixed yaw of 225 degrees and the show flag, is added to the role manager and is handed
        // to action.
        int index = 0;
        bool bOdd = 0 != m_iTarServantCount % 2;
        for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++ )
        {
            IcRole mPlayerClone = m_pTarServants[i];
            if (null != mPlayerClone)
            {
                mPlayerClone.m_initPosition = GetRolePosition(bornpoint, false, index, bOdd);
                mPlayerClone.m_initRotation = Quaternion.Euler(0, 225, 0);
                mPlayerClone.SetAttr(RoleAttribut.ROLE_ATT_ARENA_FLAG, (int)E_ArenaFlag.E_ArenaFlag_Opponent_Show);
                CGameWorld.GetRoleManager().AddRole(mPlayerClone);

                if (null != action)
                {
                    action(mPlayerClone);
                }
                index++;
            }
        }

        m_bBattleEnded = false;
    }

    /// <summary>
    /// Places role iIndex on the segment between a front point and a left point offset from
    /// bornPoint, with the offsets mirrored between the two sides. With an odd count, index 0
    /// stands on bornPoint itself.
    /// </summary>
    public Vector3 GetRolePosition(Vector3 bornPoint, bool bMy, int iIndex, bool bOdd)
    {
        
        if (iIndex < 1 && bOdd)
        {
            return bornPoint;
        }
        Vector3 pFront = bMy ? new Vector3(bornPoint.x + 7, bornPoint.y, bornPoint.z - 3) : new Vector3(bornPoint.x - 7, bornPoint.y, bornPoint.z + 3);
        Vector3 pLeft = bMy ? new Vector3(bornPoint.x - 3, bornPoint.y, bornPoint.z + 7) : new Vector3(bornPoint.x + 3, bornPoint.y, bornPoint.z - 7);

        // Integer division pairs the indices around the middle. With an odd count, indices 1 to 4
        // map to 0.4, 0.6, 0.3 and 0.7; with an even count, indices 0 to 3 map to 0.45, 0.55, 0.35
        // and 0.65. All ten slots stay strictly between the two points.
        float fRate = (bOdd ? (0 == iIndex % 2 ? 5 + iIndex / 2 : 5 - (iIndex + 1) / 2) : (0 == iIndex % 2 ? 4.5f - iIndex / 2 : 4.5f + (iIndex + 1) / 2)) / 10f;
        return pFront + (pLeft - pFront) * fRate;
    }

    public void StartCountdown()
    {
        IcArenaFightUI uiComponet = IcCommonUIManager.Instance.ArenaFightUI;
        // Starts only when the arena fight UI exists, passing it LOSE_TIME together with
        // SetAutoFight and TimeOut as callbacks.
        if (null != uiComponet)
        {
            uiComponet.SetFigntRole();
            uiComponet.StartCountdown(LOSE_TIME, SetAutoFight, TimeOut);
        }
    }

    /// <summary>
    /// Toggles auto fight for the main role's fight servants and for every opponent together.
    /// </summary>
    private void SetAutoFight(bool enable)
    {
        CGameWorld.MainRole().SetFightServantAutoFight(enable);
        for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++ )
        {
            IcRole mPlayerClone = m_pTarServants[i];
            if (null != mPlayerClone)
            {
                mPlayerClone.SetAutoFight(enable);
            }
        }
    }

    //-------------------------开始战斗---------------------------------
    public void OnBattleRoleDead()
    {
        // Ignored once a result has been sent. The local wipe is checked first, so if both sides
        // are dead at once the fight counts as a loss.
        if (m_bBattleEnded)
        {
            return;
        }
        if (CGameWorld.MainRole().IsAllFightServantDead())
        {
            SetFightingEnd(false);
        }
        else if(IsAllOpponentDead())
        {
            SetFightingEnd(true);
        }
    }
    /// <summary>
    /// True when no slot holds a living role, which includes the case where every slot is empty.
    /// </summary>
    private bool IsAllOpponentDead()
    {
        bool bAllDead = true;
        for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++)
        {
            IcRole servant = m_pTarServants[i];
            if (null != servant && servant.IsAlive())
            {
                bAllDead = false;
                break;
            }
        }
        return bAllDead;
    }

    private void TimeOut()
    {
        SetFightingEnd(false);
    }
    //结束战斗
    public void SetFightingEnd(bool bWin)
    {
        // Stops auto fight and the countdown before reporting. m_bBattleEnded is set whether or
        // not the send succeeds.
        SetAutoFight(false);
        if (IcCommonUIManager.Instance.ArenaFightUI != null)
        {
            IcCommonUIManager.Instance.ArenaFightUI.StopCorout();
        }
        SendArenaTowerFightEnd(bWin);
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null) {
            CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;
        }
        m_bBattleEnded = true;
    }

    /// <summary>
    /// 告知服务端战斗信息
    /// </summary>
    public void SendArenaTowerFightEnd(bool bWin)
    {
        // Sent over the map connection, while the other requests use the login connection. The
        // payload is a win byte, a floor byte and the ten local servant data ids, with 0 for empty
        // slots.
        CNet MapNet = CGameWorld.GetApp().MapNet;
        if (null != MapNet)
        {
            CG_CmdPacket packet = MapNet.BeginWrite();
            if (null != packet)
            {
                packet.WriteShort((int)LoginNetCmd.CMD_SERVANT);
                packet.WriteByte((sbyte)E_EquipSubCmd.E_SubCmd_ArenaTowerGameEnd);
                packet.WriteByte((sbyte)(bWin ? 1 : 0));
                packet.WriteByte((sbyte)m_iNowCeng);
                for (int i = 0; i < MAX_ARENA_TOWER_SERVANT_NUM; i++)
                {
                    int iNumber = 0;
                    if (null != m_pMyServants[i])
                    {
                        iNumber = m_pMyServants[i].m_iDataId;
                    }
                    packet.WriteInt(iNumber);
                }
                if (MapNet.Send(packet))
                {
                    // Both reply flags and the award list are reset only after a successful send,
                    // so the award screen waits for fresh replies from both connections.
                    m_bChallengeLoginRet = false;
                    m_bChallengeMapRet = false;
                    m_pAwardList.Clear();
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
                }
            }
        }
    }

    public List<stItemInfo> m_pAwardList = new List<stItemInfo>();
    /// <summary>
    /// Each flag records that one of the two end replies has arrived; whichever reply comes second
    /// opens the award screen.
    /// </summary>
    private bool m_bChallengeMapRet = false;
    private bool m_bChallengeLoginRet = false;

    /// <summary>
    /// 奖励结果
    /// </summary>
    /// <param name="pPacket"></param>
    public void ChallengeAwardTowerAward(CG_CmdPacket pPacket)
    {
        // A nonzero first byte is followed by money and experience ints, then four item entries,
        // each a short id with an int count only when the id is positive. Money and experience are
        // stored as items whose ids are award types.
        m_bChallengeMapRet = true;
        m_pAwardList.Clear();
        int iSuccess = pPacket.ReadSByte();
        if (0 != iSuccess)
        {
            stItemInfo pInfo = new stItemInfo();
            pInfo.m_iItemId = (int)EAwardType.eAward_Money;
            pInfo.m_iItemNum = pPacket.ReadInt();
            m_pAwardList.Add(pInfo);

            pInfo = new stItemInfo();
            pInfo.m_iItemId = (int)EAwardType.eAward_Exp;
            pInfo.m_iItemNum = pPacket.ReadInt();
            m_pAwardList.Add(pInfo);
            for (int i = 0; i < 4; i++)
            {
                int iId = pPacket.ReadShort();
                if (iId > 0)
                {
                    pInfo = new stItemInfo();
                    pInfo.m_iItemId = iId;
                    pInfo.m_iItemNum = pPacket.ReadInt();
                    m_pAwardList.Add(pInfo);
                }
            }
        }
        if (m_bChallengeLoginRet)
        {
            OpenAwardUI();
        }
    }

    public void ChallengeArenaTowerEndRet(CG_CmdPacket pPacket)
    {
        // The second byte replaces m_iNowCeng with the server's value. A loss drops the target and
        // opens the resurrect panel at once, without waiting for the award reply, while a win
        // opens the awards only if the map reply is already in.
        m_bChallengeLoginRet = true;
        bool bSuccess = 0 != pPacket.ReadSByte();
        m_iNowCeng = pPacket.ReadSByte();//最高层数
        if (!bSuccess)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
            ClearNowChallengeRole();
        }

        if (bSuccess)
        {
            if (m_bChallengeMapRet)
            {
                OpenAwardUI();
            }
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType());
            IcCommonUIManager.Instance.ShowWindow("resurrectpanel");
        }
    }

    /// <summary>
    /// Closes the wait started by SendArenaTowerFightEnd and shows the fight success panel with the
    /// tower as the goto target.
    /// </summary>
    private void OpenAwardUI()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType());
        IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel");
    }
}
