// Stand-in for Doozy UI Manager's UIView and UIPopup (Doozy.Engine.UI): Show / Hide run the show or hide behaviour
// (OnStart, then OnFinished) and track the visibility state.
using UnityEngine;

namespace Doozy.Engine.UI
{
    /// <summary>What UIView and UIPopup share: the show and hide behaviours and the visibility state.</summary>
    public abstract class UIShowHide : MonoBehaviour
    {
        public UIViewBehavior ShowBehavior = new UIViewBehavior();
        public UIViewBehavior HideBehavior = new UIViewBehavior();

        private UITransition _pending;

        public VisibilityState Visibility { get; private set; } = VisibilityState.NotVisible;
        public bool IsVisible => Visibility == VisibilityState.Visible;
        public bool IsShowing => Visibility == VisibilityState.Showing;
        public bool IsHiding => Visibility == VisibilityState.Hiding;
        public bool IsHidden => Visibility == VisibilityState.NotVisible;

        public void Show(bool instantAction = false)
        {
            if (IsVisible || IsShowing)
            {
                return;
            }

            _pending?.Cancel();
            Visibility = VisibilityState.Showing;
            _pending = UITransition.Start(ShowBehavior, instantAction, () =>
            {
                _pending = null;
                Visibility = VisibilityState.Visible;
            });
        }

        public void Hide(bool instantAction = false)
        {
            if (IsHidden || IsHiding)
            {
                return;
            }

            _pending?.Cancel();
            Visibility = VisibilityState.Hiding;
            _pending = UITransition.Start(HideBehavior, instantAction, () =>
            {
                _pending = null;
                Visibility = VisibilityState.NotVisible;
            });
        }
    }

    public class UIView : UIShowHide
    {
        public string ViewName;
    }

    public class UIPopup : UIShowHide
    {
        public string PopupName;
    }
}
