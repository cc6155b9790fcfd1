using System.Collections.Generic;

public partial class IcRole : CBaseCreature
{
    /// <summary>
    /// Makes the show slots of the seven equipment parts, the three active skill slots, the five
    /// special script flags, the chapter star table, the fight skill list and the once-a-second
    /// HP recovery. No forced delete or death is due until a fight sets one.
    /// </summary>
    public IcRole()
    {
        m_showTypeOld = new int[7];
        m_showType = new int[7];
        m_showEffectOld = new int[7];
        m_showEffect = new int[7];
        m_showEffectOldNote = new int[7];
        activeSkill = new CBaseSkill[3];
        m_bNewScriptValid = new bool[5];
        m_guanKaStar = new Dictionary<int, stGuanInfo>();
        m_skillIdList = new List<CBaseSkill>();
        m_recoverHpRegulator = new IcRegulator(1f);
        m_endseeForceDeleteTime = float.MaxValue;
        m_hitStateDeadForceDeleteTime = float.MaxValue;
    }
}
