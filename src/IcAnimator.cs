using UnityEngine;

/// <summary>
/// Drives the Unity Animator of a model by animator state: plays states, pauses and resumes,
/// sets the speed, and swaps the controller (e.g. while mounted).
/// </summary>
public class IcAnimator : MonoBehaviour
{
    protected IcRole m_owner = null;
    protected Animator m_animator = null;
    protected RuntimeAnimatorController m_originalController = null;
    protected eAnimatorState m_state = eAnimatorState.await;
    protected float m_speed = 1f;
    protected bool m_bStop = false;

    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
    }

    /// <summary>
    /// Finds the model's Animator; false when the model has none.
    /// </summary>
    public virtual bool InitAnimator()
    {
        m_animator = GetComponentInChildren<Animator>();
        if (m_animator == null)
        {
            return false;
        }
        m_originalController = m_animator.runtimeAnimatorController;
        m_speed = 1f;
        m_bStop = false;
        return true;
    }

    public eAnimatorState GetState()
    {
        return m_state;
    }

    /// <summary>
    /// Records the state and plays it from its start.
    /// </summary>
    public void SetState(eAnimatorState state)
    {
        m_state = state;
        PlayAnimatorState(state, -1, 0f);
    }

    public void PlayAnimatorState(string stateName, int layer, float normalizedTime)
    {
        if (m_animator != null && !string.IsNullOrEmpty(stateName))
        {
            m_animator.Play(stateName, layer, normalizedTime);
        }
    }

    public void PlayAnimatorState(eAnimatorState state, int layer, float normalizedTime)
    {
        PlayAnimatorState(state.ToString(), layer, normalizedTime);
    }

    public bool IsInTransition(int layerIndex)
    {
        return m_animator != null && m_animator.IsInTransition(layerIndex);
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo()
    {
        return m_animator != null ? m_animator.GetCurrentAnimatorStateInfo(0) : new AnimatorStateInfo();
    }

    public bool IsAnimationStop()
    {
        return m_bStop;
    }

    public void StopAnimation()
    {
        m_bStop = true;
        if (m_animator != null)
        {
            m_animator.speed = 0f;
        }
    }

    public void ResumeAnimation()
    {
        m_bStop = false;
        if (m_animator != null)
        {
            m_animator.speed = m_speed;
        }
    }

    /// <summary>
    /// While stopped the speed is only kept, and applied on resume.
    /// </summary>
    public void SetAnimationSpeed(float speed)
    {
        m_speed = speed;
        if (m_animator != null && !m_bStop)
        {
            m_animator.speed = speed;
        }
    }

    public void SetParam_dead(bool bDead)
    {
        if (m_animator != null)
        {
            m_animator.SetBool("dead", bDead);
        }
    }

    public RuntimeAnimatorController GetOriginalAnimController()
    {
        return m_originalController;
    }

    /// <summary>
    /// False when the animator already runs this controller.
    /// </summary>
    public bool SetAnimatorController(RuntimeAnimatorController controller)
    {
        if (m_animator == null || controller == null || m_animator.runtimeAnimatorController == controller)
        {
            return false;
        }
        m_animator.runtimeAnimatorController = controller;
        return true;
    }

    /// <summary>
    /// Puts the model's own controller back; false when it is in place already.
    /// </summary>
    public bool RestoreAnimatorController()
    {
        if (m_animator == null || m_originalController == null || m_animator.runtimeAnimatorController == m_originalController)
        {
            return false;
        }
        m_animator.runtimeAnimatorController = m_originalController;
        return true;
    }
}
