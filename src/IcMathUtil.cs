using UnityEngine;

/// <summary>
/// Math helpers of movement and effects.
/// </summary>
public static class IcMathUtil
{
    /// <summary>Squared distance on the ground plane (x and z; height ignored).</summary>
    public static float SqrMagnitudeXZ(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return dx * dx + dz * dz;
    }

    /// <summary>Exponential ease-in from start to end for t in 0..1.</summary>
    public static float easeInExpo(float start, float end, float t)
    {
        if (t <= 0f)
        {
            return start;
        }

        return (end - start) * Mathf.Pow(2f, 10f * (Mathf.Min(t, 1f) - 1f)) + start;
    }

    /// <summary>
    /// iCount points fDistance ahead of the origin, spread evenly over fSpreadAngle degrees
    /// and symmetric about the forward direction on the ground plane (one point: straight ahead).
    /// </summary>
    public static Vector3[] CalcEmitTargets(Vector3 origin, Vector3 forward, float fSpreadAngle, float fDistance, int iCount)
    {
        if (iCount <= 0)
        {
            return new Vector3[0];
        }

        forward.y = 0f;
        if (forward.sqrMagnitude < 1e-6f)
        {
            forward = Vector3.forward;
        }
        forward.Normalize();

        Vector3[] targets = new Vector3[iCount];
        float step = iCount > 1 ? fSpreadAngle / (iCount - 1) : 0f;
        float first = iCount > 1 ? -fSpreadAngle * 0.5f : 0f;
        for (int i = 0; i < iCount; i++)
        {
            Vector3 dir = Quaternion.Euler(0f, first + step * i, 0f) * forward;
            targets[i] = origin + dir * fDistance;
        }
        return targets;
    }
}
