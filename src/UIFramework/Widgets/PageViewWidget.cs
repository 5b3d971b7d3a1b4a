/*
 * Horizontal pager over a ScrollRect with one page-indicator toggle per page. Init must run first
 * to create the lists and subscribe to LeanTouch finger events and the scroll listener. AddCell
 * then appends viewport-sized pages and adds dots. During a drag the scroll listener only moves
 * Index. After the finger lifts, a slow release or slowed inertia snaps to Index through PageTo's
 * tween, and tapping a dot snaps to that dot's page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Doozy.Engine.UI;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;
using GameMain.GameUtility;

namespace UIFramework.Widgets
{
    public class PageViewWidget : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public ToggleGroup toggleGroup;
        /// <summary>
        /// Pages in the order they were added; null until Init runs.
        /// </summary>
        public List<Transform> Cells { get; private set; }
        public int Index { get; private set; }

        /// <summary>
        /// Set between finger down and finger up; while it is set, the scroll listener never snaps.
        /// </summary>
        private bool _isDragScroll;
        private bool _isInit;
        /// <summary>
        /// Last snap tween; while it plays, the scroll listener neither changes Index nor snaps
        /// again.
        /// </summary>
        private Tween _scrollTween;

        /// <summary>
        /// Indicator toggles: none for a single page, then one per cell from the second cell on,
        /// each at the same index as its page.
        /// </summary>
        private List<UIToggle> _toggles;

        /// <summary>
        /// Each page is sized to the viewport, so one page fills exactly one view; the horizontal
        /// layout input is recalculated so the content accounts for the new cell.
        /// </summary>
        public void AddCell(GameObject child)
        {
            var content = scrollRect.content;
            var cellGo = Global.CreateGO($"cell_{content.childCount}", content);
            var rect = cellGo.AddComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scrollRect.viewport.rect.width);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, scrollRect.viewport.rect.height);
            child.GetComponent<RectTransform>().SetParent(cellGo.transform, false);
            content.GetComponent<HorizontalLayoutGroup>()?.CalculateLayoutInputHorizontal();

            Cells.Add(cellGo.transform);
            if (Cells.Count > 1) {
                AddDot();
            }
        }

        /// <summary>
        /// Only the first call subscribes listeners and creates the lists; later calls return to
        /// page 0 only when isUpdatePage is true.
        /// </summary>
        public void Init(bool isUpdatePage)
        {
            if (_isInit) {
                if (isUpdatePage) {
                    Index = 0;
                    if (_toggles.Count > 0) _toggles[Index].IsOn = true;
                    PageTo();
                }
                return;
            }

            Cells = new List<Transform>();
            _toggles = new List<UIToggle>();
            Index = 0;
            LeanTouch.OnFingerDown += OnFingerDown;
            LeanTouch.OnFingerUp += OnFingerUp;
            scrollRect.onValueChanged.AddListener((Vector2 vec2) => {
                // pageTo插值结束后，再通过拖动事件修改索引
                if (_scrollTween != null && _scrollTween.IsPlaying()) return;

                // Pages sit 1/(N-1) apart in normalized x, and Index moves one page once x passes
                // halfway to the neighbour. With 5 cells and Index 1 at 0.25, Index becomes 2 at x
                // of 0.375 or more, and 0 at x of 0.125 or less.
                if (vec2.x >= (float) Index / (Cells.Count - 1) + 0.5f / (Cells.Count - 1)) {
                    if (Index < Cells.Count - 1) {
                        Index++;
                        _toggles[Index].IsOn = true;
                    }
                }
                else if (vec2.x <= (float) Index / (Cells.Count - 1) - 0.5f / (Cells.Count - 1)) {
                    if (Index > 0) {
                        Index--;
                        _toggles[Index].IsOn = true;
                    }
                }

                if (!_isDragScroll) {
                    // After release, inertia runs until horizontal speed drops to one viewport
                    // width per second or less; then movement stops and the pager snaps to the
                    // page.
                    if (Math.Abs(scrollRect.velocity.x) <= scrollRect.viewport.rect.width) {
                        scrollRect.StopMovement();
                        PageTo();
                    }
                }
            });
            _isInit = true;
        }

        /// <summary>
        /// The first child of toggleGroup is the template. The first call activates it as the dot
        /// for page 0, and every call clones it for the newest page, so two cells give two dots and
        /// each further cell adds one.
        /// </summary>
        private void AddDot()
        {
            var dotGo = toggleGroup.transform.GetChild(0).gameObject;
            if (dotGo == null) {
                Debug.LogError("没有模板点Toggle");
                return;
            }
            var newToggle = dotGo.GetComponent<UIToggle>();
            if (newToggle == null) {
                Debug.LogError("没有Toggle组件");
                return;
            }

            if (!_toggles.Contains(newToggle)) {
                dotGo.SetActiveBetter(true);
                dotGo.name = $"dot_{toggleGroup.transform.childCount - 1}";
                _toggles.Add(newToggle);
                // The template dot always means page 0.
                newToggle.OnClick.OnToggleOn.Event.AddListener(() => {
                    Index = 0;
                    PageTo();
                });
            }

            var newGo = UnityEngine.Object.Instantiate(dotGo, toggleGroup.transform);
            newGo.name = $"dot_{toggleGroup.transform.childCount - 1}";
            var newDotToggle = newGo.GetComponent<UIToggle>();
            _toggles.Add(newDotToggle);
            newDotToggle.OnClick.OnToggleOn.Event.AddListener(() => {
                // Looked up when clicked; it matches this dot's page because dots are only
                // appended.
                Index = _toggles.IndexOf(newDotToggle);
                PageTo();
            });
        }

        private void PageTo()
        {
            // Target for the page: Index 2 of 5 cells gives 0.5, and a single cell 0. While this
            // 0.2 s tween plays, onValueChanged leaves Index alone.
            _scrollTween = scrollRect.DOHorizontalNormalizedPos(Cells.Count > 1 ? (float) Index / (Cells.Count - 1) : 0f, 0.2f);
        }

        /// <summary>
        /// The LeanTouch events are static, so the handlers must be removed or they would keep
        /// calling into this destroyed widget.
        /// </summary>
        private void OnDestroy()
        {
            LeanTouch.OnFingerDown -= OnFingerDown;
            LeanTouch.OnFingerUp -= OnFingerUp;
        }

        public void OnFingerDown(LeanFinger leanFinger)
        {
            _isDragScroll = true;
        }

        private void OnFingerUp(LeanFinger leanFinger)
        {
            _isDragScroll = false;
            if (_scrollTween != null && _scrollTween.IsPlaying()) return;
            // A release with almost no horizontal speed snaps at once; a faster flick is left to
            // the scroll listener, which snaps once inertia slows.
            if (Math.Abs(scrollRect.velocity.x) <= 1f) {
                PageTo();
            }
        }
    }
}
