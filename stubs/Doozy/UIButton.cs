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
        public string ButtonName;
        public UIButtonBehavior OnClick = new UIButtonBehavior();

        public bool Interactable { get; private set; } = true;

        public void DisableButton()
        {
            Interactable = false;
        }

        public void EnableButton()
        {
            Interactable = true;
        }

        /// <summary>A tap on the button: raises OnClick.OnTrigger unless disabled or inactive.</summary>
        public void ExecuteClick()
        {
            if (!Interactable || !isActiveAndEnabled)
            {
                return;
            }

            OnClick.OnTrigger.Invoke();
        }
    }
}
