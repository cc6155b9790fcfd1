using UnityEngine;

/// <summary>
/// A mount under a role: once its model is loaded the role moves with the mount's transform, and
/// the mount's animator mirrors the rider's states.
/// </summary>
public class IcRide : MonoBehaviour
{
    public IcRole owner = null;
    /// <summary>
    /// Set once the mount model is loaded under this object.
    /// </summary>
    public bool loaded = false;
    /// <summary>
    /// The mount's animator controller with its state lengths.
    /// </summary>
    public IcRuntimeAnimatorControllerInfo controllerInfo = null;

    private Transform m_cachedTransform = null;
    private CharacterController m_charaterController = null;
    private Animator m_animator = null;
    private float m_speed = 1f;

    public Transform cachedTransform
    {
        get
        {
            if (m_cachedTransform == null)
            {
                m_cachedTransform = transform;
            }
            return m_cachedTransform;
        }
    }

    public CharacterController charaterController
    {
        get
        {
            if (m_charaterController == null)
            {
                m_charaterController = GetComponent<CharacterController>();
            }
            return m_charaterController;
        }
    }

    private Animator animator
    {
        get
        {
            if (m_animator == null)
            {
                m_animator = GetComponentInChildren<Animator>();
            }
            return m_animator;
        }
    }

    public void ChangeAnimatorState(eAnimatorState state)
    {
        PlayAnimatorState(state, -1, 0f);
    }

    public void PlayAnimatorState(string stateName, int layer, float normalizedTime)
    {
        if (animator != null && !string.IsNullOrEmpty(stateName))
        {
            animator.Play(stateName, layer, normalizedTime);
        }
    }

    public void PlayAnimatorState(eAnimatorState state, int layer, float normalizedTime)
    {
        PlayAnimatorState(state.ToString(), layer, normalizedTime);
    }

    public void StopAnimation()
    {
        if (animator != null)
        {
            animator.speed = 0f;
        }
    }

    public void ResumeAnimation()
    {
        if (animator != null)
        {
            animator.speed = m_speed;
        }
    }

    public void SetAnimationSpeed(float speed)
    {
        m_speed = speed;
        if (animator != null)
        {
            animator.speed = speed;
        }
    }

    public void SetAnimatorParam_dead(bool bDead)
    {
        if (animator != null)
        {
            animator.SetBool("dead", bDead);
        }
    }

    /// <summary>
    /// The length of the mount's clip for this state; false when the mount has no such state.
    /// </summary>
    public bool GetAnimationLength(eAnimatorState eState, out float animationLength)
    {
        animationLength = 0f;
        if (!loaded || controllerInfo == null)
        {
            return false;
        }
        return controllerInfo.GetAnimationLength(eState, out animationLength);
    }
}
