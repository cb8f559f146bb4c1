// Stand-in for Unity's Camera (engine not available here): projection math only, nothing drawn.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Aspect and pixel size always use the full screen and aspect cannot be set, whereas
        /// Unity's depend on the camera's viewport rect and Unity lets aspect be overridden.
        /// </summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public static Camera[] allCameras
        {
            get
            {
                return EngineHost.AllObjects.Where(go => go.activeInHierarchy)
                    .SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
            }
        }

        // Half width and height of the view at distance z.
        Vector2 HalfSize(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(v.z);
            if (half.y == 0) return new Vector3(0.5f, 0.5f, v.z);
            return new Vector3(0.5f + v.x / (2 * half.x), 0.5f + v.y / (2 * half.y), v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2 * half.x, (position.y - 0.5f) * 2 * half.y, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
