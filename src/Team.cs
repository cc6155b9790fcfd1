/*
 * Keeps the client's view of a team of up to three members and of the big boss sign-up and friend
 * fight groups. IcTeam fills three role slots from a packet, links each member's role back to the
 * team through SetRoleTeam, and caches scene Transforms so position queries prefer live objects
 * over stored positions. IcTeamManager reads team sub-commands from packets into one IcTeam, holds
 * a sign-up group and a friend group, sends big boss requests and drops the groups when a fight
 * starts. Every read consumes the packet stream, so fields must be read in exactly the order the
 * packet carries them.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTeam
{
    /// <summary>
    /// Set by IcTeamManager after ReadAllInfo, because ReadAllInfo's ClearAll resets it to 0.
    /// </summary>
    public int m_iId;
    /// <summary>
    /// Points at one of the m_role entries, or is null until a member whose data id equals the
    /// packet's leader id is read.
    /// </summary>
    IcRole m_leader = null;
    /// <summary>
    /// Read from a signed byte in ReadAllInfo; m_cItemModel is read the same way and m_iQuestFbId
    /// from a short.
    /// </summary>
    public int m_cExpModel;
    public int m_cItemModel;
    public int m_iQuestFbId;

    /// <summary>
    /// Three fixed slots with null for an empty place; every loop in this class assumes exactly
    /// three.
    /// </summary>
    private IcRole[] m_role = new IcRole[3];

    /// <summary>
    /// Maps a member data id to its scene Transform. Position lookups add entries, and an entry is
    /// removed when its Transform compares equal to null (a destroyed Unity object), when that
    /// member leaves, or when the team is cleared.
    /// </summary>
    private Dictionary<int, Transform> mDataIdToTrans = new Dictionary<int, Transform>();

    public IcTeam()
    {
    }

    /// <summary>
    /// Returns the internal array itself, so a caller that writes into it changes the team.
    /// </summary>
    public IcRole[] GetAllAvatarRole()
    {
        return m_role;
    }

    /// <summary>
    /// Linear scan of the three slots; returns the first match or null. Slots never hold data id 0,
    /// because ReadTeamMemberInfo rejects it.
    /// </summary>
    public IcRole GetAvatarRole(int dataId)
    {
        for (int i = 0; i < 3; ++i)
        {
            IcRole role = m_role[i];
            if (role != null && role.m_iDataId == dataId)
            {
                return role;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false whenever no leader has been set.
    /// </summary>
    public bool IsLeader(int dataId)
    {
        if (m_leader != null && m_leader.m_iDataId == dataId)
        {
            return true;
        }
        return false;
    }

    public void DeleteTeam()
    {
        ClearAll();
    }

    /// <summary>
    /// One pass both unlinks the leaving member and promotes the new leader. The cached Transform
    /// for leaveId is dropped even if no slot matched.
    /// </summary>
    public void LeaveTeam(int leaveId, int newLeaderId)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (m_role[i] != null)
            {
                if (m_role[i].m_iDataId == leaveId)
                {
                    // Unlinks first so the leaving role (main role or scene role) no longer refers
                    // to this team once its slot is emptied.
                    SetRoleTeam(leaveId, null);
                    m_role[i] = null;
                }
                else if (m_role[i].m_iDataId == newLeaderId)
                {
                    m_leader = m_role[i];
                }
            }
        }
        mDataIdToTrans.Remove(leaveId);
    }

    /// <summary>
    /// Keeps every member in its slot and only moves leadership; if no slot holds newLeaderId, the
    /// current leader stays.
    /// </summary>
    public void OffLine(int leaveId, int newLeaderId)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (m_role[i] != null
                && m_role[i].m_iDataId == newLeaderId)
            {
                m_leader = m_role[i];
            }
        }
    }

    /// <summary>
    /// Each member role loses its team reference before its slot is nulled, then the id, leader and
    /// Transform cache are reset. Called by DeleteTeam and at the start of ReadAllInfo.
    /// </summary>
    private void ClearAll()
    {
        m_iId = 0;
        m_leader = null;
        for (int i = 0; i < 3; ++i)
        {
            if (m_role[i] != null)
            {
                SetRoleTeam(m_role[i].m_iDataId, null);
            }
            m_role[i] = null;
        }
        mDataIdToTrans.Clear();
    }

    /// <summary>
    /// Packet layout: leader id int, exp model sbyte, item model sbyte, quest id short, then up to
    /// three member records. Example: leader 7, records 5, 7, then id 0 gives slots [5, 7, null]
    /// with m_leader in slot 1. Returns false only for a null packet.
    /// </summary>
    public bool ReadAllInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        // Clearing first ensures old members lose their team link and stale Transform entries do
        // not survive the reload.
        ClearAll();
        int iLeaderId = pPacket.ReadInt();
        m_cExpModel = pPacket.ReadSByte();
        m_cItemModel = pPacket.ReadSByte();
        m_iQuestFbId = pPacket.ReadShort();
        for (int i = 0; i < 3; ++i)
        {
            IcRole role = ReadTeamMemberInfo(pPacket);
            // A record with id 0 or with an unknown creature template ends the loop. Any later
            // records stay unread and their slots stay null.
            if (role == null)
                break;

            m_role[i] = role;
            if (role.m_iDataId == iLeaderId)
                m_leader = role;
            SetRoleTeam(role.m_iDataId, this);
        }
        return true;
    }

    /// <summary>
    /// Reads map short, x short, y short, max hp int and hp int, but only when dataId is a member.
    /// Otherwise nothing further is read.
    /// </summary>
    public void ReadTeamXYInfo(int dataId, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;

        IcRole role = GetAvatarRole(dataId);
        if (role != null)
        {
            role.m_iMapId = (int)pPacket.ReadShort();
            int iX = pPacket.ReadShort();
            int iY = pPacket.ReadShort();
            int iMaxHp = pPacket.ReadInt();
            int iHp = pPacket.ReadInt();

            Vector3 pos = Vector3.zero;
            // Grid coordinates are converted only when the member is on the currently loaded map.
            // Otherwise the stored position becomes Vector3.zero.
            if (CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId == role.m_iMapId)
            {
                pos = CGameWorld.GetSceneManager().GetPosition(iX, iY);
            }
            role.SetPosition(pos);
            role.SetAttr((int)IPD.MAX_HP, iMaxHp);
            role.SetAttr((int)IPD.HP, iHp);
        }
    }

    /// <summary>
    /// Record layout: data id int (0 means no member), creature template id short, arms id short,
    /// name string. Returns null if the template is not found, after all four fields are consumed.
    /// </summary>
    IcRole ReadTeamMemberInfo(CG_CmdPacket pPacket)
    {
        IcRole role = null;
        if (pPacket == null)
            return null;

        int iDataId = pPacket.ReadInt();
        if (iDataId == 0) // 无成员
            return null;

        int iCreatureId = pPacket.ReadShort();
        int iArmsId = pPacket.ReadShort();
        string pName = pPacket.ReadString();
        
        IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP((int)iCreatureId);
        if (info != null)
        {
            role = new IcRole();
            role.Init(info);
            role.m_iDataId = iDataId;
            role.SetAttr((int)IPD.ARMS, iArmsId);
            role.SetName(pName);
        }
        return role;
    }

    /// <summary>
    /// The main role is set directly, and other roles are looked up through the role manager. A
    /// data id with no loaded role is skipped. Passing null unlinks.
    /// </summary>
    void SetRoleTeam(int iDataId, IcTeam team)
    {
        if (iDataId == CGameWorld.MainRole().m_iDataId)
        {
            CGameWorld.MainRole().m_team = team;
        }
        else
        {
            IcRole role = CGameWorld.GetRoleManager().GetRoleByDataId(iDataId);
            if (role != null)
                role.m_team = team;
        }
    }

    /// <summary>
    /// Lookup order: cached Transform (its position is also written back into the stored role),
    /// then a live scene role whose Transform gets cached, then the role's stored position. Returns
    /// false with Vector3.zero only for an index outside 0..2 or an empty slot.
    /// </summary>
    public bool GetRolePositionIndex(int iIndex, out Vector3 pos) 
    {
        if (iIndex < 0 || iIndex >= 3)
        {
            pos = Vector3.zero;
            return false;
        }

        IcRole role = m_role[iIndex];
        if (role != null)
        {
            int dataId = role.m_iDataId;

            Transform trans;
            if (mDataIdToTrans.TryGetValue(dataId, out trans))
            {
                if (trans != null)
                {
                    pos = trans.position;
                    role.SetPosition(pos);
                    return true;
                }
                else
                {
                    // Drops the destroyed Transform so the scene lookup below can cache a fresh
                    // one.
                    mDataIdToTrans.Remove(dataId);
                }
            }

            // Unlike the cached path, this path does not write the position back into the team
            // role.
            IcRole r = CGameWorld.GetRoleManager().GetRoleByDataId(dataId);
            if (r != null && r.IsExist())
            {
                trans = r.GetGameObject().transform;
                // Add cannot meet an existing key here, because TryGetValue failed or the stale
                // entry was just removed.
                mDataIdToTrans.Add(dataId, trans);
                pos = trans.position;
                return true;
            }

            pos = role.GetPosition();
            return true;
        }
        pos = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Same lookup keyed by data id, so a live scene role is found even if it is not in the team.
    /// Falls back to a member's stored position and never writes positions back.
    /// </summary>
    public bool GetRolePosition(int iDataId, out Vector3 pos)
    {
        Transform trans;
        if (mDataIdToTrans.TryGetValue(iDataId, out trans))
        {
            if (trans != null)
            {
                pos = trans.position;
                return true;
            }
            else
            {
                mDataIdToTrans.Remove(iDataId);
            }
        }

        IcRole r = CGameWorld.GetRoleManager().GetRoleByDataId(iDataId);
        if (r != null && r.IsExist())
        {
            trans = r.GetGameObject().transform;
            mDataIdToTrans.Add(iDataId, trans);
            pos = trans.position;
            return true;
        }

        r = GetAvatarRole(iDataId);
        if (r != null)
        {
            pos = r.GetPosition();
            return true;
        }

        pos = Vector3.zero;
        return false;
    }
};


public class IcTeamManager
{
    /// <summary>
    /// Created on the first AddMember command and set to null by DeleteTeam.
    /// </summary>
    IcTeam m_team = null;
    /// <summary>
    /// Set by ReadLockBigBoss and cleared by ReadStartFightBigBoss. While set, SendLeaveBigBoss
    /// refuses to send.
    /// </summary>
    bool m_block = false;
    /// <summary>
    /// The sign-up group and m_pNowFightFriend are separate. IsBigBoss is true when either is set.
    /// </summary>
    CBigBossBaoMing m_pNowFightBaoMing = null;
    CBigBossFriend m_pNowFightFriend = null;
    /// <summary>
    /// The ids stored here are overwritten by each accepted invite, so agree and refuse always
    /// answer the latest one.
    /// </summary>
    int m_iFriendId = 0;  // 邀请你的好友ID
    int m_iFightId = 0;

    public IcTeam GetTeam()
    {
        return m_team;
    }

    public bool InitAll()
    {
        return true;
    }

    /// <summary>
    /// Reads a sub-command byte. Returns false only for a null packet, or for UpdateXY with no
    /// team; every other command returns true without reading further.
    /// </summary>
    public bool RecvR2CTeam(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int iCmd = pPacket.ReadSByte();
        switch (iCmd)
        {
            case (int)ER2CTeam.UpdateXY:
                {
                    if (m_team == null)
                        return false;

                    int dataId = pPacket.ReadInt();
                    int mapId = pPacket.ReadShort();
                    int dir = pPacket.ReadSByte();
                    // The main role's own position updates are ignored.
                    if (dataId == CGameWorld.MainRole().m_iDataId)
                        break;

                    IcRole teamRole = m_team.GetAvatarRole(dataId);
                    if (teamRole != null)
                    {
                    }
                }
                break;
            default:
                break;
        }

        return true;
    }

    // ----------------------------------- l to c
    public void RecvL2CTeam(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return;

        // Each case reads its own fields after this byte, so a case that reads nothing leaves them
        // in the stream.
        int iCmd = pPacket.ReadSByte();
        switch (iCmd)
        {
            case (int)EL2CTeam.AddMember:
                {
                    // Creates the team on first use, then reloads the full member list into it.
                    if (m_team == null)
                        m_team = new IcTeam();

                    if (m_team != null)
                    {
                        int teamId = pPacket.ReadInt();
                        if (!m_team.ReadAllInfo(pPacket))
                            IcLog.LogError(string.Format("recv team {0} info error.", teamId));
                        // Assigned after ReadAllInfo because that call clears m_iId; it is set
                        // even when reading failed.
                        m_team.m_iId = teamId;
                    }
                }
                break;
            case (int)EL2CTeam.DeleteTeam:
                {
                    DeleteTeam();
                }
                break;
            case (int)EL2CTeam.LeaveTeam:
                {
                    if (m_team != null)
                    {
                        int leaveId = pPacket.ReadInt();
                        int newLeaderId = pPacket.ReadInt();

                        m_team.LeaveTeam(leaveId, newLeaderId);
                    }
                }
                break;
            case (int)EL2CTeam.OffLine:
                {
                    if (m_team != null)
                    {
                        int leaveId = pPacket.ReadInt();
                        int newLeaderId = pPacket.ReadInt();

                        m_team.OffLine(leaveId, newLeaderId);
                    }
                }
                break;

            case (int)EL2CTeam.UpDataRoleHP:
                {
                }
                break;
            case (int)EL2CTeam.UpdateXY:
                {
                    if (m_team != null)
                    {
                        // The first int is read only to move past it. Members are matched by the
                        // second.
                        int dataId = pPacket.ReadInt();
                        int iCharId = pPacket.ReadInt();
                        m_team.ReadTeamXYInfo(iCharId, pPacket);
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled l2c_team cmd = {0}", iCmd));
                break;
        }
    }

    /// <summary>
    /// Unlinks all member roles through IcTeam.DeleteTeam before dropping the reference. Does
    /// nothing without a team.
    /// </summary>
    public void DeleteTeam()
    {
        if (m_team != null)
        {
            m_team.DeleteTeam();
            m_team = null;
        }
    }

	/// <summary>
	/// Closes the wait started by SendAddBigBoss before any check, so the wait ends even when the
	/// packet is ignored. Success layout: boss id short, own data id int, then three member
	/// entries.
	/// </summary>
	public void ReadAllBaoMingBigBoss(CG_CmdPacket pPacket)
	{
		CGameWorld.GetApp().WaitClose ( EWaitType.EWaitTypeAddFriendFight );
		if (pPacket == null || m_pNowFightBaoMing != null) return;
		EToClientMsg iRet = (EToClientMsg)pPacket.ReadSByte ();
		if (iRet == EToClientMsg.Msg_Succes)
		{
			short iBossId = pPacket.ReadShort ();
			// An unknown boss id creates no group and leaves the rest of the packet unread.
			CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager ().FindBigBoss ( iBossId );
			if ( pInfo != null )
			{
				int iMyId = pPacket.ReadInt ();
				m_pNowFightBaoMing = new CBigBossBaoMing ();
				m_pNowFightBaoMing.SetBaseInfo( pInfo );
				m_pNowFightBaoMing.ReadAllInfo ( pPacket );
				m_pNowFightBaoMing.m_iMyId = iMyId;
                IcMessageQueue.PushMessage ( Language.Get ("TextBaoMingSucces") );
				IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateTeamPlayer();
			}
        }
		else
		{
			Language.ShowToClientMsg ( iRet );
		}
	}

	/// <summary>
	/// Layout: slot index sbyte, then one player record. The sign-up group gets the player if
	/// present, else the friend group; with neither the player is dropped.
	/// </summary>
	public void ReadPlayerAddToBigBoss(CG_CmdPacket pPacket)
	{
		if (pPacket == null)  return;
		int iIndex = pPacket.ReadSByte ();
		CBigBossPlayer pPlayer = new CBigBossPlayer ();
		if (pPlayer.ReadBigBossPlayer ( pPacket ) == false) 
		{
			pPlayer = null;
			return;
		}
		if (m_pNowFightBaoMing != null) 
		{
			m_pNowFightBaoMing.AddPlayer(iIndex, pPlayer);
		}
		else if (m_pNowFightFriend != null)
		{
			m_pNowFightFriend.AddPlayer(iIndex, pPlayer);
		}
		else return;

		if (IcCommonUIManager.Instance.TeamSelectedUIManage)
		{
			IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateTeamPlayer();
		}
	}

	/// <summary>
	/// Result 0 is followed by a data id that is removed from whichever group is current. Removing
	/// the local player's own id drops that whole group. A nonzero result shows its message and
	/// clears both groups.
	/// </summary>
	public void ReadPlayerRemoveForBigBoss(CG_CmdPacket pPacket)
	{
		if (pPacket == null) return;
		// 返回结果
		sbyte retCode = pPacket.ReadSByte ();
		if (retCode == 0)
		{
			int iDataId = pPacket.ReadInt ();
			if (m_pNowFightBaoMing != null)
			{
				if (m_pNowFightBaoMing.RemovePlayer(iDataId))
				{
					if (iDataId == m_pNowFightBaoMing.m_iMyId)
						m_pNowFightBaoMing = null;
				}
			}
			else if (m_pNowFightFriend != null)
			{
				if (m_pNowFightFriend.RemovePlayer(iDataId))
				{
					if (iDataId == m_pNowFightFriend.m_iMyId)
						m_pNowFightFriend = null;
				}
			}
		}
		else
		{
			Language.ShowToClientMsg((EToClientMsg)retCode);
			m_pNowFightBaoMing = null;
			m_pNowFightFriend = null;
		}
		if (IcCommonUIManager.Instance.TeamSelectedUIManage)
		{
			IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateTeamPlayer();
		}
	}

	bool IsBigBoss()
	{
		if (m_pNowFightBaoMing != null || m_pNowFightFriend != null) return true;
		return false;
	}

	/// <summary>
	/// Needs at least one empty bag slot and no current group. Sends command short, add type byte
	/// and boss id short, then starts the wait that ReadAllBaoMingBigBoss closes.
	/// </summary>
	public bool SendAddBigBoss(short iBossId)
	{
		if (CGameWorld.MainRole ().GetBackPack().GetEmptyItemCount () < 1) 
		{
			Language.ShowToClientMsg (EToClientMsg.Msg_Err_FullBag);
			return false;
		}
		if (IsBigBoss ()) 
		{
			Language.ShowToClientMsg ( EToClientMsg.Msg_Err_IsBaoMing );
			return false;
		}
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket packet = pNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort ( (int)(ECmdType.CMD_BIG_BOSS_TEAM) );
				packet.WriteByte ( (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_ADD );
				packet.WriteShort (iBossId);
				pNet.Send( packet );
				CGameWorld.GetApp ().WaitStart ( EWaitType.EWaitTypeAddFriendFight );
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true without sending when there is no group to leave.
	/// </summary>
	public bool SendLeaveBigBoss()
	{
		if ( !IsBigBoss () ) return true;
		if (  m_block )
		{
			IcMessageQueue.PushMessage(Language.Get("TextLockFight"));
			return false;
		}
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket packet = pNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort ( (int)(ECmdType.CMD_BIG_BOSS_TEAM) );
				packet.WriteByte ( (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_LEAVE );
				pNet.Send( packet );
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns whichever group is set alone, or null when both or neither are set. A friend group
	/// comes back as its base type CBigBossBaoMing.
	/// </summary>
	public CBigBossBaoMing GetNowBigBoss()
	{
		if (m_pNowFightFriend == null)
			return m_pNowFightBaoMing;
		else if (m_pNowFightBaoMing == null)
			return m_pNowFightFriend;
		return null;
	}

	/// <summary>
	/// Checks run in order: bag space, remaining world boss count, current group. With a group
	/// already held it sends a leave request and returns false, so creation needs a later call.
	/// </summary>
	public bool SendCreateFriendBigBoss(short iBigBossId )
	{
		if (CGameWorld.MainRole ().GetBackPack().GetEmptyItemCount () < 1) 
		{
            if( IcCommonUIManager.Instance.TextEffectUIManage != null )
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull( Language.GetToClientMsg( EToClientMsg.Msg_Err_FullBag ), "activitypanel", EMaterialDefault.EMD_Back );
            }			
			return false;
		}
		// A value below 1 from GetDoEven for the world boss daily event blocks creation.
		if (CGameWorld.MainRole().GetDoEven((int)EPlayerDayEx.EPlayerDayEx_Get, (int)DAILY_EVEN.DE_WORLD_BOSS) < 1)
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
			return false;
		}
		if (IsBigBoss ()) 
		{
			SendLeaveBigBoss();
			return false;
		}
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket packet = pNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort ( (int)(ECmdType.CMD_BIG_BOSS_TEAM) );
				packet.WriteByte ( (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_FRIEND_INVIT );
				packet.WriteShort (iBigBossId);
				pNet.Send( packet );
				// 等待server返回
				CGameWorld.GetApp ().WaitStart ( EWaitType.EWaitTypeCreateFriendFight );
			}
		}
		return true;
	}

	// 队长开始战斗
	public void SendBeginFriendBigBoss()
	{
		// Sent only while a group is held; the begin request carries no data beyond its type byte.
		if (!IsBigBoss ()) return;
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket packet = pNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort ( (int)(ECmdType.CMD_BIG_BOSS_TEAM) );
				packet.WriteByte ( (int)EDobjectTeamType.EDOBJECT_TEAM_TYPE_BEGIN );
				pNet.Send( packet );
			}
		}
	}

	/// <summary>
	/// Closes the wait from SendCreateFriendBigBoss. Success layout: boss id short, group owner id
	/// int, then the creator's player record. That record becomes slot 0, the leader and the local
	/// player's own id.
	/// </summary>
	public void CreateBigBossFriend(CG_CmdPacket pPacket)
	{
		CGameWorld.GetApp ().WaitClose ( EWaitType.EWaitTypeCreateFriendFight );
		sbyte iRet = pPacket.ReadSByte ();
		if (iRet == (int)EToClientMsg.Msg_Succes)
		{
			short iBossId = pPacket.ReadShort ();
			CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager ().FindBigBoss (iBossId);
			if ( pInfo != null )
			{
				m_pNowFightFriend = new CBigBossFriend ();
				m_pNowFightFriend.SetBaseInfo( pInfo );
				m_pNowFightFriend.m_oId = pPacket.ReadInt ();
				CBigBossPlayer pPlayer = new CBigBossPlayer ();
				pPlayer.ReadBigBossPlayer( pPacket );
				m_pNowFightFriend.AddPlayer ( 0, pPlayer );
				m_pNowFightFriend.m_pHander = pPlayer;
				m_pNowFightFriend.m_iMyId = pPlayer.m_iDataId;
				IcMessageQueue.PushMessage ( Language.Get ("TextCreateTeamOk") );
				IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateTeamPlayer();
			}
		}
		else
		{
			Language.ShowToClientMsg ( (EToClientMsg)iRet );
		}
	}

    public void SendInviteFriendAddBigBoss(int iFriendId, short iBossId)
    {
		// Needs a friend group, whose m_oId is sent with the invite over MapNet rather than
		// LoginNet.
		if (m_pNowFightFriend == null) return;
		CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss((int)iBossId);
		if (pInfo == null)
		{
			IcMessageQueue.PushMessage(string.Format("找不到该boss副本, id={0}", iBossId));
			return;
		}
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort((int)(ECmdType.CMD_SOCIALITY));
                packet.WriteByte((int)ESociality.SO_INVITEJOIN);
                packet.WriteInt(iFriendId);
				packet.WriteInt(m_pNowFightFriend.m_oId);
                packet.WriteShort(iBossId);
                pNet.Send(packet);
            }
        }
    }

	/// <summary>
	/// Success layout: friend id int, fight id int, boss type short. Ignored while a group is held.
	/// The ids are stored even when the friend or boss is unknown, but the message and invite entry
	/// need both.
	/// </summary>
	public void ReadInviteMsg(CG_CmdPacket pPacket)
	{
		EToClientMsg iRetCode = (EToClientMsg)pPacket.ReadSByte();
		if (iRetCode != EToClientMsg.Msg_Succes) 
		{
			Language.ShowToClientMsg(iRetCode);
		}
		else
		{
			if (IsBigBoss())
				return;
			m_iFriendId = pPacket.ReadInt();
			m_iFightId = pPacket.ReadInt();
			int iBossType = pPacket.ReadShort();
			IcFriendData pFriend = CGameWorld.GetSocialityData().FindFriend(m_iFriendId);
			if (pFriend == null)
				return;
			CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss((int)iBossType);
			if (pInfo != null)
			{
				IcMessageQueue.PushMessage(string.Format(Language.Get("FormatFriendHelp"), pFriend.m_strName, pInfo.m_name));
				IcTeamInvit pInvit = CGameWorld.GetTeamInvit();
				if (pInvit != null )
				{
					pInvit.AddInvit(m_iFriendId, m_iFightId, pInfo);
				}
				IcCommonUIManager.Instance.CityHandUIManage.UpdateTeamButton();
			}
		}
	}

	/// <summary>
	/// Answers the most recently stored invite with its friend id and fight id. Does nothing while
	/// a group is held.
	/// </summary>
	public void SendAgreeAddFriendBigBoss()
	{
		if (IsBigBoss ()) return;
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket packet = pNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort ( (int)(ECmdType.CMD_DOBJECT) );
				packet.WriteByte ( (int)EDobjectType.EDOBJECT_TYPE_BIG_BOSS_HELP );
				packet.WriteInt ( m_iFriendId );
				packet.WriteInt ( m_iFightId );
				pNet.Send( packet );
			}
		}	
	}

	/// <summary>
	/// Refusal sends only the stored fight id and is not blocked by a current group.
	/// </summary>
	public void SendRefuseAddFriendBigBoss()
	{
		CNet pNet = CGameWorld.GetApp().LoginNet;
		if (pNet != null)
		{
			CG_CmdPacket packet = pNet.BeginWrite();
			if (packet != null)
			{
				packet.WriteShort ( (int)(ECmdType.CMD_DOBJECT) );
				packet.WriteByte ( (int)EDobjectType.EDOBJECT_TYPE_BIG_BOSS_INVIT );     // 拒绝
				packet.WriteInt ( m_iFightId );
				pNet.Send( packet );
			}
		}	
	}

	/// <summary>
	/// Ignored while a sign-up group exists. Success layout: boss id short, own data id int, then
	/// CBigBossFriend.ReadAllInfo data; any current friend group is replaced.
	/// </summary>
	public void ReadAllFriendBigBoss(CG_CmdPacket pPacket)
	{
		if (pPacket == null || m_pNowFightBaoMing != null) 
			return;
		sbyte iRet = pPacket.ReadSByte ();
		if (iRet == (int)EToClientMsg.Msg_Succes)
		{
			short iBossId = pPacket.ReadShort();
			CBigBossBaseInfo pInfo = CGameWorld.GetSceneManager().FindBigBoss(iBossId);
			if ( pInfo != null )
			{
				int iMyId = pPacket.ReadInt();
				m_pNowFightFriend = new CBigBossFriend();
				m_pNowFightFriend.SetBaseInfo( pInfo );
				m_pNowFightFriend.ReadAllInfo ( pPacket );
				m_pNowFightFriend.m_iMyId = iMyId;
                IcCommonUIManager.Instance.UpdateTeamPanel();
            }
		}
		else
		{
			Language.ShowToClientMsg ( (EToClientMsg)iRet );
		}
	}

	/// <summary>
	/// Reads a friend id; ids not in the friend list produce no message.
	/// </summary>
	public void RefuseMyFriendInvite(CG_CmdPacket pPacket)
	{
		int iFriendId = pPacket.ReadInt();
		IcFriendData pFriend = CGameWorld.GetSocialityData().FindFriend( iFriendId );
		if (pFriend == null) return;
		IcMessageQueue.PushMessage ( string.Format( Language.Get ("FormatFriendRefuse"), pFriend.m_strName ) );
	}

	/// <summary>
	/// Reads the unlock cooldown short and locks leaving. The cooldown is shown only when some
	/// group is held.
	/// </summary>
	public void ReadLockBigBoss(CG_CmdPacket pPacket)
	{
		int iUnLockCd = pPacket.ReadShort();
		m_block = true;
		if (m_pNowFightBaoMing != null)
		{
			IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateCoolDown(iUnLockCd);
		}
		else if (m_pNowFightFriend != null)
		{
			IcCommonUIManager.Instance.TeamSelectedUIManage.UpdateCoolDown(iUnLockCd);
		}
		else {}
	}

	public void ReadStartFightBigBoss(CG_CmdPacket pPacket)
	{
		// The member list is handed to the UI data before the group reference is cleared below;
		// with no single group held there is none to hand on.
		CBigBossBaoMing pNowBoss = this.GetNowBigBoss ();
		if (pNowBoss != null)
		{
			CGameWorld.GetUIDataManager ().m_teamRole = pNowBoss.m_pPlayer;
		}
		// Order matters: the member array is handed over first, then the lock is released and one
		// group is dropped, the sign-up group first if both are set.
		m_block = false;
		if (m_pNowFightBaoMing != null)
		{
			m_pNowFightBaoMing = null;
		}
		else if (m_pNowFightFriend != null)
		{
			m_pNowFightFriend = null;
		}
		else {}
		// The result is read after the group is dropped, so a start with result 0 also leaves the
		// player without a group before returning to the city.
		sbyte retCode = pPacket.ReadSByte();
		if (0 == retCode) {
			IcMessageQueue.PushMessage("创建队伍失败！");
			CGameWorld.GetSceneManager ().ReturnToCity ();
		}

	}
}

// 大Boss副本里面的成员
public class CBigBossPlayer
{
	/// <summary>
	/// Set by ReadBigBossPlayer; 0 marks an empty record.
	/// </summary>
	public int		m_iDataId = 0;
	public short	m_iLvl = 0;       // 等级
    public int      m_iZhanLi = 0;  // 战力, 额外
    public string	m_szName = string.Empty;
	public int		m_iOldDoTime = 0;  // 当前挑战的剩余次数
	public short	m_iTypeId = 0;   //类型

    public CBigBossPlayer()
    {
    }

    /// <summary>
    /// When the caller has already read the data id it passes it as iDataId (&gt; 0) and it is not
    /// read again. After id 0 nothing more is read and false is returned. Remaining layout: type
    /// short, level short, power int, name string.
    /// </summary>
    public bool ReadBigBossPlayer(CG_CmdPacket cmd, int iDataId = 0)
    {
		if (iDataId > 0)
		{
			m_iDataId = iDataId;
		}
		else
		{
			m_iDataId = cmd.ReadInt();	
		}
        if (m_iDataId == 0)  // 没有成员
		    return false;
        m_iTypeId = cmd.ReadShort();
        m_iLvl = cmd.ReadShort();
        m_iZhanLi = cmd.ReadInt();
        m_szName = cmd.ReadString();
		return true;
    }
}

// 大Boss副本移植过来
public class CBigBossBaoMing
{
	/// <summary>
	/// The local player's data id; removing this id makes IcTeamManager drop the whole group.
	/// </summary>
	public int						m_iMyId = 0;
	public int						m_iTime = 0;
	public CBigBossBaseInfo			m_pInfo = null;
	/// <summary>
	/// Slots are addressed by the index the server sends; null means empty.
	/// </summary>
	public CBigBossPlayer[]			m_pPlayer = new CBigBossPlayer[3];

	public CBigBossBaoMing ()
	{
	}

	// 减少玩家 dataid:玩家身份ID
	// @return 是否成功
	public bool RemovePlayer( int iDataId )
	{
		// Id 0 never matches, since records with id 0 are never stored.
		if (iDataId == 0) return false;
		for (int i = 0; i<3; i++) 
		{
			if ( m_pPlayer [i] != null && m_pPlayer [i].m_iDataId == iDataId ) 
			{
                // The message is pushed before the slot is cleared, while the name is still
                // available.
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatQuitTeam"), m_pPlayer[i].m_szName ));
                m_pPlayer [i] = null;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Overwrites whatever is in the slot. The join message is pushed only after both checks pass.
	/// </summary>
	public bool AddPlayer( int iIndex ,CBigBossPlayer pPlayer )
	{
		if (pPlayer == null) return false;
		if ( iIndex < 0 || iIndex >= 3 ) return false;
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatJoinTeam"),  pPlayer.m_szName));
        m_pPlayer [iIndex] = pPlayer;
		return true;
	}

	// 是否所有位置都满了
	public bool IsAllOk()
	{
		for (int i = 0; i < 3; i ++) 
		{
			if ( null == m_pPlayer[i] )
			{
				return false;
			}
		}
		return true;
	}

	// 是否一个成员也没有
	public bool IsNoRole()
	{
		for (int i = 0; i < 3; i ++) 
		{
			if ( null != m_pPlayer[i] )
			{
				return false;
			}
		}
		return true;
	}

	// 读取服务器下发的所有玩家信息
	public void ReadAllInfo(CG_CmdPacket pPacket)
	{
		// Each of three entries starts with a data id int, and only a positive id is followed by
		// the rest of a record. Example: ids 12, 0, 30 give slots [12, null, 30]. Slots for ids ≤
		// 0 are left untouched.
		int playerCreateID = 0;
		for (int i = 0; i < 3; i++) 
		{
			playerCreateID = pPacket.ReadInt();
            if (playerCreateID > 0)
            {
                m_pPlayer[i] = new CBigBossPlayer();
                m_pPlayer [i].ReadBigBossPlayer(pPacket, playerCreateID);
            }
		}
	}

	public void SetBaseInfo( CBigBossBaseInfo pInfo )
	{
		m_pInfo = pInfo;
	}
}

// 好友的主角跟创建者是一起的
internal class CBigBossFriend : CBigBossBaoMing
{
	/// <summary>
	/// Set from the create reply and sent with each invite by SendInviteFriendAddBigBoss.
	/// </summary>
	public int		m_oId = 0;
	/// <summary>
	/// Refers to one of the m_pPlayer entries rather than a separate copy.
	/// </summary>
	public CBigBossPlayer m_pHander = null;

	/// <summary>
	/// Hides the base ReadAllInfo rather than overriding it, so only calls through a CBigBossFriend
	/// reference run it. Layout: leader id int, then the base member entries. With a leader id ≤ 0
	/// no member entries are read.
	/// </summary>
	public void ReadAllInfo( CG_CmdPacket pPacket )
	{
		int iHander = pPacket.ReadInt	 ();
        if (iHander > 0)
        {
            base.ReadAllInfo(pPacket);
            SetHander(iHander);
        }  
	}

	/// <summary>
	/// Points m_pHander at the slot holding iDataId. Returns false and keeps the old leader when no
	/// slot matches.
	/// </summary>
	public bool SetHander( int iDataId )
	{
		for (int i = 0; i<3; i++) 
		{
			if ( m_pPlayer [i] != null && m_pPlayer [i].m_iDataId == iDataId ) 
			{
				m_pHander = m_pPlayer [i];
				return true;
			}
		}
		return false;
    }
}
