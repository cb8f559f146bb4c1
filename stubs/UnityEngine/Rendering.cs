// Stand-in for Unity's Renderer, MeshRenderer, Material, Texture and Texture2D (engine not available here): state only, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] Material instance;   // this renderer's own copy made by .material

        public bool enabled { get; set; } = true;
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        public Material sharedMaterial { get { return shared; } set { shared = value; } }
        public Material material
        {
            get
            {
                if (instance == null || !ReferenceEquals(shared, instance))
                {
                    instance = shared != null ? new Material(shared) : new Material();
                    shared = instance;
                }
                return instance;
            }
            set { shared = value; }
        }

        // World box around localBounds.
        public Bounds bounds
        {
            get
            {
                Vector3 c = localBounds.center, e = localBounds.extents;
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // In view of an active camera.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                // Only the eight corners and the centre of the world box are tested against each
                // camera's viewport, so a box that fills the view with all nine points outside
                // counts as not visible, unlike Unity, which culls the whole box against the
                // camera frustum.
                foreach (Camera cam in Camera.allCameras)
                    for (int i = 0; i < 9; i++)
                    {
                        Vector3 p = i == 8 ? b.center : new Vector3(
                            (i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
                        Vector3 v = cam.WorldToViewportPoint(p);
                        if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) return true;
                    }
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public int renderQueue { get; set; } = 2000;

        internal Material() { name = "Default-Diffuse"; }
        public Material(Material source)
        {
            renderQueue = source.renderQueue;
            name = source.name + " (Instance)";
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }
        public void SetColor(string propertyName, Color value) { props[propertyName] = value; }
        public Color GetColor(string propertyName) { return props.TryGetValue(propertyName, out object v) && v is Color c ? c : new Color(0, 0, 0, 0); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}
