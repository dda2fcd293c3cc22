// Stand-in for Unity's Camera: holds its settings and projects points plainly from its transform and fieldOfView; renders nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        private float aspectOverride;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];

        public float aspect
        {
            get { return aspectOverride > 0f ? aspectOverride : (float)PixelWidth / PixelHeight; }
            set { aspectOverride = value; }
        }

        public static Camera[] allCameras
        {
            get { return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled); }
        }

        public static Camera main
        {
            get
            {
                Camera[] cameras = allCameras;
                // Unity gives the first enabled camera tagged MainCamera, or null when there is
                // none; this stub also takes a camera named MainCamera and, failing both, the
                // first enabled camera.
                return Array.Find(cameras, c => c.tag == "MainCamera" || c.name == "MainCamera") ?? (cameras.Length > 0 ? cameras[0] : null);
            }
        }

        private int PixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private int PixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        private float ViewHeightAt(float distance)
        {
            return 2f * distance * MathF.Tan(fieldOfView * MathF.PI / 360f);
        }

        /// <summary>
        /// Draws nothing and leaves targetTexture as it was, unlike Unity, which renders the
        /// camera's view into it.
        /// </summary>
        public void Render()
        {
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float z = Vector3.Dot(d, t.forward);
            float h = ViewHeightAt(z);
            return new Vector3(0.5f + Vector3.Dot(d, t.right) / (h * aspect), 0.5f + Vector3.Dot(d, t.up) / h, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = ViewHeightAt(position.z);
            return t.position + t.right * ((position.x - 0.5f) * h * aspect) + t.up * ((position.y - 0.5f) * h) + t.forward * position.z;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(new Vector3(position.x / PixelWidth, position.y / PixelHeight, 0f));
        }
    }
}
