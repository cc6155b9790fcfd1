// Stand-in of iTween (the Hashtable-driven tweening library for Unity).
// Written from the game's calls only: MoveTo, RotateTo, ScaleFrom and ValueTo really run over the
// frames (Time.deltaTime) on a component added to the target, and the named callbacks (onstart,
// onupdate, oncomplete) are sent by SendMessage to their target as iTween does.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only six ease types exist here, where iTween has many more; an "easetype" string naming any
    /// other type turns the tween linear, because a failed Enum.TryParse writes the enum default
    /// into m_ease.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeInCubic,
        easeOutCubic,
        easeOutExpo,
        easeInOutBack,
    }

    enum Kind
    {
        Move,
        Rotate,
        Scale,
        Value,
    }

    static readonly List<iTween> s_tweens = new List<iTween>();

    Kind m_kind;
    Hashtable m_args;
    float m_time = 1f;
    float m_delay;
    EaseType m_ease = EaseType.easeOutExpo;
    bool m_isLocal;
    bool m_started;
    bool m_stopped;
    float m_elapsed;

    // Move, Rotate, Scale: the axes driven and the values at the ends.
    bool[] m_axes = new bool[3];
    Vector3 m_from;
    Vector3 m_to;
    bool m_fromGiven;

    // Value: the ends as given.
    object m_valueFrom;
    object m_valueTo;

    /// <summary>Pairs of name and value into a table: Hash("x", 10, "time", 1f).</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween: Hash needs pairs of name and value.");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves to "position" or to "x"/"y"/"z" (local with "islocal").</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, false);
    }

    /// <summary>Rotates to the euler angles "rotation" or "x"/"y"/"z" (local with "islocal").</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate, false);
    }

    /// <summary>Jumps to the scale "scale" or "x"/"y"/"z" and tweens back to the scale it had.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, true);
    }

    /// <summary>Runs a value from "from" to "to", sending each step to the "onupdate" method.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value, false);
    }

    /// <summary>Stops every running tween.</summary>
    public static void Stop()
    {
        foreach (iTween t in s_tweens.ToArray())
        {
            t.Kill();
        }
    }

    /// <summary>Stops the tweens running on the object.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween t in s_tweens.ToArray())
        {
            if (t.gameObject == target)
            {
                t.Kill();
            }
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind, bool fromMode)
    {
        if (target == null || args == null)
        {
            return;
        }
        iTween tw = target.AddComponent<iTween>();
        tw.Setup(kind, args, fromMode);
    }

    void Setup(Kind kind, Hashtable args, bool fromMode)
    {
        m_kind = kind;
        m_args = args;
        // Only "time", "delay", "islocal", "easetype" and the callback keys are read; other iTween
        // keys such as "speed" or "looptype" are ignored, so each tween runs exactly once over its
        // time.
        if (args.Contains("time")) m_time = ToFloat(args["time"]);
        if (args.Contains("delay")) m_delay = ToFloat(args["delay"]);
        if (args.Contains("islocal")) m_isLocal = Convert.ToBoolean(args["islocal"]);
        if (args.Contains("easetype"))
        {
            object e = args["easetype"];
            if (e is EaseType)
            {
                m_ease = (EaseType)e;
            }
            else if (e is string)
            {
                Enum.TryParse((string)e, true, out m_ease);
            }
        }

        if (kind == Kind.Value)
        {
            m_valueFrom = args["from"];
            m_valueTo = args["to"];
        }
        else
        {
            string whole = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : "scale";
            Vector3 given = Vector3.zero;
            if (args.Contains(whole))
            {
                given = ToVector(args[whole], kind);
                m_axes[0] = m_axes[1] = m_axes[2] = true;
            }
            string[] names = { "x", "y", "z" };
            for (int i = 0; i < 3; ++i)
            {
                if (args.Contains(names[i]))
                {
                    given = SetAxis(given, i, ToFloat(args[names[i]]));
                    m_axes[i] = true;
                }
            }
            if (fromMode)
            {
                // Start from the given value now, end at the current one.
                Vector3 current = Read();
                m_to = current;
                m_from = Masked(current, given);
                m_fromGiven = true;
                Write(m_from);
            }
            else
            {
                m_to = given;
            }
        }

        // A newer tween of the same kind on the same axes replaces the older one.
        if (kind != Kind.Value)
        {
            foreach (iTween other in s_tweens.ToArray())
            {
                if (other != this && other.gameObject == gameObject && other.m_kind == kind && other.Overlaps(this))
                {
                    other.Kill();
                }
            }
        }
        s_tweens.Add(this);
    }

    bool Overlaps(iTween other)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (m_axes[i] && other.m_axes[i])
            {
                return true;
            }
        }
        return false;
    }

    void Kill()
    {
        if (m_stopped)
        {
            return;
        }
        m_stopped = true;
        s_tweens.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        m_stopped = true;
        s_tweens.Remove(this);
    }

    void Update()
    {
        if (m_stopped)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (!m_started)
        {
            if (m_delay > 0f)
            {
                m_delay -= dt;
                if (m_delay > 0f)
                {
                    return;
                }
            }
            m_started = true;
            if (m_kind != Kind.Value && !m_fromGiven)
            {
                Vector3 current = Read();
                m_from = current;
                m_to = Masked(current, m_to);
            }
            Callback("onstart", null, false);
            if (m_stopped)
            {
                return;
            }
        }

        m_elapsed += dt;
        float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
        float e = Ease(m_ease, t);
        if (m_kind == Kind.Value)
        {
            object value = ValueAt(e);
            Callback("onupdate", value, true);
        }
        else
        {
            Write(m_kind == Kind.Rotate ? LerpAngles(m_from, m_to, e) : m_from + (m_to - m_from) * e);
            Callback("onupdate", null, false);
        }
        if (m_stopped)
        {
            return;
        }
        if (t >= 1f)
        {
            Callback("oncomplete", null, false);
            Kill();
        }
    }

    /// <summary>Sends the named callback ("onstart", ...) to "(name)target" or the tweened object.</summary>
    void Callback(string name, object value, bool useValue)
    {
        string method = m_args[name] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = m_args[name + "target"] as GameObject;
        if (target == null)
        {
            target = gameObject;
        }
        object param = useValue ? value : m_args[name + "params"];
        if (param != null)
        {
            target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    Vector3 Read()
    {
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.Move: return m_isLocal ? t.localPosition : t.position;
            case Kind.Rotate: return m_isLocal ? t.localEulerAngles : t.eulerAngles;
            default: return t.localScale;
        }
    }

    /// <summary>Sets the driven axes only; the others stay as they are now.</summary>
    void Write(Vector3 v)
    {
        Vector3 value = Masked(Read(), v);
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.Move:
                if (m_isLocal) t.localPosition = value; else t.position = value;
                break;
            case Kind.Rotate:
                if (m_isLocal) t.localEulerAngles = value; else t.eulerAngles = value;
                break;
            default:
                t.localScale = value;
                break;
        }
    }

    Vector3 Masked(Vector3 current, Vector3 given)
    {
        Vector3 r = current;
        for (int i = 0; i < 3; ++i)
        {
            if (m_axes[i])
            {
                r = SetAxis(r, i, i == 0 ? given.x : i == 1 ? given.y : given.z);
            }
        }
        return r;
    }

    static Vector3 SetAxis(Vector3 v, int axis, float value)
    {
        if (axis == 0) v.x = value;
        else if (axis == 1) v.y = value;
        else v.z = value;
        return v;
    }

    static Vector3 LerpAngles(Vector3 a, Vector3 b, float e)
    {
        return new Vector3(LerpAngle(a.x, b.x, e), LerpAngle(a.y, b.y, e), LerpAngle(a.z, b.z, e));
    }

    /// <summary>Along the shorter way round, unclamped so overshooting eases work.</summary>
    static float LerpAngle(float a, float b, float e)
    {
        float d = Mathf.Repeat(b - a, 360f);
        if (d > 180f)
        {
            d -= 360f;
        }
        return a + d * e;
    }

    /// <summary>The value at the eased factor, in the type of the ends (whole numbers when both ends are).</summary>
    object ValueAt(float e)
    {
        object a = m_valueFrom;
        object b = m_valueTo;
        if (a is Vector3 && b is Vector3)
        {
            Vector3 va = (Vector3)a;
            return va + ((Vector3)b - va) * e;
        }
        if (a is Vector2 && b is Vector2)
        {
            Vector2 va = (Vector2)a;
            return va + ((Vector2)b - va) * e;
        }
        if (a is Color && b is Color)
        {
            Color ca = (Color)a;
            Color cb = (Color)b;
            return new Color(ca.r + (cb.r - ca.r) * e, ca.g + (cb.g - ca.g) * e, ca.b + (cb.b - ca.b) * e, ca.a + (cb.a - ca.a) * e);
        }
        if (a is Rect && b is Rect)
        {
            Rect ra = (Rect)a;
            Rect rb = (Rect)b;
            return new Rect(ra.x + (rb.x - ra.x) * e, ra.y + (rb.y - ra.y) * e, ra.width + (rb.width - ra.width) * e, ra.height + (rb.height - ra.height) * e);
        }
        float fa = ToFloat(a);
        float fb = ToFloat(b);
        float f = fa + (fb - fa) * e;
        if ((a is int || a is long || a is short) && (b is int || b is long || b is short))
        {
            return (int)Math.Round(f);
        }
        return f;
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                {
                    float u = 1f - t;
                    return 1f - u * u * u;
                }
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutBack:
                {
                    const float s = 1.70158f * 1.525f;
                    float u = t * 2f;
                    if (u < 1f)
                    {
                        return 0.5f * (u * u * ((s + 1f) * u - s));
                    }
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
            default:
                return t;
        }
    }

    static float ToFloat(object o)
    {
        if (o == null)
        {
            return 0f;
        }
        return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>A Vector3, or a Transform read in the tween's space.</summary>
    Vector3 ToVector(object o, Kind kind)
    {
        if (o is Vector3)
        {
            return (Vector3)o;
        }
        if (o is Vector2)
        {
            Vector2 v = (Vector2)o;
            return new Vector3(v.x, v.y, 0f);
        }
        Transform t = o as Transform;
        if (t != null)
        {
            switch (kind)
            {
                case Kind.Move: return m_isLocal ? t.localPosition : t.position;
                case Kind.Rotate: return m_isLocal ? t.localEulerAngles : t.eulerAngles;
                default: return t.localScale;
            }
        }
        return Vector3.zero;
    }
}
