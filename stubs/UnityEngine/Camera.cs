// Stand-in for Unity's UnityEngine.Camera and Canvas: a camera with a plain perspective
// projection onto the Screen, Camera.main as the first enabled camera tagged MainCamera; a Canvas holding
// its camera.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindLive<Camera>())
                {
                    if (c.m_GameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        private float HalfHeightAt(float depth) => depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        private static float aspect => (float)Screen.width / Screen.height;

        // Screen pixels (origin bottom-left) of a world point; z is its depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform tr = transform;
            Vector3 local = Quaternion.Inverse(tr.rotation) * (position - tr.position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            float sx = (local.x / halfW + 1f) * 0.5f * Screen.width;
            float sy = (local.y / halfH + 1f) * 0.5f * Screen.height;
            return new Vector3(sx, sy, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            float lx = (position.x / Screen.width * 2f - 1f) * halfW;
            float ly = (position.y / Screen.height * 2f - 1f) * halfH;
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
        public Camera worldCamera { get; set; }
    }
}
