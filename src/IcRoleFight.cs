using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight AI of a role. It shows the casts the server sent (fight data), and while the role
/// is controlled by the AI it picks a target and a skill, runs into range and casts (by hand, only
/// the skill and target a press gave it); it may
/// also follow a leader, walk an NPC path, or wait. It knows whom it chases and who chases it.
/// </summary>
public class IcRoleFight
{
    private IcRole m_owner = null;
    private eRoleFightAIPhase m_phase = eRoleFightAIPhase.findTarget;
    private float m_waitUntil = 0f;
    private float m_idleUntil = 0f;

    private IcRole m_target = null;
    private CBaseSkill m_skill = null;
    private bool m_bByHand = false;

    private IcRole m_chaseTarget = null;
    private List<IcRoleChaser> m_chasers = new List<IcRoleChaser>();

    private IcRole m_followTarget = null;
    private float m_followDistance = 0f;

    private IcNPCPath m_npcPath = null;
    private int m_npcPathIndex = 0;

    private Queue<CBaseSkill> m_fightDatas = new Queue<CBaseSkill>();

    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
    }

    #region Targets and phases

    public IcRole GetTarget()
    {
        return m_target;
    }

    public CBaseSkill GetSkill()
    {
        return m_skill;
    }

    /// <summary>
    /// Cast skill at target next: the role runs into range first.
    /// </summary>
    public void SetSkillTarget(CBaseSkill skill, IcRole target)
    {
        m_skill = skill;
        m_target = target;
        m_phase = eRoleFightAIPhase.findTarget;
        m_bByHand = true;
    }

    public void SetAIPhase(eRoleFightAIPhase phase)
    {
        m_phase = phase;
    }

    /// <summary>
    /// Looks for a new target and skill from the next update on.
    /// </summary>
    public void ResetAiPhase()
    {
        m_phase = eRoleFightAIPhase.findTarget;
        m_target = null;
        m_skill = null;
    }

    /// <summary>
    /// Stays idle (no target, no skill) for time seconds.
    /// </summary>
    public void SetIdle(float time)
    {
        m_phase = eRoleFightAIPhase.idle;
        m_target = null;
        m_skill = null;
        ResetIdleTimer(time);
    }

    public void ResetIdleTimer(float time)
    {
        m_idleUntil = Time.time + time;
    }

    /// <summary>
    /// Does nothing for time seconds, then goes on in phase.
    /// </summary>
    public void Wait(eRoleFightAIPhase phase, float time)
    {
        m_phase = phase;
        m_waitUntil = Time.time + time;
    }

    #endregion

    #region Chasing and following

    public IcRole GetChaseTarget()
    {
        return m_chaseTarget;
    }

    public void SetChaseTarget(IcRole target)
    {
        m_chaseTarget = target;
    }

    public bool IsChasing()
    {
        return m_chaseTarget != null;
    }

    public void AddChaser(IcRole chaser, float radius)
    {
        if (chaser == null)
        {
            return;
        }
        RemoveChaser(chaser.GetId());
        IcRoleChaser roleChaser = new IcRoleChaser();
        roleChaser.role = chaser;
        roleChaser.radius = radius;
        roleChaser.idx = m_chasers.Count;
        m_chasers.Add(roleChaser);
    }

    public void RemoveChaser(long roleId)
    {
        m_chasers.RemoveAll(c => c.role == null || c.role.GetId() == roleId);
    }

    public void ClearChasers()
    {
        m_chasers.Clear();
    }

    /// <summary>
    /// Keeps within distance of role (null stops following).
    /// </summary>
    public void SetFollowTarget(IcRole role, float distance)
    {
        m_followTarget = role;
        m_followDistance = distance;
    }

    /// <summary>
    /// Walks the path's nodes in turn; false for an empty path.
    /// </summary>
    public bool SetNPCPath(IcNPCPath path)
    {
        if (path == null || path.nodes == null || path.nodes.Count == 0)
        {
            return false;
        }
        m_npcPath = path;
        m_npcPathIndex = 0;
        return true;
    }

    #endregion

    #region Fight data

    /// <summary>
    /// A cast the server reported, shown on the next update the role can show it.
    /// </summary>
    public void AddFightData(CBaseSkill skill)
    {
        if (skill != null)
        {
            m_fightDatas.Enqueue(skill);
        }
    }

    public void ClearFightData()
    {
        m_fightDatas.Clear();
    }

    #endregion

    public void Update()
    {
        if (m_owner == null)
        {
            return;
        }
        if (!m_owner.IsAlive())
        {
            m_fightDatas.Clear();
            return;
        }
        if (m_fightDatas.Count > 0)
        {
            if (m_owner.ShowUseSkill(m_fightDatas.Peek()))
            {
                m_fightDatas.Dequeue();
            }
            return;
        }
        if (Time.time < m_waitUntil)
        {
            return;
        }
        if (!m_owner.IsControlledByAI())
        {
            // Played by hand: a skill pressed out of reach (IcRole.UseSkill) is run into range and cast;
            // the role picks no target or skill of its own, nor carries on what the AI had chosen.
            if (m_bByHand && m_skill != null && m_target != null && m_target.IsAlive())
            {
                FindTargetAndFight();
            }
            return;
        }
        m_bByHand = false;
        switch (m_phase)
        {
            case eRoleFightAIPhase.idle:
                if (Time.time >= m_idleUntil)
                {
                    m_phase = eRoleFightAIPhase.findTarget;
                }
                break;
            case eRoleFightAIPhase.usingSkill:
                // The cast is over once the role stands again.
                if (m_owner.IsInState(eAnimatorState.await) || m_owner.IsInState(eAnimatorState.wait))
                {
                    m_phase = eRoleFightAIPhase.findTarget;
                }
                break;
            default:
                FindTargetAndFight();
                break;
        }
    }

    private void FindTargetAndFight()
    {
        if (m_target == null || !m_target.IsAlive())
        {
            m_target = m_owner.GetAttackTarget();
        }
        if (m_target == null)
        {
            m_skill = null;
            FollowOrWalkPath();
            return;
        }
        if (m_skill == null)
        {
            m_skill = m_owner.SelectSkillByAI();
        }
        if (m_skill == null)
        {
            return;
        }
        if (!m_owner.IsInAttackRange(m_target, m_skill))
        {
            m_chaseTarget = m_target;
            m_owner.RunTo(m_target.GetPosition(), false, false);
            return;
        }
        Vector3 dir = m_target.GetPosition() - m_owner.GetPosition();
        dir.y = 0f;
        // Where the server runs the fight, the cast is asked of the server.
        bool clientFight = !CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap());
        if (clientFight && m_skill.IsExtSkill())
        {
            // An ext skill runs its pre-action as a coroutine aimed at the target, as a tap does
            // (IcRole.UseSkill); the AI waits out its pre-action before the next cast.
            m_owner.UseExtSkill(m_skill, m_target);
            SetIdle(m_skill.m_pInfoExt.m_preTime + m_skill.m_pInfoExt.m_extTime);
            return;
        }
        int ret = clientFight
            ? m_owner.UseSkill(m_skill, m_target.GetPosition(), dir.normalized, m_target)
            : m_owner.UseSkill(m_skill.m_iTypeId);
        if (ret == 0)
        {
            m_phase = eRoleFightAIPhase.usingSkill;
            m_skill = null;
        }
        else if (ret != 8)
        {
            // Cannot cast now (cooling down, busy): another skill next time.
            m_skill = null;
        }
    }

    private void FollowOrWalkPath()
    {
        if (m_followTarget != null && m_followTarget.IsExist())
        {
            Vector3 offset = m_followTarget.GetPosition() - m_owner.GetPosition();
            offset.y = 0f;
            if (offset.magnitude > m_followDistance && m_owner.TargetReached())
            {
                m_owner.RunTo(m_followTarget.GetPosition() - offset.normalized * m_followDistance, false, false);
            }
            return;
        }
        if (m_npcPath != null && m_npcPathIndex < m_npcPath.nodes.Count && m_owner.TargetReached())
        {
            IcNPCPathNode node = m_npcPath.nodes[m_npcPathIndex++];
            if (node != null)
            {
                m_owner.RunTo(node.position, false, false);
            }
        }
    }
}
