// Stand-in of the Unity engine: assets (textures, materials, shaders, text, sprites, fonts) as blank placeholders that keep what is set on them.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>A texture of a size; it keeps the encoded bytes it is given but decodes nothing.</summary>
    public sealed class Texture2D : Texture
    {
        private byte[] m_data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D() : this(2, 2)
        {
        }

        internal void LoadImage(byte[] data)
        {
            m_data = data;
        }

        public byte[] EncodeToPNG()
        {
            return m_data ?? new byte[0];
        }
    }

    public sealed class Shader : Object
    {
        private Shader(string name)
        {
            m_name = name;
        }

        /// <summary>Every shader name gives a placeholder shader of that name.</summary>
        public static Shader Find(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new Shader(name);
        }
    }

    /// <summary>A material keeps its shader and the properties set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            m_name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            if (source != null)
            {
                CopyPropertiesFromMaterial(source);
                shader = source.shader;
                m_name = source.m_name;
            }
        }

        internal Material()
        {
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string propertyName)
        {
            return m_props.ContainsKey(propertyName) || propertyName == "_Color";
        }

        public void SetColor(string propertyName, Color color)
        {
            m_props[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            return m_props.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_props[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return m_props.TryGetValue(propertyName, out object v) && v is float f ? f : 0f;
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> kv in mat.m_props)
            {
                m_props[kv.Key] = kv.Value;
            }
        }
    }

    /// <summary>A text or binary file from Resources.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes ?? new byte[0];
        }

        /// <summary>The bytes as UTF-8 (without a byte order mark).</summary>
        public string text
        {
            get
            {
                int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
            }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Sprite : Object
    {
    }

    /// <summary>A font placeholder: no glyphs are rendered.</summary>
    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters)
        {
        }
    }
}
