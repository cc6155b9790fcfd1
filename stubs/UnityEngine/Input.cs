// Stand-in of the Unity engine: Input (keys, mouse, touches, tilt) fed by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Alpha4 = 52,
        A = 97,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Input state for the current frame. The host calls the Set... methods before PlayerLoopHost.RunFrame;
    /// "down"/"up" answers last for that one frame.
    /// </summary>
    public sealed class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly List<Touch> s_touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; }

        // ---- host side ----

        /// <summary>Presses (true) or releases (false) a key; GetKeyDown/GetKeyUp answer true for the coming frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_held.Add(key))
            {
                s_down.Add(key);
            }
            else if (!pressed && s_held.Remove(key))
            {
                s_up.Add(key);
            }
        }

        /// <summary>Mouse button 0, 1 or 2 pressed or released (the keys Mouse0..Mouse2).</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        public static void SetAcceleration(Vector3 value)
        {
            acceleration = value;
        }

        /// <summary>Adds or updates the touch of that finger for the coming frame. After the frame Ended/Canceled touches leave and the others become Stationary.</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            for (int i = 0; i < s_touches.Count; i++)
            {
                if (s_touches[i].fingerId == fingerId)
                {
                    Touch t = s_touches[i];
                    t.deltaPosition = position - t.position;
                    t.position = position;
                    t.phase = phase;
                    s_touches[i] = t;
                    return;
                }
            }
            s_touches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            for (int i = s_touches.Count - 1; i >= 0; i--)
            {
                Touch t = s_touches[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    s_touches.RemoveAt(i);
                }
                else
                {
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    s_touches[i] = t;
                }
            }
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_touches.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }

        // ---- game side ----

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static int touchCount
        {
            get { return s_touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }
    }
}
