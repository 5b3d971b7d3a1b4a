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

        /// <summary>Parent of the cells (this object when unset).</summary>
        [SerializeField] protected Transform cellContainer;

        /// <summary>Viewport length in pixels; when 0 the RectTransform's height, or the whole content without one.</summary>
        [SerializeField] protected float viewportSize;

        private readonly List<FancyCell<TItemData, TContext>> _cells = new List<FancyCell<TItemData, TContext>>();
        private float _scrollStart;
        private float _scrollTarget;
        private float _scrollDuration;
        private float _scrollElapsed;
        private EasingFunction _scrollEasing;
        private Action _scrollComplete;
        private bool _scrolling;

        protected abstract float CellSize { get; }
        protected abstract GameObject CellPrefab { get; }

        protected TContext Context { get; } = new TContext();

        protected IList<TItemData> ItemsSource { get; private set; } = new List<TItemData>();

        /// <summary>Offset in pixels of the viewport's head from the content's head.</summary>
        public float ScrollPosition { get; private set; }

        public bool IsScrolling => _scrolling;

        public int ItemCount => ItemsSource.Count;

        /// <summary>Items side by side in one line (1 for a list).</summary>
        protected virtual int ItemsPerLine => 1;

        /// <summary>Position of a cell along the line for its column.</summary>
        protected virtual float LineOffset(int column) => 0f;

        protected float CellInterval => CellSize + spacing;

        protected int LineCount => (ItemsSource.Count + ItemsPerLine - 1) / ItemsPerLine;

        protected float ContentLength =>
            paddingHead + paddingTail + Math.Max(0, LineCount) * CellSize + Math.Max(0, LineCount - 1) * spacing;

        protected float ViewportLength
        {
            get
            {
                if (viewportSize > 0f)
                {
                    return viewportSize;
                }

                var rectTransform = GetComponent<RectTransform>();
                if (rectTransform != null && rectTransform.rect.height > 0f)
                {
                    return rectTransform.rect.height;
                }

                return ContentLength;
            }
        }

        protected float MaxScrollPosition => Math.Max(0f, ContentLength - ViewportLength);

        protected virtual void UpdateContents(IList<TItemData> items)
        {
            ItemsSource = items ?? new List<TItemData>();
            UpdateContext();
            Relayout();
        }

        protected virtual void UpdateContext()
        {
            Context.ItemCount = ItemsSource.Count;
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

        /// <summary>Scrolls item index to alignment over duration seconds with the easing.</summary>
        protected virtual void ScrollTo(int index, float duration, Ease easing, float alignment = 0.5f,
            Action onComplete = null)
        {
            if (duration <= 0f)
            {
                JumpTo(index, alignment);
                onComplete?.Invoke();
                return;
            }

            _scrollStart = ScrollPosition;
            _scrollTarget = TargetPosition(index, alignment);
            _scrollDuration = duration;
            _scrollElapsed = 0f;
            _scrollEasing = Easing.Get(easing);
            _scrollComplete = onComplete;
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
            if (t >= 1f)
            {
                _scrolling = false;
                var complete = _scrollComplete;
                _scrollComplete = null;
                complete?.Invoke();
            }
        }

        private float TargetPosition(int index, float alignment)
        {
            if (ItemsSource.Count == 0)
            {
                return 0f;
            }

            int line = Math.Clamp(index, 0, ItemsSource.Count - 1) / ItemsPerLine;
            float head = paddingHead + line * CellInterval;
            return Clamp(head - alignment * (ViewportLength - CellSize));
        }

        private float Clamp(float position)
        {
            return Math.Clamp(position, 0f, MaxScrollPosition);
        }

        private void UpdateCells(bool forceContent)
        {
            float viewport = ViewportLength;
            int used = 0;
            if (CellInterval > 0f && ItemsSource.Count > 0)
            {
                int firstLine = Math.Max(0, (int) Math.Floor((ScrollPosition - paddingHead) / CellInterval));
                for (int line = firstLine; line < LineCount; line++)
                {
                    float head = paddingHead + line * CellInterval;
                    if (head >= ScrollPosition + viewport)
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
                        if (forceContent || cell.Index != index || !cell.IsVisible)
                        {
                            cell.Index = index;
                            cell.SetVisible(true);
                            cell.UpdateContent(ItemsSource[index]);
                        }

                        float inView = head - ScrollPosition;
                        cell.transform.localPosition = new Vector3(LineOffset(column), -inView, 0f);
                        cell.UpdatePosition(viewport > 0f ? inView / viewport : 0f);
                    }
                }
            }

            for (int i = used; i < _cells.Count; i++)
            {
                _cells[i].Index = -1;
                if (_cells[i].IsVisible)
                {
                    _cells[i].SetVisible(false);
                }
            }
        }

        private FancyCell<TItemData, TContext> GetCell(int slot)
        {
            if (slot < _cells.Count)
            {
                return _cells[slot];
            }

            var parent = cellContainer != null ? cellContainer : transform;
            var go = Instantiate(CellPrefab, parent);
            var cell = go.GetComponent<FancyCell<TItemData, TContext>>();
            if (cell == null)
            {
                throw new InvalidOperationException("The cell prefab has no FancyCell<" + typeof(TItemData).Name + ", " +
                                                    typeof(TContext).Name + "> component.");
            }

            cell.SetContext(Context);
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

        [SerializeField] protected float startAxisSpacing;

        [SerializeField] protected GameObject cellPrefab;

        protected override float CellSize => cellSize.y;
        protected override GameObject CellPrefab => cellPrefab;
        protected override int ItemsPerLine => Math.Max(1, startAxisCellCount);
        protected override float LineOffset(int column) => column * (cellSize.x + startAxisSpacing);

        protected override void UpdateContext()
        {
            base.UpdateContext();
            Context.ColumnCount = ItemsPerLine;
        }
    }
}
