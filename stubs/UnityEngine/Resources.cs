// Stand-in of the Unity engine: Resources reads files under PlayerLoopHost.ResourcesRoot.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Load(path): "&lt;path&gt;.txt/.csv/.ini/.json/.xml/.bytes" is a TextAsset, "&lt;path&gt;.prefab" a prefab (see PrefabAsset),
    /// any other file of that name a blank placeholder of the asked type; nothing found gives null.
    /// </summary>
    public sealed class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".csv", ".ini", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            s_cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string key = PlayerLoopHost.ResourcesRoot + "|" + path.ToLowerInvariant() + "|" + type.FullName;
            if (s_cache.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            Object result = LoadUncached(path, type);
            if (result != null)
            {
                s_cache[key] = result;
            }
            return result;
        }

        /// <summary>Files in the folder whose name without extension is the path's last part (case-insensitive).</summary>
        private static List<string> Candidates(string path)
        {
            List<string> found = new List<string>();
            string root = PlayerLoopHost.ResourcesRoot;
            string dir = root;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = FindEntry(dir, parts[i]);
                if (dir == null)
                {
                    return found;
                }
            }
            string last = parts[parts.Length - 1];
            foreach (string file in Directory.GetFiles(dir))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), last, StringComparison.OrdinalIgnoreCase) && !file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    found.Add(file);
                }
            }
            found.Sort(StringComparer.Ordinal);
            return found;
        }

        private static string FindEntry(string dir, string name)
        {
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string exact = Path.Combine(dir, name);
            if (Directory.Exists(exact))
            {
                return exact;
            }
            foreach (string d in Directory.GetDirectories(dir))
            {
                if (string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase))
                {
                    return d;
                }
            }
            return null;
        }

        private static bool IsText(string file)
        {
            return Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
        }

        private static bool IsPrefab(string file)
        {
            return Path.GetExtension(file).Equals(".prefab", StringComparison.OrdinalIgnoreCase);
        }

        private static Object LoadUncached(string path, Type type)
        {
            List<string> files = Candidates(path);
            if (files.Count == 0)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(files[0]);
            bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsPrefab)
            {
                string prefab = files.Find(IsPrefab);
                if (prefab != null)
                {
                    GameObject template = PrefabAsset.LoadTemplate(prefab, name);
                    if (template == null || type == typeof(Object) || type == typeof(GameObject))
                    {
                        return template;
                    }
                    return template.GetComponent(type);
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string text = files.Find(IsText);
                if (text != null)
                {
                    return new TextAsset(File.ReadAllBytes(text)) { m_name = name };
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            return Placeholder(type, files[0], name);
        }

        /// <summary>A blank object of the asked type (or, for Object, of the kind the file extension names).</summary>
        private static Object Placeholder(Type type, string file, string name)
        {
            if (type == typeof(Object))
            {
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".png":
                    case ".jpg":
                    case ".jpeg":
                    case ".tga":
                    case ".psd":
                        // Image files load as a blank Texture2D that carries only the file name,
                        // unlike Unity, which returns the imported image with its pixels.
                        type = typeof(Texture2D);
                        break;
                    case ".mp3":
                    case ".ogg":
                    case ".wav":
                        // Audio files likewise give an empty AudioClip with only the name set,
                        // while Unity returns the imported sound.
                        type = typeof(AudioClip);
                        break;
                    case ".mat":
                        type = typeof(Material);
                        break;
                    case ".controller":
                        type = typeof(RuntimeAnimatorController);
                        break;
                    default:
                        // Any other extension comes back as a TextAsset of the file's raw bytes;
                        // Unity returns the asset its importer made from the file, such as a
                        // GameObject for a model file.
                        return new TextAsset(File.ReadAllBytes(file)) { m_name = name };
                }
            }
            if (type == typeof(Texture))
            {
                type = typeof(Texture2D);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            Object o;
            if (type == typeof(Shader))
            {
                o = Shader.Find(name);
            }
            else
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            o.m_name = name;
            return o;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This frees nothing and returns an operation already marked done; Unity's call
            // unloads unreferenced assets and completes asynchronously.
            return new AsyncOperation { m_isDone = true };
        }
    }
}
