using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill of a role: its table row, its level, its cooldown, and while it is cast, the caster,
/// targets, effect and fight data of that one cast. Casts work on copies (CreateCopy), so the
/// learned skill keeps only level and cooldown. Buffs, projectiles and scene skills are the
/// subclasses IcSkillBuf, IcSkillPath and IcSkillScene.
/// </summary>
public class CBaseSkill
{
    #region Member Variables

    public long m_oId;
    public int m_iTypeId;
    public int m_iLevel;
    public eClassType m_eClassType;
    public CSkillInfo m_pAttrInfo;
    public CSkillInfoExt m_pInfoExt;

    /// <summary>
    /// The role the skill belongs to (learned by, or carrying the buff).
    /// </summary>
    protected IcRole m_owner;

    public long mCasterId;
    public long mEffectId;
    public IcFightData mFightData;
    public int mHitIndex;
    public Vector3 mPosition;

    public bool m_bDoEndDisplacement;
    public Vector3 m_casterEndPosition;
    public bool m_bHpTriggerSkill;
    /// <summary>
    /// Share of the damage dealt by one hit; 1 for a single-hit skill.
    /// </summary>
    public float m_skillDamageFactor = 1f;
    public long m_followOwnerEffectId;

    public IcAudioSource attackAudio;
    public IcAudioSource hitAudio;

    /// <summary>
    /// Set when state and appearance were changed by the buff, so Clear undoes them.
    /// </summary>
    protected bool m_bEffectWork;

    protected bool m_bDelete;
    protected int m_iDamageOrder;

    private float m_fCoolDownStart = float.MinValue;
    private float m_fEndTime;
    private float m_fNextSpaceTime;

    private IcRole m_cachedTarget;
    private List<IcRole> m_cachedTargets;

    /// <summary>
    /// Attribute added to each role by ChangeRoleAttr, keyed by role id, taken off again by
    /// DecRoleAttr.
    /// </summary>
    private Dictionary<long, int> m_changedAttr;

    #endregion

    public static implicit operator bool(CBaseSkill skill)
    {
        return skill != null;
    }

    #region Copies

    /// <summary>
    /// A copy for one cast: a new skill of the same kind with the same table row, level, owner,
    /// caster, cached targets and cooldown, and nothing applied yet.
    /// </summary>
    public CBaseSkill CreateCopy()
    {
        CBaseSkill copy = CopyTo((CBaseSkill)System.Activator.CreateInstance(GetType()));
        copy.mEffectId = mEffectId;
        copy.m_bDoEndDisplacement = m_bDoEndDisplacement;
        copy.m_casterEndPosition = m_casterEndPosition;
        copy.m_bHpTriggerSkill = m_bHpTriggerSkill;
        copy.m_fCoolDownStart = m_fCoolDownStart;
        copy.m_cachedTarget = m_cachedTarget;
        copy.m_cachedTargets = m_cachedTargets != null ? new List<IcRole>(m_cachedTargets) : null;
        return copy;
    }

    public CBaseSkill CreateTmpCopy(int level)
    {
        CBaseSkill copy = CreateCopy();
        copy.LevelUp(level);
        return copy;
    }

    /// <summary>
    /// The buff a projectile leaves on the role it hits.
    /// </summary>
    public CBaseSkill CreateBufSkill()
    {
        return CopyTo(new IcSkillBuf());
    }

    public IcSkillScene CreateSceneSkill()
    {
        return CopyTo(new IcSkillScene());
    }

    /// <summary>
    /// A buff the server put on owner; its remaining time and state come from the server.
    /// </summary>
    public IcSkillBufServer CreateServerBufSkill(IcRole owner)
    {
        IcSkillBufServer buf = CopyTo(new IcSkillBufServer());
        buf.m_owner = owner;
        return buf;
    }

