// Stand-in of the Unity engine: Instantiate (a prefab is built from its description, a live object is cloned).
using System;
// Unity decides what it serializes by the [Serializable]/[NonSerialized] markers, so these (obsolete for .NET formatters) are read here.
#pragma warning disable SYSLIB0050
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a GameObject or a component's GameObject as a new root tree, built from
    /// its prefab description if it has one and otherwise cloned, and copies any other asset
    /// shallowly, with a Material going through its copy constructor. Cloning runs in two passes.
    /// CloneObject creates each object, adds empty components of the same types and maps each
    /// original to its copy. CopyFields then fills the fields, so references inside the tree point
    /// at the copies and other references stay shared. The root stays in building state until it is
    /// posed and then goes to Scene.ActivationChanged. For a component, the counterpart at the same
    /// child path and component index is returned.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.m_destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                return CloneAsset(original);
            }
            GameObject clone = srcGo.m_prefab != null ? srcGo.m_prefab.Build(false) : CloneTree(srcGo);
            clone.name = srcGo.name + "(Clone)";
            // The clone is a root object where the original is in the world (or at the given pose).
            Transform src = srcGo.transform;
            Transform dst = clone.transform;
            dst.localPosition = hasPose ? position : src.position;
            dst.localRotation = hasPose ? rotation : src.rotation;
            dst.localScale = src.localScale;
            clone.m_building = false;
            Scene.ActivationChanged(clone, false);
            if (original is Component comp)
            {
                return Corresponding(srcGo, comp, clone);
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is Material mat)
            {
                copy = new Material(mat);
            }
            else
            {
                copy = original.CloneShallow();
            }
            copy.m_name = original.m_name + "(Clone)";
            return copy;
        }

        /// <summary>The component in the clone at the same place as the original's.</summary>
        private static Component Corresponding(GameObject srcRoot, Component comp, GameObject clone)
        {
            List<int> path = new List<int>();
            for (Transform t = comp.transform; t != srcRoot.transform; t = t.parent)
            {
                path.Insert(0, t.parent.m_children.IndexOf(t));
            }
            Transform d = clone.transform;
            foreach (int i in path)
            {
                d = d.m_children[i];
            }
            int index = comp.gameObject.m_components.IndexOf(comp);
            List<Component> comps = d.gameObject.m_components;
            if (index >= 0 && index < comps.Count && comps[index].GetType() == comp.GetType())
            {
                return comps[index];
            }
            return d.gameObject.GetComponent(comp.GetType());
        }

        /// <summary>A new tree (inactive for messages until done) with new components holding copies of the serialized fields.</summary>
        internal static GameObject CloneTree(GameObject src)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(src, null, map, pairs);
            foreach (KeyValuePair<Component, Component> kv in pairs)
            {
                CopyFields(kv.Key, kv.Value, map);
            }
            return root;
        }

        private static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, parent);
            if (parent == null)
            {
                go.m_building = true;
            }
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component n = Scene.AddComponentRaw(go, c.GetType());
                if (n != null)
                {
                    map[c] = n;
                    pairs.Add(new KeyValuePair<Component, Component>(c, n));
                }
            }
            foreach (Transform child in src.transform.m_children)
            {
                if (!child.m_destroyed)
                {
                    CloneObject(child.gameObject, go.transform, map, pairs);
                }
            }
            return go;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? f.IsInitOnly && !IsCollection(f.FieldType) : !Serialization.IsSerializedField(f))
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    if (engine && f.IsInitOnly)
                    {
                        CopyInto(value, f.GetValue(dst), map);
                        continue;
                    }
                    f.SetValue(dst, CopyValue(value, map, 0, engine));
                }
            }
        }

        private static bool IsCollection(Type t)
        {
            return t.IsArray || typeof(IList).IsAssignableFrom(t);
        }

        private static void CopyInto(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is IList from && dst is IList to && !to.IsFixedSize)
            {
                to.Clear();
                foreach (object o in from)
                {
                    to.Add(CopyValue(o, map, 1, true));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engine)
        {
            // Null stays null here. Unity's serializer instead turns a null serialized array or
            // list into an empty one and a null [Serializable] class field into a new instance.
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || depth > 10)
            {
                return value;
            }
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, engine), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)value)
                {
                    copy.Add(CopyValue(o, map, depth + 1, engine));
                }
                return copy;
            }
            if (!engine && Serialization.IsSerializableClass(t))
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(t, true);
                }
                catch (MissingMethodException)
                {
                    return value;
                }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (Serialization.IsSerializedField(f))
                        {
                            f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1, false));
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }

    /// <summary>Which fields Unity serializes (and so copies on Instantiate).</summary>
    internal static class Serialization
    {
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
            {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                return t.GetArrayRank() == 1 && !e.IsArray && IsSerializableType(e);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
            }
            if (t.IsValueType)
            {
                return t.Namespace == "UnityEngine" || ((t.Attributes & TypeAttributes.Serializable) != 0 && !IsSystem(t));
            }
            return IsSerializableClass(t);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !IsSystem(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
        }

        private static bool IsSystem(Type t)
        {
            return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal));
        }
    }
}
