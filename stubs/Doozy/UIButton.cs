// Stand-in for Doozy UI Manager's UIButton (Doozy.Engine.UI): a click (ExecuteClick, the host's tap) raises
// OnClick.OnTrigger while the button is interactable; DisableButton / EnableButton switch that.
using System;
using UnityEngine;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIButtonBehavior
    {
        public UIAction OnTrigger = new UIAction();
    }

    public class UIButton : MonoBehaviour
    {
        public UIButtonBehavior OnClick = new UIButtonBehavior();

        private bool _interactable = true;

        public void DisableButton()
        {
            _interactable = false;
        }

        public void EnableButton()
        {
            _interactable = true;
        }

        public void ExecuteClick()
        {
            if (_interactable)
            {
                OnClick.OnTrigger.Invoke();
            }
        }
    }
}
