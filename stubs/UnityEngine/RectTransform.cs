// Stand-in for Unity's UnityEngine.RectTransform and RectTransformUtility: a Transform with a rectangle
// (pivot, size; anchors are always the centre, so the size is sizeDelta).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        // The rectangle in local space, placed by the pivot.
        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size;
            }
            else
            {
                m_SizeDelta.y = size;
            }
        }
    }

    public static class RectTransformUtility
    {
        // The world point on the rectangle's plane under a screen point, as seen by cam. False when the ray misses the plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            cam.ScreenPointToRay(screenPoint, out Vector3 origin, out Vector3 dir);
            Vector3 normal = rect.rotation * -Vector3.forward;
            Vector3 planePoint = rect.position;
            float denom = Vector3.Dot(dir, normal);
            if (Math.Abs(denom) < 1e-6f)
            {
                return false;
            }
            float t = Vector3.Dot(planePoint - origin, normal) / denom;
            if (t < 0f)
            {
                return false;
            }
            worldPoint = origin + dir * t;
            return true;
        }
    }
}
