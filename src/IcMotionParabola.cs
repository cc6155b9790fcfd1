using UnityEngine;

/// <summary>
/// A jump: along a parabola whose height is a times the length of the way, done in time seconds
/// when constrained by time.
/// </summary>
public class IcMotionParabola : IcMotion
{
    /// <summary>
    /// Height of the arc for each unit of distance.
    /// </summary>
    public float a = 0.5f;
    public eMotionConstraint constraint = eMotionConstraint.ConstraintTime;

    protected override Vector3 Evaluate(float t)
    {
        Vector3 end = EndPosition;
        float height = a * Vector3.Distance(m_start, end);
        return Vector3.Lerp(m_start, end, t) + Vector3.up * (4f * height * t * (1f - t));
    }
}
