// Stand-in for Doozy UI Manager's UIToggle (Doozy.Engine.UI): IsOn with Unity's ToggleGroup rule (turning one on
// turns off the others under the same ToggleGroup, found up the parent chain); a click (ExecuteClick) changes IsOn
// and raises OnClick.OnToggleOn when it turns on.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Doozy.Engine.UI
{
    [Serializable]
    public class UIToggleBehavior
    {
        public UIAction OnToggleOn = new UIAction();
    }

    public class UIToggle : MonoBehaviour
    {
        public UIToggleBehavior OnClick = new UIToggleBehavior();

        [SerializeField] private bool isOn;

        public bool IsOn
        {
            get => isOn;
            set
            {
                if (isOn == value)
                {
                    return;
                }

                isOn = value;
                var group = Group;
                if (value && group != null)
                {
                    foreach (var other in group.GetComponentsInChildren<UIToggle>(true))
                    {
                        if (other != this && other.Group == group)
                        {
                            other.isOn = false;
                        }
                    }
                }
            }
        }

        /// <summary>The nearest ToggleGroup up the parent chain.</summary>
        private ToggleGroup Group
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var group = t.GetComponent<ToggleGroup>();
                    if (group != null)
                    {
                        return group;
                    }
                }

                return null;
            }
        }

        /// <summary>A tap: in a group it turns the toggle on, alone it flips it; turned on, it raises OnToggleOn.</summary>
        public void ExecuteClick()
        {
            IsOn = Group != null || !IsOn;
            if (IsOn)
            {
                OnClick.OnToggleOn.Invoke();
            }
        }
    }
}
