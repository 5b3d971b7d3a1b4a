// Stand-in for Doozy UI Manager's UIView and UIPopup (Doozy.Engine.UI): Show / Hide run the show or hide behaviour
// (OnStart, then OnFinished) and track the visibility state. The game never asks for instantAction, so both animate.
using UnityEngine;

namespace Doozy.Engine.UI
{
    /// <summary>What UIView, UIPopup and UIDrawer share: the show and hide behaviours and the visibility state.</summary>
    public abstract class UIShowHide : MonoBehaviour
    {
        public UIViewBehavior ShowBehavior = new UIViewBehavior();
        public UIViewBehavior HideBehavior = new UIViewBehavior();

        private UITransition _pending;
        private VisibilityState _visibility = VisibilityState.NotVisible;

        public bool IsVisible => _visibility == VisibilityState.Visible;
        public bool IsShowing => _visibility == VisibilityState.Showing;
        public bool IsHiding => _visibility == VisibilityState.Hiding;
        public bool IsHidden => _visibility == VisibilityState.NotVisible;

        public void Show(bool instantAction)
        {
            if (!IsVisible && !IsShowing)
            {
                Change(VisibilityState.Showing, ShowBehavior, VisibilityState.Visible);
            }
        }

        public void Hide(bool instantAction)
        {
            if (!IsHidden && !IsHiding)
            {
                Change(VisibilityState.Hiding, HideBehavior, VisibilityState.NotVisible);
            }
        }

        private void Change(VisibilityState now, UIViewBehavior behavior, VisibilityState done)
        {
            _pending?.Cancel();
            _visibility = now;
            _pending = UITransition.Start(behavior, () =>
            {
                _pending = null;
                _visibility = done;
            });
        }
    }

    public class UIView : UIShowHide
    {
        public string ViewName;
    }

    public class UIPopup : UIShowHide
    {
    }
}
