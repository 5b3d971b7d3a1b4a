// Stand-in for the animation timing shared by Doozy's UIView, UIPopup and UIDrawer (Doozy.Engine.UI): a show/open or
// hide/close raises its behaviour's OnStart now and OnFinished in the next frame's stand-in work
// (UnityEngine.Engine.FrameWork), unless a later show or hide cancelled it.
using System;
using System.Collections.Generic;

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

        private Action _finish;

        /// <summary>Raises OnStart, then (next frame) onDone and OnFinished; returns the pending run.</summary>
        public static UITransition Start(UIViewBehavior behavior, Action onDone)
        {
            behavior.OnStart.Invoke();
            var transition = new UITransition
            {
                _finish = () =>
                {
                    onDone();
                    behavior.OnFinished.Invoke();
                }
            };
            Running.Add(transition);
            return transition;
        }

        public void Cancel()
        {
            Running.Remove(this);
        }

        private static void Tick()
        {
            foreach (var transition in Running.ToArray())
            {
                // One cancelled by an earlier finish in this tick is skipped.
                if (Running.Remove(transition))
                {
                    transition._finish();
                }
            }
        }
    }
}
