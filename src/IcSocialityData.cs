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
    /// Friend module replies: a sub-command byte, then its data. Search and recommend results go
    /// to the friend panel.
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
        }
        throw new System.NotImplementedException();
    }

    public void SendBlackFriend(string strName, int iDataId, bool bAdd)
    {
        throw new System.NotImplementedException();
    }

    public void SendDeleteFriend(int iDataId)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Takes the stamina a friend sent; 0 takes all.
    /// </summary>
    public void SendGetTiLi(int iDataId)
    {
        throw new System.NotImplementedException();
    }

    public void SendQingQiuAdd(int iDataId, string strName)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Answers a friend request; false when nothing was sent.
    /// </summary>
    public bool SendQingQiuReplay(int iDataId, bool bAgree)
    {
        throw new System.NotImplementedException();
    }
}
