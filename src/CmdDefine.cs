/// <summary>
/// Tests on the hit state a skill result carries (eSkillHitState).
/// </summary>
public static class CmdDefine
{
    /// <summary>A critical hit.</summary>
    public static bool IsHitDoubleState(int iHitState)
    {
        return iHitState == (int)eSkillHitState.eDouble;
    }

    /// <summary>A state that heals rather than hurts.</summary>
    public static bool IsHitGoodState(int iHitState)
    {
        return iHitState == (int)eSkillHitState.eCure || iHitState == (int)eSkillHitState.eFightAddHp;
    }

    /// <summary>An element hit (fire, ice, poison or thunder).</summary>
    public static bool IsHitEleAttState(int iHitState)
    {
        return iHitState >= (int)eSkillHitState.eEleAttackBegin && iHitState <= (int)eSkillHitState.eEleAttackEnd;
    }
}
