// Stand-in for Lean Touch's LeanFinger (Lean.Touch): one finger on the screen, its index, where it started, where
// it is and was last frame, and whether it went down or up this frame.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        /// <summary>Touching the screen this frame.</summary>
        public bool Set;

        /// <summary>Went down this frame.</summary>
        public bool Down;

        /// <summary>Lifted this frame.</summary>
        public bool Up;

        /// <summary>Seconds since it went down.</summary>
        public float Age;

        public Vector2 ScreenDelta => new Vector2(ScreenPosition.x - LastScreenPosition.x,
            ScreenPosition.y - LastScreenPosition.y);
    }
}
