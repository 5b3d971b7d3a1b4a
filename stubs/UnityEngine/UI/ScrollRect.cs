// Stand-in for Unity's UnityEngine.UI ScrollRect, ToggleGroup and HorizontalLayoutGroup: the scroll position
// is where the content sits against the viewport (setting it moves the content and raises onValueChanged);
// the layout group lines its children up left to right and sizes its rect to hold them.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        // No viewport is set here, so it is this object's own rect (as in Unity).
        public RectTransform viewport => (RectTransform)transform;

        public ScrollRectEvent onValueChanged => m_OnValueChanged;

        // Scrolling speed in units per second (nothing drags in the stand-in, so it stays as set).
        public Vector2 velocity { get; set; }

        public void StopMovement() => velocity = Vector2.zero;

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(0, value); }
        }

        // Content's min edge against the viewport's, and how much of it is hidden, on an axis.
        private void Measure(int axis, out float contentMin, out float hidden)
        {
            RectTransform view = viewport;
            Rect cr = m_Content.rect;
            Vector3 cMin = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.x, cr.y, 0f)));
            Rect vr = view.rect;
            contentMin = axis == 0 ? cMin.x - vr.x : cMin.y - vr.y;
            hidden = axis == 0 ? cr.width - vr.width : cr.height - vr.height;
        }

        private float GetNormalized(int axis)
        {
            Measure(axis, out float contentMin, out float hidden);
            return hidden <= 0f ? 0f : -contentMin / hidden;
        }

        private void SetNormalized(int axis, float value)
        {
            Measure(axis, out float contentMin, out float hidden);
            if (hidden <= 0f)
            {
                return;
            }
            float delta = -value * hidden - contentMin;
            if (Math.Abs(delta) < 1e-6f)
            {
                return;
            }
            Vector3 p = m_Content.localPosition;
            p.x += axis == 0 ? delta : 0f;
            p.y += axis == 0 ? 0f : delta;
            m_Content.localPosition = p;
            m_OnValueChanged.Invoke(new Vector2(GetNormalized(0), GetNormalized(1)));
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        // Lines the active children up left to right and sets this rect's width to hold them.
        public void CalculateLayoutInputHorizontal()
        {
            RectTransform self = (RectTransform)transform;
            float width = 0f;
            foreach (Transform child in self)
            {
                if (child is RectTransform rt && child.gameObject.activeSelf)
                {
                    width += rt.rect.width;
                }
            }
            self.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            float x = self.rect.x;
            foreach (Transform child in self)
            {
                if (child is RectTransform rt && child.gameObject.activeSelf)
                {
                    Rect r = rt.rect;
                    Vector3 p = rt.localPosition;
                    p.x = x + r.width * rt.pivot.x;
                    rt.localPosition = p;
                    x += r.width;
                }
            }
        }
    }
}
