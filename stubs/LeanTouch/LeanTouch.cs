// Stand-in for Lean Touch's LeanTouch (Lean.Touch): the active fingers and the finger events. The host feeds fingers
// (Feed, before each frame); on UnityEngine.Engine.FrameWork a newly fed finger raises OnFingerDown, every touching
// finger raises OnFingerUpdate, and a finger fed as not touching, or not fed at all that frame, raises OnFingerUp
// and leaves Fingers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public static class LeanTouch
    {
        /// <summary>Fingers touching the screen, oldest first.</summary>
        public static List<LeanFinger> Fingers = new List<LeanFinger>();

        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerUpdate;
        public static event Action<LeanFinger> OnFingerUp;

        private static readonly Dictionary<int, (Vector2 position, bool touching)> Fed =
            new Dictionary<int, (Vector2 position, bool touching)>();

        static LeanTouch()
        {
            Engine.FrameWork += UpdateFingers;
        }

        /// <summary>Host side: finger index is at screenPosition and touching (or lifted) in the coming frame.</summary>
        public static void Feed(int index, Vector2 screenPosition, bool touching)
        {
            Fed[index] = (screenPosition, touching);
        }

        private static void UpdateFingers()
        {
            var lifted = new List<LeanFinger>();
            foreach (var finger in Fingers)
            {
                if (Fed.TryGetValue(finger.Index, out var feed))
                {
                    finger.ScreenPosition = feed.position;
                    if (feed.touching)
                    {
                        continue;
                    }
                }

                lifted.Add(finger);
            }

            var downs = new List<LeanFinger>();
            foreach (var pair in Fed)
            {
                if (pair.Value.touching && !Fingers.Exists(f => f.Index == pair.Key))
                {
                    downs.Add(new LeanFinger { Index = pair.Key, ScreenPosition = pair.Value.position });
                }
            }

            Fed.Clear();
            Fingers.AddRange(downs);
            downs.ForEach(f => OnFingerDown?.Invoke(f));
            foreach (var finger in Fingers.ToArray())
            {
                if (!lifted.Contains(finger))
                {
                    OnFingerUpdate?.Invoke(finger);
                }
            }

            // A lifted finger is still in Fingers while OnFingerUp runs, then leaves.
            foreach (var finger in lifted)
            {
                OnFingerUp?.Invoke(finger);
                Fingers.Remove(finger);
            }
        }
    }
}
