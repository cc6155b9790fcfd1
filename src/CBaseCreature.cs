/*
 * Holds a game creature's runtime state and keeps it in step with server packets. The state covers
 * identity, base and temporary attribute arrays, a bit-flag state word, server positions, skills
 * and buffs, containers, pets, gem slots and team requests. Init copies a role template,
 * InitContainer creates the backpack, equipment box and skill container, and InitRoleSkill builds
 * the skill copies. The Read* methods then parse packet fields in a fixed order that must match
 * the sender. An attribute's effective value is its base plus its temporary part. Stat bonuses
 * from gems, servants and gem sets are added and later removed in matched pairs, so the removal
 * must use the same inputs as the addition.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CBaseCreature : IcBaseEntity, IcSlotObject
{
    /// <summary>
    /// Runtime instance id, returned by GetId. ReadChatInfo fills it from a 32-bit int and
    /// WriteChatInfo truncates it back to int.
    /// </summary>
    public long m_iId;
    /// <summary>
    /// Template type id, taken from the role info in Init. IsServantBot, IsServantModelRole and
    /// GetServantTypeId classify the creature by comparing it against enum ranges.
    /// </summary>
    protected int m_iTypeId;
    public int m_iBornTypeId;    // 人物出生时的TypeId
    /// <summary>
    /// Creature category. ReadSeeInfo uses it to choose which type-specific fields follow in the
    /// packet, and GetAttackSpeed uses it to detect players.
    /// </summary>
    protected ERoleType m_PlayerType;
    public int m_iDataId;      // 标示玩家ID
    public int m_iHandleId;    // 地图中使用的Id, 物件放置使用
    /// <summary>
    /// 64-bit set of state flags. IsStateAttr tests whether any bit overlaps a mask. ReadSeeInfo
    /// and ReadChatInfo load it from a 32-bit int, which is sign-extended into this long.
    /// </summary>
    protected long m_StateAttr;
    /// <summary>
    /// Base attributes indexed by IPD values. Init and the CopyAttr overloads overwrite the first
    /// ROLE_ATTR_BYTE bytes of it with a block byte copy.
    /// </summary>
    protected int[] m_attr;
    /// <summary>
    /// Temporary attribute additions with the same indexing as m_attr. GetValidAttr adds them to
    /// the base, and gem, servant and buff code adjusts them with AddTmpAttr.
    /// </summary>
    protected int[] m_tmpAttr;
    /// <summary>
    /// HP held as decimal text. GetAttr reads HP from this string instead of from m_attr, so any
    /// direct write to m_attr[HP] must also rewrite this string, as Init and CopyAttr do.
    /// </summary>
    protected string m_hpStr;
    protected string m_name;

    public int m_iMapId;
    public Vector3 m_initPosition;// 初始位置
    public Vector3 m_cachedPosition;// 缓存位置
    public Quaternion m_initRotation; // 初始方向/摄像头旋转用
    /// <summary>
    /// Grid coordinates read as shorts from ReadSeeInfo and ReadSnapShot. The scene manager turns
    /// them into the Vector3 positions below.
    /// </summary>
    public int m_serverPositionX; // 服务器上记录的当前X坐标
    public int m_serverPositionZ; // 服务器上记录的当前Z坐标
    public Vector3 m_serverPosition;// 根据服务器上记录的当前坐标 换算成的当前Position
    public int m_serverDestinationEndX; // 服务器上记录的目标X坐标
    public int m_serverDestinationEndZ; // 服务器上记录的目标Z坐标
    public Vector3 m_serverDestinationEnd;// 根据服务器上记录的目标坐标 换算成的目标Position
    /// <summary>
    /// ReadSnapShot sets this to true once a snapshot brings a destination that differs from the
    /// previous one. Nothing in this class clears it again.
    /// </summary>
    protected bool m_bDestinationInit; // 是否已设置过目标坐标，用来做移动同步用
    /// <summary>
    /// Multiplier applied by GetSpeed, GetTurningSpeedRun, GetTurningTimeAttack and GetAttackSpeed.
    /// The default of 1 leaves their results unchanged.
    /// </summary>
    public float m_roleSpeedRate = 1.0f;

    protected IcRoleShowData m_roleShowData;       // 小人是RoleData内的一个属性，装备是在这里的Model数据。
    protected IcRoleShowData m_modelShowData;      // 代替模型用的模型数据
    protected string m_footStep;

    /// <summary>
    /// Skills the creature can use. InitRoleSkill fills it with copies of the template's skills, or
    /// InitBornSkill fills it from the skill container, and ClearAllSkill empties it.
    /// </summary>
    public List<CBaseSkill> m_oUseSkill;
    public List<stHpTriggerSkillInfo> m_pHpTriggerSkill;	// 血量触发技能
    /// <summary>
    /// The dead, react and impact skills are per-creature copies made in InitRoleSkill, or null
    /// when the template has none.
    /// </summary>
    protected CBaseSkill m_pDeadSkill;
    protected CBaseSkill m_pReactSkill;
    protected CBaseSkill m_pImpactSkill;
    /////////////////////////////////////////////////////////////////////////////
    protected CIsContainer m_pBackPack;
    protected CIsEquipmentBox m_pEquipment;
    protected CSkillContainer m_pSkillpack;

    // for dead
    protected bool m_bAlreadyDead;
    /// <summary>
    /// Death flag set from outside this class. IsAttackState, IsMoveState and IsSkillState reject
    /// the creature when it is true, whatever its HP.
    /// </summary>
    public bool m_bServerDead;

    // 用于召唤技能
    public bool m_bIsClientSummonRole = false;// 是否是召唤技能 客户端召唤出来的角色
    public long m_serverSummonRoleId = -1;	// 对应服务器端创建的角色， 客户端技能释放后，需要这个信息来和 服务器端创建的角色进行关联，才能在服务器端更新属性

    // 用于宠物：
    private List<IcRole> m_pets;//就像buf一样

    // 用于公会城主：
    public int m_iGuildId = 0;		//公会ID
    public int m_iEnemyGuildId = 0;	//公会战的时候对手的公会ID
    /// <summary>
    /// Backing field for the guildName property, whose setter refreshes titles when the value
    /// changes.
    /// </summary>
    private string mGuildName;		//公会名

    // for team battle
    public int m_iZhenIndex;

    /// <summary>
    /// Pending HP changes. TryShowDamage adds them up to predict the HP that will be shown.
    /// </summary>
    protected List<IcHpEvent> m_hpEvents;

    /// <summary>
    /// The AI control flags keep one level of history. SetControlledByAI saves the previous value,
    /// and RestoreControlledByAI brings back only that saved value.
    /// </summary>
    protected bool m_bControlledByAI = true;
    protected bool m_bLastControlledByAI = true;
    protected bool m_bAIInDrama = false;

    public float m_extraSpeed = 0;

    /// <summary>
    /// Both dictionaries are scanned by RemoveEffectGroup, which resets the start time of the
    /// skills in a group.
    /// </summary>
    protected Dictionary<int, CBaseSkill> m_effectList;		// 增/减 速度,buf
    protected Dictionary<int, CBaseSkill> m_effectListNew;		// 指定效果
    public IcTeam m_team;
    /// <summary>
    /// Set by ChangeHelpServant when a servant is attached. LevelUp checks it together with
    /// m_iHelpIndex to re-apply the servant's bonus to its host.
    /// </summary>
    public CBaseCreature m_pHoster;       // 附加在上面的宠物的主人
    public int m_iHelpIndex = -1;        // 附加宠物在主人的位置索引
    [HideInInspector]
    public bool m_bSyncByBeginSee = false;
    [HideInInspector]
    public CBaseCreature m_killedBy;

    /// <summary>
    /// Bit flags tested and changed through IsDayState and SetDayState. ReadServantAddInfo loads
    /// them as one int.
    /// </summary>
    public int m_iDayState;           // 32位，伙伴状态
    protected IcRoleInfo m_roleInfo;  // 当前角色的数据
    public int m_iVipLvl;//vip等级
    /// <summary>
    /// IsYuanZheng reports true when this is zero or negative.
    /// </summary>
    public sbyte m_iYzHpPercentage;
    public int m_iMonterIndex;
    public sbyte m_iZhuHunFail;
    public int m_iJunXianId;

    /// <summary>
    /// Reads m_roleInfo without a null check, so Init must already have succeeded.
    /// </summary>
    public string IconSprite
    {
        get
        {
            return m_roleInfo.IconSprite;
        }
    }

    public string Text
    {
        get
        {
            return string.Empty;
        }
    }

    public eSlotType Type
    {
        get
        {
            return eSlotType.Hero;
        }
    }

    public long GetId()
    {
        return m_iId;
    }
    public void SetId(long id)
    {
        m_iId = id;
    }

    /// <summary>
    /// HP is parsed from m_hpStr. Any other index is read straight from m_attr. The index must be
    /// within the array.
    /// </summary>
    public int GetAttr(int idx)
    {
        int v = m_attr[idx];
        if (idx == (int)IPD.HP)
        {
            v = CUtil.ParseInt(m_hpStr);
        }
        return v;
    }
    /// <summary>
    /// Writes the base value and, for HP, also rewrites the text copy so that GetAttr returns the
    /// new value.
    /// </summary>
    public void SetAttr(int idx, int value)
    {
        m_attr[idx] = value;
        if (idx == (int)IPD.HP)
        {
            m_hpStr = value.ToString();
        }
    }
    /// <summary>
    /// For HP, the string is read before it is updated, so it still holds the old value. Example:
    /// text "100" and add -30 give m_attr[HP] minus 30, GetAttr returns 100, hp becomes 70 and the
    /// text becomes "70".
    /// </summary>
    public void AddAttr(int idx, int add)
    {
        m_attr[idx] += add;
        if (idx == (int)IPD.HP)
        {
            int hp = GetAttr(idx);
            hp += add;
            m_hpStr = hp.ToString();
        }
    }

    public int GetTmpAttr(int idx)
    {
        return m_tmpAttr[idx];
    }
    public void SetTmpAttr(int idx, int value)
    {
        m_tmpAttr[idx] = value;
    }
    public void AddTmpAttr(int idx, int add)
    {
        m_tmpAttr[idx] += add;
    }
    /// <summary>
    /// Effective value, base plus temporary. For HP the base part comes from the text copy.
    /// </summary>
    public int GetValidAttr(int attr)
    {
        return GetAttr(attr) + m_tmpAttr[attr];
    }

    /// <summary>
    /// Treats the attribute as a bit mask and is true when any bit of v is set in it. Example:
    /// attribute 6 and v 2 give true, and v 1 gives false. An attribute of 0 is always false.
    /// </summary>
    public bool IsAttr(int index, int v)
    {
        int attr = GetAttr(index);
        if (attr == 0) return false;
        return (v & attr) != 0 ? true : false;
    }
    public bool IsTmpAttr(int index, int v)
    {
        int attr = GetTmpAttr(index);
        if (attr == 0) return false;
        return (v & attr) != 0 ? true : false;
    }

    /// <summary>
    /// True when v and the state word share at least one bit. It is not a check that every bit of v
    /// is set.
    /// </summary>
    public bool IsStateAttr(long v)
    {
        long attr = v & m_StateAttr;

        return attr != 0 ? true : false;
    }
    /// <summary>
    /// Sets the bits of v, or clears them when bAdd is false. Example: state 0b1011 with v 0b0010
    /// cleared gives 0b1001.
    /// </summary>
    public void SetStateAttr(long v, bool bAdd)
    {
        if (bAdd) m_StateAttr |= v;
        else { v = ~v; m_StateAttr &= v; }
    }

    /// <summary>
    /// Replaces the whole state word, dropping every earlier flag.
    /// </summary>
    public void SetStateAttr(long v)
    {
        m_StateAttr = v;
    }
    public void ClearStateAttr()
    {
        m_StateAttr = 0;
    }
    public long GetStateAttr()
    {
        return m_StateAttr;
    }

    /// <summary>
    /// Predicts the outcome of an HP change without applying it. It returns 0 when a loss would
    /// reach 0 or below, 1 when a gain (num 0 counts as a gain) would reach the effective maximum,
    /// and 2 otherwise. Example: HP 50 and max 100 give 0 for -60, 1 for +50 and 2 for +10.
    /// </summary>
    public int TryAddHp(int num)
    {
        int hp = GetAttr((int)IPD.HP) + num;
        if (num < 0)
        {
            if (hp <= 0)
            {
                return 0;
            }
        }
        else
        {
            if (hp >= GetValidAttr((int)IPD.MAX_HP))
            {
                return 1;
            }
        }
        return 2;
    }

    /// <summary>
    /// Applies the change, then clamps HP to 0 or to the effective maximum, which includes
    /// temporary MAX_HP. It returns the same codes as TryAddHp. Example: HP 90, max 100 and +30
    /// store 100 and return 1.
    /// </summary>
    public int AddHp(int num)
    {
        AddAttr((int)IPD.HP, num);
        int hp = GetAttr((int)IPD.HP);
        if (num < 0)
        {
            if (hp <= 0)
            {
                SetAttr((int)IPD.HP, 0);
                return 0;
            }
        }
        else
        {
            if (hp >= GetValidAttr((int)IPD.MAX_HP))
            {
                SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
                return 1;
            }
        }
        return 2;
    }

    /// <summary>
    /// The cap is compared with the current level before the add, then the level rises by iAddlvl,
    /// base stats are recomputed and experience is reset to 0. It returns false only when the level
    /// is already at the cap.
    /// </summary>
    public virtual bool LevelUp(int iAddlvl = 1)
    {
        if (GetAttr((int)IPD.LEVEL) >= CRoleManager.MAX_PLAYER_LEVEL)
            return false;
        
        AddAttr((int)IPD.LEVEL, iAddlvl);
        // The host's bonus is computed from this servant's effective stats. Detaching before
        // CountAttr and re-attaching after it makes the host remove the old amount and add the new
        // one. Recounting in between without this would leave a mismatch in the host's temporary
        // attributes.
        if (m_pHoster != null && m_iHelpIndex >= 0)
        {
            m_pHoster.AttachOrDetachServant(false, this);
            CountAttr();
            m_pHoster.AttachOrDetachServant(true, this);
        }
        else
        {
            CountAttr();
        }
        SetAttr((int)IPD.LEVEL_EXP, 0);
        // Sets the role level-up flag on the common UI manager when this creature is the main
        // role's born servant.
        if (m_iDataId == CGameWorld.MainRole().m_iBornServantDataId)
        {
            IcCommonUIManager.Instance.IsRoleLevelUp = true;
        }
        return true;
    }
    /// <summary>
    /// Rebuilds base combat stats from the level table for metier 1..3 and level 1..90. It returns
    /// without changes outside those ranges. Each counted attribute is the table value times the
    /// fastness coefficient, plus a quality share of the row at index 29, plus an optional
    /// hidden-coefficient adjustment. Favor and ZhuHun effects are then added, and HP is refilled
    /// to the effective maximum.
    /// </summary>
    public void CountAttr()
    {
        int iMetier = GetAttr((int)IPD.METIER) - 1;
        if (iMetier < 0 || iMetier >= 3) return;

        int iLvl = GetAttr((int)IPD.LEVEL) - 1;
        if (iLvl < 0 || iLvl >= 90) return;

        int iFastaness = GetAttr((int)IPD.FASTANESS);
        if (iFastaness < 0) iFastaness = 0;
        // Percentage multiplier that grows with fastness. Example: fastness 2 gives 100 + 5*2*10 =
        // 200, so a table value of 40 becomes 40*200/100 = 80. A negative fastness is treated as
        // 0.
        int iFastCoeff = (100 + (iFastaness + 3) * iFastaness * 10);
        float iQualityCoeff = CRoleManager.GetQualityAddCoef(GetAttr((int)IPD.QUALITY));

        int iHiddenCoef = GetHiddenCoefficient();

        for (int i = 0; i < CRoleDefine.IPD_AUGM_NUM; ++i)
        {
            SetAttr(CRoleDefine.g_iCountAttrIndex[i], CRoleManager.g_LevelAttr[iMetier][iLvl][i] * iFastCoeff / 100);
            // The quality bonus always uses the table row at index 29 and does not depend on the
            // current level.
            AddAttr(CRoleDefine.g_iCountAttrIndex[i], (int)(CRoleManager.g_LevelAttr[iMetier][29][i] * iQualityCoeff / 100));
            // Only applied when the template's hidden coefficient differs from the default
            // constant. The value just set is then scaled by the difference divided by FACTOR.
            if(iHiddenCoef != CRoleDefine.HIDDEN_COEFFICIENT)
            {
                AddAttr(CRoleDefine.g_iCountAttrIndex[i], GetAttr(CRoleDefine.g_iCountAttrIndex[i]) * (iHiddenCoef - CRoleDefine.HIDDEN_COEFFICIENT) / CRoleDefine.FACTOR);
            }
        }
        // Range attack starts as a copy of attack, so both get the same base before their own
        // augments.
        SetAttr((int)IPD.RANGE_ATTACK, GetAttr((int)IPD.ATTACK));

        int iHpAugment = 0;
        int iAttackAugment = 0;
        int iMAttackAugment = 0;
        int iDefAugment = 0;
        int iMDefAugment = 0;

        int iFavor = GetAttr((int)IPD.FAVOR);
        if (iFavor > 0)
        {
            stAffect pTmpAffect = CGameWorld.GetAffectManger().GetFavorAffect(iMetier + 1, iFavor);
            if (pTmpAffect != null)
            {
                iHpAugment += pTmpAffect.iHpAugm;
                iAttackAugment += pTmpAffect.iAttackAugm;
                // The magic-attack augment takes the effect's attack augment, the same value added
                // to attack.
                iMAttackAugment += pTmpAffect.iAttackAugm;
                iDefAugment += pTmpAffect.iDefAugm;
                iMDefAugment += pTmpAffect.iMagicDefen;
            }
        }

        int iZhuHun = GetAttr((int)IPD.ZHUHUN);
        if (iZhuHun > 0)
        {
            stAffect pTmpAffect = CGameWorld.GetAffectManger().GetZhuHunAffect(iMetier + 1, iZhuHun);
            if (pTmpAffect != null)
            {
                iHpAugment += pTmpAffect.iHpAugm;
                iAttackAugment += pTmpAffect.iAttackAugm;
                iMAttackAugment += pTmpAffect.iAttackAugm;
                iDefAugment += pTmpAffect.iDefAugm;
                iMDefAugment += pTmpAffect.iMagicDefen;
            }
        }

        AddAttr((int)IPD.ATTACK, iAttackAugment);
        AddAttr((int)IPD.RANGE_ATTACK, iMAttackAugment);
        AddAttr((int)IPD.DEFENCE, iDefAugment);
        AddAttr((int)IPD.M_DEFENCE, iMDefAugment);
        AddAttr((int)IPD.MAX_HP, iHpAugment);
        // Leaves HP at the full effective maximum, so any earlier damage is not kept.
        SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
    }
    /// <summary>
    /// Scales the base and temporary counted attributes, MAX_HP and range attack (rebuilt from
    /// attack) by iMultiple, truncating each product to int. Example: attack 100 with 1.5 gives
    /// 150. HP is then set to the larger of FACTOR and the new effective maximum.
    /// </summary>
    public void ChangeFightAttr(float iMultiple)
    {
        for (int i = 0; i < CRoleDefine.IPD_AUGM_NUM; ++i)
        {
            SetAttr(CRoleDefine.g_iCountAttrIndex[i], (int)(GetAttr(CRoleDefine.g_iCountAttrIndex[i]) * iMultiple));
            SetTmpAttr(CRoleDefine.g_iCountAttrIndex[i], (int)(GetTmpAttr(CRoleDefine.g_iCountAttrIndex[i]) * iMultiple));
        }
        SetAttr((int)IPD.RANGE_ATTACK, (int)(GetAttr((int)IPD.ATTACK) * iMultiple));
        SetTmpAttr((int)IPD.RANGE_ATTACK, (int)(GetTmpAttr((int)IPD.ATTACK) * iMultiple));
        SetAttr((int)IPD.MAX_HP, (int)(GetAttr((int)IPD.MAX_HP) * iMultiple));
        SetTmpAttr((int)IPD.MAX_HP, (int)(GetTmpAttr((int)IPD.MAX_HP) * iMultiple));
        SetAttr((int)IPD.HP, Mathf.Max(CRoleDefine.FACTOR, GetValidAttr((int)IPD.MAX_HP)));
    }
    public void ShowChngeLog()
    {
    }

    /// <summary>
    /// Returns magic defence for metier 3 and physical defence for metiers 1 and 2, both effective
    /// values. Any other metier gives 0.
    /// </summary>
    public int GetDefine()
    {
        int metier = GetAttr((int)IPD.METIER);
        // 目前只为，魔法|远攻|近攻三种职业服务
        if (metier <= 0 || metier >= 4) return 0;
        if (metier == 3) return GetValidAttr((int)IPD.M_DEFENCE);
        return GetValidAttr((int)IPD.DEFENCE);
    }

    public string GetName()
    {
        return m_name;
    }

    /// <summary>
    /// Wraps the name in a color markup tag. BracketsName wraps it in the same tag with square
    /// brackets around it.
    /// </summary>
    public string QualityName
    {
        get
        {
            return string.Format("[00ffff]{0}[-]", m_name);
        }
    }

    public string BracketsName
    {
        get
        {
            return string.Format("[00ffff][{0}][-]", m_name);
        }
    }

    /// <summary>
    /// When this creature is an IcRole with a HUD, the HUD is told to reload the name after it
    /// changes.
    /// </summary>
    public void SetName(string name)
    {
        m_name = name;
		IcRole role = this as IcRole;
		if(role != null)
		{
			IcRoleHud hud = role.m_hud;
			if(hud != null)
			{
				hud.ResetName();
			}
		}
    }
    public string GetLogName()
    {
        return (GetName());
    }

    /// <summary>
    /// HP as a truncated percentage of the effective maximum. Example: HP 37 and max 120 give 30. A
    /// maximum of 0 or less gives 100. HP above the maximum gives more than 100.
    /// </summary>
    public int GetHpRate()
    {
        float hpRate = 100;
        int iHp = GetValidAttr((int)IPD.MAX_HP);
        if (iHp > 0)
        {
            hpRate = (float)GetAttr((int)IPD.HP) / iHp * 100;
        }
        return (int)hpRate;
    }

    // ------------------------------------------------------------------------------------------------
    // 技能相关的方法
    // ------------------------------------------------------------------------------------------------
    public bool IsDeadSkill(int skillId)
    {
        if (m_pDeadSkill != null && m_pDeadSkill.m_iTypeId == skillId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks through the template's ordinary, active and passive skill lists for every index from
    /// ESI_BornSkill to ESI_PassiveSkill. Ids below 1 are rejected first, because an empty slot
    /// reads as 0.
    /// </summary>
    public bool IsServantSkill(int iId)
    {
        if (iId < 1) return false;

        for (int i = (int)ESkillIndex.ESI_BornSkill; i <= (int)ESkillIndex.ESI_PassiveSkill; ++i)
        {
            if (iId == GetOrdinarySkill(i) || iId == GetActiveSkill(i) || iId == GetPassiveSkill(i))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Zero slots are skipped, so id 0 never matches. IsPassiveSkill follows the same pattern for
    /// the passive list.
    /// </summary>
    public bool IsOrdinarySkill(int iSkillId)
    {
        for (int i = (int)ESkillIndex.ESI_BornSkill; i <= (int)ESkillIndex.ESI_PassiveSkill; ++i)
        {
            if (GetOrdinarySkill(i) != 0 && iSkillId == GetOrdinarySkill(i))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsPassiveSkill(int iSkillId)
    {
        for (int i = (int)ESkillIndex.ESI_BornSkill; i <= (int)ESkillIndex.ESI_PassiveSkill; ++i)
        {
            if (GetPassiveSkill(i) != 0 && iSkillId == GetPassiveSkill(i))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first index whose active skill matches, or -1 when none does.
    /// </summary>
    public int GetActiveSkillIndex(int iSkillId)
    {
        for (int i = (int)ESkillIndex.ESI_BornSkill; i <= (int)ESkillIndex.ESI_PassiveSkill; ++i)
        {
            if (GetActiveSkill(i) != 0 && iSkillId == GetActiveSkill(i))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clears both the skill container, when present, and the use list.
    /// </summary>
    public void ClearAllSkill()
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.Clear();
        }
        m_oUseSkill.Clear();
    }

    // 召唤技能用
    public CBaseSkill FindSkill(int id)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.FindSkill(id);
        }
        return null;
    }

    /// <summary>
    /// Checks the global skill template against the level requirement, the metier (0 allows any)
    /// and the prerequisite skill, which must already be in this creature's container. It returns
    /// the shared template without learning it, or null when any check fails.
    /// </summary>
    public CBaseSkill TryLearnSkill(int iId)
    {
        CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(iId);

        if (skill == null) return null;

        int iMSkillLvl = skill.m_pAttrInfo.GetLevelInfo((int)ESkillLevOffset.ESLO_NeedLevel, 0);
        if (GetAttr((int)IPD.LEVEL) < iMSkillLvl)
        {
            return null;
        }

        if (skill.m_pAttrInfo.m_iMetier != 0 && skill.m_pAttrInfo.m_iMetier != GetAttr((int)IPD.METIER))
        {
            return null;
        }

        int iQTId = skill.m_pAttrInfo.m_iQianTiSkillId;
        if (iQTId != 0 && FindSkill(iQTId) == null)
        {
            return null;
        }
        return skill;
    }

    // 动作相关的方法 member function impl
    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetAnimatorStateInfo(eState);
        }
        return null;
    }

    // ------------------------------------------------------------------------------------------------
    // 复制集合
    // ------------------------------------------------------------------------------------------------
    public bool CopyRole(CBaseCreature pTmp)
    {
        if (!(bool)pTmp)
        {
            return false;
        }
        // 添加动态资源路径的拷贝：
        if (!Init(pTmp.GetRoleInfo()))
        {
            return false;
        }
        m_iHandleId = pTmp.m_iHandleId;
        m_StateAttr = pTmp.m_StateAttr;
        CopyAttr(pTmp);
        m_name = pTmp.GetName();
        return true;
    }

    /// <summary>
    /// Switches to another template while keeping current HP, born type id, name and player type.
    /// Init would otherwise overwrite all four, so they are saved first and restored after.
    /// </summary>
    public bool CopyChangeRole(IcRoleInfo pTmp)
    {
        if (!(bool)pTmp)
        {
            return false;
        }
        int iCurHp = this.GetAttr((int)IPD.HP);
        int iBornTypeId = m_iBornTypeId;
        string strName = m_name;
        ERoleType type = m_PlayerType;
        // 添加动态资源路径的拷贝：
        if (!Init(pTmp))
        {
            return false;
        }
        // 新的
        SetAttr((int)IPD.HP, iCurHp);
        m_iBornTypeId = iBornTypeId;
        m_name = strName;
        m_PlayerType = type;
        return true;
    }
    public bool CopyAttr(CBaseCreature pTmp)
    {
        if (!(bool)pTmp)
        {
            return false;
        }
        // The length is ROLE_ATTR_BYTE bytes, not an element count. The HP text is copied
        // separately because it lives outside the arrays.
        System.Buffer.BlockCopy(pTmp.m_attr, 0, m_attr, 0, CRoleDefine.ROLE_ATTR_BYTE);
        System.Buffer.BlockCopy(pTmp.m_tmpAttr, 0, m_tmpAttr, 0, CRoleDefine.ROLE_ATTR_BYTE);
        m_hpStr = pTmp.m_hpStr;
        return true;
    }

    public bool CopyAttr(IcRoleInfo pTmp)
    {
        if (!(bool)pTmp)
        {
            return false;
        }
        System.Buffer.BlockCopy(pTmp.GetAttr(), 0, m_attr, 0, CRoleDefine.ROLE_ATTR_BYTE);
        System.Buffer.BlockCopy(pTmp.GetTmpAttr(), 0, m_tmpAttr, 0, CRoleDefine.ROLE_ATTR_BYTE);
        // The template carries no HP text, so it is rebuilt from the copied base value.
        m_hpStr = m_attr[(int)IPD.HP].ToString();
        return true;
    }
    // ------------------------------------------------------------------------------------------------
    //  背包相关的方法：
    //      只有自己能使用的东西，比如装备
    // ------------------------------------------------------------------------------------------------
    public CIsContainer GetBackPack()
    {
        return m_pBackPack;
    }
    public CIsEquipmentBox GetEquipBox()
    {
        return m_pEquipment;
    }
    /// <summary>
    /// Maps ITEM_EQUIP to the equipment box and ITEM_PACK to the backpack. Any other value gives
    /// null.
    /// </summary>
    public CIsContainer GetItemContainer(EItemContainer con)
    {
        switch (con)
        {
            case EItemContainer.ITEM_EQUIP:
                return m_pEquipment;
            case EItemContainer.ITEM_PACK:
                return m_pBackPack;
        }
        return null;
    }

    /// <summary>
    /// Skips everything when the skill container already exists. A first call with bAddBackPack
    /// false therefore leaves the creature without a backpack for good, because later calls return
    /// early.
    /// </summary>
    public void InitContainer(bool bAddBackPack = true)
    {
        if (m_pSkillpack != null)
        {
            return;
        }
        if (bAddBackPack)
        {
            m_pBackPack = new CIsContainer(5, 20, this);
        }
        m_pEquipment = new CIsEquipmentBox(this);
        m_pSkillpack = new CSkillContainer(this as IcRole);
    }
    // 反序列化：
    public bool UpdateItem(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        int type = pPacket.ReadSByte();
        int port = pPacket.ReadSByte();
        CIsContainer con = GetItemContainer((EItemContainer)type);
        if (con != null)
        {
            con.ReadUpdate(port, pPacket);
            switch ((EItemContainer)type)
            {
                case EItemContainer.ITEM_EQUIP:
                    {
                        CountAttr();
                    }
                    break;
                case EItemContainer.ITEM_PACK:
                    break;
                case EItemContainer.ITEM_SELL:
                    break;
                default:
                    break;
            }
        }
        return true;
    }
    /// <summary>
    /// ITEM_NULL counts as success without storing the item. Otherwise it fails on a null item or
    /// item data, a missing container or a rejected append.
    /// </summary>
    public bool AddItem(CIsObject item, EItemContainer con)
    {
        if (item == null || item.QueryItem() == null)
        {
            return false;
        }
        if (con == EItemContainer.ITEM_NULL)
        {
            return true;
        }
        CIsContainer pCon = GetItemContainer(con);
        if (pCon == null)
        {
            return false;
        }
        if (!pCon.Append(item))
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Returns 0 when there is no backpack.
    /// </summary>
    public int GetEmptyItemCount()
    {
        if (m_pBackPack == null)
        {
            return 0;
        }
        return m_pBackPack.GetEmptyItemCount();
    }

    //---------------------------------------------
    //  技能部分
    //---------------------------------------------
    public CSkillContainer GetPSkill()
    {
        return m_pSkillpack;
    }

    public eGCError LearnSkill(int skillId)
    {
        return LearnSkill(skillId, 1);
    }
    /// <summary>
    /// Learns only when the container's pre-check passes. A failure logs a warning and returns
    /// egc_NULL. On success it refreshes the attribute panel, when one exists, and flags a
    /// skill-up. That UI refresh happens on every success, including born-skill setup and packet
    /// reads.
    /// </summary>
    public eGCError LearnSkill(int skillId, int skillLvl)
    {
        bool bSuccess = false;
        if (m_pSkillpack != null && m_pSkillpack.TryLearnSkill(skillId, skillLvl))
        {
            bSuccess = m_pSkillpack.LearnSkill(skillId, skillLvl);
        }

        if (!bSuccess)
        {
            IcLog.LogWarning(string.Format("{0} LearnSkill {1} failed.", GetLogName(), skillId));
            return eGCError.egc_NULL;
        }

        IcAttributePanelManage attrManage = IcCommonUIManager.Instance.AttributePanelManage;
        if (attrManage != null)  // 技能升级成功提示
        {
            attrManage.RefreshPlayerInfo();
            attrManage.CloseWait();
            CGameWorld.GetUIDataManager().IsSkillUpSuccess = true;
        }

        return eGCError.egc_SUCCESS;
    }
    /// <summary>
    /// Rebuilds the skill set from the template's skill id slots. Each non-zero id is learned at
    /// level 1, and the instance held by the container is added to the use list.
    /// </summary>
    public void InitBornSkill()
    {
        ClearAllSkill();
        for (int i = (int)ESkillIndex.ESI_BornSkill; i <= (int)ESkillIndex.ESI_PassiveSkill; ++i)
        {
            AddBornUseSkill(GetOrdinarySkill(i));
            AddBornUseSkill(GetActiveSkill(i));
            AddBornUseSkill(GetPassiveSkill(i));
        }
    }

    private void AddBornUseSkill(int iSkillId)
    {
        if (iSkillId < 1) return;

        LearnSkill(iSkillId, 1);
        CBaseSkill skill = FindSkill(iSkillId);
        if (skill != null)
        {
            m_oUseSkill.Add(skill);
        }
    }

    public void AddBuf(CBaseSkill skill)
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.AddBuf(skill);
        }
    }

    /// <summary>
    /// Creates a server buff from the skill template and sets its level, remaining time, id and
    /// role state before adding it. An unknown type id is ignored silently. A failed creation is
    /// logged.
    /// </summary>
    public void AddServerBufSkill(int typeId, int lvl, int remainMilliSeconds, int skillId, int roleState)
    {
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(typeId);
        if (pSkill == null) return;
        IcSkillBufServer bufSkill = pSkill.CreateServerBufSkill(this as IcRole);
        if (bufSkill != null)
        {
            bufSkill.LevelUp(lvl);
            bufSkill.m_remainMilliSeconds = remainMilliSeconds;
            bufSkill.m_oId = skillId;
            bufSkill.m_roleState = roleState;
            AddBuf(bufSkill);
        }
        else
        {
            IcLog.LogError(string.Format("CreateServerBufSkill failed, skillTypeId = {0}.", typeId));
        }
    }

    /// <summary>
    /// The buff lookups below delegate to the skill container and return null when there is none.
    /// DeleteBuf does nothing in that case.
    /// </summary>
    public CBaseSkill[] SearchBufOfOtherEven(int otherEven)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.SearchBufOfOtherEven(otherEven);
        }
        return null;
    }

    public CBaseSkill FindBuf(long iSkillId)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.FindLoopSkill(iSkillId);
        }
        return null;
    }
    public CBaseSkill FindBufByTypeId(int iTypeId)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.FindLoopSkillByTypeId(iTypeId);
        }
        return null;
    }
    public CBaseSkill FindBufByOtherEven(int otherEven)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.FindLoopSkillByOtherEven(otherEven);
        }
        return null;
    }
    public CBaseSkill[] FindAllBufByOtherEven(int otherEven)
    {
        if (m_pSkillpack != null)
        {
            return m_pSkillpack.FindAllLoopSkillByOtherEven(otherEven);
        }
        return null;
    }
    public void DeleteBuf(long iSkillId)
    {
        if (m_pSkillpack != null)
        {
            m_pSkillpack.RemoveLoopSkill(iSkillId);
        }
    }

    public void ClearAttackedMe()
    {
    }

    public void ClearHideMoveBuf()
    {
        if (IsStateAttr((int)EStateAttr.ES_HIDE))
        {

        }
    }

    protected float GetCoolDown()
    {
        return 0.1f;
    }

    /// <summary>
    /// The dead flag always wins. HP only counts offline or on a client dungeon map. Online
    /// elsewhere, a creature at 0 HP still counts as alive until m_bServerDead or the dead flag is
    /// set.
    /// </summary>
    public bool IsAlive()
    {
        if (m_bAlreadyDead) return false;
        // 临时方法：需要通过玩法类型来判断
        if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
        {
            if (GetAttr((int)IPD.HP) <= 0) return false;
        }
        return true;
    }
    private const long TipStateForAttack = 155652L;
    /// <summary>
    /// False when any bit of the fixed state mask is set, when the creature is not alive, or when
    /// the server marked it dead. IsMoveState and IsSkillState use the same pattern with their own
    /// masks.
    /// </summary>
    public bool IsAttackState()
    {
        if (IsStateAttr(TipStateForAttack)) return false;

        if (!IsAlive()) return false;

        if (m_bServerDead) return false;

        return true;
    }

    /// <summary>
    /// The attack mode and move model from the template can forbid movement whatever the current
    /// state is.
    /// </summary>
    protected bool DoseRoleTypeCanMove()
    {
        if (GetAttackMode() == EAttackModel.EAM_ATTACK_NOMOVE) return false;
        if (GetMoveModel() == EMoveModel.EMoveModel_Unable) return false;
        return true;
    }

    private const long TipStateForMove = 319492L;
    public bool IsMoveState()
    {
        if (!DoseRoleTypeCanMove())
        {
            return false;
        }
        if (IsStateAttr(TipStateForMove)) return false;
        if (!IsAlive()) return false;
        if (m_bServerDead) return false;

        return true;
    }

    private const long TipStateForSkill = 25092L;
    public bool IsSkillState()
    {
        long tipState = TipStateForSkill;
        if (IsStateAttr(tipState)) return false;
        if (!IsAlive()) return false;
        if (m_bServerDead) return false;

        return true;
    }

    // ------------------------------------------------------------------------------------------------
    // 宠物
    // ------------------------------------------------------------------------------------------------
    public IcRole CreatePet(int iRoleType, long iRoleId, bool servant = false)
    {
        IcRole role = CGameWorld.GetRoleManager().CreateRole(iRoleType, iRoleId, false, servant, true);
        if (role != null)
        {
            AddPet(role);
        }

        return role;
    }
    public void AddPet(IcRole role)
    {
        if (role == null)
        {
            return;
        }

        m_pets.Add(role);
    }

    /// <summary>
    /// Removes a pet whose type matches from the list before calling Dead(false) on it.
    /// </summary>
    public void DeletePet(int iRoleType)
    {
        for (int i = 0; i < m_pets.Count; ++i)
        {
            IcRole role = m_pets[i];
            if (role != null && role.GetTypeId() == iRoleType)
            {
                RemovePet(role);
                role.Dead(false);
            }
        }
    }

    public void RemovePet(IcRole role)
    {
        if (role == null)
        {
            return;
        }

        m_pets.Remove(role);
    }

    // for test
    public List<IcRole> GetAllPets()
    {
        return m_pets;
    }


    // ------------------------------------------------------------------------------------------------
    // 显示公会名
    //		服务器发来关联信息之后，给身上的公会ID设置信息
    // ------------------------------------------------------------------------------------------------

    public string guildName
    {
        get { return mGuildName; }
        set
        {
            if (mGuildName != value)
            {
				mGuildName = value;

                IcPlayer player = this as IcPlayer;
                if (player != null)
                {
                    IcRole role = CGameWorld.FightRole();
                    if (role != null)
                    {
                        role.UpdateTitle();
                    }
                }
                else
                {
                    IcRole role = this as IcRole;
                    if (role != null)
                    {
                        role.UpdateTitle();
                    }
                }
            }
        }
    }
    // ------------------------------------------------------------------------------------------------
    // 解析信息
    // ------------------------------------------------------------------------------------------------
    public bool ReadSeeInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        m_serverPositionX = pPacket.ReadShort();
        m_serverPositionZ = pPacket.ReadShort();
        m_initPosition = CGameWorld.GetSceneManager().GetPosition(m_serverPositionX, m_serverPositionZ);
        // sqrMagnitude below 1 means the position is less than one unit from the origin, and that
        // case is logged as an error.
        if ((m_initPosition - Vector3.zero).sqrMagnitude < 1f)
        {
            IcLog.LogError(string.Format("role {0} initPosition = {1}, in ReadSeeInfo.", GetLogName(), m_initPosition));
        }
        m_serverPosition = m_initPosition;
        // The destination starts equal to the current position, so no move is pending until
        // ReadSnapShot brings a different one.
        m_serverDestinationEndX = m_serverPositionX;
        m_serverDestinationEndZ = m_serverPositionZ;
        {
            int iTmp = 0;
            iTmp = pPacket.ReadSByte();
            SetAttr((int)IPD.ROLE_IMAGE, iTmp);
            iTmp = pPacket.ReadInt();
            SetAttr((int)IPD.FORCE, iTmp);
            int stateMask = pPacket.ReadSByte();
            if (CUtil.IsBitSet(stateMask, (int)SEEMASK.TMP_ATTR_ID))
            {
                iTmp = pPacket.ReadSByte();
                SetTmpAttr((int)IPD.METIER, iTmp);
            }
            if (CUtil.IsBitSet(stateMask, (int)SEEMASK.FIGHT_POWER))
            {
                // The fight-power short is read to advance the packet position and is not stored.
                iTmp = pPacket.ReadShort();
            }
            if (CUtil.IsBitSet(stateMask, (int)SEEMASK.NONSEEING))
            {
                // The handle id selects map entity data. When that data is a role whose template
                // is a monster, the map registers this creature's id as a monster.
                m_iHandleId = pPacket.ReadShort();
                // entity data
                CBaseMap pm = CGameWorld.GetMap();
                if (pm != null)
                {
                    m_extraData = pm.GetEntityData(m_iHandleId);
                    if (m_extraData != null && m_extraData.entityType == eEntityType.role)
                    {
                        IcRoleInfo tmpInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_extraData.roleTypeId);
                        if (tmpInfo != null && tmpInfo.IsMonster(false))
                        {
                            pm.AddMonster(m_iId);
                        }
                    }
                }
            }
            if (GetAttackMode() == EAttackModel.EAM_AttackEachOther)
            {
                // Creatures in EAM_AttackEachOther mode carry two extra bytes that are skipped
                // here.
                pPacket.ReadSByte();
                pPacket.ReadSByte();
            }

            // 只要不是玩家，都要解析，因为服务器都有可能发送过来
            if (GetPlayerType() != ERoleType.EROLE_PLAYER)
            {
                stateMask = pPacket.ReadSByte();
                // This mask is tested with IPD index values as the bit positions.
                if (CUtil.IsBitSet(stateMask, (int)IPD.GUILD_ID))
                {
                    m_iGuildId = pPacket.ReadInt();
                }
                if (CUtil.IsBitSet(stateMask, (int)IPD.EMENY_ID))
                {
                    m_iEnemyGuildId = pPacket.ReadInt();
                }
            }

            int i = 0, count = 0, skillId = 0, lvl = 0, remainTime = 0, over = 0, roleState = 0;
            ERoleType tmode = GetPlayerType();
            switch (tmode)
            {
                case ERoleType.EROLE_PET:
                    int iLvl = pPacket.ReadShort();
                    SetAttr((int)IPD.LEVEL, iLvl);
                    CountAttr();
                    break;
                case ERoleType.EROLE_SERVANT:
                    IcLog.LogWarning("TODO : ReadSeeInfo for EROLE_SERVANT");
                    break;
                case ERoleType.EROLE_NPC:
                    int way = pPacket.ReadShort();
                    // The short is taken as degrees of rotation about the up axis.
                    m_initRotation = Quaternion.AngleAxis(way, Vector3.up);
                    switch (GetAttackMode())
                    {
                        case EAttackModel.EAM_XINYANG_JUDIAN:
                            guildName = pPacket.ReadString();
                            // The display name is built from a localized label and the guild name
                            // just read.
                            m_name = string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), guildName);
                            m_iGuildId = pPacket.ReadInt();
                            if (IcCommonUIManager.Instance.FightUIMessageManage != null)
                            {
                                IcCommonUIManager.Instance.FightUIMessageManage.InitBossInfo(this);
                            }
                            break;
                        case EAttackModel.EAM_TASK:
                            guildName = pPacket.ReadString();
                            break;
                        case EAttackModel.EAM_LIUYAN:
                        case EAttackModel.EAM_UNION_DOOR:
                        case EAttackModel.EAM_GUILD_QIZHI:
                            guildName = pPacket.ReadString();
                            break;
                        case EAttackModel.EAM_XUNLUO:
                            if (IsNpcDoType(CNPCInfo.TASKINFO))
                            {
                                guildName = pPacket.ReadString();
                            }
                            break;
                    }

                    // Bot servants carry a further block with name, level and attribute pairs.
                    if (IsServantBot()) // 机器人
                    {
                        ReadServantBotSeeInfo(pPacket);
                    }
                    break;
                case ERoleType.EROLE_BOSS:
                    ReadBossSeeInfo(pPacket);
                    break;
            }

            // Only 32 bits come from the packet, so the upper half of the state word follows the
            // sign of this int.
            m_StateAttr = pPacket.ReadInt();
            count = pPacket.ReadSByte();
            for (i = 0; i < count; ++i)
            {
                skillId = pPacket.ReadShort();
                lvl = pPacket.ReadSByte();
                remainTime = pPacket.ReadInt();
                over = pPacket.ReadInt();
                roleState = pPacket.ReadInt();
                AddServerBufSkill(skillId, lvl, remainTime, over, roleState);
            }

            // 信息增加一个流水id，防止添加重复的buf， 因为服务器是流式数据，可能出现添加重复的buff现象，而这些buf已经预处理加上了。
            {
                count = pPacket.ReadSByte();
                for (i = 0; i < count; ++i)
                {
                    skillId = pPacket.ReadShort();  // 技能类型,inner id
                    lvl = pPacket.ReadSByte();      // 技能等级
                    remainTime = pPacket.ReadInt(); // 剩余时间
                    over = pPacket.ReadInt();       // 对方id，流水ID
                    roleState = pPacket.ReadInt();
                    AddServerBufSkill(skillId, lvl, remainTime, over, roleState);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Mask 1 carries a skill-count short, seven skill pairs and a monster level index, of which
    /// only the level index is stored. Mask 2 carries one short. Both are read so that
    /// ReadSeeInfo's following reads stay aligned.
    /// </summary>
    private bool ReadBossSeeInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        {
            int stateMask = pPacket.ReadSByte();
            // 增加技能的读取
            if (stateMask == 1)
            {
                int iSkillNum = pPacket.ReadShort();
                for (int i = 0; i < 7; ++i)
                {
                    int skillId = pPacket.ReadShort();
                    int skillLvl = pPacket.ReadSByte();
                }

                int iLvl = pPacket.ReadShort();
                SetAttr((int)IPD.MON_LVL_INDEX, iLvl);
            }
            else if (stateMask == 2)
                // 增加boss归属者的读取
            {
                int iBelong = pPacket.ReadShort();
            }
        }
        return true;
    }

    public int LookFightingCapacity
    {
        get;
        set;
    }

    /// <summary>
    /// Fills a read-only view from a look packet: name, level, attack, defence, max HP, quality,
    /// star power and fighting capacity. It then learns the listed non-zero skills and passes the
    /// packet to the equipment box. It needs an equipment box.
    /// </summary>
    public bool ReadLookItem(CG_CmdPacket pPacket)
    {
        {
            m_name = pPacket.ReadString();
        }

        SetAttr((int)IPD.LEVEL, pPacket.ReadSByte());
        SetAttr((int)IPD.ATTACK, pPacket.ReadInt());
        SetAttr((int)IPD.DEFENCE, pPacket.ReadInt());
        SetAttr((int)IPD.MAX_HP, pPacket.ReadInt());
        SetAttr((int)IPD.QUALITY, pPacket.ReadSByte());
        SetAttr((int)IPD.POWER, pPacket.ReadSByte());
        LookFightingCapacity = pPacket.ReadInt();

        int skillNum = pPacket.ReadSByte();
        for (int i = 0; i < skillNum; ++i)
        {
            int skillId = pPacket.ReadShort();
            int lvl = pPacket.ReadSByte();
            if (skillId != 0)
            {
                LearnSkill(skillId, lvl);
            }
        }


        GetEquipBox().WriteLookItem(pPacket);

        return true;
    }

    /// <summary>
    /// SetName also refreshes the HUD. CountAttr runs first, and then the following reads overwrite
    /// attributes 0..15 and attack and range attack, in base/temporary pairs, with the server's
    /// values.
    /// </summary>
    private bool ReadServantBotSeeInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        {
            string tmp = pPacket.ReadString();
            SetName(tmp);
            int tmpLevel = pPacket.ReadSByte();
            SetAttr((int)IPD.LEVEL, tmpLevel);
            CountAttr();
            for (int i = 0; i <= 15; ++i)
            {
                SetAttr(i, pPacket.ReadInt());
                SetTmpAttr(i, pPacket.ReadInt());
            }
            SetAttr((int)IPD.ATTACK, pPacket.ReadInt());
            SetTmpAttr((int)IPD.ATTACK, pPacket.ReadInt());
            SetAttr((int)IPD.RANGE_ATTACK, pPacket.ReadInt());
            SetTmpAttr((int)IPD.RANGE_ATTACK, pPacket.ReadInt());
        }
        return true;
    }



    /// <summary>
    /// Copies the same attribute set that ReadServantBotSeeInfo reads, taken from another creature.
    /// </summary>
    private bool CopyAttrJiQiRen(CBaseCreature pTmp)
    {
        if (pTmp == null)
        {
            return false;
        }
        for (int i = 0; i <= 15; ++i)
        {
            SetAttr(i, pTmp.GetAttr(i));
            SetTmpAttr(i, pTmp.GetTmpAttr(i));
        }
        SetAttr((int)IPD.ATTACK, pTmp.GetAttr((int)IPD.ATTACK));
        SetTmpAttr((int)IPD.ATTACK, pTmp.GetTmpAttr((int)IPD.ATTACK));
        SetAttr((int)IPD.RANGE_ATTACK, pTmp.GetAttr((int)IPD.RANGE_ATTACK));
        SetTmpAttr((int)IPD.RANGE_ATTACK, pTmp.GetTmpAttr((int)IPD.RANGE_ATTACK));

        return true;
    }

    /// <summary>
    /// Reads servant progress fields and recounts stats, then reads skills, equipment and gem
    /// slots. HP is saved first because CountAttr refills it. A reconnect restores that saved HP,
    /// while a fresh read fills HP to the maximum.
    /// </summary>
    public bool ReadServantAddInfo(CG_CmdPacket pPacket, bool bReconnect)
    {
        if (pPacket == null)
        {
            return false;
        }

        int iCurHp = GetAttr((int)IPD.HP);
        {
            m_name = pPacket.ReadString();

            int iTmp = 0;
            iTmp = pPacket.ReadInt();
            SetAttr((int)IPD.LEVEL_EXP, iTmp);
            iTmp = pPacket.ReadShort();
            SetAttr((int)IPD.LEVEL, iTmp);
            iTmp = pPacket.ReadByte();
            SetAttr((int)IPD.FORCE, iTmp);
            iTmp = pPacket.ReadShort();
            SetAttr((int)IPD.QUALITY, iTmp);
            iTmp = pPacket.ReadShort();
            SetAttr((int)IPD.FASTANESS, iTmp);
            iTmp = pPacket.ReadShort();
            SetAttr((int)IPD.FAVOR, iTmp);

            iTmp = pPacket.ReadInt();
            SetAttr((int)IPD.GAS, iTmp);

            iTmp = pPacket.ReadShort();
            SetAttr((int)IPD.ZHUHUN, iTmp);

            m_iZhenIndex = pPacket.ReadSByte();
            m_iHelpIndex = pPacket.ReadSByte();

            m_iDayState = pPacket.ReadInt();

            m_iYzHpPercentage = pPacket.ReadSByte();
            m_iZhuHunFail = pPacket.ReadSByte();

            CountAttr();
        }

        // On a reconnect the existing skills stay. The skill entries below are still read so the
        // packet stays aligned, but they are not learned.
        if (!bReconnect)
        {
            // 服务器的是流式数据，防止出现重复数据。发送新数据的时候，先清理掉老数据。
            ClearAllSkill();
        }

        {
            int i = 0, count = 0, skillId = 0, lvl = 0;
            count = pPacket.ReadSByte();
            for (i = 0; i < count; ++i)
            {
                skillId = pPacket.ReadShort();
                lvl = pPacket.ReadSByte();
                if (skillId != 0 && !bReconnect)
                {
                    LearnSkill(skillId, lvl);
                }
            }
        }


        if (m_pEquipment != null)
        {
            m_pEquipment.ReadServantEquipInfo(pPacket, bReconnect);
        }

        ReadServantGemSlotInfo(pPacket, bReconnect);

        if (!bReconnect)
        {
            SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
        }
        else
        {
            SetAttr((int)IPD.HP, iCurHp);
        }

        return true;
    }
    /// <summary>
    /// Takes off the gem-set bonus and then reads 9 parts with 4 slots each. Before the first
    /// ReadServantGemByDB, the old gem bonuses are removed and the new ones added. After it, only
    /// slot ids and states change. The set bonus is then re-applied and HP refilled.
    /// </summary>
    public bool ReadServantGemSlotInfo(CG_CmdPacket pPacket, bool bReconnect)
    {
        updateAddAttr(false);
        if (!hasInitGemInfo)
        {
            foreach (EquipPartGemInfo info in gemInfo.Values)
            {
                foreach (RoleGemSlotInfo slot in info.equipInfo.Values)
                {
                    if (slot.state == GemSlotState.GemSlotState_equipped)
                    {
                        updateGemAttr(slot.gemID, false);
                    }
                }
            }
        }
        for (int i = 0; i < 9; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                int gemId = pPacket.ReadShort();
                // The state byte is read to stay aligned. The slot state comes from the gem id,
                // which is cast directly when it is below 1.
                int state = pPacket.ReadSByte();
                if (gemId < 1)
                {
                    gemInfo[(EEquipPart)i].equipInfo[j].state = (GemSlotState)gemId;
                }
                else
                {
                    gemInfo[(EEquipPart)i].equipInfo[j].state = GemSlotState.GemSlotState_equipped;
                    gemInfo[(EEquipPart)i].equipInfo[j].gemID = gemId;
                    CIsItem gem = CGameWorld.GetItemManager().Search(gemId);
                    if (gem != null && !hasInitGemInfo)
                    {
                        if (gem.m_iVNum1 == (int)IPD.ATTACK || gem.m_iVNum1 == (int)IPD.RANGE_ATTACK)
                        {
                            AddTmpAttr((int)IPD.RANGE_ATTACK, gem.m_iVNum2);
                            AddTmpAttr((int)IPD.ATTACK, gem.m_iVNum2);
                        }
                        else
                        {
                            AddTmpAttr(gem.m_iVNum1, gem.m_iVNum2);
                        }
                    }
                }
            }
        }
        updateAddAttr(true);
        SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
        return true;
    }
    /// <summary>
    /// Reads a part count and then, per part, a position byte and 4 gem ids. Gem bonuses are added
    /// each time. The set bonus is added only on the first call, and hasInitGemInfo is then set for
    /// later reads.
    /// </summary>
    public bool ReadServantGemByDB(CG_CmdPacket pPacket)
    {
        {
            short parts = pPacket.ReadShort();
            for (int i = 0; i < parts; ++i)
            {
                int position = (int)pPacket.ReadSByte();
                for (int j = 0; j < 4; ++j)
                {
                    int gemId = pPacket.ReadShort();
                    if (gemId < 1)
                    {
                        gemInfo[(EEquipPart)position].equipInfo[j].state = (GemSlotState)gemId;
                    }
                    else
                    {
                        gemInfo[(EEquipPart)position].equipInfo[j].state = GemSlotState.GemSlotState_equipped;
                        gemInfo[(EEquipPart)position].equipInfo[j].gemID = gemId;
                        CIsItem gem = CGameWorld.GetItemManager().Search(gemId);
                        if (gem != null)
                        {
                            if (gem.m_iVNum1 == (int)IPD.ATTACK || gem.m_iVNum1 == (int)IPD.RANGE_ATTACK)
                            {
                                AddTmpAttr((int)IPD.RANGE_ATTACK, gem.m_iVNum2);
                                AddTmpAttr((int)IPD.ATTACK, gem.m_iVNum2);
                            }
                            else
                            {
                                AddTmpAttr(gem.m_iVNum1, gem.m_iVNum2);
                            }
                        }
                    }
                }
            }
        }

        if (!hasInitGemInfo)
        {
            updateAddAttr(true);
        }
        SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));


        hasInitGemInfo = true;
        

        return true;
    }


    public EEquipPart GetItemUsePort(CIsObject pObj)
    {
        if (m_pEquipment != null)
        {
            return m_pEquipment.GetItemUsePort(pObj);
        }
        return EEquipPart.EEP_NULL;
    }

    /// <summary>
    /// Replays the pending HP events from the current HP, capping at the effective maximum. It
    /// stops at the first step that reaches 0. Example: HP 50, max 100, events +70 and -200: 120 is
    /// capped to 100, then -100 is clamped to 0.
    /// </summary>
    public int TryShowDamage()
    {
        int iCurHp = GetAttr((int)IPD.HP);
        int iMaxHp = GetValidAttr((int)IPD.MAX_HP);
        for (int i = 0; i < m_hpEvents.Count; ++i)
        {
            IcHpEvent evt = m_hpEvents[i];
            if (evt == null) continue;
            int num = evt.num;
            iCurHp += num;
            if (iCurHp > iMaxHp) iCurHp = iMaxHp;
            else if (iCurHp <= 0)
            {
                iCurHp = 0;
                break;
            }
        }
        return iCurHp;
    }
    /// <summary>
    /// Reads HP, then a mask whose bits are read in the order 2, 4, 1, 8, not in bit order. Bit 2
    /// carries temporary speed, bit 4 temporary attribute 18, bit 1 temporary max HP, and bit 8 an
    /// int that is skipped. The current and destination grid positions follow.
    /// </summary>
    public bool ReadSnapShot(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }

        int iTmpAttrHp = 0;
        {
            iTmpAttrHp = pPacket.ReadInt();
            SetAttr((int)IPD.HP, iTmpAttrHp);
            int stateMask = (int)pPacket.ReadSByte();
            if (CUtil.IsBitSet(stateMask, 2))
            {
                iTmpAttrHp = pPacket.ReadShort();
                SetTmpAttr((int)IPD.SPEED, iTmpAttrHp);
            }
            if (CUtil.IsBitSet(stateMask, 4))
            {
                iTmpAttrHp = pPacket.ReadShort();
                SetTmpAttr(18, iTmpAttrHp);
            }
            if (CUtil.IsBitSet(stateMask, 1))
            {
                iTmpAttrHp = pPacket.ReadInt();
                SetTmpAttr((int)IPD.MAX_HP, iTmpAttrHp);
            }
            if (CUtil.IsBitSet(stateMask, 8))
            {
                int i = pPacket.ReadInt();
            }

            m_serverPositionX = pPacket.ReadShort();
            m_serverPositionZ = pPacket.ReadShort();
            int oldX = m_serverDestinationEndX;
            int oldZ = m_serverDestinationEndZ;
            m_serverDestinationEndX = pPacket.ReadShort();
            m_serverDestinationEndZ = pPacket.ReadShort();
            if (m_serverDestinationEndX != oldX || m_serverDestinationEndZ != oldZ)
            {
                m_bDestinationInit = true;
            }
        }
        return true;
    }

    public bool IsControlledByAI()
    {
        return m_bControlledByAI;
    }

    /// <summary>
    /// Example: true, then Set(false), then Set(false) again, then Restore leaves false, because
    /// the saved value was replaced by the second call.
    /// </summary>
    public void SetControlledByAI(bool bControlledByAI)
    {
        m_bLastControlledByAI = m_bControlledByAI;
        m_bControlledByAI = bControlledByAI;
    }

    public void RestoreControlledByAI()
    {
        m_bControlledByAI = m_bLastControlledByAI;
    }

    public bool IsAIInDrama()
    {
        return m_bAIInDrama;
    }

    public void SetAIInDrama(bool bAIInDrama)
    {
        m_bAIInDrama = bAIInDrama;
    }

    /// <summary>
    /// Speed is stored in hundredths. Example: 350 with rate 1 gives 3.5.
    /// </summary>
    public float GetSpeed()
    {
        float speed = (float)GetValidAttr((int)IPD.SPEED) / 100.0f;
        return speed * m_roleSpeedRate;
    }

    /// <summary>
    /// The inverse of GetSpeed's scaling, truncated. Example: 0.255 adds 25.
    /// </summary>
    public void AddSpeedBase(float diff)
    {
        AddTmpAttr((int)IPD.SPEED, (int)(diff * 100));
    }

    /// <summary>
    /// Gives 1 / runTurnTime when that time is positive, otherwise 12, times the speed rate.
    /// Example: 0.25 gives 4.
    /// </summary>
    public float GetTurningSpeedRun()
    {
        float fDefaultSpeed = 12f;
        if (GetRoleShowData() != null)
        {
            float fSpeed = GetRoleShowData().runTurnTime;
            if (fSpeed > 0f)
            {
                fDefaultSpeed = 1f / fSpeed;
            }
        }
        fDefaultSpeed *= m_roleSpeedRate;
        return fDefaultSpeed;
    }

    /// <summary>
    /// Uses the show data's attack turn time, or 0.05 without show data. The speed rate multiplies
    /// this time.
    /// </summary>
    public float GetTurningTimeAttack()
    {
        float fDefaultSpeed = 0.05f;
        if (GetRoleShowData() != null)
        {
            fDefaultSpeed = GetRoleShowData().attackTurnTime;
        }
        fDefaultSpeed *= m_roleSpeedRate;
        return fDefaultSpeed;
    }

    /// <summary>
    /// When the app's attack-speed flag is on, players always get 10. Otherwise the result is the
    /// animation rate times ATTACK_RATE/100 times the speed rate. Example: 1.2 with 150 gives 1.8.
    /// </summary>
    public float GetAttackSpeed()
    {
        if (CGameWorld.GetApp().Atkspeedy)
        {
            if (m_PlayerType == ERoleType.EROLE_PLAYER)
                return 10.0f;
        }
        float fDefaultSpeed = 1f;
        if (GetRoleShowData() != null)
        {
            fDefaultSpeed = GetRoleShowData().animationSpeedRate;
        }
        int iAtkSpeed = (int)GetValidAttr((int)IPD.ATTACK_RATE);
        float fAtkSpeed = iAtkSpeed / 100f;
        fDefaultSpeed *= fAtkSpeed;
        fDefaultSpeed *= m_roleSpeedRate;
        return fDefaultSpeed;
    }

    public float GetDefaultAnimationSpeed()
    {
        float fDefaultSpeed = 1f;
        if (GetRoleShowData() != null)
        {
            fDefaultSpeed = GetRoleShowData().animationSpeedRate;
        }
        return fDefaultSpeed;
    }

    // 复制出来的role，是宠物专用的
    public void CopyDataToSummonRole(CBaseCreature role)
    {
        if (role == null) return;
        role.SetAttr((int)IPD.FORCE, GetAttr((int)IPD.FORCE));
        role.SetAttr((int)IPD.ATTACK, GetValidAttr((int)IPD.ATTACK));
        role.SetTmpAttr((int)IPD.ATTACK, 0);
        role.SetAttr((int)IPD.RANGE_ATTACK, GetValidAttr((int)IPD.RANGE_ATTACK));
        role.SetTmpAttr((int)IPD.RANGE_ATTACK, 0);

        // 添加属性
        for (int i = 10; i <= 13; i++)
        {
            role.SetAttr(i, GetValidAttr(i));
            role.SetTmpAttr(i, 0);
        }
        role.SetAttr(30, GetValidAttr(30));
        role.SetTmpAttr(30, 0);

        // 类型属性
        role.SetTmpAttr((int)IPD.ENPERY, GetTmpAttr((int)IPD.ENPERY));

        role.SetAttr((int)IPD.LEVEL, GetAttr((int)IPD.LEVEL));
        role.SetAttr(2, GetValidAttr(2));
        role.SetTmpAttr(2, 0);
        role.SetAttr((int)IPD.MAX_HP, GetValidAttr((int)IPD.MAX_HP));

        role.SetAttr((int)IPD.HP, GetValidAttr((int)IPD.HP));
    }

    /// <summary>
    /// Group ids below 1 are ignored. A matching skill is not removed from the dictionaries; its
    /// start time is set to 0.
    /// </summary>
    public void RemoveEffectGroup(int iBigGroup)
    {
        if (iBigGroup < 1) return;

        foreach (CBaseSkill oSkill in m_effectList.Values)
        {
            if (oSkill != null && oSkill.IsInGroup(iBigGroup))
            {
                oSkill.SetSkill_StartTime(0);
            }
        }
        foreach (CBaseSkill oSkill in m_effectListNew.Values)
        {
            if (oSkill != null && oSkill.IsInGroup(iBigGroup))
            {
                oSkill.SetSkill_StartTime(0);
            }
        }
    }

    public void WriteChatInfo(CG_CmdPacket cmd)
    {
        // A type byte of 1 is followed by the id truncated to 32 bits.
        cmd.WriteByte(1); // 写类型
        cmd.WriteInt((int)m_iId); // ID
    }
    /// <summary>
    /// Reads the id, data id, type id and name, then one base/temporary int pair per attribute up
    /// to ATTR_MAX, then the state word.
    /// </summary>
    public bool ReadChatInfo(CG_CmdPacket pPacket)
    {
        if (pPacket == null)
        {
            return false;
        }
        m_iId = pPacket.ReadInt();
        m_iDataId = pPacket.ReadInt();
        m_iTypeId = pPacket.ReadShort();
        m_name = pPacket.ReadString();
        for (int i = 0; i < (int)IPD.ATTR_MAX; ++i)
        {
            int value = pPacket.ReadInt();
            int tmpValue = pPacket.ReadInt();
            SetAttr(i, value);
            SetTmpAttr(i, tmpValue);
        }

        m_StateAttr = pPacket.ReadInt();

        return true;
    }

    // ------------------------------------------------------------------------------------------------
    // 队伍
    // ------------------------------------------------------------------------------------------------
    public void SendCreateTeam()
    {
        if(m_team != null)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            // 数据结构
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(_PacketInfo.SERVERCHAT);
                packet.WriteByte(_PacketInfo.CREATE_TEAM);
                pNet.Send(packet);
            }
        }
    }
    // 带有一个队友一起创建队伍
    public void SendCreateTeamWithMember(int memberId)
    {
        if (m_team != null)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            // 数据结构
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(_PacketInfo.SERVERCHAT);
                packet.WriteByte(_PacketInfo.ADD_PLAYER_OR_SERVANT);
                // 队友信息
                packet.WriteInt(memberId);
                packet.WriteInt(0);
                packet.WriteInt(0);
                pNet.Send(packet);
            }
        }
    }
    /// <summary>
    /// Only the team leader sends the delete request.
    /// </summary>
    public void SendDeleteTeam()
    {
        if (m_team == null || !m_team.IsLeader(m_iDataId))
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            // 数据结构
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(_PacketInfo.SERVERCHAT);
                packet.WriteByte(_PacketInfo.DELETE_TEAM);
                pNet.Send(packet);
            }
        }
    }
    public void SendLeaveTeam()
    {
        if (m_team == null)
        {
            return;
        }
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            // 数据结构
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(_PacketInfo.SERVERCHAT);
                packet.WriteByte(_PacketInfo.LEAVE_TEAM);
                pNet.Send(packet);
            }
        }
    }

    /// <summary>
    /// Adds the positive effective attributes, each weighted and divided by ZHANLI_FACTOR with
    /// truncation per attribute, plus the skill container's score.
    /// </summary>
    public int GetZhanLi()
    {
        // 计算战力
        int zhanLi = 0;
        int iValue = 0;
        for (int i = 0; i < (int)IPD.ATTR_MAX; ++i)
        {
            iValue = GetValidAttr(i);
            if (iValue > 0)
            {
                int tempVlaue = iValue * CRoleManager.g_oZhanLiFen[i] / CRoleDefine.ZHANLI_FACTOR;
                zhanLi += tempVlaue;
            }
        }
        if (m_pSkillpack != null)
        {
            zhanLi += m_pSkillpack.GetZhanLi();
        }
        return zhanLi;
    }

    // ------------------------------------------------------------------------------------------------
    // 主角管理助手
    // ------------------------------------------------------------------------------------------------
    public bool AttachOrDetachServant(bool bAdd, CBaseCreature pServant)
    {
        if (pServant == null)
        {
            return false;
        }
        if (bAdd)
        {
            // 生命，魔攻，攻击，防御，魔防
            int iNewEvenNum = pServant.GetNewEvenNum((int)ENewEven.ENE_HP);
            AddTmpAttr((int)IPD.MAX_HP, pServant.GetValidAttr((int)IPD.MAX_HP) * iNewEvenNum / 100);
            iNewEvenNum = pServant.GetNewEvenNum((int)ENewEven.ENE_DEFENCE);
            AddTmpAttr((int)IPD.DEFENCE, pServant.GetValidAttr((int)IPD.DEFENCE) * iNewEvenNum / 100);
            AddTmpAttr((int)IPD.M_DEFENCE, pServant.GetValidAttr((int)IPD.M_DEFENCE) * iNewEvenNum / 100);

            iNewEvenNum = pServant.GetNewEvenNum((int)ENewEven.ENE_FORCE_ATTACK);
            AddTmpAttr((int)IPD.ATTACK, pServant.GetValidAttr((int)IPD.ATTACK) * iNewEvenNum / 100);
            AddTmpAttr((int)IPD.RANGE_ATTACK, pServant.GetValidAttr((int)IPD.RANGE_ATTACK) * iNewEvenNum / 100);
        }
        else
        {
            // 生命，魔攻，攻击，防御，魔防
            int iNewEvenNum = pServant.GetNewEvenNum((int)ENewEven.ENE_HP);
            AddTmpAttr((int)IPD.MAX_HP, -(pServant.GetValidAttr((int)IPD.MAX_HP) * iNewEvenNum) / 100);
            iNewEvenNum = pServant.GetNewEvenNum((int)ENewEven.ENE_DEFENCE);
            AddTmpAttr((int)IPD.DEFENCE, -(pServant.GetValidAttr((int)IPD.DEFENCE) * iNewEvenNum) / 100);
            AddTmpAttr((int)IPD.M_DEFENCE, -(pServant.GetValidAttr((int)IPD.M_DEFENCE) * iNewEvenNum) / 100);

            iNewEvenNum = pServant.GetNewEvenNum((int)ENewEven.ENE_FORCE_ATTACK);
            AddTmpAttr((int)IPD.ATTACK, -(pServant.GetValidAttr((int)IPD.ATTACK) * iNewEvenNum) / 100);
            AddTmpAttr((int)IPD.RANGE_ATTACK, -(pServant.GetValidAttr((int)IPD.RANGE_ATTACK) * iNewEvenNum) / 100);
        }
        return true;
    }

    /// <summary>
    /// Rejects a help index outside ESHP_NULL to EMAX_PET, then applies or removes the bonus and
    /// sets or clears the host link.
    /// </summary>
    public bool ChangeHelpServant(CBaseCreature pServant, bool bAdd)
    {
        if (pServant == null)
        {
            return false;
        }

        int iHelpIndex = pServant.m_iHelpIndex;
        if (iHelpIndex < (int)EServantHelpPos.ESHP_NULL || iHelpIndex >= (int)EServantHelpPos.EMAX_PET)
        {
            return false;
        }
        if (!AttachOrDetachServant(bAdd, pServant))
        {
            return false;
        }
        pServant.m_pHoster = bAdd ? this : null;
        return true;
    }

    /// <summary>
    /// Both bounds are inclusive.
    /// </summary>
    public bool IsServantBot()
    {
        if (m_iTypeId >= (int)EServantBotType.ESBT_NORMAL_BEG && m_iTypeId <= (int)EServantBotType.ESBT_NORMAL_END)
        {
            return true;
        }
        return false;
    }

    // for debug
    public void AddFastaness(int iValue)
    {
        for (int i = 6; i <= 9; ++i)
        {
            AddTmpAttr(i, iValue);
        }
    }

    public bool IsServantModelRole()
    {
        if (m_iTypeId < (int)EServantModelType.EMAX_NORMAL_MODEL)
        {
            return true;
        }
        return false;
    }

    public bool IsControllSkillImm()
    {
        if (GetPlayerType() == ERoleType.EROLE_STALL || GetPlayerType() == ERoleType.EROLE_MERMAID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Show index must be 0..6. Rides and fashion armor need a matching metier, and a pet egg is
    /// checked through the ride it maps to. Armor is hidden while fashion armor is equipped.
    /// Otherwise only the main role or the main role's born servant may show the item.
    /// </summary>
    public bool IsCanShowItem(CIsItem pItem, bool bMainRole = false) // 主角不受部位的判断影响，因为主角自己的部位要特殊对待。
    {
        if (pItem == null)
        {
            return false;
        }
        if (pItem.m_iShowIndex < 0 || pItem.m_iShowIndex >= 7)
        {
            return false;
        }

        if (pItem.m_eType == EIsType.EIS_Ride || pItem.m_eType == EIsType.EIS_SZ_Armor)
        {
            return CItemManager.IsRoleMetier(pItem, m_iTypeId);
        }
        else if (pItem.m_eType == EIsType.EIS_PET_EGG)
        {
            CIsItem ride = CGameWorld.GetItemManager().FindRideIdByEgg(m_iTypeId, (EPetEggIndex)pItem.m_iVNum0);
            if (ride == null)
            {
                return false;
            }
            if (ride.m_eType == EIsType.EIS_Ride)
            {
                return CItemManager.IsRoleMetier(ride, m_iTypeId);
            }
            return false;
        }
        else if (pItem.m_eType == EIsType.EIS_Armor)
        {
            if (GetEquipBox().FindPetItemByPort(EEquipPart.EEP_SZ_Armor) != null) return false; // 如果有时装，就直接扒光衣服
        }
        return bMainRole ? true : (m_iDataId == CGameWorld.MainRole().m_iBornServantDataId); // 启始伙伴才允许更换装备
    }

    public bool IsHaveItem()
    {
        if (m_pEquipment == null)
        {
            return false;
        }
        // Any non-null slot below EEP_Max counts as having an item.
        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i) // 不包含时装在内，只对九个装备部位进行查询查看
        {
            if (m_pEquipment.m_PetItem[i] != null)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsStrengthItem()
    {
        if (m_pEquipment == null)
        {
            return false;
        }
        for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i) // 不包含时装在内，只对九个装备部位进行查询查看
        {
            if (m_pEquipment.m_PetItem[i] != null && m_pEquipment.m_PetItem[i].QueryData() != null &&
                m_pEquipment.m_PetItem[i].QueryData().GetAttr(1) > 0) // 强化等级
            {
                return true;
            }
        }
        return false;
    }

    public string GetItemNeedInfo(int iItemId, int iNeedNum = 1) // iNeedNum:这次需要材料
    {
        if (iItemId < 1 || iNeedNum < 1)
        {
            return string.Empty;
        }
        // Formats "(have/need)" from the backpack count. It is green only when the count is
        // strictly greater than the need, and red otherwise. It needs a backpack.
        int iPackNum = GetBackPack().Count(iItemId);
        string str = string.Format("({0}/{1})", iPackNum, iNeedNum);
        if (iPackNum > iNeedNum)
        {
            return IcColorDB.GetColorFormatStr(IcColorDB.green, str);
        }
        else
        {
            return IcColorDB.GetColorFormatStr(IcColorDB.red, str);
        }
    }

    /// <summary>
    /// Sent over the map connection, not the login connection.
    /// </summary>
    public void SendYinDaoData(int iNum)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            // 数据结构
            CG_CmdPacket packet = pNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(_PacketInfo.ASKROLE);
                packet.WriteByte(_PacketInfo.REQ_NEW_USER_GUIDE);
                packet.WriteInt(iNum);
                pNet.Send(packet);
            }
        }
    }

    /// <summary>
    /// Flag values must lie from 1 to 2^30. The result is true when any bit overlaps the stored
    /// flags.
    /// </summary>
    public bool IsDayState(EServantDayState iType)
    {
        int num = (int)iType;
        if (num < 1 || num > (1 << 30))
        {
            return false;
        }
        return 0 != (num & m_iDayState);
    }
    public void SetDayState(int iNum)
    {
        m_iDayState = iNum;
    }
    /// <summary>
    /// Clears the flag bits when bClear is true, sets them otherwise. It returns false for an
    /// out-of-range flag value.
    /// </summary>
    public bool SetDayState(EServantDayState iType, bool bClear)
    {
        int num = (int)iType;
        if (num < 1 || num > (1 << 30))
        {
            return false;
        }
        if (bClear)
        {
            int mask = ~num;
            m_iDayState &= mask;
        }
        else
        {
            m_iDayState |= num;
        }
        return true;
    }

    // ------------------------------------------------------------------------------------------------
    // 外观管理
    // ------------------------------------------------------------------------------------------------
    // 角色类型
    public ERoleType GetPlayerType()
    {
        return m_PlayerType;
    }

    public void SetPlayerType(ERoleType type)
    {
        m_PlayerType = type;
    }

    // 小人 与 装备 显示相关的方法 member function impl
    public IcRoleShowData GetRoleShowData()
    {
        return m_roleShowData;
    }
    public IcRoleShowData GetModelShowData()
    {
        return m_modelShowData;
    }
    public string GetFootStep()
    {
        return m_footStep;
    }

    // ------------------------------------------------------------------------------------------------
    // 初始化
    // ------------------------------------------------------------------------------------------------
    public IcRoleInfo GetRoleInfo()
    {
        return m_roleInfo;
    }
    /// <summary>
    /// Copies template fields and attributes and resets the born type id. It rebuilds the HP text
    /// from the copied base value. With a null template it returns false and leaves state
    /// unchanged.
    /// </summary>
    public bool Init(IcRoleInfo info)
    {
        if(info == null)
        {
            return false;
        }
        // ----------
        m_roleInfo = info;
        m_iTypeId = info.GetTypeId();
        m_iBornTypeId = m_iTypeId;
        m_PlayerType = info.GetPlayerType();
        m_name = info.GetName();
        m_roleShowData = info.GetRoleShowData();
        m_modelShowData = info.GetModelShowData();
        m_footStep = info.GetFootStep();
        // attr
        System.Buffer.BlockCopy(info.GetAttr(), 0, m_attr, 0, CRoleDefine.ROLE_ATTR_BYTE);
        System.Buffer.BlockCopy(info.GetTmpAttr(), 0, m_tmpAttr, 0, CRoleDefine.ROLE_ATTR_BYTE);
        m_hpStr = m_attr[(int)IPD.HP].ToString();
        return true;
    }

    public bool Init(int iRoleType)
    {
        IcRoleInfo info = CGameWorld.GetRoleManager().FindCreatureTP(iRoleType);
        return Init(info);
    }

    /// <summary>
    /// Gives this creature its own copies of the template's use skills, HP-trigger skills and dead,
    /// react and impact skills. A template with no use skills falls back to InitBornSkill, which
    /// learns skills through the container.
    /// </summary>
    public bool InitRoleSkill()
    {
        if (m_roleInfo == null) 
            return false;

        // skill and buff
        int skillCount = m_roleInfo.GetUseSkillCount();
        if (skillCount > 0)
        {
            m_oUseSkill.Clear();
            for (int i = 0; i < skillCount; ++i)
            {
                CBaseSkill oSkill = m_roleInfo.GetUseSkill(i);
                if (oSkill != null)
                {
                    CBaseSkill pNewSkill = oSkill.CreateCopy();
                    if (pNewSkill != null)
                    {
                        m_oUseSkill.Add(pNewSkill);
                    }
                }
            }
        }
        else
        {
            InitBornSkill();
        }

        {
            skillCount = m_roleInfo.GetHpTriggerSkillCount();
            m_pHpTriggerSkill.Clear();
            for (int i = 0; i < skillCount; ++i)
            {
                stHpTriggerSkillInfo pHpTriggerSkillInfo = m_roleInfo.GetHpTriggerSkill(i);
                if (pHpTriggerSkillInfo != null && pHpTriggerSkillInfo.skill != null)
                {
                    stHpTriggerSkillInfo info = new stHpTriggerSkillInfo(pHpTriggerSkillInfo.skill, pHpTriggerSkillInfo.triggerRate, pHpTriggerSkillInfo.hpRate);
                    info.skill = info.skill.CreateCopy();
                    m_pHpTriggerSkill.Add(info);
                }
            }
        }


        m_pDeadSkill = null;
        if (m_roleInfo.GetDeadSkill() != null)
        {
            m_pDeadSkill = m_roleInfo.GetDeadSkill().CreateCopy();
        }

        m_pReactSkill = null;
        if (m_roleInfo.GetReactSkill() != null)
        {
            m_pReactSkill = m_roleInfo.GetReactSkill().CreateCopy();
        }


        m_pImpactSkill = null;
        if (m_roleInfo.GetImpactSkill() != null)
        {
            m_pImpactSkill = m_roleInfo.GetImpactSkill().CreateCopy();
        }
        return true;
    }

    // ------------------------------------------------------------------------------------------------
    // RoleInfo的相关方法：
    // ------------------------------------------------------------------------------------------------

    // 角色的管理信息
    public int GetTypeId()
    {
        return m_iTypeId;
    }
    /// <summary>
    /// Type ids from EMNM_DAN to EMNM_FASTNESS are shifted by the EMNL_DAN offset into the list id
    /// range.
    /// </summary>
    public int GetServantTypeId()
    {
        int iTypeId = m_iTypeId;
        // 配表上判断规则：
        if (m_iTypeId >= (int)EServantModelType.EMNM_DAN && m_iTypeId <= (int)EServantModelType.EMNM_FASTNESS)
        {
            iTypeId += (int)EServantListType.EMNL_DAN;
        }
        return iTypeId;
    }

    /// <summary>
    /// Like the accessors below, this delegates to the role info and falls back to a fixed default
    /// when there is none.
    /// </summary>
    public eFightPosition GetFightPosition()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetFightPosition();
        }
        return eFightPosition.DPS;
    }

    public bool IsWorldBoss()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsWorldBoss();
        }
        return false;
    }

    public string GetTopInfo()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetTopInfo();
        }
        return string.Empty;
    }

    public string GetDialogAudio()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDialogAudio();
        }
        return null;
    }

    public EAttackModel GetAttackMode()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetAttackMode();
        }
        return EAttackModel.EAM_ATTACK;
    }
    public EBeatenModel GetBeatenModel()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetBeatenModel();
        }
        return EBeatenModel.EBeatenModel_OK;
    }
    public EMoveModel GetMoveModel()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetMoveModel();
        }
        return EMoveModel.EMoveModel_Able;
    }
    public eTrapActivateType GetTrapActivateType()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetTrapActivateType();
        }
        return eTrapActivateType.sightRange;
    }

    public int GetStateEffectId()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetStateEffectId();
        }
        return 0;
    }

    public int GetCommandOnDead()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetCommandOnDead();
        }
        return 0;
    }

    public float GetRunBackLimit()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetRunBackLimit();
        }
        return 0.0f;
    }

    public float GetClimbSpeed()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetClimbSpeed();
        }
        return 0.0f;
    }

    public int GetPathId()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetPathId();
        }
        return 0;
    }

    public int GetAccumulationSkillInterval()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetAccumulationSkillInterval();
        }
        return 0;
    }

    /// <summary>
    /// Without role info, -1 is returned, which GetMonLvl receives in SetMonAttrByLvl.
    /// </summary>
    public int GetMonlvlIndex()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetMonlvlIndex();
        }
        return -1;
    }
    
    public string GetDesc()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDesc();
        }
        return string.Empty;
    }

    public int getHpSliderNum()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.getHpSliderNum();
        }
        return 0;
    }

    /// <summary>
    /// Defaults to true when there is no role info.
    /// </summary>
    public bool IsDungeonClear()
    {
		if (m_roleInfo != null)
		{
            return m_roleInfo.IsDungeonClear();
		}
		return true;		
    }
    public bool IsNpcDoType(int itype)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsNpcDoType(itype);
        }
        return false;
    }

    public int GetBornType()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetBornType();
        }
        return 0;
    }

    public int GetDieType()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetDieType();
        }
        return 0;
    }
    // 重生时间
    public float GetReliveTime()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetReliveTime();
        }
        return 5.0f;
    }

    public int GetNewEvenNum(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetNewEvenNum(idx);
        }
        return 0;
    }

    public int GetOrdinarySkill(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetOrdinarySkill(idx);
        }
        return 0;
    }
    public int GetActiveSkill(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetActiveSkill(idx);
        }
        return 0;
    }
    public int GetPassiveSkill(int idx)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetPassiveSkill(idx);
        }
        return 0;
    }

    public bool GetMagicDamage()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetMagicDamage();
        }
        return false;
    }

    public float GetFov()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetFov();
        }
        return 0.0f;
    }

    public int GetNeedDebrisTypeId()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetNeedDebrisTypeId();
        }
        return 0;
    }

    public bool IsMonster(bool collectIncluded = true)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsMonster(collectIncluded);
        }
        return false;
    }
    public bool IsTrap()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsTrap();
        }
        return false;
    }
    public bool IsPathNpc()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsPathNpc();
        }
        return false;
    }
    public bool IsJianXian()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsJianXian();
        }
        return false;
    }

    public bool IsPlayerType()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.IsPlayerType();
        }
        return false;
    }
    public int GetHiddenCoefficient()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetHiddenCoefficient();
        }
        return 0;
    }

    // 角色的效果信息
    public stRoleEffectData GetStaticEffectData()
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetStaticEffectData();
        }
        return null;
    }
    public string IconHorSprite
    {
        get
        {
            if (m_roleInfo != null)
            {
                return m_roleInfo.IconHorSprite;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Joins the model path and model name with no separator, or returns empty without model data.
    /// </summary>
    public string GetRelativeResourcePath()
    {
        string sFullPath = string.Empty;
        if (m_roleShowData != null && m_roleShowData.model != null)
        {
            sFullPath = string.Format("{0}{1}", m_roleShowData.model.path, m_roleShowData.model.modelName);
            return sFullPath;
        }
        return string.Empty;
    }

    /// <summary>
    /// The quality attribute stores the quality as its remainder by ROLE_QUALITY_RATE. Once it
    /// reaches (star + 1) times that rate, the special quality offset is added. Example with rate
    /// R: star 2 and quality 3R+1 give 1 + EQT_WhyteToRedAndGolden.
    /// </summary>
    public int GetShowQuality()
    {
        int iQthStar = GetAttr((int)IPD.QUALITY);
        int iStar = GetAttr((int)IPD.POWER);
        int iNewQuality = iQthStar % CRoleDefine.ROLE_QUALITY_RATE;
        if (iQthStar >= (iStar + 1) * CRoleDefine.ROLE_QUALITY_RATE)
        {
            return iNewQuality + (int)eQualityType.EQT_WhyteToRedAndGolden;
        }
        return iNewQuality;
    }

    // ------------------------------------------------------------------------------------------------
    // 招募
    // ------------------------------------------------------------------------------------------------
    public int CourageFightingCapacity
    {
        get;
        set;
    }

    public float GetCompoundNum()
    {
        int iMaterComNum = CGameWorld.GetDebrisManage().GetDebrisCount(GetNeedDebrisTypeId());
        return (float)iMaterComNum / (float)GetNeedDebrisNumByStar(false);
    }

    /// <summary>
    /// With bHave, the need is for the current star. Without it, -1 is passed to the template.
    /// Without role info the maximum is returned.
    /// </summary>
    public int GetNeedDebrisNumByStar(bool bHave = false)
    {
        if (m_roleInfo != null)
        {
            return m_roleInfo.GetNeedDebrisNumByStar(bHave ? this.GetAttr((int)IPD.POWER) : -1);
        }
        return CRoleDefine.memberStarDebrisMAX;
    }

    /// <summary>
    /// Requires that the main role owns this servant type, that enough debris exists for the
    /// current star, that the star is below g_iMaxStar, and that quality has reached (star + 1)
    /// times ROLE_QUALITY_RATE.
    /// </summary>
    public bool IsCanLvlUpStar()
    {
        // 检测是否拥有该伙伴
        if (CGameWorld.MainRole().FindServantByTypeId(m_iTypeId) == null)
        {
            return false;
        }
        if (CGameWorld.GetDebrisManage().GetDebrisCount(GetNeedDebrisTypeId()) < GetNeedDebrisNumByStar(true))
        {
            return false;
        }
        // 星级满检测
        if (GetAttr((int)IPD.POWER) >= CRoleDefine.g_iMaxStar)
        {
            return false;
        }
        // 伙伴资质满检测
        if (GetAttr((int)IPD.QUALITY) < (GetAttr((int)IPD.POWER) + 1) * CRoleDefine.ROLE_QUALITY_RATE)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stars at or above MAX_STAR_NUM are ignored. Otherwise base stats are recounted, which
    /// refills HP.
    /// </summary>
    public void SetStar(int iStar)
    {
        if (iStar < CRoleDefine.MAX_STAR_NUM)
        {
            SetAttr((int)IPD.POWER, iStar);
            CountAttr();
        }
    }

    /// <summary>
    /// Requires maximum star, a ZhuHun value below the level, enough debris, and money strictly
    /// greater than the cost.
    /// </summary>
    public bool IsCanZhuHun()
    {
        int iStar = GetAttr((int)IPD.POWER);
        if (iStar < CRoleDefine.g_iMaxStar)
        {
            return false;
        }
        int iZhuHun = GetAttr((int)IPD.ZHUHUN);

        int iRoleLvl = GetAttr((int)IPD.LEVEL);

        if (iZhuHun >= iRoleLvl)
        {
            return false;
        }

        int iHas = CGameWorld.GetDebrisManage().GetDebrisCount(GetRoleInfo().GetNeedDebrisTypeId());
        int iNeed = CGameWorld.GetAffectManger().GetZhuHunNeedCount(iZhuHun);
        if (iHas < iNeed)
        {
            return false;
        }

        iHas = CGameWorld.MainRole().GetSaveAttr((int)IPD.MONEY);
        iNeed = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(iZhuHun);
        if (iHas <= iNeed)
        {
            return false;
        }
        return true;
    }

    public int GetVipLv()
    {
        return m_iVipLvl;
    }

    public bool IsYuanZheng
    {
        get
        {
            return m_iYzHpPercentage <= 0;
        }
    }


    /// <summary>
    /// The level is stored even when no table entry exists. In that case the other attributes are
    /// left as they were.
    /// </summary>
    public void SetMonAttrByLvl(int iLvl)
    {
        SetAttr((int)IPD.LEVEL, iLvl);
        IcRoleInfo info = CGameWorld.GetRoleManager().GetMonLvl(GetMonlvlIndex(), iLvl);
        if (info == null)
        {
            return;
        }

        {
            int i = 0, idx = 0;
            for (i = 0; i < CRoleDefine.FUBEN_MON_ATTR_NUM; ++i)
            {
                idx = CRoleDefine.g_iFuBenMonAttrIndex[i];
                SetAttr(idx, info.GetAttr(idx));
            }
        }
        SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
    }

    /// <summary>
    /// Built lazily by the gemInfo property.
    /// </summary>
    private Dictionary<EEquipPart, EquipPartGemInfo> m_gemInfo = null;
    /// <summary>
    /// Set by ReadServantGemByDB. It decides whether ReadServantGemSlotInfo removes and re-adds the
    /// individual gem bonuses.
    /// </summary>
    private bool hasInitGemInfo;
    public bool ATKSPEED;

    public Dictionary<EEquipPart, EquipPartGemInfo> gemInfo
    {
        get
        {
            // Built on first access, with one entry per part from 0 to EEP_Max - 1. Entries take
            // m_iDataId at that moment, and a later change to it is not reflected.
            if (m_gemInfo == null)
            {
                m_gemInfo = new Dictionary<EEquipPart, EquipPartGemInfo>();
                for (int i = 0; i < (int)EEquipPart.EEP_Max; ++i)
                {
                    m_gemInfo.Add((EEquipPart)i, new EquipPartGemInfo(this.m_iDataId, (EEquipPart)i));
                }
            }
            return m_gemInfo;
        }
    }

    /// <summary>
    /// Returns the lowest smithing level among the slotted gems, capped at 10, and 0 as soon as any
    /// slot has no gem, including unopened slots. Example: levels 4 and 6 in every slot give 4.
    /// </summary>
    public int getGemAverageLevel()
    {
        int lvl = 10;
        {
            CIsItem gem = null;
            foreach (EquipPartGemInfo info in gemInfo.Values)
            {
                foreach (RoleGemSlotInfo gemSlot in info.equipInfo.Values)
                {
                    if (gemSlot.gemID > 0)
                    {
                        gem = CGameWorld.GetItemManager().Search(gemSlot.gemID);
                        if (gem != null && gem.m_iSmithingLvl < lvl)
                        {
                            lvl = gem.m_iSmithingLvl;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
        return lvl;
    }

    /// <summary>
    /// The slot must exist and not be unopened. The set bonus is removed first because its tier
    /// depends on the gems. The old gem's bonus is taken off and the new one added. An id of 0 or
    /// less empties the slot to open. The set bonus is then re-applied and HP refilled.
    /// </summary>
    public bool EquipGem(EEquipPart part, int index, int id)
    {
        EquipPartGemInfo info;
        gemInfo.TryGetValue(part, out info);
        if (info != null)
        {
            if (info.equipInfo.ContainsKey(index) && info.equipInfo[index].state != GemSlotState.GemSlotState_unOpen)
            {
                updateAddAttr(false);
                if (info.equipInfo[index].gemID > 0)
                {
                    updateGemAttr(info.equipInfo[index].gemID, false);
                }
                info.equipInfo[index].gemID = id;
                if (id <= 0)
                {
                    info.equipInfo[index].state = GemSlotState.GemSlotState_Open;
                }
                else
                {
                    info.equipInfo[index].state = GemSlotState.GemSlotState_equipped;
                    updateGemAttr(info.equipInfo[index].gemID, true);
                }
                updateAddAttr(true);
                SetAttr((int)IPD.HP, GetValidAttr((int)IPD.MAX_HP));
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Every tier whose required level is at or below the current minimum gem level applies, so
    /// tiers add up. Attack keys feed both attack and range attack. Callers subtract before a gem
    /// change and add after it, so the removed amount matches what was added.
    /// </summary>
    void updateAddAttr(bool addorsub)
    {
        int lvl = getGemAverageLevel();
        List<stGemExtraAttr> list = CGameWorld.GetItemManager().getSortExtraList();
        int coef = addorsub ? 1 : -1;
        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (lvl >= list[i].neeedlvl)
            {
                foreach (int key in list[i].addAttr.Keys)
                {
                    if (key == (int)IPD.ATTACK || key == (int)IPD.RANGE_ATTACK)
                    {
                        AddTmpAttr((int)IPD.RANGE_ATTACK, list[i].addAttr[key] * coef);
                        AddTmpAttr((int)IPD.ATTACK, list[i].addAttr[key] * coef);
                    }
                    else
                    {
                        AddTmpAttr(key, list[i].addAttr[key] * coef);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies or removes one gem's value. A gem for attack or range attack adjusts both.
    /// </summary>
    void updateGemAttr(int itemid, bool addOrSub)
    {
        CIsItem gem = CGameWorld.GetItemManager().Search(itemid);
        if (gem != null)
        {
            int value = addOrSub ? gem.m_iVNum2 : -gem.m_iVNum2;
            if (gem.m_iVNum1 == (int)IPD.ATTACK || gem.m_iVNum1 == (int)IPD.RANGE_ATTACK)
            {
                AddTmpAttr((int)IPD.RANGE_ATTACK, value);
                AddTmpAttr((int)IPD.ATTACK, value);
            }
            else
            {
                AddTmpAttr(gem.m_iVNum1, value);
            }
        }
    }

    /// <summary>
    /// Only an unopened slot can be opened. Any other state, or a missing part or slot, gives
    /// false.
    /// </summary>
    public bool OpenGemSlot(EEquipPart part, int index)
    {
        EquipPartGemInfo info;
        gemInfo.TryGetValue(part, out info);
        if (info != null)
        {
            if (info.equipInfo.ContainsKey(index) && info.equipInfo[index].state == GemSlotState.GemSlotState_unOpen)
            {
                info.equipInfo[index].state = GemSlotState.GemSlotState_Open;
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Lets a creature be used as a bool null test, as in the (bool) casts in the copy methods.
    /// </summary>
    public static implicit operator bool(CBaseCreature role)
    {
        return role == null ? false : true;
    }
}
