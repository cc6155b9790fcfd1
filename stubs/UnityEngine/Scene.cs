// Stand-in of the Unity engine: the scene (root objects, activation, Awake/OnEnable/OnDisable/OnDestroy, destroys).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The one loaded scene: its root objects and the behaviours that get frame messages.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_template && !s_roots.Contains(go))
            {
                s_roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add '" + type + "'");
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && go.GetComponent(t) == null)
                    {
                        AddComponent(go, t);
                    }
                }
            }
            return AddComponentRaw(go, type);
        }

        /// <summary>Adds the component without its required companions (Instantiate and prefab building add every component themselves).</summary>
        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            c.m_gameObject = go;
            go.m_components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.m_template)
            {
                s_behaviours.Add(mb);
                if (go.IsLive)
                {
                    Wake(mb);
                }
            }
            return c;
        }

        /// <summary>Awake (once) then OnEnable (if enabled) for a behaviour on a live object.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.m_destroyed)
            {
                return;
            }
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.CallMessage(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_gameObject.IsLive)
            {
                mb.m_enableCalled = true;
                Messages.CallMessage(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.m_enableCalled)
            {
                mb.m_enableCalled = false;
                Messages.CallMessage(mb, "OnDisable");
            }
        }

        /// <summary>The object (now live) wakes its behaviours and those of its live children.</summary>
        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.IsLive)
                {
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.IsLive)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            Coroutines.StopAllOf(go);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    DeactivateTree(child.gameObject);
                }
            }
        }

        /// <summary>Called after activeSelf, the parent or the building flag changed.</summary>
        internal static void ActivationChanged(GameObject go, bool wasLive)
        {
            bool isLive = go.IsLive;
            if (!wasLive && isLive)
            {
                ActivateTree(go);
            }
            else if (wasLive && !isLive)
            {
                DeactivateTree(go);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_gameObject == null || !mb.m_awoken || !mb.m_gameObject.IsLive)
            {
                return;
            }
            if (mb.m_enabled)
            {
                Wake(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        internal static void ProcessDestroys()
        {
            if (s_pendingDestroy.Count == 0)
            {
                return;
            }
            float now = Time.time;
            foreach (KeyValuePair<Object, float> kv in s_pendingDestroy.ToArray())
            {
                if (kv.Value <= now)
                {
                    s_pendingDestroy.Remove(kv);
                    if (!kv.Key.m_destroyed)
                    {
                        DestroyNow(kv.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.IsLive)
                {
                    DeactivateTree(go);
                }
                DestroyTree(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.m_children.Remove(go.transform);
                }
                RemoveRoot(go);
                go.transform.m_parent = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    Coroutines.Stop(mb, co => true);
                    Invokes.Cancel(mb, null);
                    if (mb.m_awoken)
                    {
                        Messages.CallMessage(mb, "OnDestroy");
                    }
                }
                c.m_destroyed = true;
                if (c.m_gameObject != null)
                {
                    c.m_gameObject.m_components.Remove(c);
                }
                if (mb != null)
                {
                    s_behaviours.Remove(mb);
                }
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            Coroutines.StopAllOf(go);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Invokes.Cancel(mb, null);
                    if (mb.m_awoken && !mb.m_destroyed)
                    {
                        Messages.CallMessage(mb, "OnDestroy");
                    }
                    s_behaviours.Remove(mb);
                }
                c.m_destroyed = true;
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.m_destroyed = true;
        }

        // ---- frame ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && !mb.m_destroyed && mb.m_awoken && mb.m_enabled && mb.m_gameObject.IsLive)
                {
                    mb.m_started = true;
                    Messages.CallMessage(mb, "Start");
                }
            }
        }

        internal static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.IsLive)
                {
                    Messages.CallMessage(mb, message);
                }
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in s_roots.ToArray())
            {
                DestroyNow(go);
            }
            s_roots.Clear();
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
        }

        // ---- search ----

        internal static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            foreach (GameObject root in s_roots.ToArray())
            {
                foreach (GameObject go in Walk(root, activeOnly))
                {
                    yield return go;
                }
            }
        }

        private static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (go.m_destroyed || (activeOnly && !go.m_activeSelf))
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject, activeOnly))
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in AllObjects(true))
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rootOnly = name.StartsWith("/", StringComparison.Ordinal);
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            IEnumerable<GameObject> candidates = rootOnly ? (IEnumerable<GameObject>)s_roots.ToArray() : AllObjects(true);
            foreach (GameObject go in candidates)
            {
                if (go.m_destroyed || !go.activeInHierarchy || go.name != first)
                {
                    continue;
                }
                if (rest == null)
                {
                    return go;
                }
                Transform t = go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    /// <summary>Calls a script's method by name, as the engine sends its messages.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        private static MethodInfo[] Methods(Type type, string name)
        {
            (Type, string) key = (type, name);
            if (s_cache.TryGetValue(key, out MethodInfo[] found))
            {
                return found;
            }
            // The most derived method of that name with 0 or 1 parameter, first each count.
            MethodInfo none = null;
            MethodInfo one = null;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == 0 && none == null)
                    {
                        none = m;
                    }
                    else if (n == 1 && one == null)
                    {
                        one = m;
                    }
                }
            }
            found = new[] { none, one };
            s_cache[key] = found;
            return found;
        }

        internal static bool HasMethod(Component target, string name)
        {
            MethodInfo[] ms = Methods(target.GetType(), name);
            return ms[0] != null || ms[1] != null;
        }

        /// <summary>Calls the method; returns its result (null when missing or void).</summary>
        internal static object Invoke(Component target, string name, object arg, bool hasArg)
        {
            return Call(target, name, arg, hasArg, out bool found);
        }

        private static object Call(Component target, string name, object arg, bool hasArg, out bool found)
        {
            MethodInfo[] ms = Methods(target.GetType(), name);
            MethodInfo m = hasArg ? (ms[1] ?? ms[0]) : (ms[0] ?? ms[1]);
            found = m != null;
            if (m == null)
            {
                return null;
            }
            object[] args;
            if (m.GetParameters().Length == 0)
            {
                args = null;
            }
            else
            {
                Type pt = m.GetParameters()[0].ParameterType;
                object a = arg;
                if (a == null && pt.IsValueType)
                {
                    a = Activator.CreateInstance(pt);
                }
                args = new[] { a };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>An engine message: a method returning IEnumerator runs as a coroutine.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            object result = Call(mb, name, arg, hasArg, out bool found);
            // Any message whose method returns IEnumerator is started as a coroutine, Awake and
            // OnEnable included; Unity runs only some messages that way, such as Start or the
            // collision callbacks, and logs an error for coroutine forms of others such as Update.
            if (result is System.Collections.IEnumerator routine && !mb.m_destroyed)
            {
                mb.StartCoroutine(routine);
            }
            return found;
        }

        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            bool got = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed && HasMethod(mb, name))
                {
                    got = true;
                    CallMessage(mb, name, value, value != null);
                }
            }
            return got;
        }

        internal static void CheckReceiver(bool got, string name, SendMessageOptions options, GameObject go)
        {
            if (!got && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
            }
        }
    }
}