    /// <summary>
    /// Gives skill this skill's table row, level, owner and cast data; its id stays 0, so a copy
    /// is a new object to the containers.
    /// </summary>
    private T CopyTo<T>(T skill) where T : CBaseSkill
    {
        skill.m_iTypeId = m_iTypeId;
        skill.m_iLevel = m_iLevel;
        skill.m_eClassType = m_eClassType;
        skill.m_pAttrInfo = m_pAttrInfo;
        skill.m_pInfoExt = m_pInfoExt;
        skill.m_owner = m_owner;
        skill.mCasterId = mCasterId;
        skill.mFightData = mFightData;
        skill.mHitIndex = mHitIndex;
        skill.mPosition = mPosition;
        skill.m_skillDamageFactor = m_skillDamageFactor;
        return skill;
    }

    #endregion

    #region Life

    public virtual void Init()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Undoes what the skill applied to its owner.
    /// </summary>
    public virtual void Clear()
    {
    }

    public virtual void Delete()
    {
        if (m_bDelete)
        {
            return;
        }
        m_bDelete = true;
        Clear();
    }

    public bool IsDelete()
    {
        return m_bDelete;
    }

    public void SetHost(IcRole host)
    {
        m_owner = host;
    }

    public IcRole GetCaster()
    {
        if (mCasterId != 0 && CGameWorld.GetRoleManager() != null)
        {
            IcRole caster = CGameWorld.GetRoleManager().GetRole(mCasterId);
            if (caster != null)
            {
                return caster;
            }
        }
        return m_owner;
    }

    public void LevelUp(int level)
    {
        if (m_pAttrInfo != null && m_pAttrInfo.MaxLevel > 0)
        {
            level = Mathf.Clamp(level, 0, m_pAttrInfo.MaxLevel);
        }
        m_iLevel = level;
    }

    /// <summary>
    /// Sets the level a monster's (or rank's) skill is used at.
    /// </summary>
    public void LevelUpToMon(int level)
    {
        LevelUp(level);
    }

    #endregion

    #region Table data

    public CSkillInfo GetSkillInfo()
    {
        return m_pAttrInfo;
    }

