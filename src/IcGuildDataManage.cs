using System.Collections.Generic;

/// <summary>
/// Guild data from the server: the guild list, the members of the main role's guild, the heroes
/// put up for hire, the heroes hired for the expedition and the trial, and the guild dungeon
/// award.
/// </summary>
public class IcGuildDataManage
{
    List<stGuildData> m_oGuildList = new List<stGuildData>();
    List<stGuildMemberData> m_oMembers = new List<stGuildMemberData>();
    List<stGuildMecenary> m_oMecenary = new List<stGuildMecenary>();
    List<stItemInfo> m_oFuBenAward = new List<stItemInfo>();
    /// <summary>Hero hired for the expedition.</summary>
    public IcRole m_pYuanZhengMecenary;
    /// <summary>Hero hired for the trial.</summary>
    public IcRole m_pShiLianMecenary;

    public bool Load()
    {
        Clear();
        return true;
    }

    public void Clear()
    {
        m_oGuildList.Clear();
        m_oMembers.Clear();
        m_oMecenary.Clear();
        m_oFuBenAward.Clear();
        m_pYuanZhengMecenary = null;
        m_pShiLianMecenary = null;
    }

    // ------------------------------------------------------------------
    //  公会列表和成员
    // ------------------------------------------------------------------
    public List<stGuildData> GetGuildList()
    {
        return m_oGuildList;
    }

