using System.Collections.Generic;

public partial class CBaseCreature
{
    /// <summary>
    /// Makes the attribute arrays and the skill, pet, HP-event and effect lists every creature
    /// fills from its role info and the server.
    /// </summary>
    public CBaseCreature()
    {
        m_attr = new int[CRoleDefine.ROLE_ATTR_NUM];
        m_tmpAttr = new int[CRoleDefine.ROLE_ATTR_NUM];
        m_oUseSkill = new List<CBaseSkill>();
        m_pHpTriggerSkill = new List<stHpTriggerSkillInfo>();
        m_pets = new List<IcRole>();
        m_hpEvents = new List<IcHpEvent>();
        m_effectList = new Dictionary<int, CBaseSkill>();
        m_effectListNew = new Dictionary<int, CBaseSkill>();
    }
}