    public string GetName()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_szName : string.Empty;
    }

    public string GetLogName()
    {
        return string.Format("{0}({1})", GetName(), m_iTypeId);
    }

    public string GetCurInfo()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_szInfo : string.Empty;
    }

    /// <summary>
    /// The attribute at the skill's current level.
    /// </summary>
    public int GetAttr(int index)
    {
        return m_pAttrInfo != null ? m_pAttrInfo.GetLevelInfo(m_iLevel, index) : 0;
    }

    public int GetValidAttr(int index)
    {
        return GetAttr(index);
    }

    public eAnimatorState GetActionState()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_eActionState : eAnimatorState.none;
    }

    public eSkillCategroy GetCategory()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_eCategory : default(eSkillCategroy);
    }

    public eEffectObject GetEffectObject()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_eEffectObject : default(eEffectObject);
    }

    public eEffectObjectClient GetEffectObjectClient()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_eEffectObjectClient : default(eEffectObjectClient);
    }

    public float GetEffectObjectClientParam()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_fEffectObjectClientParam : 0f;
    }

    public eSkillEffectType GetEffectType()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_eSkillEffectType : default(eSkillEffectType);
    }

    public int GetEndDo()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iEndDo : 0;
    }

    public int GetHitState()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iHitState : 0;
    }

    public int GetJoystickState()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iJoystickState : 0;
    }

    public bool NeedTurn()
    {
        return m_pAttrInfo != null && m_pAttrInfo.m_bNeedTurn;
    }

    public bool IsMagic()
    {
        return m_pAttrInfo != null && m_pAttrInfo.m_bMagic;
    }

    public bool IsOtherEven(int otherEven)
    {
        return m_pAttrInfo != null && m_pAttrInfo.IsEven(otherEven);
    }

    public bool IsInGroup(int bigGroup)
    {
        return m_pAttrInfo != null && m_pAttrInfo.m_iBigGroup == bigGroup;
    }

    public bool IsPathSkill()
    {
        return m_pAttrInfo != null && m_pAttrInfo.m_bPathSkill;
    }

    public bool IsBufSkill()
    {
        return m_eClassType == eClassType.CS_EFFECT || m_eClassType == eClassType.CS_IMPACT;
    }

    public bool IsExtSkill()
    {
        return m_pInfoExt != null;
    }

    /// <summary>
    /// Heals; a double-edge skill heals friends and hurts enemies.
    /// </summary>
    public bool IsCure()
    {
        eSkillEffectType type = GetEffectType();
        return type == eSkillEffectType.Cure || type == eSkillEffectType.DoubleEdge;
    }

    public bool IsPureCure()
    {
        return GetEffectType() == eSkillEffectType.Cure;
    }

    public bool IsDoubleEdge()
    {
        return GetEffectType() == eSkillEffectType.DoubleEdge;
    }

    public bool IsCureAddHpSkill()
    {
        return IsCure() && GetValidAttr((int)SkillAttr.SKILL_EFFECTVALUE) > 0;
    }

    /// <summary>
    /// Seconds.
    /// </summary>
    public float GetLastTime()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iSkillLastTime / 1000f : 0f;
    }

    public float GetIntervalTime()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iIntervalTime / 1000f : 0f;
    }

    public float GetFlyTime()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iFlyTime / 1000f : 0f;
    }

    public float GetFlySpeed()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iFlySpeed / 100f : 0f;
    }

    public float GetFlyColliderSize()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iFlyColliderSize / 100f : 0f;
    }

    public float GetAttackRange()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iAttackRange / 100f : 0f;
    }

    public float GetDamageRange()
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iDamageRange / 100f : 0f;
    }

    /// <summary>
    /// Degrees. The AI aims at what it can reach, so it gets the same angle as the player.
    /// </summary>
    public float GetAttackAngle(bool bAI)
    {
        return m_pAttrInfo != null ? m_pAttrInfo.m_iAttackAngle : 360f;
    }

    #endregion

    #region Cooldown and timers

    /// <summary>
    /// Seconds; the table holds milliseconds.
    /// </summary>
    public float GetCoolDown()
    {
        return GetValidAttr((int)ESkillAttr.ESA_cd) / 1000f;
    }

    /// <summary>
    /// True while cooling down; timeSpent is the time since the last use, total the cooldown.
    /// </summary>
    public bool GetCoolDownState(out float timeSpent, out float total)
    {
        total = GetCoolDown();
        timeSpent = Time.time - m_fCoolDownStart;
        if (timeSpent >= total)
        {
            timeSpent = total;
            return false;
        }
        return true;
    }

    public void ClearCoolDown()
    {
        m_fCoolDownStart = float.MinValue;
    }

    public void SetSkill_StartTime()
    {
        SetSkill_StartTime(Time.time);
    }

    /// <summary>
    /// The skill lasts GetLastTime from startTime; 0 ends it at once.
    /// </summary>
    public void SetSkill_StartTime(float startTime)
    {
        m_fEndTime = startTime + GetLastTime();
        m_fNextSpaceTime = startTime;
    }

    public float GetRemainTime()
    {
        return m_fEndTime - Time.time;
    }

    public void SetRemainTime(float remainTime)
    {
        m_fEndTime = Time.time + remainTime;
    }

    public void SetSkill_SpaceTime()
    {
        float interval = GetIntervalTime();
        m_fNextSpaceTime = Time.time + (interval > 0f ? interval : 1f);
    }

    public float GetRemainSpaceTime()
    {
        return m_fNextSpaceTime - Time.time;
    }

    #endregion

    #region Use

    /// <summary>
    /// 0 when the skill can be used; 1 not learned, 6 still cooling down, 7 no such skill.
    /// </summary>
    public int TryUseSkill(bool bShowTip = true)
    {
        if (m_pAttrInfo == null)
        {
            return 7;
        }
        if (m_iLevel < 1)
        {
            return 1;
        }
        float timeSpent, total;
        if (GetCoolDownState(out timeSpent, out total))
        {
            return 6;
        }
        return 0;
    }

    public bool TryUseSkillTarget(IcRole target)
    {
        return target == null || target.IsAlive();
    }

    /// <summary>
    /// Starts the cooldown.
    /// </summary>
    public void UseSkill()
    {
        m_fCoolDownStart = Time.time;
    }

    /// <summary>
    /// Applies the skill from pPlayer to pTagetPlayer; nonzero on a miss.
    /// </summary>
    public virtual int UseSkillTaget(IcRole pPlayer, IcRole pTagetPlayer, bool bHost = false)
    {
        // A cure heals; a double-edge skill heals the friends it reaches and hurts the others.
        if (IsPureCure() || (IsDoubleEdge() && pTagetPlayer != null && pTagetPlayer.CanCureBy(pPlayer)))
        {
            return AddLifeMp(pTagetPlayer, pPlayer) ? 0 : 1;
        }
        int hurtType = SkillDamage(pPlayer, pTagetPlayer);
        return hurtType == (int)eSkillHurtType.TYPE_Miss ? 1 : 0;
    }

    public bool IsTargetInAttackRange(IcRole target)
    {
        IcRole caster = GetCaster();
        if (target == null || caster == null)
        {
            return false;
        }
        Vector3 offset = target.GetPosition() - caster.GetPosition();
        offset.y = 0f;
        float range = GetAttackRange() + target.GetBRadius();
        return offset.sqrMagnitude <= range * range;
    }

    public void SetSkillDamageOrder(int order)
    {
        m_iDamageOrder = order;
    }

    public void CancelHitAudio()
    {
        if (hitAudio != null)
        {
            hitAudio.Stop();
            hitAudio = null;
        }
    }

    #endregion

    #region Targets

    public void CacheTarget(IcRole target)
    {
        m_cachedTarget = target;
    }

    public IcRole GetCachedTarget()
    {
        return m_cachedTarget;
    }

    public void CacheTargets(List<IcRole> targets)
    {
        m_cachedTargets = targets;
    }

    public List<IcRole> GetCachedTargets()
    {
        return m_cachedTargets;
    }

    public IcRole CalcTarget()
    {
        List<IcRole> targets = CalcTargets();
        return targets != null && targets.Count > 0 ? targets[0] : null;
    }

    public List<IcRole> CalcTargets()
    {
        IcRole caster = GetCaster();
        return CalcTargets(false, caster != null ? caster.GetForward() : Vector3.forward);
    }

    /// <summary>
    /// Roles the skill reaches from its caster: around the caster for centred skills, else in
    /// attack range within the attack angle, facing forward (the caster's, unless given). A skill
    /// that reaches one role hits the caster's target when it is in reach, else the nearest.
    /// </summary>
    public List<IcRole> CalcTargets(bool useParamForward, Vector3 paramForward)
    {
        IcRole caster = GetCaster();
        if (caster == null || CGameWorld.GetRoleManager() == null)
        {
            return null;
        }
        Vector3 forward = useParamForward ? paramForward : caster.GetForward();
        bool centred = GetEffectObject() == eEffectObject.EFFECT_CENTER;
        float range = centred ? GetDamageRange() : GetAttackRange();
        float angle = centred ? 360f : GetAttackAngle(caster.IsControlledByAI());
        int maxCount = m_pAttrInfo != null ? Mathf.Max(1, m_pAttrInfo.m_iMaxTargets) : 1;
        List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(caster.GetPosition(),
            range, angle, forward, maxCount == 1 ? int.MaxValue : maxCount, GetEffectType(), caster);
        if (maxCount == 1 && targets.Count > 1)
        {
            IcRole aimed = targets.Contains(m_cachedTarget) ? m_cachedTarget : targets[0];
            targets.Clear();
            targets.Add(aimed);
        }
        DrawTargets(targets);
        return targets;
    }

    /// <summary>
    /// Targets of a chain skill, nearest first, each hop from the previous target.
    /// </summary>
    public List<IcRole> CalcLinkTargets()
    {
        IcRole caster = GetCaster();
        if (caster == null || CGameWorld.GetRoleManager() == null)
        {
            return null;
        }
        int maxCount = m_pAttrInfo != null ? Mathf.Max(1, m_pAttrInfo.m_iMaxTargets) : 1;
        List<IcRole> result = new List<IcRole>();
        IcRole from = caster;
        float range = GetAttackRange();
        while (result.Count < maxCount)
        {
            List<IcRole> around = CGameWorld.GetRoleManager().GetTargetsInRange(from.GetPosition(),
                range, 360f, from.GetForward(), maxCount + result.Count + 1, GetEffectType(), caster);
            IcRole next = null;
            float best = float.MaxValue;
            if (around != null)
            {
                foreach (IcRole role in around)
                {
                    if (role == null || role == caster || result.Contains(role))
                    {
                        continue;
                    }
                    float dist = (role.GetPosition() - from.GetPosition()).sqrMagnitude;
                    if (dist < best)
                    {
                        best = dist;
                        next = role;
                    }
                }
            }
            if (next == null)
            {
                break;
            }
            result.Add(next);
            from = next;
            range = GetDamageRange() > 0f ? GetDamageRange() : range;
        }
        return result;
    }

    public bool IsDrawDebug()
    {
        return CGameWorld.GetDebugGizmos() != null && CGameWorld.GetDebugGizmos().m_drawSkill;
    }

    public void DrawTargets(List<IcRole> targets)
    {
        if (targets == null || !IsDrawDebug())
        {
            return;
        }
        foreach (IcRole target in targets)
        {
            if (target != null)
            {
                IcDebugGizmos.DrawCircle(target.GetPosition(), target.GetBRadius());
            }
        }
    }

    #endregion

    #region Effects on roles

    /// <summary>
    /// Deals the skill's damage from caster to target: the caster's attack, scaled by the effect
    /// value in thousandths, less the target's defence, at least 1. Returns the hurt type:
    /// TYPE_Miss when there is no live target, TYPE_Hit for a hit (0, no hurt, is not dealt here).
    /// </summary>
    public int SkillDamage(IcRole caster, IcRole target, bool bFirst = false)
    {
        if (caster == null || target == null || !target.IsAlive())
        {
            return (int)eSkillHurtType.TYPE_Miss;
        }
        if (IsPureCure())
        {
            return (int)eSkillHurtType.TYPE_Hit;
        }
        int value = GetValidAttr((int)SkillAttr.SKILL_EFFECTVALUE);
        if (bFirst && IsBufSkill() && value == 0)
        {
            return (int)eSkillHurtType.TYPE_Hit;
        }
        int rate = value > 0 ? value : 1000;
        int attack = caster.GetValidAttr((int)IPD.ATTACK);
        int defence = target.GetValidAttr((int)IPD.DEFENCE);
        int damage = Mathf.Max(1, (int)((attack * rate / 1000f - defence) * m_skillDamageFactor));
        Hurt(caster, target, damage);
        return (int)eSkillHurtType.TYPE_Hit;
    }

    /// <summary>
    /// Takes damage from target's life; the hurt role remembers it as the caster's threat, which
    /// its AI turns on (IcRole_SensoryMemory.GetMaxThreatEnemy).
    /// </summary>
    private void Hurt(IcRole caster, IcRole target, int damage)
    {
        int hitState = GetHitState();
        if (target.TryShowDamage() - damage <= 0)
        {
            // The hit that takes the last of the life kills, as the server's eKilled does
            // (IcFightManager.RecvUseSkill): the target dies on its next update.
            hitState = (int)eSkillHitState.eKilled;
            target.m_bDeadAni = true;
            target.m_bHitStateDead = true;
            target.m_hitStateDeadForceDeleteTime = Time.time;
            target.m_killedBy = caster;
        }
        target.AddHpEvent(eHpEventType.main, hitState, -damage, 0f, caster, this);
        if (caster != null && caster != target && target.GetSensoryMem() != null)
        {
            target.GetSensoryMem().AddThreatValue(caster.GetId(), damage);
        }
    }

    /// <summary>
    /// One tick of a lasting skill on target: heals for cures (and double-edge skills on
    /// friends), else hurts. False when the target is gone or dead.
    /// </summary>
    public bool AddLifeMp(IcRole target, IcRole caster)
    {
        if (target == null || !target.IsAlive())
        {
            return false;
        }
        int value = GetValidAttr((int)SkillAttr.SKILL_EFFECTVALUE);
        if (IsPureCure() || (IsDoubleEdge() && caster != null && target.CanCureBy(caster)))
        {
            if (value > 0)
            {
                target.AddHpEvent(eHpEventType.main, GetHitState(), value, 0f, caster, this);
            }
            return true;
        }
        if (value > 0)
        {
            Hurt(caster, target, value);
        }
        return true;
    }

    /// <summary>
    /// The change of life the skill gives when it first lands: a cure heals at once.
    /// </summary>
    public bool AddLifeMpFirst(IcRole caster, IcRole target = null)
    {
        if (target == null)
        {
            target = m_owner;
        }
        if (!IsCure())
        {
            return false;
        }
        return AddLifeMp(target, caster);
    }

    public void ChangeRoleAttr()
    {
        ChangeRoleAttr(m_owner);
    }

    /// <summary>
    /// Adds the skill's value to the role's table attribute (m_iRoleAttr1) as a temporary
    /// attribute; DecRoleAttr takes it off again.
    /// </summary>
    public void ChangeRoleAttr(IcRole role)
    {
        if (role == null || m_pAttrInfo == null || m_pAttrInfo.m_iRoleAttr1 <= 0)
        {
            return;
        }
        if (m_changedAttr == null)
        {
            m_changedAttr = new Dictionary<long, int>();
        }
        if (m_changedAttr.ContainsKey(role.GetId()))
        {
            return;
        }
        int value = GetValidAttr((int)SkillAttr.SKILL_EFFECTVALUE);
        role.AddTmpAttr(m_pAttrInfo.m_iRoleAttr1, value);
        m_changedAttr[role.GetId()] = value;
    }

    public void DecRoleAttr()
    {
        DecRoleAttr(m_owner);
    }

    public void DecRoleAttr(IcRole role)
    {
        int value;
        if (role == null || m_changedAttr == null || !m_changedAttr.TryGetValue(role.GetId(), out value))
        {
            return;
        }
        role.AddTmpAttr(m_pAttrInfo.m_iRoleAttr1, -value);
        m_changedAttr.Remove(role.GetId());
    }

    /// <summary>
    /// Sets the state bits the buff puts on its owner.
    /// </summary>
    public void ChangeRoleState(IcRole caster)
    {
        if (m_owner != null && m_pAttrInfo != null && m_pAttrInfo.m_lRoleState != 0)
        {
            m_owner.SetStateAttr(m_pAttrInfo.m_lRoleState, true);
        }
    }

    public void DecRoleState()
    {
        if (m_owner != null && m_pAttrInfo != null && m_pAttrInfo.m_lRoleState != 0)
        {
            m_owner.SetStateAttr(m_pAttrInfo.m_lRoleState, false);
        }
    }

    /// <summary>
    /// Turns the owner into the look of another role type for as long as the buff lasts.
    /// </summary>
    public void ChangeApearance()
    {
        if (m_owner != null && m_pAttrInfo != null && m_pAttrInfo.m_iAppearance > 0)
        {
            m_owner.ChangeAppearance(m_pAttrInfo.m_iAppearance);
        }
    }

    public void RestoreAppearance()
    {
        if (m_owner != null && m_pAttrInfo != null && m_pAttrInfo.m_iAppearance > 0)
        {
            m_owner.RestoreAppearance();
        }
    }

    /// <summary>
    /// Scales the owner's model by the table's percent while the buff lasts.
    /// </summary>
    public void ChangeModelScale()
    {
        if (m_owner != null && m_pAttrInfo != null && m_pAttrInfo.m_iModelScale > 0)
        {
            m_owner.ChangeModelScale(m_pAttrInfo.m_iModelScale / 100f);
        }
    }

    public void InvertChangeModelScale()
    {
        if (m_owner != null && m_pAttrInfo != null && m_pAttrInfo.m_iModelScale > 0)
        {
            m_owner.ChangeModelScale(1f);
        }
    }

    public void RemoveFollowOwnerEffect()
    {
        if (m_followOwnerEffectId != 0)
        {
            if (CGameWorld.GetEffectManager() != null)
            {
                CGameWorld.GetEffectManager().RemoveEffect(m_followOwnerEffectId);
            }
            m_followOwnerEffectId = 0;
        }
    }

    #endregion
}
