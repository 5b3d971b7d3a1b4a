/*
 * Holds a list of ItemChild entries, keeps the one at Index selected and reports selection changes
 * to an optional listener. The first Init call gathers the children, unless AddItem already filled
 * the list, and gives each child its position; after that, AddItem initializes each new child
 * straight away. The Init overloads then activate the first count children, unselect all of them,
 * fix Index and select that child. Later selection goes through SelectItem, called either from
 * code or from a child's click.
 */
using UnityEngine;
using System.Collections.Generic;
using GameMain.GameUtility;
using UnityGameFramework.Runtime;

namespace Core.UIFramework.Widgets.ItemGroup
{
    public class ItemGroup : MonoBehaviour
    {
        public interface IGroupListener
        {
            void SelectChange(ItemGroup group, int preIdx, bool isUserOperate);
        }

        /// <summary>
        /// A child's position in this list is its index, passed to it in ItemChild.Init.
        /// </summary>
        private List<ItemChild> _children = new List<ItemChild>();
        private bool _isInit;
        private IGroupListener _listener;

        public int Index { get; private set; }

        public int ChildrenCount => _children.Count;

        public void AddItem(ItemChild item)
        {
            _children.Add(item);
            // Before the first Init, children are only stored, and the private Init assigns their
            // indices later.
            if (_isInit)
            {
                item.Init(this, _children.Count - 1);
            }
        }

        public void SelectItem(int index, bool isUserOperate)
        {
            // Reselecting the current index, or an index past the end, is ignored and the listener
            // is not notified. A negative index passes this check: selectItem then unselects the
            // current child, stores the index, logs an error and still notifies the listener.
            if (Index == index || _children.Count <= index)
            {
                return;
            }

            selectItem(index, isUserOperate);
        }

        public ItemChild GetItem()
        {
            return GetItem(Index);
        }

        public ItemChild GetItem(int index)
        {
            if (_children.Count > index)
            {
                return _children[index];
            }

            Log.Error(transform.name + ": item数量小于想要获取的索引  " + _children.Count + "<" + index);
            return null;
        }

        public void Init(IGroupListener listener, bool isResetIndex)
        {
            if (!_isInit)
            {
                Init();
            }

            if (_children.Count > 0)
            {
                Init(_children.Count, listener, isResetIndex);
            }
            else
            {
                Log.Error("该Group里没有子item，如果需动态加载请使用Init(int count)");
            }
        }

        /// <summary>
        /// All children are unselected, and those at or beyond count are deactivated. Without a
        /// reset, Index is clamped to count-1 (0 when count is 0, and then nothing is selected).
        /// </summary>
        public void Init(int count, IGroupListener listener, bool isResetIndex)
        {
            if (!_isInit)
            {
                Init();
            }

            for (var i = 0; i < _children.Count; i++)
            {
                _children[i].UnSelect();
                if (i < count)
                {
                    _children[i].gameObject.SetActiveBetter(true);
                }
                else
                {
                    _children[i].gameObject.SetActiveBetter(false);
                }
            }

            if (isResetIndex)
            {
                Index = 0;
            }
            else if (Index >= count)
            {
                Index = count > 0 ? count - 1 : 0;
            }

            if (count > 0)
            {
                _children[Index].Select();
            }
            registerListener(listener);
        }

        public void UpdateAll()
        {
            foreach (var item in _children)
            {
                item.UpdateUI();
            }
        }

        public void UpdateUI(int index)
        {
            if (_children.Count > index)
            {
                _children[index].UpdateUI();
            }
        }

        private void selectItem(int index, bool isUserOperate)
        {
            var preIdx = Index;
            // The previous child is unselected before Index changes, and preIdx is kept so the
            // listener learns which child lost the selection.
            _children[Index].UnSelect();
            Index = index;

            if (Index >= 0 && _children.Count > Index)
            {
                _children[Index].Select();
            }
            else
            {
                Log.Error("索引超过group的总数或者索引为负");
            }

            _listener?.SelectChange(this, preIdx, isUserOperate);
        }

        private void Init()
        {
            if (_children.Count == 0)
            {
                // The search includes inactive children, and a list already filled by AddItem is
                // kept as it is.
                _children = new List<ItemChild>(GetComponentsInChildren<ItemChild>(true));
            }

            for (var i = 0; i < _children.Count; i++)
            {
                _children[i].Init(this, i);
            }

            _isInit = true;
        }

        private void OnDestroy()
        {
            _listener = null;
        }

        private void registerListener(IGroupListener listener)
        {
            // A null listener never replaces a registered one, so an Init call without a listener
            // keeps the earlier listener.
            if (listener != null && _listener != listener)
            {
                _listener = listener;
            }
        }
    }
}
