using System.Collections.Generic;

/// <summary>
/// Promoter (推广员) awards: A awards for the promoter (promotion_a table) and B level awards for
/// an invited player (promotion_b table), with the ones already taken.
/// </summary>
public class IcPromotionDataManage
{
    List<stInviteAwardA> m_oAwardAs = new List<stInviteAwardA>();
    List<stInviteAwardB> m_oAwardBs = new List<stInviteAwardB>();
    HashSet<int> m_oTakenAs = new HashSet<int>();
    HashSet<int> m_oTakenBs = new HashSet<int>();

    public bool Init()
    {
        return LoadAwardA() && LoadAwardB();
    }

    /// <summary>
    /// Per row: id, item id and text.
    /// </summary>
    bool LoadAwardA()
    {
        m_oAwardAs.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/promotion_a");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < iCount; i++)
        {
            stInviteAwardA info = new stInviteAwardA();
            if (!pFile.TextGetInt(out info.iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.iItemId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out info.strContent, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_oAwardAs.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Per row: index, level and item id.
    /// </summary>
    bool LoadAwardB()
    {
        m_oAwardBs.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/promotion_b");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < iCount; i++)
        {
            stInviteAwardB info = stInviteAwardB.Default;
            if (!pFile.TextGetInt(out info.iIndex, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.iLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out info.iId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_oAwardBs.Add(info);
            pFile.NextLine();
        }
        return true;
    }

    public List<stInviteAwardA> GetallInviteAwardAs()
    {
        return m_oAwardAs;
    }

    public List<stInviteAwardB> GetallInviteAwardBs()
    {
        return m_oAwardBs;
    }

    public bool IsInviteAwardATaken(int iId)
    {
        return m_oTakenAs.Contains(iId);
    }

    public bool IsInviteAwardBTaken(int iIndex)
    {
        return m_oTakenBs.Contains(iIndex);
    }

    public void SetInviteAwardATaken(int iId)
    {
        m_oTakenAs.Add(iId);
    }

    /// <summary>
    /// The awards already taken: a byte count, then the B indexes (bytes); a byte count, then the
    /// A ids (bytes).
    /// </summary>
    public void GetCanTakeAwardB(CG_CmdPacket pPacket)
    {
        m_oTakenBs.Clear();
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oTakenBs.Add(pPacket.ReadByte());
        }
        m_oTakenAs.Clear();
        iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oTakenAs.Add(pPacket.ReadByte());
        }
    }

    /// <summary>
    /// Asks which B awards were taken.
    /// </summary>
    public void LookCanTakeAwardB()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EOutSvrCmd.EOutSvrCmd_Promote_B_List, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypePromotion);
        }
    }

    /// <summary>
    /// Takes an A award (answered on the scene connection by EVEN_PROMOTE_A_AWARD).
    /// </summary>
    public void TakeInviteAwardA(int iId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EOutSvrCmd.EOutSvrCmd_Promote_A_Award, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iId);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypePromotion);
        }
    }

    /// <summary>
    /// Takes the B award of this level (answered on the scene connection by EVEN_PROMOTE_B_AWARD).
    /// </summary>
    public void TakeInviteAwardB(int iLvl)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EOutSvrCmd.EOutSvrCmd_Promote_B_Award, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteShort((short)iLvl);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypePromotion);
        }
    }

    /// <summary>
    /// Binds the main role to the promoter with this code.
    /// </summary>
    public void AddBindingPromotion(string strCode)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EOutSvrCmd.EOutSvrCmd_Promote_Set, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteString(strCode ?? string.Empty);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypePromotion);
        }
    }

    /// <summary>
    /// A new promotion request on the login connection, its sub id written; null when there is
    /// no connection.
    /// </summary>
    static CNet BeginSend(EOutSvrCmd eCmd, out CG_CmdPacket pPacket)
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
        pPacket.WriteShort((short)ECmdGroup.ECmdGroup_OutMsg);
        pPacket.WriteByte((sbyte)eCmd);
        return pNet;
    }
}
