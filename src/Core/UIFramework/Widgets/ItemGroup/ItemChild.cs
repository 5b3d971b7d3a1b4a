/*
 * A selectable entry of an ItemGroup that shows its SelectedView while selected. Init links it to
 * its group and hooks its UIButton click. A click on an unselected child selects that child and
 * then asks the group to switch selection, which unselects the previous child and notifies the
 * group's listener. SetData and UpdateUI are empty hooks for subclasses.
 */
using Doozy.Engine.UI;
using GameMain.GameUtility;
using UnityEngine;
using UnityEngine.Events;
using UnityGameFramework.Runtime;

namespace Core.UIFramework.Widgets.ItemGroup
{
    [RequireComponent(typeof(UIButton))]
    public class ItemChild : MonoBehaviour
    {
        public GameObject SelectedView;
        protected UIButton button;

        protected int index;

        protected bool isSelected;

        protected ItemGroup parent;

        public void Init(ItemGroup group, int index)
        {
            this.index = index;
            parent = group;
            // Without a group, the child logs an error and returns before it looks up its button
            // or registers the click handler.
            if (parent == null)
            {
                Log.Error("父Group为空！！！！");
                return;
            }

            button = GetComponent<UIButton>();

            GameTools.SetActiveBetter(SelectedView, false);
            button.OnClick.OnTrigger.Event.AddListener(delegate
            {
                // Clicking the selected child does nothing; ItemGroup.SelectItem would also ignore
                // its own current index.
                if (!isSelected)
                {
                    selectSelf();
                }
            });
        }

        private void selectSelf()
        {
            Select();
            parent.SelectItem(index, true);
        }

        public void Select()
        {
            if (parent == null)
            {
                Log.Error("父Group为空！！！！");
                return;
            }

            isSelected = true;
            GameTools.SetActiveBetter(SelectedView, true);
        }

        public void UnSelect()
        {
            if (parent == null)
            {
                Log.Error("父Group为空！！！！");
                return;
            }

            isSelected = false;
            GameTools.SetActiveBetter(SelectedView, false);
        }

        public virtual void SetData(object data)
        {
        }

        public virtual void UpdateUI()
        {
        }
    }
}
