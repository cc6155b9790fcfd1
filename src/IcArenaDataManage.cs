/*
 * Client-side state and message handling for arena duels, cross-server and melee ranked fights,
 * plunder raids, and the reward screens of secret-realm and trial stages. Send methods write a
 * request to the login or map connection and usually open a wait overlay. Matching Read methods
 * parse the server reply in a fixed field order, fill the fields here and refresh the open panel.
 * A fight runs in four steps: ReadFightInfo or ReadPlunderPlayerInfo builds the opponent roles,
 * LoadOpponent places them, StartCountdown arms the timer, and then a death or the timeout calls
 * SetFightingEnd once to report the result. NowFightRole and NowFightRoleStPkData carry the chosen
 * opponent from the challenge request to the result report.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IcArenaDataManage  
{
	public const sbyte MAX_FIGHT_JILU_NUM = 10 ;               //  最大可以显示记录的条数.
	public const sbyte MAX_SHOW_PVP_PLAYER_NUM = 4 ;     //可以挑战的玩家的个数.
    /// <summary>
    /// Seconds handed to the fight UI countdown in StartCountdown, together with TimeOut, which
    /// reports a loss.
    /// </summary>
    public const int LOSE_TIME = 60;                    //60s 后战斗失败

    /// <summary>
    /// Own rank from the last opponent-list reply; SendGetPvpRankAward sends it back when claiming
    /// the rank reward.
    /// </summary>
    public int m_iMyRank;
	/// <summary>
	/// Slots are filled from index 0 and stay null after the server's list ends; any non-null slot
	/// lets OpenArenaPanel reuse this cache instead of asking the server.
	/// </summary>
	public stArenaData[]  m_pLookInfo    = new stArenaData[MAX_SHOW_PVP_PLAYER_NUM] ;  // 可以供玩家查看的玩家信息(有可能对手的某个服员已经阵亡, 这个时候, 该玩家的信息就会被清空).
	/// <summary>
	/// Indexed by the slot each role was read into; a slot stays null when its model id was below 1
	/// or role creation returned null.
	/// </summary>
	public IcRole[] m_pTarServant = new IcRole[(int)(EFightServant.EFS_MaxNum)];
    /// <summary>
    /// Set only from slot 0; when it is null, LoadOpponent places every opponent at the spawn
    /// point.
    /// </summary>
    private IcRole  m_pLeader;                                                      // 对手的领袖
    public int m_iRankIndex=-1;
    /// <summary>
    /// Ordered newest first, because single records are inserted at the front and the full list is
    /// appended behind them.
    /// </summary>
    public List<stJiLuData> m_pAllJiLu = new List<stJiLuData>();                  // 所有的战斗纪录.
    /// <summary>
    /// Rebuilt by each ReadPlunderList and partly reshuffled in place by GetRandPlunderList.
    /// </summary>
    private List<stPlunderInfo> m_plunderList = new List<stPlunderInfo>();                           //  可以掠夺的人的信息.
    public int m_iNowFightIndex = -1;
	/// <summary>
	/// Only ReadAllPvpJiLu sets this, and no method here clears it, so ShowAllPvpJiLu asks for the
	/// full history only until one reply has been read.
	/// </summary>
	private bool m_bIsShow = false ;	                                              //  是否显示了所有的战斗纪录.
    public List<stItemInfo> m_pLueDuoAward = new List<stItemInfo>();                                 //  掠夺战斗的奖励
    public List<stItemInfo> m_pMiJingAward = new List<stItemInfo>();                                 //  秘境奖励
    public int m_iNowMiJingId = 0;
    public List<stItemInfo> m_pShiLianAward = new List<stItemInfo>();                                //  试炼奖励
    public int m_iNowShiLianId = 0;
    /// <summary>
    /// Makes SetFightingEnd and OnBattleRoleDead report the result once per fight; ClearFight and
    /// StartCountdown reset it.
    /// </summary>
    private bool m_bBattleEnded = false;                                                              // 标记战斗已经结束.
    private IcCoroutine m_endBattleHandler;

    private stArenaAwardData m_arenaAwardData;
    private stGetAwardData m_yuanZhengAwardData;
	/// <summary>
	/// 排行榜显示的玩家.
	/// </summary>
	public int ShowRankIndex
	{
		get{return m_iRankIndex;}
		set{m_iRankIndex = value ; }
	}
    
    /// <summary>
    /// Set only after a challenge request was sent successfully; SendResetPvpRank reads it for the
    /// result and then clears it.
    /// </summary>
    public stArenaData NowFightRole { get; set; }
    /// <summary>
    /// Cross-server counterpart of NowFightRole, set by SendFightPlayerByRankKuaGuoFu and cleared
    /// by SendResetPvpRankKuaGuoFu.
    /// </summary>
    public stPkData NowFightRoleStPkData { get; set; }

	/// <summary>
	/// Drops both the cached opponent list and any fight state.
	/// </summary>
	public void ClearAll()
	{
        ClearCanPvp();
        ClearFight();
	}

    // 清除可以PvP的玩家信息.
	private void ClearCanPvp()
	{
         m_iMyRank = 0; 
		for( int i = 0 ; i < MAX_SHOW_PVP_PLAYER_NUM ; i ++ )
		{
		    m_pLookInfo[i] = null ;
		}
	}

    /// <summary>
    /// True as soon as any opponent slot is filled; false when every slot is null.
    /// </summary>
    private bool IsCanShowPvp()
	{
        for (int i = 0; i < MAX_SHOW_PVP_PLAYER_NUM; i++)
        {
            if(m_pLookInfo[i] != null)
            {
                return true;
            }
        }
        return false; 
	}
	
	/// <summary>
	/// 在开始处理某个PVP相关信息的时候, 首先调用该方法, 清除过时的信息.
	/// </summary>
	public void ReadUpdateCanPvpPlayer(CG_CmdPacket pPacket)
	{
		//	清除上次的信息.
        ClearCanPvp();
		// Reply layout: own rank as an int, then up to four arena records. The first record that
		// fails to read ends the list, so a reply with two records leaves slots 2 and 3 null.
		m_iMyRank = pPacket.ReadInt() ;

		for( int i = 0 ; i < MAX_SHOW_PVP_PLAYER_NUM ; i ++ )
		{
            stArenaData pData = new stArenaData();
            if (!pData.ReadInfo(pPacket))
            {
                break;
            }

            m_pLookInfo[i] = pData;
		}

        // The panel refreshes only if it is currently set; otherwise the data simply waits in
        // m_pLookInfo.
        if(IcCommonUIManager.Instance.ArenaPanelManage)
        {
            IcCommonUIManager.Instance.ArenaPanelManage.UpdateInfo();
        }
	}

    public void ClearFight()
    {
        m_bBattleEnded = false;
        m_pLeader = null;
        for (int i = 0; i < (int)(EFightServant.EFS_MaxNum); i++)
        {
            m_pTarServant[i] = null;
        }
        if(m_endBattleHandler != null)
        {
            m_endBattleHandler.Stop();
        }
    }

    /// <summary>
    /// 收到服务器的消息, 开始战斗.
    /// </summary>
    /// <param name="pPacket"></param>
    public bool ReadFightInfo(CG_CmdPacket pPacket)
    {
        // Previous opponents are dropped before the new ones are read, so a refused or malformed
        // reply leaves no stale roles.
        ClearFight();

        // 关闭等待.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);

        // A non-zero reason is a server refusal: it is shown to the player and the method still
        // returns true, with no roles built.
        EToClientMsg reason = (EToClientMsg)pPacket.ReadSByte();
        if (reason == EToClientMsg.Msg_None)
        {
            // Read before the roles. The value is tenths of full strength: 10 leaves stats alone,
            // and 5 scales each opponent by 0.5f through ChangeFightAttr.
            sbyte hpProportion = pPacket.ReadSByte();           // 战斗比例　
            sbyte count = pPacket.ReadSByte();
            // A count outside 1..3 aborts with false before any role is read.
            if(count < 1 || count > 3)
            {
                IcLog.LogError(string.Format("pvp servant count is error! count={0}", count), null);
                return false;
            }
            // 读数据
            for (int i = 0; i < count; i++)
            {
                short modelId = pPacket.ReadShort(); // 模型　ｉｄ
                // A model id below 1 leaves the slot null and reads nothing more for it, so the
                // next short in the packet is the next role's model id.
                if (modelId < 1)
                {
                    continue;
                }
                // 创建角色
                IcRole actor = CGameWorld.GetRoleManager().CreateArenaOpponent(modelId);
                if (actor != null)
                {
                    actor.ReadDbFightInfo(pPacket);
                    // Marked as servant while loading; LoadOpponent later switches every placed
                    // opponent to monster.
                    actor.SetAttr((int)EStateAttribute.SA_ActorType, (int)(EActorType.EAT_Servant));
                    m_pTarServant[i] = actor;
                    // Only slot 0 can become leader; if slot 0 was skipped, the fight has no
                    // leader.
                    if (i == 0)
                    {
                        m_pLeader = actor;
                    }
                }
            }
            // 土地公公仔　的属性　调整
            if (hpProportion != 10)
            {
                for (int i = 0; i < count; i++)
                {
                    IcRole pTargetRole = m_pTarServant[i];
                    if (pTargetRole != null)
                    {
                        m_pTarServant[i].ChangeFightAttr(hpProportion / 10.0f);
                    }
                }
            }
            // 加载战斗场景
            if(CGameWorld.GetUIDataManager().VSMapType == EPvpFightType.LuanZhan)
            {
                CGameWorld.GetSceneManager().ChangeToLuanZhan();
            }
            else
            {
                CGameWorld.GetSceneManager().ChangeToArena();
            }
        }
        else
        {
            Language.ShowToClientMsg(reason);
        }
        return true;
    }

    /// <summary>
    /// Returns true when cached opponents can be shown right away. Otherwise it requests a fresh
    /// list and returns false, and ReadUpdateCanPvpPlayer refreshes the panel when the reply
    /// arrives.
    /// </summary>
    public bool OpenArenaPanel()
    {
        if (IsCanShowPvp())
        {
            return true;
        }
        SendUpdateCanPvpPlayer();
        return false;
    }

    // 更新Pvp中可以挑战的玩家.
	public bool SendUpdateCanPvpPlayer()
	{
        // Returns true only when the request was sent; the wait overlay opens only in that case.
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                // Requests on the login connection start with this short, followed by a message id
                // byte and that message's fields.
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_GET_PVP_LIST_INFO);
                if (pNet.Send(pPacket))
                {
                    // 开启等待
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, null);
                    return true;
                }
            }
        }
        return false;
	}

    /// <summary>
    /// 发送挑战请求
    /// </summary>
    /// <param name="pData"></param>
    public void SendFightPlayerByRank(stArenaData pData)
    {
        if(pData == null)
        {
            return;
        }
        // 背包没有空格，不让挑战
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return;
        }

        // Challenging yourself is refused by comparing data ids.
        if (pData.m_iDataId == CGameWorld.MainRole().m_iDataId)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPvpMainErr"));
            return;
        }
        IcCommonUIManager.Instance.SaveOldFightData(false);
        // The wait overlay opens and NowFightRole is recorded only if the send succeeded, so a
        // failed send keeps the previous target.
        if (SendGetPvpPlayerInfo(pData.m_iDataId, pData.m_iRank))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, null);
            CGameWorld.GetArenaDataManage().NowFightRole = pData;
        }
    }

    /// <summary>
    /// [跨国夺宝]发送挑战请求
    /// </summary>
    /// <param name="pData"></param>
    /// <param name="type"></param>
    public void SendFightPlayerByRankKuaGuoFu(stPkData pData, int type)
    {
        if (pData == null)
        {
            return;
        }
        // 背包没有空格，不让挑战
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            }
            return;
        }

        IcCommonUIManager.Instance.SaveOldFightData(false);
        // Sends the board type and the target's rank index; as with the normal challenge, the
        // target is recorded only after a successful send.
        if (SendGetPvpByKuaGuoFu(type, pData.m_iRankIndex))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, null);
            CGameWorld.GetArenaDataManage().NowFightRoleStPkData = pData;
        }
    }

    /// <summary>
    /// Returns the send result, or false when there is no connection or packet.
    /// </summary>
    private bool SendGetPvpByKuaGuoFu(int type, int iRank)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_ARENA_GET_INFO);
                pPacket.WriteByte((sbyte)type);
                pPacket.WriteInt(iRank);
                return pNet.Send(pPacket);
            }
        }
        return false;
    }

    public void SendResetPvpRankKuaGuoFu(int type, bool bWin)
    {
        // Without a recorded opponent nothing is sent; SetFightingEnd relies on
        // SendFightPlayerByRankKuaGuoFu having set it.
        if (NowFightRoleStPkData == null)
        {
            IcLog.Log("error, NowFightRoleStPkData is null", null);
            return;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_ARENA_UPDATE);
                pPacket.WriteByte((sbyte)type);
                // Result byte: 1 for a win, 0 for a loss.
                pPacket.WriteByte(bWin ? (sbyte)(1) : (sbyte)(0));

            }
            pNet.Send(pPacket);

            // EndWait, which returns the player to the city, is registered as this wait's
            // callback.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, EndWait);
        }

        // Cleared even when there is no connection, so each recorded opponent is reported at most
        // once.
        NowFightRoleStPkData = null;
    }

    /// <summary>
    /// Layout after the message id: the target's data id, then its rank, both as ints.
    /// </summary>
    private bool SendGetPvpPlayerInfo(int iDataId, int iRank)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_CHALLEGE_PLAYER);
                pPacket.WriteInt(iDataId);
                pPacket.WriteInt(iRank);
                return pNet.Send(pPacket);
            }
        }
        return false;
    }

    public void SendResetPvpRank(bool bWin)
    {
        // A second report without a new challenge only logs, because the previous report cleared
        // NowFightRole.
        if (NowFightRole == null)
        {
            IcLog.Log("error, NowfightRole is null", null);
            return;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_RESET_PVP_RANK); // 更新竞技场数据
                // The server receives the data id and rank recorded when the challenge was sent.
                pPacket.WriteInt(NowFightRole.m_iDataId);
                pPacket.WriteInt(NowFightRole.m_iRank);
                pPacket.WriteByte(bWin ? (sbyte)(1) : (sbyte)(0));

            }
            pNet.Send(pPacket);
            
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, EndWait);
        }
        NowFightRole = null;
    }

    /// <summary>
    /// 发送更新乱斗排名信息.
    /// </summary>
    /// <param name="bWin"></param>
    public void SendResetLuanZhanRank(bool bWin)
    {
        // Melee results need no recorded opponent: only the win byte is sent, and the wait uses
        // the melee wait type.
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1091);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_RESET_LUANZHAN_RANK); // 更新竞技场数据
                pPacket.WriteByte(bWin ? (sbyte)(1) : (sbyte)(0));
            }
            pNet.Send(pPacket);

            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeDuoCheng, EndWait);
        }
    }

    /// <summary>
    /// Wait callback for the result reports; it sends the player back to the city scene.
    /// </summary>
    public void EndWait()
    {
        CGameWorld.GetSceneManager().ReturnToCity();
    }

    /// <summary>
    /// 获取排行榜奖励.
    /// </summary>
    public void SendGetPvpRankAward()
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_GET_PVP_RANK_AWARD);
                // Claims the reward for the rank cached by the last opponent-list reply, which is
                // 0 after ClearCanPvp.
                pPacket.WriteInt(m_iMyRank);
            }
            pNet.Send(pPacket);
        }
    }

	public void SendBuyPvpDownTime()                                      //发送购买 竞技场冷却时间 消息.
	{
		// Sent on the map connection, unlike most arena requests here.
		CNet pNet = CGameWorld.GetApp().MapNet ;
		if( pNet != null )
		{
			CG_CmdPacket pPacket = pNet.BeginWrite();
			if( pPacket != null )
			{
				pPacket.WriteShort( 1112 ) ;
				pPacket.WriteByte( (sbyte)EMapMsgID.MAPC_PVP_CLEAN_TIME ) ;
			}
			pNet.Send( pPacket );
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, null);
		}
	}

	/// <summary>
	/// 请求发送所有的pvp战斗纪录.
	/// </summary>
	public bool ShowAllPvpJiLu()
	{
        // Once the full history has been read, this returns false and sends nothing.
        if (m_bIsShow)
        {
            return false;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_GET_PVP_ALL_JILU);
                return pNet.Send(pPacket);
            }
        }
        return false;
	}

	/// <summary>
	/// 当有玩家被挑战的时候,
	/// </summary>
	/// <param name="pPacket"></param>
	public void ReadAddOnePvpJiLu( CG_CmdPacket pPacket)
	{
		stJiLuData pData = new stJiLuData() ;
		pData.ReadInfo( pPacket ) ;
        // Inserted at index 0 so the latest challenge appears first.
        m_pAllJiLu.Insert(0, pData);
        IcLog.Log("add one pvp jilu !", null);
	}

	//  读出所有的PVp纪录.
	public void ReadAllPvpJiLu( CG_CmdPacket pPacket )
	{
		// Set before parsing, so even an empty list marks the history as loaded.
		m_bIsShow = true ;
		// The count is a signed byte; records are appended after any already held rather than
		// replacing them.
		int  iNum   = pPacket.ReadSByte() ;
		stJiLuData pData = null;
		for( int i = 0 ; i < iNum ; i ++ )
		{
			pData = new stJiLuData() ;
			pData.ReadInfo( pPacket ) ;
            m_pAllJiLu.Add(pData);                                                              //  将数据添加到链表中.
		}

        IcLog.Log("read all pvp jilu!", null);
		if( IcCommonUIManager.Instance.ArenaPanelManage )
		{
			IcCommonUIManager.Instance.ArenaPanelManage.UpdateAllJiLu( ) ;
		}
	}

    /// <summary>
    /// Places the opponents. The leader, or every role when there is no leader, stands at
    /// bornpoint; the others stand around the leader via CalcAssistPosition, whose second argument
    /// is true for the EFS_Minor slot. Each role gets the shared rotation, is marked as monster, is
    /// registered with the role manager and is passed to action when one is given.
    /// </summary>
    public void LoadOpponent(Vector3 bornpoint, Quaternion rotation, Action<IcRole> action)
	{
        // 加载对手信息
		for( int i = 0 ; i < (int)(EFightServant.EFS_MaxNum); i ++ )
		{
            IcRole actor = m_pTarServant[i];
            if (actor != null)
            {
                // 计算领队的　站立点
                if (actor != m_pLeader && m_pLeader != null)
                {
                    actor.m_initPosition = m_pLeader.CalcAssistPosition(true, i == (int)EFightServant.EFS_Minor);
                }
                else
                {

                    actor.m_initPosition = bornpoint;
                }
                actor.m_initRotation = rotation;
                actor.SetAttr((int)EStateAttribute.SA_ActorType, (int)(EActorType.EAT_Monster));
                CGameWorld.GetRoleManager().AddRole(actor);
                if (action != null)
                {
                    action(actor);
                }
            }
		}
	}

    // 某个战士死亡
    public void OnBattleRoleDead()
    {
        if (m_bBattleEnded)
        {
            return;
        }

        // The player's side is checked first, so if both sides are wiped out together the fight
        // counts as lost.
        if (CGameWorld.MainRole().IsAllFightServantDead())
        {// 主角方战斗角色全部死亡， 而还没有判定出战斗胜负, 那么表示战斗失败！
            SetFightingEnd(false);
        }
        else if (IsAllOpponentDead())
        {// posible, you win!
            SetFightingEnd(true);
        }
    }

    /// <summary>
    /// Re-arms the result guard and hands the fight UI LOSE_TIME with SetAutoFight and TimeOut as
    /// callbacks; without the fight UI, no countdown runs.
    /// </summary>
    public void StartCountdown()
    {
        m_bBattleEnded = false;
        if (IcCommonUIManager.Instance.ArenaFightUI != null)
        {
            IcCommonUIManager.Instance.ArenaFightUI.StartCountdown(LOSE_TIME, SetAutoFight, TimeOut);
        }
    }

    private void TimeOut()
    {
        // 超时战斗失败
        SetFightingEnd(false);
    }

    /// <summary>
    /// Reports the result once: it stops the UI coroutine, turns auto-fight off on both sides, sets
    /// the guard, and then picks the report by map and mode.
    /// </summary>
    private void SetFightingEnd(bool bWin)
    {
        if (m_bBattleEnded)
        {
            return;
        }
        if (IcCommonUIManager.Instance.ArenaFightUI != null)
        {
            IcCommonUIManager.Instance.ArenaFightUI.StopCorout();
        }
        SetAutoFight(false);
        
        m_bBattleEnded = true;
        // 结果存入数据库
        if (CGameWorld.GetMap().m_iId == GameDefine_Globe.MAP_PLUNDER_FIGHT_ID)
        {
            if (bWin)
            {
                // 获取结算界面
                SendGetPlunderAward();
            }
            else
            {
                IcCommonUIManager.Instance.ShowResurrePanel();
            }
        }
        else if (CGameWorld.GetMap().m_iId == GameDefine_Globe.MAP_LUANZHAN_FIGHT_ID)
        {
            SendResetLuanZhanRank(bWin);
        }
        else if (IcRankingPanelManage.isKuaGuoFuBattle)
        {
            SendResetPvpRankKuaGuoFu(IcRankingPanelManage.typeKuGuoKuFu, bWin);
        }
        else
        {
            SendResetPvpRank(bWin);
        }

        // 打开 等待重连的界面
        if (CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null)
        {
            CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;
        }
    }

    /// <summary>
    /// True when no slot holds a living role, which includes the case where every slot is null.
    /// </summary>
    private bool IsAllOpponentDead()
    {
        bool allDead = true;
        for (int i = 0; i < (int)(EFightServant.EFS_MaxNum); i++)
        {
            IcRole actor = m_pTarServant[i];
            if (actor != null && actor.IsAlive())
            {
                allDead = false;
                break;
            }
        }
        return allDead;
    }

    /// <summary>
    /// Applied alike to the player's fight servants and to every opponent.
    /// </summary>
    private void SetAutoFight(bool enable)
    {
        CGameWorld.MainRole().SetFightServantAutoFight(enable);
        for (int i = 0; i < (int)(EFightServant.EFS_MaxNum); i++)
        {
            IcRole actor = m_pTarServant[i];
            if (actor != null)
            {
                actor.SetAutoFight(enable);
            }
        }
    }

    /// <summary>
    /// Replaces the stored arena result; GetPvpResultData returns null until the first reply.
    /// </summary>
    public void ReadPvpResultData(CG_CmdPacket pPacket)
    {
        m_arenaAwardData = new stArenaAwardData();
        m_arenaAwardData.ReadInfo(pPacket);
    }

    public stArenaAwardData GetPvpResultData()
    {
        return m_arenaAwardData;
    }

    /// <summary>
    /// Replaces the stored YuanZheng award; GetYuanZhengAwardData returns null until the first
    /// reply.
    /// </summary>
    public void ReadYuanZhengAwardData(CG_CmdPacket pPacket)
    {
        m_yuanZhengAwardData = new stGetAwardData();
        m_yuanZhengAwardData.ReceInfo(pPacket);
    }

    public stGetAwardData GetYuanZhengAwardData()
    {
        return m_yuanZhengAwardData;
    }

    #region 掠夺
    /// <summary>
    /// Plunder target chosen in SendGetPlunderList; it is sent back as a byte when claiming the
    /// plunder reward.
    /// </summary>
    public int LueDuoId { get; set; }
    // 发送掠夺请求
    public void SendGetPlunderList(int iId)
    {
        // Same full-backpack rule as for arena challenges, with the tip aimed at the world map UI.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "worldmapui", EMaterialDefault.EMD_Back);
            }
            return;
        }
        stLueDuoInfo pLueDuoInfo = CGameWorld.GetItemManager().GetLueDuoById(iId);
        if (pLueDuoInfo == null)
        {
            return;
        }
        CIsItem pCreateItem = CGameWorld.GetItemManager().Search((int)pLueDuoInfo.m_iItemId);
        if (pCreateItem == null)
        {
            return;
        }
        //战术碎片是紫色或者是红色的话，需要已经拥有该碎片
        if ((pCreateItem.m_eType == EIsType.EIS_ITEM_DEBRIS) && ((int)pCreateItem.m_eQLvl >= 3))
        {
            if (CGameWorld.GetDebrisManage().GetDebrisCount(pCreateItem.m_iItemID) < 1)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatLueDuo"), pCreateItem.QualityName));
                return;
            }
        }

        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1102);
                pPacket.WriteByte((sbyte)EDBMsgID.DB_GET_PLUNDER_LIST);
                // LueDuoId is stored and the wait opened after the send call, whatever the call
                // returned.
                pNet.Send(pPacket);

                this.LueDuoId = iId;
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoUpdate, null);
            }
        }
    }

    // 接收服务器返回的掠夺列表
    public void ReadPlunderList(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return;
        }

        // Clears the old list first, then reads entries until ReadInfo fails; any entry whose name
        // equals the player's own is dropped.
        m_plunderList.Clear();
        stPlunderInfo stInfo = null;
        while (true)
        {
            stInfo = new stPlunderInfo();
            if (stInfo.ReadInfo(pPacket))
            {
                if (string.Compare(stInfo.m_szName, CGameWorld.MainRole().GetName()) != 0)
                {
                    m_plunderList.Add(stInfo);
                }
            }
            else
            {
                break;
            }
        }

        // 更新界面
        if (IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.UpdateLueDuoList();
        }
    }

    // 随机获取列表中的5个
    public List<stPlunderInfo> GetRandPlunderList()
    {
        // Returns at most five entries. With more than five, a partial shuffle swaps a random pick
        // from the not-yet-chosen range into each of the first five slots. For count 8, step 0
        // picks from indices 0..7, step 1 from 1..7, and so on, giving five distinct entries. The
        // shared list is reordered in place.
        List<stPlunderInfo> pRetlist = new List<stPlunderInfo>();
        int count = m_plunderList.Count;
        if (count <= 5)
        {
            for (int i = 0; i < count; i++)
            {
                pRetlist.Add(m_plunderList[i]);
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                int iIndex = UnityEngine.Random.Range(i, count);
                stPlunderInfo stInfo = m_plunderList[iIndex];
                m_plunderList[iIndex] = m_plunderList[i];
                m_plunderList[i] = stInfo;
                pRetlist.Add(stInfo);
            }
        }

        // 根据战力从大到小排列
        pRetlist.Sort(stPlunderInfo.Compare);
        return pRetlist;
    }
    /// <summary>
    /// Last plunder fight target, reused by AgainPlunderFight.
    /// </summary>
    public int OldLueDuoId { get; set; }
    // 发送掠夺　开始战斗请求
    public void SendPlunderFight(int iDataId)
    {
        // Needs at least 2 endurance; below that the player is offered to buy more.
        if (CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili) < 2)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(Language.Get("UseMoney_BuyNaiLi"), 3);		
            }
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1030);
                pPacket.WriteByte((sbyte)EMapMsgID.MAPC_PVP_PLUNDER_FIGHT);
                pPacket.WriteInt(iDataId);
                pNet.Send(pPacket);
                // Remembered so AgainPlunderFight can repeat the request against the same target.
                this.OldLueDuoId = iDataId;
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoFight, null);
            }
        }
    }

    // 再次掠扰.
    public void AgainPlunderFight()
    {
        SendPlunderFight(OldLueDuoId);
    }

    /// <summary>
    /// Plunder index taken from the fight reply and echoed back in SendGetPlunderAward.
    /// </summary>
    private int LueDuoIndex { get; set; }

    /// <summary>
    /// 收到服务器的消息, 开始战斗.
    /// </summary>
    /// <param name="pPacket"></param>
    public bool ReadPlunderPlayerInfo(CG_CmdPacket pPacket)
    {
        ClearFight();
        LueDuoIndex = (int)pPacket.ReadSByte(); // 掠夺ｉｄ
        sbyte count = pPacket.ReadSByte();
        // A count outside 1..3 aborts with false; unlike ReadFightInfo, no actor type is set on
        // the roles here.
        if (count < 1 || count > 3)
        {
            IcLog.LogError(string.Format("pvp servant count is error! count={0}", count), null);
            return false;
        }
        // 读数据
        for (int i = 0; i < count; i++)
        {
            short modelId = pPacket.ReadShort(); // 模型　ｉｄ
            // A model id below 1 leaves the slot null and reads nothing more for it.
            if (modelId < 1)
            {
                continue;
            }
            // 创建角色
            IcRole actor = CGameWorld.GetRoleManager().CreateArenaOpponent(modelId);
            if (actor != null)
            {
                actor.ReadDbFightInfo(pPacket);
                m_pTarServant[i] = actor;
                if (i == 0)
                {
                    m_pLeader = actor;
                }
            }
        }
        // 土地公公仔　的属性　调整
        int hpProportion = (int)pPacket.ReadSByte();
        // Without the plunder save state, the ratio is forced to 3, so opponents fight at 0.3f of
        // their stats whatever the server sent.
        if (!CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_LueDuo))
        {//有战斗执行中 天赋
            hpProportion = 3;
        }
        if (hpProportion != 10)
        {
            for (int i = 0; i < count; i++)
            {
                IcRole pTargetRole = m_pTarServant[i];
                if (pTargetRole != null)
                {
                    m_pTarServant[i].ChangeFightAttr(hpProportion / 10.0f);
                }
            }
        }
        // 加载战斗场景
        CGameWorld.GetSceneManager().ChangeToPlunder();

        return true;
    }

    // 发送掠夺成功请求
    public void SendGetPlunderAward()
    {
        // LueDuoId and LueDuoIndex are each written as a single signed byte.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket pPacket = pNet.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort(1030);
                pPacket.WriteByte((sbyte)EMapMsgID.MAPC_PVP_GET_PLUNDER_GIFT);
                pPacket.WriteByte((sbyte)LueDuoId);
                pPacket.WriteByte((sbyte)LueDuoIndex);
                pNet.Send(pPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLueDuoAward, null);
            }
        }
    }

    public int DebrisId { get; set; }
    // 收到服务器的物品增加通知
    public bool ReadPlunderAward(CG_CmdPacket pPacket)
    {
        // 关闭等待.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoAward);
        // Reset before parsing, so a refused reply leaves an empty award list and DebrisId at 0.
        m_pLueDuoAward.Clear();
        DebrisId = 0;
        EToClientMsg reason = (EToClientMsg)pPacket.ReadSByte();
        if (reason == EToClientMsg.Msg_None)
        {
            // 铜钱奖励
            stItemInfo stInfo = new stItemInfo();
            // The money and YuanBao entries are added even when their amount is zero.
            stInfo.m_iItemId = (int)EAwardType.eAward_Money;
            stInfo.m_iItemNum = pPacket.ReadInt();
            m_pLueDuoAward.Add(stInfo);
            // 仙果
            stInfo = new stItemInfo();
            stInfo.m_iItemId = (int)EAwardType.eAward_YuanBao;
            stInfo.m_iItemNum = pPacket.ReadInt();
            m_pLueDuoAward.Add(stInfo);
            // 武将战术碎片
            int iDebrisId = pPacket.ReadShort();
            // A debris count is present only when the id is positive; DebrisId keeps that id for
            // later readers.
            if (iDebrisId > 0)
            {
                stInfo = new stItemInfo();
                stInfo.m_iItemId = iDebrisId;
                stInfo.m_iItemNum = pPacket.ReadShort();
                DebrisId = iDebrisId;
                m_pLueDuoAward.Add(stInfo);
            }
            // 掉落奖励.
            int iAwardCount = (int)pPacket.ReadSByte();
            for (int i = 0; i < iAwardCount; i++)
            {
                stInfo = new stItemInfo();
                stInfo.m_iItemId = pPacket.ReadShort(); ;
                stInfo.m_iItemNum = pPacket.ReadShort();
                m_pLueDuoAward.Add(stInfo);
            }
            // gotoTarget is set before the success panel opens, selecting the plunder award
            // target.
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
        }
        else
        {
            Language.ShowToClientMsg(reason);
        }
        return true;
    }
    #endregion
    #region 秘境
    /// <summary>
    /// Unlike plunder, the money and YuanBao entries are kept only when positive. Money 0 and
    /// YuanBao 50 leave just the YuanBao entry.
    /// </summary>
    public bool ReadMiJingAward(CG_CmdPacket pPacket)
    {
        m_pMiJingAward.Clear();
        this.m_iNowMiJingId = pPacket.ReadShort();
        // Read here but used only at the end: 0 opens the success panel, and any other value goes
        // to the world map sweep handler.
        sbyte bResult = pPacket.ReadSByte();
        // 铜钱奖励
        stItemInfo stInfo = new stItemInfo();
        stInfo.m_iItemId = (int)EAwardType.eAward_Money;
        stInfo.m_iItemNum = pPacket.ReadInt();
        if (stInfo.m_iItemNum > 0)
            m_pMiJingAward.Add(stInfo);
        else
            stInfo = null;
        // 仙果
        stInfo = new stItemInfo();
        stInfo.m_iItemId = (int)EAwardType.eAward_YuanBao;
        stInfo.m_iItemNum = pPacket.ReadInt();
        if (stInfo.m_iItemNum > 0)
            m_pMiJingAward.Add(stInfo);
        else
            stInfo = null;

        // 掉落奖励.
        int iAwardCount = (int)pPacket.ReadSByte();
        for (int i = 0; i < iAwardCount; i++)
        {
            stInfo = new stItemInfo();
            stInfo.m_iItemId = pPacket.ReadShort(); ;
            stInfo.m_iItemNum = pPacket.ReadShort();
            m_pMiJingAward.Add(stInfo);
        }
        //是否通关
        sbyte bPass = pPacket.ReadSByte();
        // Only a pass flag of exactly 1 carries two more item slots; a slot with id 0 has no count
        // after it.
        if (bPass == 1)
        {
            for (int i = 0; i < 2; i++)
            {
                short iItmeId = pPacket.ReadShort();
                if (iItmeId != 0)
                {
                    stInfo = new stItemInfo();
                    stInfo.m_iItemId = iItmeId;
                    stInfo.m_iItemNum = pPacket.ReadShort();
                    m_pMiJingAward.Add(stInfo);
                }
            }
        }

        if (bResult == 0)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
        }
        else
        {
            if (null != IcCommonUIManager.Instance.WorldMapUIManage)
            {
                IcCommonUIManager.Instance.WorldMapUIManage.CloseWait();
                IcCommonUIManager.Instance.WorldMapUIManage.ReadMiJingSaoDang(this.m_iNowMiJingId);
            }
        }
        return true;
    }
    #endregion

    #region 试炼
    /// <summary>
    /// Same layout as the secret-realm reply without the result and pass bytes. The money and
    /// YuanBao entries are kept even when zero, and the success panel always opens.
    /// </summary>
    public bool ReadShiLianAward(CG_CmdPacket pPacket)
    {
        m_pShiLianAward.Clear();
        this.m_iNowShiLianId = pPacket.ReadShort();

        // 铜钱奖励
        stItemInfo stInfo = new stItemInfo();
        stInfo.m_iItemId = (int)EAwardType.eAward_Money;
        stInfo.m_iItemNum = pPacket.ReadInt();
        m_pShiLianAward.Add(stInfo);
        // 仙果
        stInfo = new stItemInfo();
        stInfo.m_iItemId = (int)EAwardType.eAward_YuanBao;
        stInfo.m_iItemNum = pPacket.ReadInt();
        m_pShiLianAward.Add(stInfo);
        // 掉落奖励.
        int iAwardCount = (int)pPacket.ReadSByte();
        for (int i = 0; i < iAwardCount; i++)
        {
            stInfo = new stItemInfo();
            stInfo.m_iItemId = pPacket.ReadShort(); ;
            stInfo.m_iItemNum = pPacket.ReadShort();
            m_pShiLianAward.Add(stInfo);
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShiLianAward;
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
        return true;
    }
    #endregion
}
