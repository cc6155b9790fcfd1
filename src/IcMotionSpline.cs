using UnityEngine;

/// <summary>
/// A thrown object's motion: along an arc that rises maxHeight above the straight way at its
/// middle.
/// </summary>
public class IcMotionSpline : IcMotion
{
    public float maxHeight = 0f;

    protected override Vector3 Evaluate(float t)
    {
        return base.Evaluate(t) + Vector3.up * (4f * maxHeight * t * (1f - t));
    }
}
