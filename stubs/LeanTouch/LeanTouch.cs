// Stand-in for Lean Touch's LeanTouch (Lean.Touch): the active fingers and the finger events. The host feeds fingers
// (Feed, before each frame); on UnityEngine.Engine.FrameWork a newly fed finger raises OnFingerDown, every touching
// finger raises OnFingerUpdate, and a finger fed as not touching, or not fed at all that frame, raises OnFingerUp
// and leaves Fingers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch : MonoBehaviour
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
            float deltaTime = Time.deltaTime;
            var lifted = new List<LeanFinger>();
            foreach (var finger in Fingers)
            {
                finger.Down = false;
                finger.LastScreenPosition = finger.ScreenPosition;
                if (Fed.TryGetValue(finger.Index, out var feed))
                {
                    finger.ScreenPosition = feed.position;
                    if (feed.touching)
                    {
                        finger.Age += deltaTime;
                        continue;
                    }
                }

                finger.Set = false;
                finger.Up = true;
                lifted.Add(finger);
            }

            var downs = new List<LeanFinger>();
            foreach (var pair in Fed)
            {
                if (!pair.Value.touching || Fingers.Exists(f => f.Index == pair.Key))
                {
                    continue;
                }

                var finger = new LeanFinger
                {
                    Index = pair.Key,
                    StartScreenPosition = pair.Value.position,
                    LastScreenPosition = pair.Value.position,
                    ScreenPosition = pair.Value.position,
                    Set = true,
                    Down = true,
                };
                Fingers.Add(finger);
                downs.Add(finger);
            }

            Fed.Clear();

            foreach (var finger in downs)
            {
                OnFingerDown?.Invoke(finger);
            }

            foreach (var finger in Fingers.ToArray())
            {
                if (finger.Set)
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