    /// <summary>
    /// Guild list: a short count, then per guild its id (int), name, level (short) and flag (byte).
    /// </summary>
    public void ReadAllGuildList(CG_CmdPacket pPacket)
    {
        m_oGuildList.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildData pData = new stGuildData();
            pData.m_iDataId = pPacket.ReadInt();
            pData.m_iStrName = pPacket.ReadString();
            pData.m_iLvl = pPacket.ReadShort();
            pData.m_iFlag = pPacket.ReadByte();
            m_oGuildList.Add(pData);
        }
        if (IcCommonUIManager.Instance.RankingPanelManage != null)
        {
            IcCommonUIManager.Instance.RankingPanelManage.SetGuildInfo();
        }
    }

    /// <summary>
    /// Members: a short count, then per member its data id (int), name, level and hero type
    /// (shorts) and combat score (int).
    /// </summary>
    public void ReadAllGuildMemberList(CG_CmdPacket pPacket)
    {
        m_oMembers.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildMemberData pData = new stGuildMemberData();
            pData.m_iDataId = pPacket.ReadInt();
            pData.m_iName = pPacket.ReadString();
            pData.m_iLevel = pPacket.ReadShort();
            pData.m_iType = pPacket.ReadShort();
            pData.m_iZhanLi = pPacket.ReadInt();
            m_oMembers.Add(pData);
        }
    }

    /// <summary>
    /// Members the main role can invite: all but the main role.
    /// </summary>
    public List<stGuildMemberData> GetAllGuildInviteMembers()
    {
        int iMyId = CGameWorld.MainRole().m_iDataId;
        return m_oMembers.FindAll(p => p.m_iDataId != iMyId);
    }

    public void ReadMyGuild(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadRequistList(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    // ------------------------------------------------------------------
    //  佣兵
    // ------------------------------------------------------------------
    /// <summary>
    /// One hero for hire: its data id, owner's data id, combat score and price (ints), hero type
    /// and level (shorts).
    /// </summary>
    static stGuildMecenary ReadMecenary(CG_CmdPacket pPacket)
    {
        stGuildMecenary pMecenary = new stGuildMecenary();
        pMecenary.m_iDataId = pPacket.ReadInt();
        pMecenary.m_iRoleDataId = pPacket.ReadInt();
        pMecenary.m_iZhanLi = pPacket.ReadInt();
        pMecenary.m_iGuYongMoney = pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();
        int iLevel = pPacket.ReadShort();
        CBaseCreature pCre = new CBaseCreature();
        if (pCre.Init(iTypeId))
        {
            pCre.m_iDataId = pMecenary.m_iDataId;
            pCre.SetAttr((int)IPD.LEVEL, iLevel);
            pMecenary.m_pCre = pCre;
        }
        return pMecenary;
    }

    /// <summary>
    /// All heroes for hire: a short count of hero records.
    /// </summary>
    public void ReadAllMecenary(CG_CmdPacket pPacket)
    {
        m_oMecenary.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildMecenary pMecenary = ReadMecenary(pPacket);
            if (pMecenary.m_pCre != null)
            {
                m_oMecenary.Add(pMecenary);
            }
        }
        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, m_oMecenary.Count);
    }

    /// <summary>
    /// A hero was put up for hire: one hero record.
    /// </summary>
    public void ReadAddMecenary(CG_CmdPacket pPacket)
    {
        stGuildMecenary pMecenary = ReadMecenary(pPacket);
        m_oMecenary.RemoveAll(p => p.m_iDataId == pMecenary.m_iDataId);
        if (pMecenary.m_pCre != null)
        {
            m_oMecenary.Add(pMecenary);
        }
    }

    public void ReadGetMecenary(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadMecenaryFightInfo(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public List<stGuildMecenary> GetAllMecenary()
    {
        return m_oMecenary;
    }

    /// <summary>
    /// The heroes the main role put up for hire.
    /// </summary>
    public List<stGuildMecenary> GetmyAllMecenary()
    {
        int iMyId = CGameWorld.MainRole().m_iDataId;
        return m_oMecenary.FindAll(p => p.m_iRoleDataId == iMyId);
    }

    /// <summary>
    /// Other members' heroes for the expedition, strongest first, at most iMax.
    /// </summary>
    public List<stGuildMecenary> GetAllYuanZhengMecenary(int iMax)
    {
        int iMyId = CGameWorld.MainRole().m_iDataId;
        List<stGuildMecenary> retList = m_oMecenary.FindAll(p => p.m_iRoleDataId != iMyId);
        retList.Sort((a, b) => b.m_iZhanLi.CompareTo(a.m_iZhanLi));
        if (retList.Count > iMax)
        {
            retList.RemoveRange(iMax, retList.Count - iMax);
        }
        return retList;
    }

    public void SendShowAllMecenary()
    {
        throw new System.NotImplementedException();
    }

    public void SendGetMecenaryInfo(int iDataId, ESelectMecenaryType eType)
    {
        throw new System.NotImplementedException();
    }

    public void SendHireMecenary(stGuildMecenary pMecenary, ESelectMecenaryType eType)
    {
        throw new System.NotImplementedException();
    }

    // ------------------------------------------------------------------
    //  公会副本和争霸
    // ------------------------------------------------------------------
    public List<stItemInfo> GetGuildFuBenAward()
    {
        return m_oFuBenAward;
    }

    public void ReadGuildFightInfo(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadLuanZhanPaiHang(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadGuildLuanZhanTarInfo(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadCrystalRank(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadXinYangCityInfo(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadXinYangCityXuanZhanInfo(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadXinYangCitySupport(int iGuildId)
    {
        throw new System.NotImplementedException();
    }

    public void ReadXinYangCityMember(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    // ------------------------------------------------------------------
    //  请求
    // ------------------------------------------------------------------
    public void CreateGuild(string strName, string strXuanYan, int iQiZhi)
    {
        throw new System.NotImplementedException();
    }

    public void LookAllGuilds(string strName, int iStart, int iNum)
    {
        throw new System.NotImplementedException();
    }

    public void LookMyGuild()
    {
        throw new System.NotImplementedException();
    }

    public void LookAllMember()
    {
        throw new System.NotImplementedException();
    }

    public void LookXinYangCityInfo()
    {
        throw new System.NotImplementedException();
    }

    public void LookXinYangCityInvite(int iDataId)
    {
        throw new System.NotImplementedException();
    }

    // ------------------------------------------------------------------
    //  提示
    // ------------------------------------------------------------------
    /// <summary>
    /// None of the main role's heroes is up for hire.
    /// </summary>
    public bool IsGuildYongBingTip()
    {
        return GetmyAllMecenary().Count == 0;
    }

    public bool IsContainGuildFuBenActivity()
    {
        throw new System.NotImplementedException();
    }

    public bool IsGuildJuanXianTip()
    {
        throw new System.NotImplementedException();
    }

    public bool IsGuildLuanZhanTip()
    {
        throw new System.NotImplementedException();
    }

    public bool IsGuildChengYuanTip()
    {
        throw new System.NotImplementedException();
    }

    public bool IsGuildDuoChengTip()
    {
        throw new System.NotImplementedException();
    }
}
