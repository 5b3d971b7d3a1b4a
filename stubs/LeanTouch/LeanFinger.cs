// Stand-in for Lean Touch's LeanFinger (Lean.Touch): one finger on the screen, its index and where it is.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition;
    }
}
