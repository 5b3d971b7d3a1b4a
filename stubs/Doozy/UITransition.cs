// Stand-in for the animation timing shared by Doozy's UIView, UIPopup and UIDrawer (Doozy.Engine.UI): a show/open or
// hide/close raises its behaviour's OnStart now and OnFinished at once (instant) or after its Duration of frame time,
// counted on UnityEngine.Engine.FrameWork.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Doozy.Engine.UI
{
    public enum VisibilityState
    {
        NotVisible,
        Showing,
        Visible,
        Hiding,
    }

    internal sealed class UITransition
    {
        private static readonly List<UITransition> Running = new List<UITransition>();

        static UITransition()
        {
            UnityEngine.Engine.FrameWork += Tick;
        }

        private readonly Action _finish;
        private float _remaining;
        private bool _cancelled;

        private UITransition(float duration, Action finish)
        {
            _remaining = duration;
            _finish = finish;
        }

        /// <summary>Raises OnStart, then OnFinished and the state change (now or later); returns the pending run.</summary>
        public static UITransition Start(UIViewBehavior behavior, bool instantAction, Action onDone)
        {
            behavior.OnStart.Invoke();
            Action finish = () =>
            {
                onDone();
                behavior.OnFinished.Invoke();
            };
            if (instantAction)
            {
                finish();
                return null;
            }

            var transition = new UITransition(behavior.Duration, finish);
            Running.Add(transition);
            return transition;
        }

        public void Cancel()
        {
            _cancelled = true;
        }

        private static void Tick()
        {
            float deltaTime = Time.deltaTime;
            foreach (var transition in Running.ToArray())
            {
                if (transition._cancelled)
                {
                    Running.Remove(transition);
                    continue;
                }

                transition._remaining -= deltaTime;
                if (transition._remaining <= 0f)
                {
                    Running.Remove(transition);
                    try
                    {
                        transition._finish();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
