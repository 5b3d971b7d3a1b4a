// Stand-in for Doozy UI Manager's UIAction and show/hide behaviours (Doozy.Engine.UI): a behaviour has OnStart and
// OnFinished actions, each raising its UnityEvent.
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
            Event.Invoke();
        }
    }

    [Serializable]
    public class UIViewBehavior
    {
        public UIAction OnStart = new UIAction();
        public UIAction OnFinished = new UIAction();
    }
}
