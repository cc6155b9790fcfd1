/*
 * Client-side chat store. SetChatInfo decodes each incoming chat packet by its leading channel
 * byte. Announcement packets become billboard and system-chat text. Ordinary messages become
 * LogData records filed into per-channel lists, and most are also copied into the combined and
 * world lists. The Send*Chat methods write outgoing packets in the same field order the matching
 * receive branch reads. IcChatInfoData carries up to three attached items or creatures under
 * channel 10. IsFinishSend and CurrentLogData are set together after each stored message, for the
 * UI to poll. Getters trim their list to the newest 20 entries only when read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one list per chat view, and all of them are filled by the Add*DataList methods called from
/// SetChatInfo and SendSystem.
/// </summary>
public class IcChatUIData
{
    #region 聊天数据

    //### 等待发送数据
    bool isFinishSend = false;
    /// <summary>
    /// While offline the getter reports true whatever was stored. Within this class the flag is
    /// only ever set to true, never reset.
    /// </summary>
    public bool IsFinishSend
    {
        get 
        {
			if (!CGameWorld.IsGameOnline())
			{
                return true;
			}
            return isFinishSend; 
        }

        set { isFinishSend = value; }
    }

    /// <summary>
    /// The record most recently stored by SetChatInfo or SendSystem, assigned right after
    /// IsFinishSend is set.
    /// </summary>
    public LogData CurrentLogData { get; set;}

    /// <summary>
    /// Every branch must read fields in the exact order the server wrote them, because a wrong read
    /// shifts every later field.
    /// </summary>
    public void SetChatInfo(CG_CmdPacket pPacket)
    {
        if (null == pPacket)
        {
            return;
        }
        string onlyName = string.Empty;
        int roleId = 0;
        string roleName = string.Empty;
        string toRoleName = string.Empty;
        sbyte vipLv = 0;

        IcChatInfoData pData = null;
        sbyte channel = pPacket.ReadSByte();
        // A channel of -1 carries no payload: it only shows the no-friend error and stores
        // nothing.
        if (channel == -1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoFriend);
            return;
        }
        // Announcement layout: type byte, a string, then two ints. The string and first int are
        // reused as generic text and number slots whose meaning depends on the type. Announcements
        // are never stored as LogData.
        if (channel == 4)//发送的要言
        {
            EYaoYanType yaoYanChannel = (EYaoYanType)pPacket.ReadSByte();
            onlyName = pPacket.ReadString();
            roleId = pPacket.ReadInt();
            int value2 = pPacket.ReadInt();
            string yaoYanInfo = string.Empty;
            // Types outside 0..18 produce nothing. Types inside the range but not listed in the
            // switch hit the default case and return.
            if (yaoYanChannel >= 0 && (int)yaoYanChannel < 19)
            {
                switch (yaoYanChannel)
                {
                    case EYaoYanType.EYaoYanType_Msg:
                        {//发送普通要言
                            yaoYanInfo = onlyName;
                        }
                        break;
                    case EYaoYanType.EYaoYanType_ChuangLou:
                    case EYaoYanType.EYaoYanType_Pvp:
                        {//发送传闻
                            // Here roleId carries a rank. The rumour shows only when the local
                            // CurrentPvpRank is numerically greater, e.g. local 50 and packet 12
                            // shows it, while packet 60 does not.
                            if (CGameWorld.GetUIDataManager().CurrentPvpRank > roleId)//有超越官威玩家时，播放传闻
                            {
                                // The text template key is built from the numeric type, so a type
                                // with value 3 looks up "YaoYanType_3". The template's
                                // placeholders must match the argument count passed here.
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, roleId);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_GuanKa:
                        {//关卡商讯
                            // roleId is a map id here. It is turned into a land id to find the
                            // level trace, and nothing is shown if no trace exists.
                            stMapNodeTrace levelTrace = IcWorldMap.instance.FindLevelTrace(IcWorldMap.instance.GetLandIdByMapId(roleId));
                            if (null != levelTrace)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, levelTrace.name);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_RandJiang:
                        {//妖将等级
                            IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(roleId);
                            if (pRole != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pRole.GetAttr(43) + 1, pRole.GetName());
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_StarUp:
                        {//妖将星级
                            IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(roleId);
                            if (pRole != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pRole.GetName(), value2);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_VipUp:
                        {//vip升级
                            yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, roleId);
                        }
                        break;
                    case EYaoYanType.EYaoYanType_GetItem:
                        {//获得装备
                            CIsItem pItem = CGameWorld.GetItemManager().Search(roleId);
                            if (pItem != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pItem.QualityName);
                            }
                        }

                        break;
                    case EYaoYanType.EYaoYanType_AdvanceWing:
                        {//符甲升级
                            CIsItem pSourceItem = CGameWorld.GetItemManager().Search(roleId);
                            // Two item ids are used: roleId for the source item and value2 for the
                            // result. Both must resolve or the announcement is skipped.
                            CIsItem pItem = CGameWorld.GetItemManager().Search(value2);
                            if (pSourceItem != null && pItem != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pSourceItem.QualityName, pItem.QualityName);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_FuseWing:
                    case EYaoYanType.EYaoYanType_ItemStar:
                        {//符甲星级 融魂成功
                            CIsItem pItem = CGameWorld.GetItemManager().Search(roleId);
                            if (pItem != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pItem.QualityName, value2);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_RandItem:
                        {//抢装备 配方成功
                            CIsItem pItem = CGameWorld.GetItemManager().Search(roleId);
                            if (pItem != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pItem.QualityName);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_Composite://合成成功
                        {
                            CIsItem pItem = CGameWorld.GetItemManager().Search(roleId);
                            if (pItem != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pItem.QualityName);
                            }
                        }
                        break;

                    case EYaoYanType.EYaoYanType_HeroHuoYue://妖将活跃度达到50的时候 要言
                        {
                            CIsItem pItem = CGameWorld.GetItemManager().Search(roleId);
                            if (pItem != null)
                            {
                                yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, pItem.QualityName, value2);
                            }
                        }
                        break;
                    case EYaoYanType.EYaoYanType_ArenaTower://要言_官位晋升至xxx
                        {
                            yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, roleId);
                        }
                        break;
                    case EYaoYanType.EYaoYanType_VipLiBao://要言_以平生不足VIP8之傲气购入VIP8限定礼包
                        {
                            // roleId carries a VIP level here. Slot index 3 of that level's
                            // package supplies the item type and value, and the item is searched
                            // by the negated type.
                            int lvl = roleId;
                            stVipLvlPkg vipItem = CGameWorld.GetItemManager().GetVipLvlPkg(lvl);

                            int dype = vipItem.m_iItemType[3];
                            int id = vipItem.m_iItemValue[3];
                            CIsItem pItem = CGameWorld.GetItemManager().Search(-dype);

                            if (pItem == null)
                            {
                                // Returns from the whole method, so nothing is shown for this
                                // announcement.
                                return;
                            }
                            if (pItem.m_eType == EIsType.EIS_Player)
                            {
                                // Player-type entries are replaced by the player-specific item
                                // before its quality name is read.
                                pItem = CGameWorld.GetItemManager().GetPlayerItem(pItem);
                                if (pItem == null)
                                {
                                    return;
                                }
                            }

                            string qualityName = pItem.QualityName;
                            yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName, lvl, qualityName, id);
                        }
                        break;
                    case EYaoYanType.EYaoYanType_MonthCard://要言_尊贵月卡专属商道，精致VIP特权赠，畅享月卡尊荣！
                        {
                            yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName);
                        }
                        break;
                    case EYaoYanType.EYaoYanType_FirstAddMoney:
                        {
                            yaoYanInfo = string.Format(Language.Get(string.Format("YaoYanType_{0}", (int)yaoYanChannel)), onlyName);
                        }
                        break;
					                
                    default:
                        return;
                }
                // An empty text suppresses all output, which covers a failed lookup or a false
                // rank check. Otherwise the text goes to the billboard and, through SendSystem,
                // into the system chat lists.
                if (!string.IsNullOrEmpty(yaoYanInfo))
                {
                    IcBillboard.PushMessage(yaoYanInfo, IcBillboard.Priority.YaoYan, 1);
                    //显示在聊天框内
                    CGameWorld.GetUIManager().GetChatUIData().SendSystem(yaoYanInfo);
                }
            }
            return;
        }
        else if (channel == 10)
        {
            // Channel 10 wraps another channel. The sender name comes first, then the real channel
            // byte replaces the value 10, and the attachment payload follows. If the attachments
            // fail to parse, the message is dropped.
            onlyName = pPacket.ReadString();
            channel = pPacket.ReadSByte();
            pData = new IcChatInfoData();
            if (!pData.ReadInfo(pPacket))
            {
                return;
            }
        }
        else if(channel == 3)
        {
            // Private layout is VIP level, sender, target name, id, then text, which is the order
            // SendPrivateChat writes. Messages from a blacklisted sender are dropped before the
            // chat tip is raised.
            vipLv = (sbyte)pPacket.ReadSByte();
            onlyName = pPacket.ReadString();
            toRoleName = pPacket.ReadString();
            roleId = pPacket.ReadInt();
            roleName = pPacket.ReadString();
            if (CGameWorld.GetUIDataManager().IsHistoryBlack(onlyName))
            {
                return;
            }
            IcCommonUIManager.Instance.ChatTip = true;
        }
		else if(channel == 11)//自定义跑马灯
		{
			// Marquee layout: these fields are read in turn to reach the two strings. The second
			// string is the text, shown with the packet's priority and time. Execution then falls
			// through and stores a record with channel 11, which lands only in the fight list.
			sbyte logType = pPacket.ReadSByte();
			int meg_id =  pPacket.ReadInt();
			sbyte number =  pPacket.ReadSByte();
			vipLv = (sbyte)pPacket.ReadSByte();
			IcBillboard.Priority priority = (IcBillboard.Priority)pPacket.ReadSByte();
			sbyte yy_sound = pPacket.ReadSByte();
			int time = pPacket.ReadInt();
			
			onlyName = pPacket.ReadString();
			roleName = pPacket.ReadString();
			if (!string.IsNullOrEmpty(roleName)){
				IcBillboard.PushMessage(roleName, priority, time);
				//显示在聊天框内
				CGameWorld.GetUIManager().GetChatUIData().SendSystem(roleName);
			}
		}
        else
        {
            // Generic layout is VIP level, sender, id, then text. Channel 5 has no id, matching
            // SendSystemChat, which writes none.
            vipLv = (sbyte)pPacket.ReadSByte();
            onlyName = pPacket.ReadString();
            if (channel != 5)
            {
                roleId = pPacket.ReadInt();
            }
            roleName = pPacket.ReadString();
            if (CGameWorld.GetUIDataManager().IsHistoryBlack(onlyName))
            {
                return;
            }
        }
        // The text read into roleName goes into the message parameter. toRoleName stays empty
        // except for private chat.
        LogData data = GetNewData(roleId, onlyName, toRoleName, roleName, channel, vipLv, pData);

        IsFinishSend = true;

        CurrentLogData = data;

        // Every stored message lands in the fight list first. Channels without a case below, such
        // as 4 or 11, are kept only there.
        AddFightChatDataList(data);

        switch (channel)
        {
            case 0:
                AddWorldDataList(data);
                break;
            case 3:
                AddPrivateDataList(data);
                break;
            case 1:
                AddGuildDataList(data);
                break;
            case 2:
                AddTeamDataList(data);
                break;
            case 5:
                AddSystemDataList(data);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Builds a record stamped with the local time as a long time string. The type field holds the
    /// channel number.
    /// </summary>
    LogData GetNewData(int id, string sender, string target, string message, int channel, int vipLvl, IcChatInfoData pData)
    {
        return new LogData()
        {
            m_sender = sender,
            m_target = target,
            m_id = id,
            m_msg = message,
            m_time = System.DateTime.Now.ToLongTimeString().ToString(),
            m_type = channel,
            m_vipLvl = vipLvl,
            m_pData = pData
        };
    }

    /// <summary>
    /// 所有消息
    /// </summary>
    /// <returns></returns>
    List<LogData> m_chatList = new List<LogData>();
    /// <summary>
    /// Trimming drops the oldest entries from the front, e.g. 27 entries lose the first 7 and the
    /// last 20 remain. The live list is returned, so later additions show through it.
    /// </summary>
    public List<LogData> GetChatList()
    {
        if (m_chatList.Count > 20)
        {
            m_chatList.RemoveRange(0, m_chatList.Count - 20);
        }
        return m_chatList;
    }

    /// <summary>
    /// 家族消息
    /// </summary>
    /// <returns></returns>
    List<LogData> m_guildChatList = new List<LogData>();
    public List<LogData> GetGuildChatList()
    {
        if (m_guildChatList.Count > 20)
        {
            m_guildChatList.RemoveRange(0, m_guildChatList.Count - 20);
        }
        return m_guildChatList;
    }
	
	List<LogData> m_worldList = new List<LogData>();

    public List<LogData> GetWorldList()
    {
        if (m_worldList.Count > 20)
        {
            m_worldList.RemoveRange(0, m_worldList.Count - 20);
        }

        return m_worldList;
    }

    /// <summary>
    /// World messages also go to the combined list.
    /// </summary>
    public void AddWorldDataList(LogData data)
    {
        m_worldList.Add(data);
        m_chatList.Add(data);
    }

    /// <summary>
    /// 发送世界聊天消息
    /// </summary>
    /// <param name="pPacket"></param>
    /// <param name="msg"></param>
    public void SendWorldChat(CG_CmdPacket pPacket, string msg)
    {
        // Writes channel 0 and then the fields the generic receive branch reads. This sender uses
        // m_iDataId as the id, while guild and team use m_iId.
        pPacket.WriteByte((sbyte)0);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt(CGameWorld.MainRole().m_iDataId);
        pPacket.WriteString(msg);
    }

    //private
    List<LogData> m_privateList = new List<LogData>();

    /// <summary>
    /// 私聊消息
    /// </summary>
    /// <returns></returns>
    public List<LogData> GetPrivateList()
    {
        if (m_privateList.Count > 20)
        {
            m_privateList.RemoveRange(0, m_privateList.Count - 20);
        }
        return m_privateList;
    }

    /// <summary>
    /// Private messages are copied into the private, combined and world lists.
    /// </summary>
    public void AddPrivateDataList(LogData data)
    {
        m_privateList.Add(data);
        m_chatList.Add(data);
        m_worldList.Add(data);
    }

    public void SendPrivateChat(CG_CmdPacket pPacket, string msg, string tarName)
    {
        pPacket.WriteByte((sbyte)3);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteString(tarName);
        pPacket.WriteInt((int)CGameWorld.MainRole().m_iId);
        pPacket.WriteString(msg);
    }

    //guild
    List<LogData> m_guildList = new List<LogData>();
    /// <summary>
    /// 帮会消息
    /// </summary>
    /// <returns></returns>
    public List<LogData> GetGuildList()
    {
        if (m_guildList.Count > 20)
        {
            m_guildList.RemoveRange(0, m_guildList.Count - 20);
        }
        return m_guildList;
    }
    /// <summary>
    /// Guild messages go to four lists, including the separate guild-chat list returned by
    /// GetGuildChatList.
    /// </summary>
    public void AddGuildDataList(LogData data)
    {
        m_guildList.Add(data);
        m_chatList.Add(data);
        m_guildChatList.Add(data);
        m_worldList.Add(data);
    }

    public void SendGuildChat(CG_CmdPacket pPacket, string msg)
    {
        pPacket.WriteByte((sbyte)1);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt((int)CGameWorld.MainRole().m_iId);
        pPacket.WriteString(msg);
    }

    //team
    List<LogData> m_teamList = new List<LogData>();
    /// <summary>
    /// 队伍消息
    /// </summary>
    /// <returns></returns>
    public List<LogData> GetTeamList()
    {
        if (m_teamList.Count > 20)
        {
            m_teamList.RemoveRange(0, m_teamList.Count - 20);
        }
        return m_teamList;
    }
    /// <summary>
    /// Team messages go only to the team and combined lists, not to world.
    /// </summary>
    public void AddTeamDataList(LogData data)
    {
        m_teamList.Add(data);
        m_chatList.Add(data);
    }

    public void SendTeamChat(CG_CmdPacket pPacket, string msg)
    {
        pPacket.WriteByte((sbyte)2);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteInt((int)CGameWorld.MainRole().m_iId);
        pPacket.WriteString(msg);
    }

    //系统
    List<LogData> m_systemList = new List<LogData>();
    /// <summary>
    /// 系统消息
    /// </summary>
    /// <returns></returns>
    public List<LogData> GetSystemList()
    {
        if (m_systemList.Count > 20)
        {
            m_systemList.RemoveRange(0, m_systemList.Count - 20);
        }
        return m_systemList;
    }
    /// <summary>
    /// System messages go to the system, combined and world lists, but not the fight list.
    /// </summary>
    public void AddSystemDataList(LogData data)
    {
        m_systemList.Add(data);
        m_chatList.Add(data);
        m_worldList.Add(data);
    }
    public void SendSystemChat(CG_CmdPacket pPacket, string msg)
    {
        // No id is written, matching the channel-5 read that skips it.
        pPacket.WriteByte((sbyte)5);
        pPacket.WriteByte((sbyte)CGameWorld.MainRole().GetVipLv());
        pPacket.WriteString(CGameWorld.MainRole().GetName());
        pPacket.WriteString(msg);
    }

    //要言消息
    List<LogData> m_yaoyanList = new List<LogData>();
    /// <summary>
    /// 要言消息
    /// </summary>
    /// <returns></returns>
    public List<LogData> GetYaoYanList()
    {
        if (m_yaoyanList.Count > 20)
        {
            m_yaoyanList.RemoveRange(0, m_yaoyanList.Count - 20);
        }
        return m_yaoyanList;
    }
    /// <summary>
    /// Adds only to the announcement list and no other.
    /// </summary>
    public void AddYaoYanDataList(LogData data)
    {
        m_yaoyanList.Add(data);
    }

    //战斗聊天消息数据
    List<LogData> m_fightChatList = new List<LogData>();
    public List<LogData> GetFightChatList()
    {
        if (m_fightChatList.Count > 20)
        {
            m_fightChatList.RemoveRange(0, m_fightChatList.Count - 20);
        }
        return m_fightChatList;
    }
    /// <summary>
    /// Called for every message stored by SetChatInfo, but not by SendSystem.
    /// </summary>
    public void AddFightChatDataList(LogData data)
    {
        m_fightChatList.Add(data);
    }



    #endregion

    /// <summary>
    /// Map type 0 uses the city UI's chat queue, and any other type uses the fight UI's queue. If
    /// the chosen manager is absent, the message is dropped.
    /// </summary>
    public static void PushMessage(string szMessage, string szSend = "")
    {
        IcMessageQueue pChatQueue = null;
        if (CGameWorld.GetMap().GetMapType() == (eMapType)0)
        {
            IcCityUIManager pCityManager = IcCityUIManager.Instance;
            if (null != pCityManager)
            {
                pChatQueue = pCityManager.GetChatQueue();
            }
        }
        else
        {
            IcFightUIMessage pFightMessageManager = IcCommonUIManager.Instance.FightUIMessageManage;

            if (null != pFightMessageManager)
            {
                pChatQueue = pFightMessageManager.GetChatQueue();
            }
        }

        if (null != pChatQueue)
        {
            if (!string.IsNullOrEmpty(szSend))
            {
                // A non-empty sender is wrapped in a colour tag and prefixed as "sender:message".
                pChatQueue.AddMessage(string.Format("[00ffff]{0}[-]:{1}", szSend, szMessage));
            }
            else
            {
                pChatQueue.AddMessage(szMessage);
            }
        }
    }

    //系统
    public void SendSystem(string strMsg)
    {
        // The record has a localized system sender, channel 5 and no time stamp. Unlike
        // SetChatInfo, it does not touch the fight list.
        LogData data = new LogData();
        data.m_msg = strMsg;
        data.m_sender = Language.Get("Hero_System");
        data.m_type = 5;

        AddSystemDataList(data);

        IsFinishSend = true;

        CurrentLogData = data;
    }
}


/// <summary>
/// One chat line. Fields start empty or zero, so readers get empty strings rather than nulls.
/// m_pData is set only for channel-10 messages.
/// </summary>
public class LogData
{
    public int m_id;
    public string m_sender;
    public string m_target;
    public string m_msg;
    public string m_time;
    public int m_type;
    public int m_vipLvl;

    public IcChatInfoData m_pData;

    public LogData()
    {
        m_id = 0;
        m_sender = string.Empty;
        m_target = string.Empty;
        m_msg = string.Empty;
        m_time = string.Empty;
        m_type = 0;
        m_vipLvl = 0;
        m_pData = null;
    }
}

/// <summary>
/// Attachments for one chat message, kept in insertion order and shared by the write, read and
/// display paths.
/// </summary>
public class IcChatInfoData
{
    public IcChatInfoData()
    {
    }

    private List<object> m_oData = new List<object>();



    public bool HaveData()
    {
        return m_oData.Count > 0 ? true : false;
    }

    /// <summary>
    /// The list holds at most three entries, and further additions are ignored.
    /// </summary>
    public void AddData(object pData)
    {
        if (m_oData.Count < 3)
        {
            m_oData.Add(pData);
        }
    }

    public void Clear()
    {
        m_oData.Clear();
    }

    public List<object> GetDatalist()
    {
        return m_oData;
    }

    /// <summary>
    /// Concatenates markup for each item (carrying its quality level) and each creature. Each call
    /// also appends item names to the shared ChatSpecialObjName, so repeated calls append again.
    /// </summary>
    public string GetDataMsg()
    {
        string szMsg = string.Empty;
        foreach (object oData in m_oData)
        {
            if (oData is CIsObject)
            {
                CIsObject pData = oData as CIsObject;
                int QLvl = (int)pData.QueryItem().m_eQLvl;
                szMsg += string.Format("#u03#c0{0}{1}/c/u", QLvl, pData.Name);
                CGameWorld.GetUIDataManager().ChatSpecialObjName += pData.Name;
            }
            else if (oData is CBaseCreature)
            {
                szMsg += "#u02" + (oData as CBaseCreature).GetName() + "/u";
            }
        }
        return szMsg;
    }

    /// <summary>
    /// Layout is 10, the inner channel, a short count, then each object's own chat data. The list
    /// is cleared afterwards, so one write consumes the attachments.
    /// </summary>
    public void WriteInfo(CG_CmdPacket pPacket, sbyte channel)
    {
        pPacket.WriteByte((sbyte)10);
        pPacket.WriteByte(channel);
        pPacket.WriteShort((short)m_oData.Count);
        foreach (object pData in m_oData)
        {
            if (pData is CIsObject)
            {
                (pData as CIsObject).WriteChatInfo(pPacket);
            }
            else if (pData is CBaseCreature)
            {
                (pData as CBaseCreature).WriteChatInfo(pPacket);
            }
        }
        Clear();
    }

    /// <summary>
    /// Each entry starts with a type byte. An unknown type aborts with false, which makes
    /// SetChatInfo drop the message.
    /// </summary>
    public bool ReadInfo(CG_CmdPacket pPacket)
    {
        if (null == pPacket)
        {
            return false;
        }

        int count = pPacket.ReadShort();
        sbyte type = 0;
        for (int i = 0; i < count; i++)
        {
            type = pPacket.ReadSByte();
            switch ((eChatNodeDataType)type)
            {
                case eChatNodeDataType.eChatNodeDataItem:
                    {
                        CIsObject pItem = new CIsObject();
                        int number = pPacket.ReadInt();
                        // A count of zero means no item data follows, so nothing more is read for
                        // this entry.
                        if (number > 0)
                        {
                            if (!pItem.ReadDataInfo(pPacket, 0))
                            {
                                return false;
                            }
                            AddData(pItem);
                        }
                    }
                    break;
                case eChatNodeDataType.eChatNodeDataRole:
                    {
                        CBaseCreature pRole = new CBaseCreature();
                        // A creature that fails to read is skipped and the loop continues.
                        if (pRole.ReadChatInfo(pPacket))
                        {
                            AddData(pRole);
                        }
                    }
                    break;
                case eChatNodeDataType.eChatNodeDataPet:
                    // Pet entries read nothing beyond their type byte.
                    IcLog.LogWarning("eChatNodeDataPet unimplemented.", null);
                    break;
                default:
                    return false;
            }
        }
        return true;
    }
}
