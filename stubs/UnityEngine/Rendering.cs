// Stand-in of the Unity engine: renderers, cameras and lights as inert placeholders that keep what is set on them.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_sharedMaterial;
        private bool m_instanced;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        public bool isVisible
        {
            get { return enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>A box of the object's scale around its position.</summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set
            {
                m_sharedMaterial = value;
                m_instanced = false;
            }
        }

        /// <summary>The renderer's own copy of its shared material (made on first use, as Unity does).</summary>
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    m_sharedMaterial = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material((Shader)null);
                    m_instanced = true;
                }
                return m_sharedMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_instanced = true;
            }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    /// <summary>A camera: keeps its settings; projections are computed from its transform and the screen size.</summary>
    public class Camera : Behaviour
    {
        private const float FieldOfView = 60f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }

        /// <summary>The viewport in parts of the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get
            {
                Rect r = rect;
                return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
            }
        }

        private float Aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        /// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Scene.FindObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>Half the height of the view at distance z (z ignored when orthographic).</summary>
        private float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfH = HalfHeight(Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z);
            float halfW = halfH * Aspect;
            Rect r = pixelRect;
            return new Vector3(r.x + (l.x / halfW * 0.5f + 0.5f) * r.width, r.y + (l.y / halfH * 0.5f + 0.5f) * r.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float vx = r.width > 0f ? (position.x - r.x) / r.width : 0f;
            float vy = r.height > 0f ? (position.y - r.y) / r.height : 0f;
            float halfH = HalfHeight(position.z);
            float halfW = halfH * Aspect;
            Vector3 l = new Vector3((vx - 0.5f) * 2f * halfW, (vy - 0.5f) * 2f * halfH, position.z);
            Transform t = transform;
            return t.position + t.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
            }
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, p - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }
}
