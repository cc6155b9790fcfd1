/// <summary>
/// Extra steps of an ext skill (a skill run by the AI with its own pre and ext phases): the
/// action, animator state and effect before the cast, and how long each phase lasts.
/// </summary>
public class CSkillInfoExt
{
    public int m_iId;

    public eRoleSkillExtAction m_preExtAction;
    public eAnimatorState m_preAnimatorState = eAnimatorState.none;
    public int m_preEffectId;
    public bool m_bPreEffectFollow;
    public eActorNode m_preEffectNode;
    /// <summary>
    /// Seconds of the pre phase.
    /// </summary>
    public float m_preTime;

    public eRoleSkillExtAction m_extAction;
    /// <summary>
    /// Seconds of the ext phase.
    /// </summary>
    public float m_extTime;
    /// <summary>
    /// The caster is put at the target's position when the pre phase ends.
    /// </summary>
    public bool m_bExtUseTargetPosition;
}
