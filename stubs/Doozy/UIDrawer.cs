// Stand-in for Doozy UI Manager's UIDrawer (Doozy.Engine.UI): Open / Close run the open or close behaviour (OnStart,
// then OnFinished); its Overlay is the full-screen object behind it whose touch closes it.
using System;
using UnityEngine;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIDrawerContainer
    {
        public RectTransform RectTransform;
    }

    public class UIDrawer : MonoBehaviour
    {
        public string DrawerName;
        public UIViewBehavior OpenBehavior = new UIViewBehavior();
        public UIViewBehavior CloseBehavior = new UIViewBehavior();
        public UIDrawerContainer Overlay = new UIDrawerContainer();

        private UITransition _pending;

        public VisibilityState Visibility { get; private set; } = VisibilityState.NotVisible;
        public bool Opened => Visibility == VisibilityState.Visible;
        public bool IsOpening => Visibility == VisibilityState.Showing;
        public bool IsClosing => Visibility == VisibilityState.Hiding;
        public bool Closed => Visibility == VisibilityState.NotVisible;

        private void Awake()
        {
            // A drawer without an overlay object gets one as its child.
            Overlay ??= new UIDrawerContainer();
            if (Overlay.RectTransform == null)
            {
                var overlay = new GameObject("Overlay");
                Overlay.RectTransform = overlay.AddComponent<RectTransform>();
                overlay.transform.SetParent(transform, false);
            }
        }

        public void Open(bool instantAction = false)
        {
            if (Opened || IsOpening)
            {
                return;
            }

            _pending?.Cancel();
            Visibility = VisibilityState.Showing;
            _pending = UITransition.Start(OpenBehavior, instantAction, () =>
            {
                _pending = null;
                Visibility = VisibilityState.Visible;
            });
        }

        public void Close(bool instantAction = false)
        {
            if (Closed || IsClosing)
            {
                return;
            }

            _pending?.Cancel();
            Visibility = VisibilityState.Hiding;
            _pending = UITransition.Start(CloseBehavior, instantAction, () =>
            {
                _pending = null;
                Visibility = VisibilityState.NotVisible;
            });
        }
    }
}
