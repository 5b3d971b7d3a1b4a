// Stand-in for DOTween's update loop (DG.Tweening): every live tween is stepped once per frame by Time.deltaTime
// on UnityEngine.Engine.FrameWork; killed tweens are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameWork += Update;
        }

        public static void Add(Tween tween)
        {
            Tweens.Add(tween);
        }

        public static bool HasActive(object target) => Tweens.Exists(t => t.active && ReferenceEquals(t.target, target));

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            // Callbacks may create tweens; they start stepping next frame.
            var snapshot = Tweens.ToArray();
            foreach (var tween in snapshot)
            {
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    // A tween whose getter or setter fails is killed and logged; the others go on.
                    tween.active = false;
                    Debug.LogException(e);
                }
            }

            Tweens.RemoveAll(t => !t.active);
        }
    }
}
