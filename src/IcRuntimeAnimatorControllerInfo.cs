/// <summary>
/// An animator controller asset with its state lengths, as used by a mount.
/// </summary>
public class IcRuntimeAnimatorControllerInfo
{
    private IcAnimatorModelInfo m_modelInfo;

    public IcRuntimeAnimatorControllerInfo(IcAnimatorModelInfo modelInfo)
    {
        m_modelInfo = modelInfo;
    }

    public string path
    {
        get { return m_modelInfo != null ? m_modelInfo.path : null; }
    }

    /// <summary>
    /// False when the controller has no such state.
    /// </summary>
    public bool GetAnimationLength(eAnimatorState eState, out float animationLength)
    {
        animationLength = 0f;
        IcAnimatorStateInfo info = m_modelInfo != null ? m_modelInfo.GetAnimatorStateInfo(eState) : null;
        if (info == null)
        {
            return false;
        }
        animationLength = info.length;
        return true;
    }
}
