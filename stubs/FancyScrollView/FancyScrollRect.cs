// Stand-in for FancyScrollView's FancyScrollRect and FancyGridView (FancyScrollView): a virtualised vertical list
// (or grid of rows) over a data list. Only the items inside the viewport get cells (made from CellPrefab, reused);
// the scroll position is a pixel offset from the content's head; JumpTo moves it at once and ScrollTo eases it over
// a duration on the frame clock (Update, Time.deltaTime).
using System;
using System.Collections.Generic;
using EasingCore;
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyScrollRect<TItemData, TContext> : MonoBehaviour
        where TContext : class, IFancyScrollRectContext, new()
    {
        [SerializeField] protected float spacing;
        [SerializeField] protected float paddingHead;
        [SerializeField] protected float paddingTail;

        /// <summary>Viewport length in pixels.</summary>
        [SerializeField] protected float viewportSize;

        private readonly List<FancyCell<TItemData, TContext>> _cells = new List<FancyCell<TItemData, TContext>>();
        private float _scrollStart;
        private float _scrollTarget;
        private float _scrollDuration;
        private float _scrollElapsed;
        private EasingFunction _scrollEasing;
        private bool _scrolling;

        protected abstract float CellSize { get; }
        protected abstract GameObject CellPrefab { get; }

        protected TContext Context { get; } = new TContext();

        private IList<TItemData> ItemsSource { get; set; } = new List<TItemData>();

        /// <summary>Offset in pixels of the viewport's head from the content's head.</summary>
        public float ScrollPosition { get; private set; }

        /// <summary>Items side by side in one line (1 for a list).</summary>
        protected virtual int ItemsPerLine => 1;

        /// <summary>Position of a cell along the line for its column.</summary>
        protected virtual float LineOffset(int column) => 0f;

        private float CellInterval => CellSize + spacing;

        private int LineCount => (ItemsSource.Count + ItemsPerLine - 1) / ItemsPerLine;

        private float ContentLength =>
            paddingHead + paddingTail + LineCount * CellSize + Math.Max(0, LineCount - 1) * spacing;

        private float MaxScrollPosition => Math.Max(0f, ContentLength - viewportSize);

        protected virtual void UpdateContents(IList<TItemData> items)
        {
            ItemsSource = items;
            Relayout();
        }

        /// <summary>Re-reads sizes and paddings, keeps the offset in range and redraws every cell.</summary>
        protected void Relayout()
        {
            ScrollPosition = Clamp(ScrollPosition);
            UpdateCells(true);
        }

        /// <summary>Redraws the visible cells' contents.</summary>
        protected void Refresh()
        {
            UpdateCells(true);
        }

        /// <summary>Puts item index at alignment (0 head, 0.5 middle, 1 tail of the viewport) at once.</summary>
        protected virtual void JumpTo(int index, float alignment = 0.5f)
        {
            _scrolling = false;
            ScrollPosition = TargetPosition(index, alignment);
            UpdateCells(false);
        }

        protected virtual void ScrollTo(int index, float duration, Ease easing, float alignment = 0.5f)
        {
            _scrollStart = ScrollPosition;
            _scrollTarget = TargetPosition(index, alignment);
            _scrollDuration = duration;
            _scrollElapsed = 0f;
            _scrollEasing = Easing.Get(easing);
            _scrolling = true;
        }

        protected virtual void Update()
        {
            if (!_scrolling)
            {
                return;
            }

            _scrollElapsed += Time.deltaTime;
            float t = Math.Min(1f, _scrollElapsed / _scrollDuration);
            ScrollPosition = _scrollStart + (_scrollTarget - _scrollStart) * _scrollEasing(t);
            UpdateCells(false);
            _scrolling = t < 1f;
        }

        private float TargetPosition(int index, float alignment)
        {
            float head = paddingHead + index / ItemsPerLine * CellInterval;
            return Clamp(head - alignment * (viewportSize - CellSize));
        }

        private float Clamp(float position)
        {
            return Math.Clamp(position, 0f, MaxScrollPosition);
        }

        private void UpdateCells(bool forceContent)
        {
            int used = 0;
            int firstLine = Math.Max(0, (int) Math.Floor((ScrollPosition - paddingHead) / CellInterval));
            for (int line = firstLine; line < LineCount; line++)
            {
                float head = paddingHead + line * CellInterval;
                if (head >= ScrollPosition + viewportSize)
                {
                    break;
                }

                if (head + CellSize <= ScrollPosition)
                {
                    continue;
                }

                for (int column = 0; column < ItemsPerLine; column++)
                {
                    int index = line * ItemsPerLine + column;
                    if (index >= ItemsSource.Count)
                    {
                        break;
                    }

                    var cell = GetCell(used++);
                    if (forceContent || cell.Index != index || !cell.gameObject.activeSelf)
                    {
                        cell.Index = index;
                        cell.gameObject.SetActive(true);
                        cell.UpdateContent(ItemsSource[index]);
                    }

                    cell.transform.localPosition = new Vector3(LineOffset(column), ScrollPosition - head, 0f);
                }
            }

            for (int i = used; i < _cells.Count; i++)
            {
                _cells[i].Index = -1;
                _cells[i].gameObject.SetActive(false);
            }
        }

        private FancyCell<TItemData, TContext> GetCell(int slot)
        {
            if (slot < _cells.Count)
            {
                return _cells[slot];
            }

            var cell = Instantiate(CellPrefab, transform).GetComponent<FancyCell<TItemData, TContext>>();
            cell.Context = Context;
            _cells.Add(cell);
            return cell;
        }
    }

    public abstract class FancyGridView<TItemData, TContext> : FancyScrollRect<TItemData, TContext>
        where TContext : class, IFancyGridViewContext, new()
    {
        /// <summary>Cells in one row.</summary>
        [SerializeField] protected int startAxisCellCount = 4;

        /// <summary>Cell width (x) and row height (y).</summary>
        [SerializeField] protected Vector2 cellSize = new Vector2(100f, 100f);

        [SerializeField] protected GameObject cellPrefab;

        protected override float CellSize => cellSize.y;
        protected override GameObject CellPrefab => cellPrefab;
        protected override int ItemsPerLine => startAxisCellCount;
        protected override float LineOffset(int column) => column * cellSize.x;
    }
}
