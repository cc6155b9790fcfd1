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
    List<stGuildMemberData> m_oRequests = new List<stGuildMemberData>();
    /// <summary>The main role's guild as GUILD_RESULT_DETAIL last told it.</summary>
    stGuildData m_pMyGuild = new stGuildData();
    List<stGuildMecenary> m_oMecenary = new List<stGuildMecenary>();
    List<stItemInfo> m_oFuBenAward = new List<stItemInfo>();
    /// <summary>Hero hired for the expedition.</summary>
    public IcRole m_pYuanZhengMecenary;
    /// <summary>Hero hired for the trial.</summary>
    public IcRole m_pShiLianMecenary;
    /// <summary>The guilds in the city war: id, name, level, banner, leader and members sent.</summary>
    List<stGuildData> m_oCityGuilds = new List<stGuildData>();
    /// <summary>City war: guild id -> combat score of its declared members.</summary>
    Dictionary<int, int> m_oCityZhanLi = new Dictionary<int, int>();
    /// <summary>The members of the main role's guild sent to the city war.</summary>
    List<stGuildMemberData> m_oCityMembers = new List<stGuildMemberData>();
    /// <summary>The guild the main role supports in the city war (0 none).</summary>
    int m_iCitySupportGuildId;
    /// <summary>The melee ranking: guilds with their score (m_iJuanXian).</summary>
    List<stGuildData> m_oLuanZhanPaiHang = new List<stGuildData>();
    /// <summary>The melee target of the main role's guild, its score in m_iJuanXian.</summary>
    stGuildData m_pLuanZhanTar = new stGuildData();
    /// <summary>The crystal holders' ranking: guilds with their score (m_iJuanXian).</summary>
    List<stGuildData> m_oCrystalRank = new List<stGuildData>();

    public bool Load()
    {
        Clear();
        return true;
    }

    public void Clear()
    {
        m_oGuildList.Clear();
        m_oMembers.Clear();
        m_oRequests.Clear();
        m_pMyGuild = new stGuildData();
        m_oMecenary.Clear();
        m_oFuBenAward.Clear();
        m_pYuanZhengMecenary = null;
        m_pShiLianMecenary = null;
        m_oCityGuilds.Clear();
        m_oCityZhanLi.Clear();
        m_oCityMembers.Clear();
        m_iCitySupportGuildId = 0;
        m_oLuanZhanPaiHang.Clear();
        m_pLuanZhanTar = new stGuildData();
        m_oCrystalRank.Clear();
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
        IcGuildPanel pPanel = IcCommonUIManager.Instance.GetGuildPanel();
        if (pPanel != null)
        {
            pPanel.UpdateGuildList();
        }
    }

    /// <summary>
    /// One member (or one player asking to join): data id (int), name, level and hero type
    /// (shorts), combat score (int), position (byte, EGuildPowerType) and online flag (byte).
    /// </summary>
    static stGuildMemberData ReadMember(CG_CmdPacket pPacket)
    {
        stGuildMemberData pData = new stGuildMemberData();
        pData.m_iDataId = pPacket.ReadInt();
        pData.m_iName = pPacket.ReadString();
        pData.m_iLevel = pPacket.ReadShort();
        pData.m_iType = pPacket.ReadShort();
        pData.m_iZhanLi = pPacket.ReadInt();
        pData.m_iZhiWei = pPacket.ReadSByte();
        pData.m_iLine = pPacket.ReadSByte();
        return pData;
    }

    /// <summary>
    /// Members: a short count of member records.
    /// </summary>
    public void ReadAllGuildMemberList(CG_CmdPacket pPacket)
    {
        m_oMembers.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            m_oMembers.Add(ReadMember(pPacket));
        }
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
        }
    }

    public List<stGuildMemberData> GetAllGuildMember()
    {
        return m_oMembers;
    }

    public List<stGuildMemberData> GetAllGuildRequest()
    {
        return m_oRequests;
    }

    public stGuildData GetMyGuild()
    {
        return m_pMyGuild;
    }

    /// <summary>
    /// Members the main role can invite: all but the main role.
    /// </summary>
    public List<stGuildMemberData> GetAllGuildInviteMembers()
    {
        int iMyId = CGameWorld.MainRole().m_iDataId;
        return m_oMembers.FindAll(p => p.m_iDataId != iMyId);
    }

    /// <summary>
    /// The main role's guild: id (int), name, level (short), banner (byte), leader's name, member
    /// count and most members (shorts), declaration, notice, then the main role's position (byte)
    /// and contribution (int).
    /// </summary>
    public void ReadMyGuild(CG_CmdPacket pPacket)
    {
        stGuildData pData = new stGuildData();
        pData.m_iDataId = pPacket.ReadInt();
        pData.m_iStrName = pPacket.ReadString();
        pData.m_iLvl = pPacket.ReadShort();
        pData.m_iFlag = pPacket.ReadSByte();
        pData.m_strHuiZhang = pPacket.ReadString();
        pData.m_iMemberNum = pPacket.ReadShort();
        pData.m_iMaxMemberNum = pPacket.ReadShort();
        pData.m_strXuanYan = pPacket.ReadString();
        pData.m_strGongGao = pPacket.ReadString();
        int iZhiWei = pPacket.ReadSByte();
        pData.m_iJuanXian = pPacket.ReadInt();
        m_pMyGuild = pData;

        IcPlayer pMainRole = CGameWorld.MainRole();
        pMainRole.m_iGuildId = pData.m_iDataId;
        pMainRole.guildName = pData.m_iStrName;
        pMainRole.m_iGuildQiZhi = pData.m_iFlag;
        pMainRole.m_iGuildZhiWei = iZhiWei;
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.SetInfo();
        }
    }

    /// <summary>
    /// The players asking to join: a short count of member records.
    /// </summary>
    public void ReadRequistList(CG_CmdPacket pPacket)
    {
        m_oRequests.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            m_oRequests.Add(ReadMember(pPacket));
        }
        CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = m_oRequests.Count > 0;
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestList();
        }
    }

    /// <summary>
    /// A request answered (GUILD_RESULT_ALLOW_SUCC or GUILD_RESULT_JUJUE_SUCC): no longer waiting.
    /// </summary>
    public void RemoveRequest(int iDataId)
    {
        m_oRequests.RemoveAll(p => p.m_iDataId == iDataId);
        CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = m_oRequests.Count > 0;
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

    /// <summary>
    /// A hero hired (or the one hired before, asked again): the use (sbyte, ESelectMecenaryType),
    /// a hero record, the owner's name and the hero's hit points left in percent (sbyte). It
    /// joins the fight list of that use.
    /// </summary>
    public void ReadGetMecenary(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
        ESelectMecenaryType eType = (ESelectMecenaryType)pPacket.ReadSByte();
        int iDataId = pPacket.ReadInt();
        pPacket.ReadInt();
        pPacket.ReadInt();
        pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();
        int iLevel = pPacket.ReadShort();
        string strName = pPacket.ReadString();
        int iHpPercentage = pPacket.ReadSByte();
        IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
        if (info == null)
        {
            return;
        }
        IcRole pRole = new IcRole();
        pRole.Init(info);
        pRole.m_iDataId = iDataId;
        pRole.SetAttr((int)IPD.LEVEL, iLevel);
        pRole.SetName(strName);
        pRole.m_iYzHpPercentage = (sbyte)iHpPercentage;
        if (eType == ESelectMecenaryType.Type_YuanZheng)
        {
            m_pYuanZhengMecenary = pRole;
        }
        else if (eType == ESelectMecenaryType.Type_ShiLian)
        {
            m_pShiLianMecenary = pRole;
        }
        if (IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.AddRoleToFightList(pRole, eType);
        }
    }

    /// <summary>
    /// One of the main role's heroes was hired: the hirer's name, the hero's data id and the pay
    /// (ints).
    /// </summary>
    public void ReadMecenaryFightInfo(CG_CmdPacket pPacket)
    {
        string strName = pPacket.ReadString();
        pPacket.ReadInt();
        int iMoney = pPacket.ReadInt();
        IcMessageQueue.PushMessage(string.Format(Language.Get("GuildMecenaryHired"), strName, iMoney));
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

    /// <summary>
    /// Asks for the heroes put up for hire in the guild (answered by ReadAllMecenary).
    /// </summary>
    public void SendShowAllMecenary()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_Mecenary, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Puts one of the main role's heroes up for hire (answered by ReadAddMecenary).
    /// </summary>
    public void SendAddMecenary(int iHeroDataId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_AddMecenary, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iHeroDataId);
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Asks for the hero hired before for this use (answered by ReadGetMecenary).
    /// </summary>
    public void SendGetMecenaryInfo(int iDataId, ESelectMecenaryType eType)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_GetMecenary, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pPacket.WriteByte((sbyte)eType);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);
        }
    }

    /// <summary>
    /// Hires a hero for this use at its price (answered by ReadGetMecenary, or
    /// GUILD_RESULT_MECENARY_LE_FIGHT with the reason it failed).
    /// </summary>
    public void SendHireMecenary(stGuildMecenary pMecenary, ESelectMecenaryType eType)
    {
        if (pMecenary == null)
        {
            return;
        }
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_HireMecenary, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(pMecenary.m_iDataId);
            pPacket.WriteByte((sbyte)eType);
            pNet.Send(pPacket);
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMecenary);
        }
    }

    // ------------------------------------------------------------------
    //  公会副本和争霸
    // ------------------------------------------------------------------
    public List<stItemInfo> GetGuildFuBenAward()
    {
        return m_oFuBenAward;
    }

    /// <summary>
    /// A league fight against another guild: the rivals as the arena sends them, fought on the
    /// melee map.
    /// </summary>
    public void ReadGuildFightInfo(CG_CmdPacket pPacket)
    {
        CGameWorld.GetUIDataManager().VSMapType = EPvpFightType.LuanZhan;
        CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
    }

    /// <summary>
    /// The melee ranking: guild scores.
    /// </summary>
    public void ReadLuanZhanPaiHang(CG_CmdPacket pPacket)
    {
        ReadGuildScores(pPacket, m_oLuanZhanPaiHang);
    }

    /// <summary>
    /// The melee target of the main role's guild: id (int), name, level (short), banner (sbyte)
    /// and score (int).
    /// </summary>
    public void ReadGuildLuanZhanTarInfo(CG_CmdPacket pPacket)
    {
        stGuildData pData = new stGuildData();
        pData.m_iDataId = pPacket.ReadInt();
        pData.m_iStrName = pPacket.ReadString();
        pData.m_iLvl = pPacket.ReadShort();
        pData.m_iFlag = pPacket.ReadSByte();
        pData.m_iJuanXian = pPacket.ReadInt();
        m_pLuanZhanTar = pData;
    }

    /// <summary>
    /// The crystal holders' ranking: guild scores.
    /// </summary>
    public void ReadCrystalRank(CG_CmdPacket pPacket)
    {
        ReadGuildScores(pPacket, m_oCrystalRank);
        if (IcCrystalContentionUI.Instance != null)
        {
            IcCrystalContentionUI.Instance.UpdateRank();
        }
    }

    public List<stGuildData> GetCrystalRank()
    {
        return m_oCrystalRank;
    }

    /// <summary>
    /// The guilds in the city war: a short count, per guild its id (int), name, level (short),
    /// banner (sbyte), leader's name and members sent (short); then the guild the main role
    /// supports (int, 0 none).
    /// </summary>
    public void ReadXinYangCityInfo(CG_CmdPacket pPacket)
    {
        m_oCityGuilds.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildData pData = new stGuildData();
            pData.m_iDataId = pPacket.ReadInt();
            pData.m_iStrName = pPacket.ReadString();
            pData.m_iLvl = pPacket.ReadShort();
            pData.m_iFlag = pPacket.ReadSByte();
            pData.m_strHuiZhang = pPacket.ReadString();
            pData.m_iMemberNum = pPacket.ReadShort();
            m_oCityGuilds.Add(pData);
        }
        m_iCitySupportGuildId = pPacket.ReadInt();
    }

    /// <summary>
    /// The combat scores of the city war: a short count, per guild its id and score (ints).
    /// </summary>
    public void ReadXinYangCityXuanZhanInfo(CG_CmdPacket pPacket)
    {
        m_oCityZhanLi.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            int iGuildId = pPacket.ReadInt();
            m_oCityZhanLi[iGuildId] = pPacket.ReadInt();
        }
    }

    /// <summary>
    /// The main role now supports this guild in the city war.
    /// </summary>
    public void ReadXinYangCitySupport(int iGuildId)
    {
        m_iCitySupportGuildId = iGuildId;
    }

    /// <summary>
    /// The members sent to the city war: a short count of member records.
    /// </summary>
    public void ReadXinYangCityMember(CG_CmdPacket pPacket)
    {
        m_oCityMembers.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            m_oCityMembers.Add(ReadMember(pPacket));
        }
        CGameWorld.GetUIDataManager().IsRefreshDuoChengMember = true;
    }

    /// <summary>
    /// A guild ranking: a short count, per guild its id (int), name, level (short), banner (sbyte)
    /// and score (int, kept in m_iJuanXian).
    /// </summary>
    static void ReadGuildScores(CG_CmdPacket pPacket, List<stGuildData> pList)
    {
        pList.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stGuildData pData = new stGuildData();
            pData.m_iDataId = pPacket.ReadInt();
            pData.m_iStrName = pPacket.ReadString();
            pData.m_iLvl = pPacket.ReadShort();
            pData.m_iFlag = pPacket.ReadSByte();
            pData.m_iJuanXian = pPacket.ReadInt();
            pList.Add(pData);
        }
    }

    // ------------------------------------------------------------------
    //  请求
    // ------------------------------------------------------------------
    /// <summary>
    /// A new guild request on the login connection, its sub id written; null when there is no
    /// connection.
    /// </summary>
    static CNet BeginSend(EM_GuildSubType eType, out CG_CmdPacket pPacket)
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
        pPacket.WriteShort((short)ENetModule.ENetModule_Main_Guild);
        pPacket.WriteByte((sbyte)eType);
        return pNet;
    }

    /// <summary>
    /// First step of founding a guild: is the name free? The details are kept in
    /// IcUIDataManager.GuildCreateInfo; GUILD_OPERATOR_CREATE_OK answers and, when the name is
    /// free, calls CreateGuild with them.
    /// </summary>
    public void CheckGuildName(string strName, string strXuanYan, int iQiZhi)
    {
        stGuildCreateInfo pInfo = CGameWorld.GetUIDataManager().GuildCreateInfo;
        pInfo.strName = strName;
        pInfo.strXuanYan = strXuanYan;
        pInfo.iQiZhi = iQiZhi;
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_CheckName, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteString(strName);
            pNet.SendNew(pPacket, EWaitType.EWaitTypeDuoCheng);
        }
    }

    /// <summary>
    /// Founds the guild (answered by GUILD_RESULT_CREATE_OK, or GUILD_RESULT_CREATE_SAME).
    /// </summary>
    public void CreateGuild(string strName, string strXuanYan, int iQiZhi)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_Create, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteString(strName);
            pPacket.WriteString(strXuanYan);
            pPacket.WriteByte((sbyte)iQiZhi);
            pNet.SendNew(pPacket, EWaitType.EWaitTypeDuoCheng);
        }
    }

    /// <summary>
    /// The guilds, strongest first, whose names hold strName (all when empty), iNum from iStart.
    /// </summary>
    public void LookAllGuilds(string strName, int iStart, int iNum)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_List, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteString(strName ?? string.Empty);
            pPacket.WriteShort((short)iStart);
            pPacket.WriteShort((short)iNum);
            pNet.Send(pPacket);
        }
    }

    public void LookMyGuild()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_MyGuild, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    public void LookAllMember()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_Members, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Asks to join a guild; its leaders answer (GUILD_RESULT_JOIN_OK when one allows).
    /// </summary>
    public void SendJoinGuild(int iGuildId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_Join, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iGuildId);
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// The players asking to join the main role's guild (answered by ReadRequistList).
    /// </summary>
    public void LookRequestList()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_RequestList, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Lets a player in (bAllow) or turns him away.
    /// </summary>
    public void SendAnswerRequest(int iDataId, bool bAllow)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(bAllow ? EM_GuildSubType.EM_GuildSubType_Allow : EM_GuildSubType.EM_GuildSubType_Refuse, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pNet.Send(pPacket);
        }
    }

    public void LookXinYangCityInfo()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_CityInfo, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// The crystal holders' ranking (answered by GUILD_RESULT_MATE_CHOOSE_BACK).
    /// </summary>
    public void LookCrystalRank()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_CrystalRank, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    public void LookXinYangCityInvite(int iDataId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_GuildSubType.EM_GuildSubType_CityInvite, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iDataId);
            pNet.Send(pPacket);
        }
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

    /// <summary>
    /// An award of the guild dungeon waits to be seen.
    /// </summary>
    public bool IsContainGuildFuBenActivity()
    {
        return m_oFuBenAward.Count > 0;
    }

    /// <summary>
    /// The main role has not given anything to the guild yet.
    /// </summary>
    public bool IsGuildJuanXianTip()
    {
        return CGameWorld.MainRole().m_iGuildId > 0 && m_pMyGuild.m_iDataId > 0 && m_pMyGuild.m_iJuanXian == 0;
    }

    /// <summary>
    /// The guild war (the melee) is open in this game's settings.
    /// </summary>
    public bool IsGuildLuanZhanTip()
    {
        return CGameWorld.MainRole().m_iGuildId > 0 && IcOpActivityManager.IsOpenUI(EActivityUIType.EGuildFight);
    }

    /// <summary>
    /// Players wait to join and the main role may let them in (leader or vice leader).
    /// </summary>
    public bool IsGuildChengYuanTip()
    {
        return m_oRequests.Count > 0 && CGameWorld.MainRole().m_iGuildZhiWei >= (int)EGuildPowerType.EPT_FuHuiZhang;
    }

    /// <summary>
    /// The guild war (the city war) is open in this game's settings and the main role leads his
    /// guild, who takes part in it.
    /// </summary>
    public bool IsGuildDuoChengTip()
    {
        return IcOpActivityManager.IsOpenUI(EActivityUIType.EGuildFight)
            && CGameWorld.MainRole().m_iGuildZhiWei == (int)EGuildPowerType.EPT_HuiZhang;
    }
}
