// Stand-in for Unity's UnityEngine.Camera and Canvas: a camera with a plain perspective (or orthographic)
// projection onto the Screen, Camera.main as the first enabled camera tagged MainCamera; a Canvas holding
// its camera.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// <summary>The first enabled, active camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindLive(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (c.m_GameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        private float HalfHeightAt(float depth) =>
            orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Screen pixels (origin bottom-left) of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform tr = transform;
            Vector3 local = Quaternion.Inverse(tr.rotation) * (position - tr.position);
            float halfH = HalfHeightAt(local.z);
            if (Math.Abs(halfH) < 1e-12f)
            {
                halfH = 1e-12f;
            }
            float halfW = halfH * aspect;
            float sx = (local.x / halfW + 1f) * 0.5f * pixelWidth;
            float sy = (local.y / halfH + 1f) * 0.5f * pixelHeight;
            return new Vector3(sx, sy, local.z);
        }

        /// <summary>The world point at screen pixels (x, y) and depth z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            float lx = (position.x / pixelWidth * 2f - 1f) * halfW;
            float ly = (position.y / pixelHeight * 2f - 1f) * halfH;
            Transform tr = transform;
            return tr.position + tr.rotation * new Vector3(lx, ly, position.z);
        }

        internal void ScreenPointToRay(Vector2 screen, out Vector3 origin, out Vector3 direction)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane + 1f));
            origin = near;
            direction = (far - near).normalized;
        }
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>The camera of a Screen Space - Camera or World Space canvas (null for an overlay).</summary>
        public Camera worldCamera { get; set; }
    }
}
