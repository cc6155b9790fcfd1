using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug drawing of the world: skill ranges, sent and server role positions. Every shape is kept
/// as line segments and drawn as gizmos; a shape drawn for a role is replaced by the next one of the
/// same kind for that role.
/// </summary>
public class IcDebugGizmos : MonoBehaviour
{
    public bool m_drawAssist = false;
    public bool m_drawSkill = false;
    public bool m_drawBuf = false;

    private const int CIRCLE_SEGMENTS = 24;
    private const float DEFAULT_DURATION = 1f;

    private class Shape
    {
        public List<Vector3> points = new List<Vector3>();
        public Color color = Color.white;
        public bool closed;
        public float endTime;
    }

    /// <summary>
    /// Shapes that last a while (skill ranges), removed once their time is up.
    /// </summary>
    private static List<Shape> s_timedShapes = new List<Shape>();

    /// <summary>
    /// Shapes that belong to a role, keyed by kind and role id.
    /// </summary>
    private Dictionary<KeyValuePair<eDebugGizmosType, long>, Shape> m_roleShapes = new Dictionary<KeyValuePair<eDebugGizmosType, long>, Shape>();

    public static void DrawCircle(Vector3 center, float radius)
    {
        DrawCircle(center, radius, Color.white, 0f, DEFAULT_DURATION);
    }

    /// <summary>
    /// A circle on the ground around center, raised by height, kept for duration seconds.
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius, Color color, float height, float duration)
    {
        Shape shape = NewTimedShape(color, duration);
        shape.closed = true;
        center.y += height;
        for (int i = 0; i < CIRCLE_SEGMENTS; i++)
        {
            float angle = 360f * i / CIRCLE_SEGMENTS;
            shape.points.Add(center + Quaternion.Euler(0, angle, 0) * Vector3.forward * radius);
        }
    }

    /// <summary>
    /// A pie slice of angle degrees around forward, from center out to radius.
    /// </summary>
    public static void DrawArc(Vector3 center, Vector3 forward, float radius, float angle)
    {
        Shape shape = NewTimedShape(Color.white, DEFAULT_DURATION);
        shape.closed = true;
        forward.y = 0;
        forward = forward.normalized;
        shape.points.Add(center);
        for (int i = 0; i <= CIRCLE_SEGMENTS; i++)
        {
            float a = -angle / 2 + angle * i / CIRCLE_SEGMENTS;
            shape.points.Add(center + Quaternion.Euler(0, a, 0) * forward * radius);
        }
    }

    /// <summary>
    /// A closed polygon through points, kept for duration seconds.
    /// </summary>
    public static void DrawLines(List<Vector3> points, Color color, float duration)
    {
        if (points == null)
        {
            return;
        }
        Shape shape = NewTimedShape(color, duration);
        shape.closed = true;
        shape.points.AddRange(points);
    }

    private static Shape NewTimedShape(Color color, float duration)
    {
        Shape shape = new Shape();
        shape.color = color;
        shape.endTime = Time.time + duration;
        s_timedShapes.Add(shape);
        return shape;
    }

    /// <summary>
    /// A diamond of size radius around position, drawn for the role roleId.
    /// </summary>
    public void DrawSphere(eDebugGizmosType type, long roleId, Vector3 position, float radius, Color color)
    {
        Shape shape = GetRoleShape(type, roleId, color);
        shape.closed = true;
        shape.points.Add(position + Vector3.forward * radius);
        shape.points.Add(position + Vector3.right * radius);
        shape.points.Add(position + Vector3.back * radius);
        shape.points.Add(position + Vector3.left * radius);
    }

    /// <summary>
    /// The ground outline of a box of size centred on position, drawn for the role roleId.
    /// </summary>
    public void DrawCube(eDebugGizmosType type, long roleId, Vector3 position, Vector3 size, Color color)
    {
        Shape shape = GetRoleShape(type, roleId, color);
        shape.closed = true;
        Vector3 half = size * 0.5f;
        shape.points.Add(position + new Vector3(-half.x, 0, -half.z));
        shape.points.Add(position + new Vector3(half.x, 0, -half.z));
        shape.points.Add(position + new Vector3(half.x, 0, half.z));
        shape.points.Add(position + new Vector3(-half.x, 0, half.z));
    }

    private Shape GetRoleShape(eDebugGizmosType type, long roleId, Color color)
    {
        Shape shape = new Shape();
        shape.color = color;
        m_roleShapes[new KeyValuePair<eDebugGizmosType, long>(type, roleId)] = shape;
        return shape;
    }

    public void ClearByRole(long roleId)
    {
        List<KeyValuePair<eDebugGizmosType, long>> keys = new List<KeyValuePair<eDebugGizmosType, long>>();
        foreach (KeyValuePair<eDebugGizmosType, long> key in m_roleShapes.Keys)
        {
            if (key.Value == roleId)
            {
                keys.Add(key);
            }
        }
        foreach (KeyValuePair<eDebugGizmosType, long> key in keys)
        {
            m_roleShapes.Remove(key);
        }
    }

    public void ClearAll()
    {
        m_roleShapes.Clear();
        s_timedShapes.Clear();
    }

    void Update()
    {
        s_timedShapes.RemoveAll(shape => shape.endTime < Time.time);
    }

    void OnDrawGizmos()
    {
        foreach (Shape shape in s_timedShapes)
        {
            DrawShape(shape);
        }
        foreach (Shape shape in m_roleShapes.Values)
        {
            DrawShape(shape);
        }
    }

    private static void DrawShape(Shape shape)
    {
        Gizmos.color = shape.color;
        int count = shape.points.Count;
        int segments = shape.closed ? count : count - 1;
        for (int i = 0; i < segments; i++)
        {
            Vector3 from = shape.points[i];
            Vector3 to = shape.points[(i + 1) % count];
            Gizmos.DrawRay(from, to - from);
        }
    }
}
