using UnityEngine;

/// <summary>
/// A state of a role's state machine, bound to one animator state. Entering plays the state's
/// animation. A timed state lasts its animation (or the parameter's duration) and then goes on
/// to the state's default next state; while it lasts the role may be moved to the parameter's
/// target position (a charge or a knock-back).
/// </summary>
public class IcRoleState
{
    protected IcRole m_owner;
    protected eAnimatorState m_eState;
    protected IcStateParam m_param = null;
    protected float m_fEnterTime = 0f;

    protected bool m_bTimed;
    protected float m_fDuration = 1f;
    private Vector3 m_moveFrom;
    private Vector3 m_moveTo;
    private float m_fMoveTime = 0f;

    /// <summary>
    /// Attack and skill states deal their hits at the hit time of the animation.
    /// </summary>
    private bool m_bAction;
    private int m_iHitCount = 1;
    private int m_iNextHit = 0;
    private float m_fFirstHitTime = 0f;

    public IcRoleState(IcRole owner, eAnimatorState eState, bool bTimed = false)
    {
        m_owner = owner;
        m_eState = eState;
        m_bTimed = bTimed;
        m_bAction = IcAnimatorState.IsAtkState(eState) || IcAnimatorState.IsSklState(eState);
    }

    public eAnimatorState GetState()
    {
        return m_eState;
    }

    public void SetParam(IcStateParam param)
    {
        m_param = param;
    }

    public IcStateParam GetOrCreateParam()
    {
        if (m_param == null)
        {
            m_param = new IcStateParam();
        }
        return m_param;
    }

    /// <summary>
    /// Seconds since the state was entered.
    /// </summary>
    protected float StateTime
    {
        get { return Time.time - m_fEnterTime; }
    }

    public virtual void Enter()
    {
        m_fEnterTime = Time.time;
        if (m_owner == null)
        {
            return;
        }
        m_owner.ChangeAnimatorState(m_eState);
        m_owner.SetAnimationSpeed(m_owner.GetAnimationSpeed(m_eState, m_owner.GetAnimatorStateInfo(m_eState)));

        m_fDuration = m_param != null && m_param.duration > 0f ? m_param.duration : m_owner.GetTimeSpan(m_eState);
        m_fMoveTime = 0f;
        if (m_param != null && (m_param.mMoveToTarget || m_param.mBeatBackRate > 0))
        {
            m_moveFrom = m_owner.GetPosition();
            m_moveTo = m_param.mTargetPosition;
            m_fMoveTime = Mathf.Max(0.01f, m_owner.GetMoveTimeSpan(m_eState));
        }

        if (m_bAction)
        {
            IcAnimatorStateInfo info = m_owner.GetAnimatorStateInfo(m_eState);
            m_iHitCount = info != null ? Mathf.Max(1, info.hitCount) : 1;
            m_iNextHit = 0;
            m_fFirstHitTime = m_owner.GetHitDelayTime(m_eState);
            if (m_param != null && m_param.mSkill != null)
            {
                m_owner.ShowSkillEffect(m_param.mSkill, m_param.mSkillEffectPosition, m_param.mSkillEffectRotation);
            }
        }
    }

    public virtual void Execute()
    {
        if (m_owner == null)
        {
            return;
        }
        if (m_fMoveTime > 0f)
        {
            float t = Mathf.Clamp01(StateTime / m_fMoveTime);
            m_owner.SetPosition(Vector3.Lerp(m_moveFrom, m_moveTo, t));
            if (t >= 1f)
            {
                m_fMoveTime = 0f;
            }
        }
        if (m_bAction)
        {
            UpdateHits();
        }
        if (m_bTimed && StateTime >= m_fDuration)
        {
            OnTimeUp();
        }
    }

    public virtual void Exit()
    {
        // Damage the server already decided is dealt even when the state is cut short; a
        // client cast that is cut short does not land its remaining hits.
        CBaseSkill skill = m_param != null ? m_param.mSkill : null;
        if (m_bAction && m_iNextHit < m_iHitCount && skill != null && skill.mFightData != null)
        {
            skill.mFightData.ProcessRemainedHit(skill, m_owner);
        }
        m_iNextHit = m_iHitCount;
    }

    /// <summary>
    /// The first hit lands at the animation's hit time, the others spread evenly until the end.
    /// </summary>
    private void UpdateHits()
    {
        float spacing = m_iHitCount > 1 ? Mathf.Max(0f, m_fDuration - m_fFirstHitTime) / m_iHitCount : 0f;
        while (m_iNextHit < m_iHitCount && StateTime >= m_fFirstHitTime + spacing * m_iNextHit)
        {
            Hit();
        }
    }

    private void Hit()
    {
        int hitIndex = m_iNextHit++;
        CBaseSkill skill = m_param != null ? m_param.mSkill : null;
        if (skill == null)
        {
            m_owner.Hit(hitIndex);
            return;
        }
        // A rush or teleport puts the caster at its end point with the first hit.
        if (hitIndex == 0 && skill.m_bDoEndDisplacement)
        {
            m_owner.SetPosition(skill.m_casterEndPosition);
        }
        m_owner.Hit(skill, hitIndex);
    }

    public virtual bool OnMessage(IcTelegram msg)
    {
        return false;
    }

    protected virtual void OnTimeUp()
    {
        ChangeToNextState();
    }

    /// <summary>
    /// Goes on to the state this one leads to when it ends (usually await).
    /// </summary>
    protected void ChangeToNextState()
    {
        eAnimatorState toState = m_owner.GetDefaultToState();
        if (!m_owner.GetToState(m_eState, ref toState) || toState == m_eState)
        {
            toState = eAnimatorState.await;
        }
        if (!m_owner.ChangeState(toState))
        {
            m_owner.ChangeStateForce(toState, null);
        }
    }
}
