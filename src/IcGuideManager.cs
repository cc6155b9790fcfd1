/// <summary>
/// Keeps the step the new-player guide is at; EGS_NONE when no guide runs.
/// </summary>
public class IcGuideManager
{
    private EGuideStep m_guideStep = EGuideStep.EGS_NONE;

    public EGuideStep GuideStep
    {
        get
        {
            return m_guideStep;
        }
        set
        {
            m_guideStep = value;
        }
    }

    /// <summary>
    /// Starts with no guide running.
    /// </summary>
    public bool Load()
    {
        m_guideStep = EGuideStep.EGS_NONE;
        return true;
    }
}
