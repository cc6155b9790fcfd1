using System.Collections.Generic;

/// <summary>
/// Friends and the black list (relation 2), the messages other players sent, and today's stamina
/// gifts sent and taken.
/// </summary>
public class IcSocialityData
{
    public const int STATE_BLACK = 2;

    public List<strFriendMsg> m_oFriendMsg = new List<strFriendMsg>();
    public int m_iAddTiLiNum;       // 今天送出的体力
    public int m_iGetTiLiNum;       // 今天领取的体力
    List<IcFriendData> m_oFriends = new List<IcFriendData>();

    public void ClearAllData()
    {
        m_oFriends.Clear();
        m_oFriendMsg.Clear();
        m_iAddTiLiNum = 0;
        m_iGetTiLiNum = 0;
    }

    public IcFriendData FindFriend(int iDataId)
    {
        for (int i = 0; i < m_oFriends.Count; ++i)
        {
            if (m_oFriends[i].m_iDataId == iDataId)
            {
                return m_oFriends[i];
            }
        }
        return null;
    }

    public IcFriendData FindFriendByName(string strName)
    {
        for (int i = 0; i < m_oFriends.Count; ++i)
        {
            if (m_oFriends[i].m_strName == strName)
            {
                return m_oFriends[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Friends (bFriend) or black-listed players, online ones only with bOnlyOnline.
    /// </summary>
    public List<IcFriendData> GetFriendList(bool bFriend, bool bOnlyOnline)
    {
        List<IcFriendData> retList = new List<IcFriendData>();
        for (int i = 0; i < m_oFriends.Count; ++i)
        {
            IcFriendData pData = m_oFriends[i];
            if ((pData.m_iState == STATE_BLACK) == bFriend)
            {
                continue;
            }
            if (bOnlyOnline && pData.m_iLine == 0)
            {
                continue;
            }
            retList.Add(pData);
        }
        return retList;
    }

    public int GetFriendCount(bool bFriend)
    {
        return GetFriendList(bFriend, false).Count;
    }

    public List<strFriendMsg> GetFriendMsgList(int iType)
    {
        return m_oFriendMsg.FindAll(p => p.m_iType == iType);
    }

    /// <summary>
    /// The oldest message of a kind, or null.
    /// </summary>
    public strFriendMsg GetFriendTopMsg(EFriendMsgType eType)
    {
        return m_oFriendMsg.Find(p => p.m_iType == (int)eType);
    }

    public bool IsFriendMsgByType(EFriendMsgType eType)
    {
        return GetFriendTopMsg(eType) != null;
    }

    /// <summary>
    /// Friend module replies (1104): a sub-command byte, then its data. Search and recommend
    /// results go to the friend panel; the list, messages and stamina changes update this data and
    /// the screens that show it.
    /// </summary>
    public bool ReceFriendData(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        EM_FriendSubType eType = (EM_FriendSubType)pPacket.ReadSByte();
        switch (eType)
        {
            case EM_FriendSubType.EM_FriendSubType_SelectFriend:
            case EM_FriendSubType.EM_FriendSubType_RecFriend:
                if (IcCommonUIManager.Instance.SocialityPanelManage != null)
                {
                    IcCommonUIManager.Instance.SocialityPanelManage.ReadFriendSelect(pPacket, eType == EM_FriendSubType.EM_FriendSubType_SelectFriend);
                }
                return true;
            case EM_FriendSubType.EM_FriendSubType_FriendList:
                ReadFriendList(pPacket);
                return true;
            case EM_FriendSubType.EM_FriendSubType_FriendMsg:
                ReadFriendMsg(pPacket);
                return true;
            case EM_FriendSubType.EM_FriendSubType_AddTiLi:
                {
                    // A friend was given stamina: the friend's data id and today's count.
                    int iDataId = pPacket.ReadInt();
                    m_iAddTiLiNum = pPacket.ReadSByte();
                    IcSocialityPanelManage pPanel = IcCommonUIManager.Instance.SocialityPanelManage;
                    if (pPanel != null)
                    {
                        pPanel.AddTiLiSucces(FindFriend(iDataId), m_iAddTiLiNum);
                    }
                }
                return true;
            case EM_FriendSubType.EM_FriendSubType_GetTiLi:
                {
                    // Stamina taken: today's count, then the senders whose gifts were taken.
                    m_iGetTiLiNum = pPacket.ReadSByte();
                    int iCount = pPacket.ReadByte();
                    for (int i = 0; i < iCount; ++i)
                    {
                        int iDataId = pPacket.ReadInt();
                        m_oFriendMsg.RemoveAll(p => p.m_iType == (int)EFriendMsgType.FriendMsg_SomeOneAddTiLi && p.m_iTarId == iDataId);
                    }
                    if (IcCommonUIManager.Instance.SocialityPanelManage != null)
                    {
                        IcCommonUIManager.Instance.SocialityPanelManage.ReadGetTiLi();
                    }
                }
                return true;
            case EM_FriendSubType.EM_FriendSubType_Result:
                Language.ShowToClientMsg((EToClientMsg)pPacket.ReadSByte());
                return true;
        }
        IcLog.LogError(string.Format("unhandled friend command = {0}", (int)eType));
        return false;
    }

    /// <summary>
    /// The whole list: stamina given and taken today (bytes), then friend records with their
    /// relation (IcFriendData.ReadCmd) up to a data id of 0.
    /// </summary>
    void ReadFriendList(CG_CmdPacket pPacket)
    {
        m_iAddTiLiNum = pPacket.ReadSByte();
        m_iGetTiLiNum = pPacket.ReadSByte();
        m_oFriends.Clear();
        while (true)
        {
            IcFriendData pData = new IcFriendData();
            if (!pData.ReadCmd(pPacket, true))
            {
                break;
            }
            m_oFriends.Add(pData);
        }
        if (IcCommonUIManager.Instance.SocialityPanelManage != null)
        {
            IcCommonUIManager.Instance.SocialityPanelManage.Refresh();
        }
    }

    /// <summary>
    /// A message from another player: kind (byte), sender's data id (int), text and time (int).
    /// </summary>
    void ReadFriendMsg(CG_CmdPacket pPacket)
    {
        strFriendMsg pMsg = new strFriendMsg();
        pMsg.m_iType = pPacket.ReadSByte();
        pMsg.m_iTarId = pPacket.ReadInt();
        pMsg.m_strInfo = pPacket.ReadString();
        pMsg.m_iDoTime = pPacket.ReadInt();
        m_oFriendMsg.RemoveAll(p => p.m_iType == pMsg.m_iType && p.m_iTarId == pMsg.m_iTarId);
        m_oFriendMsg.Add(pMsg);
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.UpdateFriendButton();
        }
        if (IcCommonUIManager.Instance.MailPanelManage != null)
        {
            IcCommonUIManager.Instance.MailPanelManage.UpdateAllFriendMail();
        }
        if (IcCommonUIManager.Instance.SocialityPanelManage != null && pMsg.m_iType == (int)EFriendMsgType.FriendMsg_SomeOneAddTiLi)
        {
            IcCommonUIManager.Instance.SocialityPanelManage.ReadGetTiLi();
        }
    }

    /// <summary>
    /// A new friend module request on the login connection, its sub id written; null when there
    /// is no connection.
    /// </summary>
    static CNet BeginSend(EM_FriendSubType eType, out CG_CmdPacket pPacket)
    {
        pPacket = null;
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet == null)
        {
            return null;
        }
        pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return null;
        }
        pPacket.WriteShort((short)ENetModule.ENetModule_Main_Friend);
        pPacket.WriteByte((sbyte)eType);
        return pNet;
    }

    /// <summary>
    /// Puts a player on the black list (bAdd) or takes him off it.
    /// </summary>
    public void SendBlackFriend(string strName, int iDataId, bool bAdd)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_FriendSubType.EM_FriendSubType_BlackFriend, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pPacket.WriteString(strName ?? string.Empty);
            pPacket.WriteByte((sbyte)(bAdd ? 1 : 0));
            pNet.Send(pPacket);
        }
    }

    public void SendDeleteFriend(int iDataId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_FriendSubType.EM_FriendSubType_DeleteFriend, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Takes the stamina a friend sent; 0 takes all.
    /// </summary>
    public void SendGetTiLi(int iDataId)
    {
        if (GetFriendMsgList((int)EFriendMsgType.FriendMsg_SomeOneAddTiLi).Count == 0)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoGiveTiLi);
            return;
        }
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_FriendSubType.EM_FriendSubType_GetTiLi, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Gives a friend stamina.
    /// </summary>
    public void SendAddTiLi(int iDataId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_FriendSubType.EM_FriendSubType_AddTiLi, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Asks a player to be friends, by data id (or by name when the id is not known).
    /// </summary>
    public void SendQingQiuAdd(int iDataId, string strName)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_FriendSubType.EM_FriendSubType_QingQiuAdd, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pPacket.WriteString(strName ?? string.Empty);
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Answers a friend request; false when nothing was sent.
    /// </summary>
    public bool SendQingQiuReplay(int iDataId, bool bAgree)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_FriendSubType.EM_FriendSubType_QingQiuReplay, out pPacket);
        if (pNet == null)
        {
            return false;
        }
        pPacket.WriteInt(iDataId);
        pPacket.WriteByte((sbyte)(bAgree ? 1 : 0));
        return pNet.Send(pPacket);
    }
}
