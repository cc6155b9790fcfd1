using System.Collections.Generic;

/// <summary>
/// One row of the skill table: what the skill is, whom it acts on, how it is shown, and its
/// attributes at each level.
/// </summary>
public class CSkillInfo
{
    public int m_iId;
    public string m_szName = string.Empty;
    /// <summary>
    /// Description shown in the skill tip.
    /// </summary>
    public string m_szInfo = string.Empty;

    public eClassType m_eClassType;
    public eEffectObject m_eEffectObject;
    public eEffectObjectClient m_eEffectObjectClient;
    public float m_fEffectObjectClientParam;
    public eSkillEffectType m_eSkillEffectType;
    public eAnimatorState m_eActionState;
    public eSkillCategroy m_eCategory;
    /// <summary>
    /// The skill is chained after this state as a quick-time skill; none when it is not.
    /// </summary>
    public eAnimatorState m_eQTEState = eAnimatorState.none;
    public eActorNode m_actorNode;

    public int m_iMetier;
    public int m_iQianTiSkillId;       // 前提技能
    public int m_iRoleAttr1;
    public int m_nMustState;
    public int m_nAcceptState;
    public int m_iAoYiRand;
    public int m_iBigGroup;
    public bool m_bMagic;
    public bool m_bNeedTurn;
    public int m_iJoystickState;
    public int m_iEndDo;
    public int m_iHitState;
    public int m_iZhanLi;
    /// <summary>
    /// The skill flies to its targets (a projectile), handled by IcSkillPath.
    /// </summary>
    public bool m_bPathSkill;
    /// <summary>
    /// State bits a buff puts on its owner.
    /// </summary>
    public long m_lRoleState;
    /// <summary>
    /// Role type whose look a buff gives its owner; 0 for none.
    /// </summary>
    public int m_iAppearance;
    /// <summary>
    /// Percent the owner's model is scaled to while a buff lasts; 0 for none.
    /// </summary>
    public int m_iModelScale;

    public string m_szUseSkillSound = "0";
    public string m_szSkillHitSound = "0";

    /// <summary>
    /// Milliseconds.
    /// </summary>
    public int m_iSkillLastTime;
    public int m_iIntervalTime;
    public int m_iCoolDown;
    public int m_iFlyTime;

    /// <summary>
    /// Hundredths of a unit.
    /// </summary>
    public int m_iAttackRange;
    public int m_iDamageRange;
    public int m_iFlySpeed;
    public int m_iFlyColliderSize;
    /// <summary>
    /// Degrees; 360 is all around.
    /// </summary>
    public int m_iAttackAngle = 360;
    public int m_iMaxTargets = 1;

    private List<int> m_otherEvens = new List<int>();
    /// <summary>
    /// m_levelInfo[level][field]; level 0 holds the base values.
    /// </summary>
    private int[][] m_levelInfo = new int[0][];

    public int MaxLevel
    {
        get { return m_levelInfo.Length - 1; }
    }

    public bool IsEven(int otherEven)
    {
        return m_otherEvens.Contains(otherEven);
    }

    public void AddEven(int otherEven)
    {
        if (!m_otherEvens.Contains(otherEven))
        {
            m_otherEvens.Add(otherEven);
        }
    }

    public void SetLevelInfo(int[][] levelInfo)
    {
        m_levelInfo = levelInfo ?? new int[0][];
    }

    /// <summary>
    /// A level past the table reads the last one; an unknown field reads 0.
    /// </summary>
    public int GetLevelInfo(int level, int field)
    {
        if (m_levelInfo.Length == 0)
        {
            return 0;
        }
        if (level < 0)
        {
            level = 0;
        }
        if (level >= m_levelInfo.Length)
        {
            level = m_levelInfo.Length - 1;
        }
        int[] values = m_levelInfo[level];
        if (values == null || field < 0 || field >= values.Length)
        {
            return 0;
        }
        return values[field];
    }
}
