using System.Collections.Generic;

public partial class IcPlayer : IcRole
{
    /// <summary>
    /// Makes the player's variable, timer and saved attribute arrays, the hero collections and
    /// formation slots, and the tables of looked-up players.
    /// </summary>
    public IcPlayer()
    {
        m_allJunXianSkill = new List<CBaseSkill>();
        m_iPlayerVar = new int[48];
        m_iPlayerDownTime = new int[(int)EPlayerTime.EPlayerTime_Max];
        m_saveAttr = new int[(int)ESaveAttrIndex.ESaveAttrIndex_Max];
        m_servants = new Dictionary<long, IcRole>();
        m_zhenServants = new IcRole[CRoleDefine.FIGHT_SERVANT_COUNT];
        m_pHelpServant = new CBaseCreature[CRoleDefine.FIGHT_SERVANT_COUNT];
        m_fightServants = new List<IcRole>();
        m_pYuanZhengHero = new List<IcRole>();
        m_iYuanZhengMoseHp = new int[16];
        m_oAllMiJing = new Dictionary<int, stMiJingPlayer>();
        m_oAllLookPlayer = new Dictionary<int, stArenaLookData>();
        m_oAllLookPlayerName = new Dictionary<string, stArenaLookData>();
        m_pCourageCard = new stItemInfo[4];
        m_assisTantAddition = new List<int>();
    }
}
