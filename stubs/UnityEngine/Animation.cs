// Stand-in of the Unity engine: animation as inert placeholders that keep their state (nothing moves).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>The state an Animator layer is in.</summary>
    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal int m_Path;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        public int nameHash { get { return m_Path; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        /// <summary>
        /// Always false in this stub, where Unity reports whether the state's motion loops.
        /// </summary>
        public bool loop { get { return false; } }

        /// <summary>True for the state's short name or its "Layer.State" path.</summary>
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_Name || h == m_Path;
        }
    }

    /// <summary>Keeps the state played and the parameters set; a state lasts one second of its own time.</summary>
    public class Animator : Behaviour
    {
        private const string BaseLayer = "Base Layer.";

        private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private int m_stateName;
        private int m_statePath;
        private float m_stateStart;
        private float m_startNormalized;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>CRC-32 of the name, as a signed int.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        // ---- states ----

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// The layer argument is ignored, so one state is shared by all layers; Unity plays the
        /// state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string shortName = stateName ?? "";
            int dot = shortName.LastIndexOf('.');
            if (dot >= 0)
            {
                shortName = shortName.Substring(dot + 1);
            }
            Enter(StringToHash(shortName), StringToHash(dot >= 0 ? stateName : BaseLayer + stateName), normalizedTime);
        }

        public void Play(int stateNameHash)
        {
            Play(stateNameHash, -1, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer)
        {
            Play(stateNameHash, layer, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Enter(stateNameHash, stateNameHash, normalizedTime);
        }

        private void Enter(int name, int path, float normalizedTime)
        {
            bool same = name == m_stateName || path == m_statePath;
            if (same && float.IsNegativeInfinity(normalizedTime))
            {
                return;
            }
            m_stateName = name;
            m_statePath = path;
            m_stateStart = Time.time;
            m_startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_Name = m_stateName;
            info.m_Path = m_statePath;
            info.m_Length = 1f;
            info.m_Speed = speed;
            info.m_NormalizedTime = m_startNormalized + (Time.time - m_stateStart) * speed;
            return info;
        }

        /// <summary>
        /// Always false: no transitions run in this stub, and triggers and parameters are only
        /// stored; a Unity Animator changes state through its controller.
        /// </summary>
        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        // ---- parameters ----

        public void SetFloat(string name, float value) { m_floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_floats[id] = value; }
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, where Unity moves it
        /// gradually toward the target.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return m_floats.TryGetValue(id, out float v) ? v : 0f; }

        public void SetInteger(string name, int value) { m_ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return m_ints.TryGetValue(id, out int v) ? v : 0; }

        public void SetBool(string name, bool value) { m_bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_bools.TryGetValue(id, out bool v) && v; }

        public void SetTrigger(string name) { m_triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers.Add(id); }
        public void ResetTrigger(string name) { m_triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_triggers.Remove(id); }
    }
}
