/*
 * Holds one skill's fight result: the skill id and level, caster details and one TFightTarget per
 * struck role. Targets are stored by id and resolved to live roles through the role manager each
 * time they are needed, so roles that can't be found are skipped. The hit counts drive
 * ProcessRemainedHit, which replays the hits not yet applied through HitAllTargets, and
 * CreateFightData splits the result into a single-target copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcFightData
{
    public bool m_bJiFa;
    public int m_roleStateAttr;
    public int m_dir;
    public bool m_bDoEndDisplacement;
    public Vector3 m_casterEndPosition;
    public long m_casterId;
    /// <summary>
    /// Number of hits the skill deals; zero makes ProcessRemainedHit do nothing.
    /// </summary>
    private int m_maxHitCount;
    /// <summary>
    /// Hits already applied; ProcessRemainedHit resumes from this index.
    /// </summary>
    private int m_usedHitCount;
    public int m_iSkillId;
    public int m_iSkillLvl;
    public List<TFightTarget> m_targetFightList = new List<TFightTarget>();

    public IcFightData()
    {
    }

    public void SetFightData(int skillId, int skillLvl)
    {
        m_iSkillId = skillId;
        m_iSkillLvl = skillLvl;
    }

    public void AddFightDataTarget(long targetId, int damageHp, int hitState, List<Int32> damages, int doubleIdx)
    {
        TFightTarget target = new TFightTarget();
        target.m_iTargetId = targetId;
        target.m_iDamageHp = damageHp;
        target.m_iHitState = hitState;
        target.m_doubleIdx = doubleIdx;
        // The caller's list is kept by reference, not copied.
        target.m_damages = damages;
        m_targetFightList.Add(target);
    }

    /// <summary>
    /// Yields the unit vector from me towards the first target. Returns false with a zero vector
    /// when me is null or not existing, or when the first target cannot be resolved.
    /// </summary>
    public bool GetTurnDir(IcRole me, out Vector3 dir)
    {
        dir = Vector3.zero;
        if (me == null || !me.IsExist())
        {
            return false;
        }
        IcRole target = GetTarget();
        if (target == null)
        {
            return false;
        }
        dir = (target.GetPosition() - me.GetPosition()).normalized;
        return true;
    }

    public IcRole GetTarget()
    {
        IcRole role = null;
        // Only the first list entry counts as the target; a null first entry gives null even if
        // later entries exist.
        if (m_targetFightList.Count > 0 && m_targetFightList[0] != null)
        {
            long key = m_targetFightList[0].m_iTargetId;
            role = CGameWorld.GetRoleManager().GetRole(key);
        }
        return role;
    }

    public List<IcRole> GetTargets()
    {
        List<IcRole> list = new List<IcRole>();
        foreach (TFightTarget current in m_targetFightList)
        {
            if (current == null)
            {
                continue;
            }
            long key = current.m_iTargetId;
            IcRole role = CGameWorld.GetRoleManager().GetRole(key);
            if (role != null)
            {
                list.Add(role);
            }
        }
        return list;
    }

    public void SetMaxHitCount(int hitCount)
    {
        m_maxHitCount = hitCount;
    }

	public void SetUsedHitCount(int hitCount)
	{
		m_usedHitCount = hitCount;
	}

    public void ProcessRemainedHit(CBaseSkill skill, IcRole caster)
    {
        if (m_maxHitCount == 0 || m_usedHitCount >= m_maxHitCount)
        {
            return;
        }
        // Example: max 5 and used 2 applies hit indices 2, 3 and 4; the used count is not advanced
        // here.
        for (int i = m_usedHitCount; i < m_maxHitCount; i++)
        {
            HitAllTargets(skill, caster, i);
        }
    }

    public void HitAllTargets(CBaseSkill skill, IcRole caster, int hitIndex)
    {
        if (skill == null)
        {
            return;
        }
        foreach (TFightTarget current in m_targetFightList)
        {
            if (current == null)
            {
                continue;
            }
            long key = current.m_iTargetId;
            IcRole role = CGameWorld.GetRoleManager().GetRole(key);
            if (role != null)
            {
                // Hit states accepted by IsHitGoodState pass the per-hit damage to AddHpEvent
                // unchanged; all others pass it negated.
                if(CmdDefine.IsHitGoodState(current.m_iHitState))
                {
                    role.AddHpEvent(eHpEventType.main, current.GetHitState(hitIndex), current.GetDamageHp(hitIndex), 0, caster, skill);
                }
                else
                {
                    role.AddHpEvent(eHpEventType.main, current.GetHitState(hitIndex), -current.GetDamageHp(hitIndex), 0, caster, skill);
                }
            }
        }
    }

    private TFightTarget GetFightTarget(long targetId)
    {
        foreach (TFightTarget current in m_targetFightList)
        {
            if (current != null && current.m_iTargetId == targetId)
            {
                return current;
            }
        }
        return null;
    }

    /// <summary>
    /// Copies every scalar setting except the used-hit count and the target list, so a copy starts
    /// with zero hits used and no targets.
    /// </summary>
    private void Copy(IcFightData src)
    {
        if (src == null)
        {
            return;
        }
        m_iSkillId = src.m_iSkillId;
        m_iSkillLvl = src.m_iSkillLvl;
        m_bJiFa = src.m_bJiFa;
        m_roleStateAttr = src.m_roleStateAttr;
        m_dir = src.m_dir;
        m_bDoEndDisplacement = src.m_bDoEndDisplacement;
        m_casterEndPosition = src.m_casterEndPosition;
        m_casterId = src.m_casterId;
        m_maxHitCount = src.m_maxHitCount;
    }

    /// <summary>
    /// Returns null when no entry has targetId. Otherwise the copy's only target is the same
    /// TFightTarget object held by this list, so changes to it show in both.
    /// </summary>
    public IcFightData CreateFightData(long targetId)
    {
        IcFightData copy = null;
        TFightTarget target = GetFightTarget(targetId);
        if (target != null)
        {
            copy = new IcFightData();
            copy.Copy(this);
            copy.m_targetFightList.Add(target);
        }
        return copy;
    }
}
