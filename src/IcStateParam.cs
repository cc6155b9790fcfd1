using UnityEngine;

/// <summary>
/// What a role state is entered with: the skill cast in it, where its effect shows, how long it
/// lasts, and for hit reactions where the role is knocked to.
/// </summary>
public class IcStateParam
{
    public CBaseSkill mSkill;
    public Vector3 mSkillEffectPosition;
    public Quaternion mSkillEffectRotation = Quaternion.identity;
    /// <summary>
    /// Seconds; 0 uses the state's animation length.
    /// </summary>
    public float duration;

    public bool mMoveToTarget;
    public Vector3 mTargetPosition;
    /// <summary>
    /// Knock-back distance in hundredths of a unit.
    /// </summary>
    public int mMotionDistance;
    /// <summary>
    /// Knock-back chance; 0 for none.
    /// </summary>
    public int mBeatBackRate;
    public bool mBeatenUpdown;
    public bool mLoopFall;
}
