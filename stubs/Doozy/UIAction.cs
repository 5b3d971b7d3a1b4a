// Stand-in for Doozy UI Manager's UIAction and show/hide behaviours (Doozy.Engine.UI): a behaviour has OnStart and
// OnFinished actions, each raising its UnityEvent; Duration is the animation time that separates them.
using System;
using UnityEngine.Events;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIAction
    {
        public UnityEvent Event = new UnityEvent();

        public void Invoke()
        {
            Event?.Invoke();
        }
    }

    [Serializable]
    public class UIViewBehavior
    {
        public UIAction OnStart = new UIAction();
        public UIAction OnFinished = new UIAction();

        /// <summary>Seconds of frame time from OnStart to OnFinished when not instant (0: the next frame).</summary>
        public float Duration;
    }
}
