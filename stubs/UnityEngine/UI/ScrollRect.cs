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
        private RectTransform m_Viewport;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        /// <summary>The viewport, or this object's own rect when none is set (as in Unity).</summary>
        public RectTransform viewport
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
            set { m_Viewport = value; }
        }

        public ScrollRectEvent onValueChanged => m_OnValueChanged;

        /// <summary>Scrolling speed in units per second (nothing drags in the stand-in, so it stays as set).</summary>
        public Vector2 velocity { get; set; }

        public void StopMovement() => velocity = Vector2.zero;

        public Vector2 normalizedPosition => new Vector2(GetNormalized(0), GetNormalized(1));

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
            set { SetNormalized(0, value); }
        }

        // Content's and viewport's min edge and size on an axis, in the viewport's space.
        private bool Measure(int axis, out float contentMin, out float hidden)
        {
            contentMin = 0f;
            hidden = 0f;
            RectTransform view = viewport;
            if (m_Content == null || view == null)
            {
                return false;
            }
            Rect cr = m_Content.rect;
            Vector3 cMin = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(cr.x, cr.y, 0f)));
            Rect vr = view.rect;
            contentMin = cMin[axis] - (axis == 0 ? vr.x : vr.y);
            hidden = (axis == 0 ? cr.width - vr.width : cr.height - vr.height);
            return true;
        }

        private float GetNormalized(int axis)
        {
            if (!Measure(axis, out float contentMin, out float hidden) || hidden <= 0f)
            {
                return 0f;
            }
            return -contentMin / hidden;
        }

        private void SetNormalized(int axis, float value)
        {
            if (!Measure(axis, out float contentMin, out float hidden) || hidden <= 0f)
            {
                return;
            }
            float target = -value * hidden;
            float delta = target - contentMin;
            if (Math.Abs(delta) < 1e-6f)
            {
                return;
            }
            Vector3 p = m_Content.localPosition;
            p[axis] += delta;
            m_Content.localPosition = p;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public float paddingLeft;
        public float paddingRight;

        public virtual void CalculateLayoutInputHorizontal()
        {
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        public float spacing;

        /// <summary>Lines the active children up left to right and sets this rect's width to hold them.</summary>
        public override void CalculateLayoutInputHorizontal()
        {
            RectTransform self = transform as RectTransform;
            if (self == null)
            {
                return;
            }
            float width = paddingLeft + paddingRight;
            int count = 0;
            foreach (Transform child in self)
            {
                if (child is RectTransform rt && child.gameObject.activeSelf)
                {
                    width += rt.rect.width + (count > 0 ? spacing : 0f);
                    count++;
                }
            }
            self.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            float x = self.rect.x + paddingLeft;
            foreach (Transform child in self)
            {
                if (child is RectTransform rt && child.gameObject.activeSelf)
                {
                    Rect r = rt.rect;
                    Vector3 p = rt.localPosition;
                    p.x = x + r.width * rt.pivot.x;
                    rt.localPosition = p;
                    x += r.width + spacing;
                }
            }
        }
    }
}
