// Stand-in of the Unity engine: the base of every engine object (name, lifetime, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int s_nextId;

        internal string m_name = "";
        internal bool m_destroyed;
        internal bool m_dontDestroyOnLoad;
        private int m_instanceId = ++s_nextId;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_name;
        }

        internal virtual void SetName(string value)
        {
            m_name = value ?? "";
        }

        internal Object CloneShallow()
        {
            Object o = (Object)MemberwiseClone();
            o.m_instanceId = ++s_nextId;
            o.m_destroyed = false;
            return o;
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o is null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        private static bool IsNull(Object o)
        {
            return o is null || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Scene.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Scene.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsNull(target))
            {
                target.m_dontDestroyOnLoad = true;
                GameObject go = target as GameObject ?? (target as Component)?.gameObject;
                if (go != null)
                {
                    // For a child object the root of its hierarchy is flagged as well, whereas
                    // Unity only warns that DontDestroyOnLoad works on root GameObjects or
                    // components on them and keeps nothing.
                    go.transform.root.gameObject.m_dontDestroyOnLoad = true;
                }
            }
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Scene.FindObjects(type))
            {
                return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Scene.FindObjects(type)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Scene.FindObjects(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }
}
