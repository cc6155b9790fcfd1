// Stand-in of the Unity engine: GameObject (components, activation, search, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its components in a list that starts with its own Transform. It links itself under a
    /// parent Transform, or registers as a scene root unless it is a prefab template. Component
    /// creation, activation changes and name search are handed to Scene, and message delivery to
    /// Messages. Activity is judged up the parent chain, and component lookups skip destroyed
    /// components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        /// <summary>Prefab template (loaded asset): not in the scene, never runs messages.</summary>
        internal bool m_template;
        /// <summary>Being built by Instantiate/prefab loading: Awake/OnEnable wait until the tree is complete.</summary>
        internal bool m_building;
        internal PrefabAsset m_prefab;
        private Transform m_transform;
        private string m_tag = "Untagged";

        /// <summary>
        /// A plain field with no range check, unlike Unity, whose layer setter reports an error for
        /// values outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null, false)
        {
        }

        internal GameObject(string name, Transform parent) : this(name, parent, parent != null && parent.gameObject.m_template)
        {
        }

        /// <summary>A new object placed straight under the parent (or at the scene root; templates stay out of the scene).</summary>
        internal GameObject(string name, Transform parent, bool template)
        {
            m_name = name ?? "";
            m_template = template;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (parent != null)
            {
                m_transform.m_parent = parent;
                parent.m_children.Add(m_transform);
            }
            else if (!template)
            {
                Scene.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is accepted and null or empty becomes Untagged, unlike Unity, which
            // throws for a tag that is not defined in the project.
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            // A plain string comparison that never reports anything, unlike Unity, which logs an
            // error when the tag is not defined.
            return m_tag == tag;
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_template || !m_activeSelf)
                {
                    return false;
                }
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Messages may run: active in the hierarchy and not inside a tree still being built.</summary>
        internal bool IsLive
        {
            get
            {
                if (!activeInHierarchy)
                {
                    return false;
                }
                for (Transform t = m_transform; t != null; t = t.parent)
                {
                    if (t.gameObject.m_building)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeSelf; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value)
            {
                return;
            }
            bool was = IsLive;
            m_activeSelf = value;
            Scene.ActivationChanged(this, was);
        }

        [Obsolete("Use GameObject.audio only through GetComponent<AudioSource>().")]
        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Scene.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        /// <summary>Active for a search: active in the hierarchy, or (in a prefab template) active up to the template root.</summary>
        internal bool ActiveForSearch
        {
            get
            {
                if (m_destroyed)
                {
                    return false;
                }
                if (!m_template)
                {
                    return activeInHierarchy;
                }
                for (Transform t = m_transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !ActiveForSearch)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    into.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0)
                {
                    return;
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list, true);
            return list.Count > 0 ? (T)(object)list[0] : default(T);
        }

        public Component GetComponentInChildren(Type type)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, false, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list, false);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                if (t.gameObject.ActiveForSearch)
                {
                    T c = t.gameObject.GetComponent<T>();
                    if (c != null && !(c is Object o && o == null))
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = Messages.SendToObject(this, methodName, value);
            Messages.CheckReceiver(got, methodName, options, this);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = Broadcast(methodName, parameter);
            Messages.CheckReceiver(got, methodName, options, this);
        }

        private bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool got = Messages.SendToObject(this, methodName, parameter);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                got |= child.gameObject.Broadcast(methodName, parameter);
            }
            return got;
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                got |= Messages.SendToObject(t.gameObject, methodName, value);
            }
            Messages.CheckReceiver(got, methodName, options, this);
        }

        // ---- search ----

        public static GameObject Find(string name)
        {
            return Scene.Find(name);
        }

    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
