// Stand-in for Doozy's TouchDetector (Doozy.Engine.Touchy): CurrentTouchInfo is the touch of the current frame.
// Host side: Touch(gameObject) before a frame presses that object; the touch lasts for that frame (seen by its
// updates) and is cleared in the frame's stand-in work (UnityEngine.Engine.FrameWork).
using UnityEngine;

namespace Doozy.Engine.Touchy
{
    public class TouchInfo
    {
        /// <summary>The object under the touch, or null without a touch.</summary>
        public GameObject GameObject;
    }

    public class TouchDetector
    {
        private static TouchDetector _instance;

        public static TouchDetector Instance => _instance ??= new TouchDetector();

        public TouchInfo CurrentTouchInfo { get; } = new TouchInfo();

        private TouchDetector()
        {
            UnityEngine.Engine.FrameWork += () => CurrentTouchInfo.GameObject = null;
        }

        /// <summary>Host side: the object touched in the coming frame.</summary>
        public void Touch(GameObject target)
        {
            CurrentTouchInfo.GameObject = target;
        }
    }
}
