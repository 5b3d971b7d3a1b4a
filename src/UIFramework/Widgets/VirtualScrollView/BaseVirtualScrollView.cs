/*
 * FancyScrollView scroll rect whose cell size and prefab come from serialized fields. The padding
 * and spacing setters lay the view out again straight away. ScrollTo and JumpTo take the game's
 * Alignment, store the target index as the context's selected index and then move there through
 * the base overloads.
 */
using EasingCore;
using System.Collections.Generic;
using UnityEngine;
using FancyScrollView;
using GameMain.GameUtility;

namespace UIFramework.Widgets.VirtualScrollView
{
    public class BaseVirtualScrollView<M, T> : FancyScrollRect<M, T> where T : BaseScrollContext, new()
    {
        [SerializeField] protected float cellSize = 100f;
        [SerializeField] protected GameObject cellPrefab;

        protected override float CellSize => cellSize;
        protected override GameObject CellPrefab => cellPrefab;

        public float PaddingTop
        {
            get => paddingHead;
            // Each setter writes the base field and lays out again, so setting all three lays out
            // three times.
            set
            {
                paddingHead = value;
                Relayout();
            }
        }

        public float PaddingBottom
        {
            get => paddingTail;
            set
            {
                paddingTail = value;
                Relayout();
            }
        }

        public float Spacing
        {
            get => spacing;
            set
            {
                spacing = value;
                Relayout();
            }
        }

        public void UpdateData(IList<M> items) => UpdateContents(items);

        /// <summary>
        /// 根据index跳动到指定的item
        /// </summary>
        /// <param name="index">要跳转到的item的索引</param>
        public void ScrollTo(int index, float duration, Ease easing, Global.Alignment alignment = Global.Alignment.Middle)
        {
            UpdateSelection(index);
            // Passes the converted alignment to the base ScrollTo overload.
            ScrollTo(index, duration, easing, alignment.GetAlignment());
        }

        public void JumpTo(int index, Global.Alignment alignment = Global.Alignment.Middle)
        {
            UpdateSelection(index);
            base.JumpTo(index, alignment.GetAlignment());
        }

        /// <summary>
        /// Cells are refreshed only when the selection changes, so moving to the already selected
        /// index does not redraw.
        /// </summary>
        private void UpdateSelection(int index)
        {
            if (Context.SelectedIndex == index) return;
            Context.SelectedIndex = index;
            Refresh();
        }
    }
}
