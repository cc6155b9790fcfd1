using UnityEngine;

/// <summary>
/// Shows a copy of a role's model in an interface window, and plays its animations.
/// </summary>
public class IcModelView : MonoBehaviour
{
    public IcRole role = null;

    private Transform m_show = null;

    /// <summary>
    /// Replaces the shown copy with a new copy of role's model.
    /// </summary>
    public void RefreshView()
    {
        if (m_show != null)
        {
            CUtil.Destroy(m_show.gameObject);
            m_show = null;
        }
        if (role == null)
        {
            return;
        }
        m_show = role.CopyExistRoleShow();
        if (m_show != null)
        {
            m_show.parent = transform;
            m_show.localPosition = Vector3.zero;
            m_show.localRotation = Quaternion.identity;
            CUtil.SetLayerRecursively(m_show.gameObject, gameObject.layer);
        }
    }

    public void PlayAnimation(eAnimatorState eState)
    {
        if (m_show == null)
        {
            return;
        }
        Animator animator = m_show.GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.Play(eState.ToString(), -1, 0f);
        }
    }
}
