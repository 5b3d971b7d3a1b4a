// Stand-in for Doozy UI Manager's UIDrawer (Doozy.Engine.UI): Open / Close run the open or close behaviour (OnStart,
// then OnFinished), as UIView's Show / Hide; its Overlay is the full-screen object behind it whose touch closes it.
using System;
using UnityEngine;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIDrawerContainer
    {
        public RectTransform RectTransform;
    }

    public class UIDrawer : UIShowHide
    {
        public UIDrawerContainer Overlay = new UIDrawerContainer();

        public UIViewBehavior OpenBehavior => ShowBehavior;
        public UIViewBehavior CloseBehavior => HideBehavior;
        public bool IsClosing => IsHiding;
        public bool Closed => IsHidden;

        private void Awake()
        {
            // A drawer without an overlay object gets one as its child.
            if (Overlay.RectTransform == null)
            {
                var overlay = new GameObject("Overlay");
                Overlay.RectTransform = overlay.AddComponent<RectTransform>();
                overlay.transform.SetParent(transform, false);
            }
        }

        public void Open(bool instantAction) => Show(instantAction);

        public void Close(bool instantAction) => Hide(instantAction);
    }
}
