/*
 * Drives UI widgets through clicks, pointer events, touches and engine frames, and checks what
 * ends up shown or selected: tab views, a pager, item groups, a one-based tab button controller,
 * virtual list and grid views, and the Doozy-backed UI bases. The small types at the top feed int
 * data to the FancyScrollView-based virtual views. Make builds GameObjects with components, and
 * Set writes fields by reflection. WidgetTests itself implements ItemGroup.IGroupListener and
 * records each callback in _calls. xUnit creates a new instance for each test, so _calls starts
 * empty every time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.UIFramework.Utils;
using Core.UIFramework.Widgets.ItemGroup;
using Doozy.Engine.UI;
using FancyScrollView;
using GameMain.GameUtility;
using GameMain.UI;
using Lean.Touch;
using UIFramework.Widgets;
using UIFramework.Widgets.VirtualGridView;
using UIFramework.Widgets.VirtualScrollView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Marks itself Selected when the context's SelectedIndex equals its Index, so tests can see
    /// which cell the view treats as selected.
    /// </summary>
    public class NumberCell : FancyCell<int, BaseScrollContext>
    {
        public bool Selected;
        public override void UpdateContent(int itemData) => Selected = Context.SelectedIndex == Index;
    }

    /// <summary>
    /// Fixes the generic list view to int items; no members are added.
    /// </summary>
    public class NumberList : BaseVirtualScrollView<int, BaseScrollContext>
    {
    }

    /// <summary>
    /// The content is ignored; the grid test only checks indexes and positions.
    /// </summary>
    public class GridCell : FancyCell<int, FancyGridViewContext>
    {
        public override void UpdateContent(int itemData)
        {
        }
    }

    public class NumberGrid : BaseVirtualGridView<int, FancyGridViewContext>
    {
        /// <summary>
        /// Passes the items to UpdateContents so the test can fill the grid.
        /// </summary>
        public void UpdateData(IList<int> items) => UpdateContents(items);
    }

    public class WidgetTests : ItemGroup.IGroupListener
    {
        /// <summary>
        /// Records listener and tab callbacks as strings for comparison.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        /// <summary>
        /// Written as "previous&gt;current:isUserOperate", for example "0&gt;2:True".
        /// </summary>
        void ItemGroup.IGroupListener.SelectChange(ItemGroup group, int preIdx, bool isUserOperate) =>
            _calls.Add($"{preIdx}>{group.Index}:{isUserOperate}");

        /// <summary>
        /// Returns the component if the GameObject already has one, as with Transform, and adds it
        /// otherwise. SetParent with false keeps the local values.
        /// </summary>
        internal static T Make<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Walks up base types until one declares the field. If none does, type becomes null and
        /// the loop throws.
        /// </summary>
        internal static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }
            type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static TabViewWidget MakeTabs(int count)
        {
            var widget = Make<TabViewWidget>("tabs");
            // Each tab gets a button under the widget plus separate content, on and off objects.
            widget.tabs = Enumerable.Range(0, count).Select(i => new TabViewWidget.TabStruct
            {
                button = Make<UIButton>("b" + i, widget.transform), go = new GameObject("go" + i),
                onGroup = new GameObject("on" + i), offGroup = new GameObject("off" + i),
            }).ToList();
            return widget;
        }

        [Fact]
        public void TabViewShowsTheClickedTab()
        {
            var widget = MakeTabs(3);
            // Init reports nothing for the starting tab, which is shown with its on group.
            widget.Init((pre, idx) => _calls.Add($"{pre}>{idx}"));
            Assert.Empty(_calls);
            Assert.True(widget.tabs[0].go.activeSelf && widget.tabs[0].onGroup.activeSelf);

            // A click reports the previous and new index. Clicking the shown tab again reports
            // nothing.
            widget.tabs[2].button.ExecuteClick();
            Assert.Equal(2, widget.index);
            Assert.Equal(new[] { "0>2" }, _calls);
            Assert.Equal(new[] { false, false, true }, widget.tabs.Select(t => t.go.activeSelf));
            Assert.True(widget.tabs[0].offGroup.activeSelf && !widget.tabs[0].onGroup.activeSelf);
            widget.tabs[2].button.ExecuteClick();
            Assert.Single(_calls);
        }

        [Fact]
        public void DisablingTheShownTabWrapsToAnEarlierEnabledTab()
        {
            var widget = MakeTabs(4);
            widget.Init((pre, idx) => _calls.Add($"{pre}>{idx}"));
            // Disabling a tab that is not shown keeps the index, and clicks on a disabled button
            // are ignored.
            widget.DisableButton(widget.tabs[3].button);
            Assert.Equal(0, widget.index);
            widget.tabs[3].button.ExecuteClick();
            Assert.Equal(0, widget.index);
            Assert.True(widget.tabs[3].offGroup.activeSelf);

            // Disabling the shown tab 0 steps back, wrapping to 3, which is disabled, and lands on
            // 2.
            widget.DisableButton(widget.tabs[0].button);
            Assert.Equal(2, widget.index);
            Assert.True(widget.tabs[2].go.activeSelf && !widget.tabs[0].go.activeSelf);
            widget.tabs[0].button.ExecuteClick();
            Assert.Equal(2, widget.index);

            // Enabling the tab again makes it clickable.
            widget.EnableButton(widget.tabs[0].button);
            widget.tabs[0].button.ExecuteClick();
            Assert.Equal(0, widget.index);
        }

        /// <summary>
        /// The viewport is 100 wide with a left pivot, and the content lays pages out horizontally.
        /// One dot toggle exists before Init; after the cells are added, the number of dots equals
        /// the number of cells.
        /// </summary>
        private static PageViewWidget MakePager(int cells)
        {
            var pager = Make<PageViewWidget>("pager");
            pager.scrollRect = Make<RectTransform>("scroll", pager.transform).gameObject.AddComponent<ScrollRect>();
            var view = pager.scrollRect.viewport;
            view.pivot = new Vector2(0, 0.5f);
            view.sizeDelta = new Vector2(100, 50);
            var content = Make<RectTransform>("content", view);
            content.pivot = new Vector2(0, 0.5f);
            content.gameObject.AddComponent<HorizontalLayoutGroup>();
            pager.scrollRect.content = content;
            pager.toggleGroup = Make<ToggleGroup>("dots", pager.transform);
            Make<UIToggle>("dot", pager.toggleGroup.transform);
            pager.Init(false);
            for (var i = 0; i < cells; i++)
            {
                pager.AddCell(Make<RectTransform>("page" + i).gameObject);
            }
            return pager;
        }

        /// <summary>
        /// Returns the toggle for page i from the dot row.
        /// </summary>
        private static UIToggle Dot(PageViewWidget pager, int i) => pager.toggleGroup.transform.GetChild(i).GetComponent<UIToggle>();

        [Fact]
        public void PageViewAddsCellsAndDotsAndPagesOnADotClick()
        {
            var pager = MakePager(3);
            Assert.Equal(3, pager.Cells.Count);
            Assert.Equal(3, pager.toggleGroup.transform.childCount);

            // A dot click sets Index at once; the scroll then animates to the last page,
            // normalized 1, within 0.3 seconds.
            Dot(pager, 2).ExecuteClick();
            Assert.Equal(2, pager.Index);
            Engine.Run(0.3f);
            Assert.Equal(1f, pager.scrollRect.horizontalNormalizedPosition, 3);
            Assert.False(Dot(pager, 0).IsOn);

            // Init(true) resets to page 0 and scrolls back to the start.
            pager.Init(true);
            Engine.Run(0.3f);
            Assert.Equal(0, pager.Index);
            Assert.Equal(0f, pager.scrollRect.horizontalNormalizedPosition, 3);

            MakePager(1).Init(true); // one cell, so no dots
            // Once the pager is destroyed, its handler must be gone from LeanTouch's private
            // static OnFingerDown event, which is read by reflection.
            Object.Destroy(pager.gameObject);
            Engine.Frame();
            var down = (System.Delegate) typeof(LeanTouch).GetField("OnFingerDown", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.DoesNotContain(down.GetInvocationList(), d => ReferenceEquals(d.Target, pager));
        }

        [Fact]
        public void PageIndexFollowsTheScrollPositionPastHalfAPage()
        {
            var pager = MakePager(3);
            // A finger is fed down before the position changes are made.
            LeanTouch.Feed(0, Vector2.zero, true);
            Engine.Frame();
            // With three pages, pages sit at 0, 0.5 and 1, so Index flips past the midpoints 0.25
            // and 0.75: 0.3 gives 1, 0.9 gives 2 and 0.7 gives 1 again. The dots follow the index.
            pager.scrollRect.horizontalNormalizedPosition = 0.2f;
            Assert.Equal(0, pager.Index);
            pager.scrollRect.horizontalNormalizedPosition = 0.3f;
            Assert.Equal(1, pager.Index);
            Assert.True(Dot(pager, 1).IsOn && !Dot(pager, 0).IsOn);
            pager.scrollRect.horizontalNormalizedPosition = 0.6f;
            Assert.Equal(1, pager.Index);
            pager.scrollRect.horizontalNormalizedPosition = 0.9f;
            Assert.Equal(2, pager.Index);
            pager.scrollRect.horizontalNormalizedPosition = 0.7f;
            Assert.Equal(1, pager.Index);

            // On later frames the pager settles on page 1, at normalized 0.5.
            Engine.Frame();
            Engine.Run(0.3f);
            Assert.Equal(0.5f, pager.scrollRect.horizontalNormalizedPosition, 3);
        }

        [Fact]
        public void ItemGroupSelectsOneItemAndTellsItsListener()
        {
            var group = Make<ItemGroup>("group");
            var items = Enumerable.Range(0, 3).Select(i => Make<ItemChild>("item" + i, group.transform)).ToList();
            items.ForEach(item => item.SelectedView = Make<Transform>("sel", item.transform).gameObject);
            // Init selects the first item and shows only its SelectedView.
            group.Init(this, true);
            Assert.Equal(new[] { true, false, false }, items.Select(i => i.SelectedView.activeSelf));

            // A second click on the item already selected reports nothing.
            items[2].GetComponent<UIButton>().ExecuteClick();
            items[2].GetComponent<UIButton>().ExecuteClick();
            Assert.Equal(new[] { false, false, true }, items.Select(i => i.SelectedView.activeSelf));
            Assert.Same(items[2], group.GetItem());
            // Selecting by code reports isUserOperate False. A repeat is ignored, and so is index
            // 3, which is out of range for three items.
            group.SelectItem(1, false);
            group.SelectItem(1, false);
            group.SelectItem(3, false);
            Assert.Equal(new[] { "0>2:True", "2>1:False" }, _calls);

            group.SelectItem(2, false);
            // Showing only two items hides the third, and the selection at 2 moves to 1, the last
            // item shown.
            group.Init(2, null, false);
            Assert.Equal(1, group.Index);
            Assert.False(items[2].gameObject.activeSelf);
            Assert.True(items[1].SelectedView.activeSelf);

            group.Init(0, null, false); // an empty list: nothing shown or selected
            Assert.All(items, i => Assert.False(i.gameObject.activeSelf || i.SelectedView.activeSelf));
            // An empty group with no children is only checked for not throwing.
            Make<ItemGroup>("empty").Init(0, null, true);
        }

        [Fact]
        public void TabButtonGroupUsesOneBasedTabs()
        {
            var buttons = Enumerable.Range(0, 3).Select(i => new GameObject("tab" + i)).ToArray();
            var groups = buttons.Select(b => new Dictionary<string, GameObject> { ["up"] = new GameObject("up"), ["down"] = new GameObject("down") }).ToList();
            var tabs = new List<int>();
            // Tabs are one-based: index 1 shows the first button's down object and the up object
            // of the others.
            var controller = TabButtonGroupController.create(buttons, 1, tabs.Add, groups);
            Assert.Equal(new[] { true, false, false }, groups.Select(g => g["down"].activeSelf));
            Assert.Equal(new[] { false, true, true }, groups.Select(g => g["up"].activeSelf));

            // The tabs list ends as [1, 3]. The pointer-down on the third button gives 3,
            // SetTabIndex(0) and (4) add nothing, and the 1 comes before it, so create reported
            // the starting tab.
            UGUIEventListener.Get(buttons[2]).OnPointerDown(new PointerEventData(null));
            controller.SetTabIndex(0);
            controller.SetTabIndex(4);
            Assert.Equal(new[] { 1, 3 }, tabs);
            Assert.Equal(new[] { false, false, true }, groups.Select(g => g["down"].activeSelf));

            // After destroy, pointer events on the buttons are no longer reported.
            controller.destroy();
            UGUIEventListener.Get(buttons[0]).OnPointerDown(new PointerEventData(null));
            Assert.Equal(2, tabs.Count);
        }

        [Fact]
        public void VirtualViewsJumpAndScrollWithSelection()
        {
            var prefab = Make<NumberCell>("cell");
            prefab.gameObject.SetActive(false);
            var list = Make<NumberList>("list");
            // Fields are set by reflection because the test has no other way to set them. A 300
            // viewport yields three cells.
            Set(list, "cellPrefab", prefab.gameObject);
            Set(list, "viewportSize", 300f);
            list.UpdateData(Enumerable.Range(0, 20).ToList());
            var cells = list.GetComponentsInChildren<NumberCell>();
            Assert.Equal(new[] { 0, 1, 2 }, cells.Select(c => c.Index));

            // JumpTo selects the index, and the cell showing it sits at local y -100.
            list.JumpTo(10);
            // The cells fetched before the jump are the ones later showing items 10 and 15, so the
            // view reuses its cells.
            var shown = cells.Single(c => c.Index == 10);
            Assert.True(shown.Selected);
            Assert.Equal(-100f, shown.transform.localPosition.y);
            // Selection changes when ScrollTo starts, so cell 10 loses it at once. With Upper
            // alignment the scroll ends at 1500, 15 items of 100 each.
            list.ScrollTo(15, 0.5f, EasingCore.Ease.Linear, Global.Alignment.Upper);
            Assert.False(shown.Selected);
            Engine.Run(0.6f);
            Assert.Equal(1500f, list.ScrollPosition);
            Assert.True(cells.Single(c => c.Index == 15).Selected);

            var cell = Make<GridCell>("gcell");
            cell.gameObject.SetActive(false);
            var grid = Make<NumberGrid>("grid");
            Set(grid, "cellPrefab", cell.gameObject);
            // Three cells per row: 30 items make 10 rows.
            Set(grid, "startAxisCellCount", 3);
            Set(grid, "viewportSize", 300f);
            grid.UpdateData(Enumerable.Range(0, 30).ToList());
            // Item 20 is in row 6, column 2. Lower alignment brings the scroll to 400, and column
            // 2 puts the cell at x 200.
            grid.JumpTo(20, Global.Alignment.Lower);
            Assert.Equal(400f, grid.ScrollPosition);
            Assert.Equal(new Vector3(200, -200, 0), grid.GetComponentsInChildren<GridCell>().Single(c => c.Index == 20).transform.localPosition);
        }

        [Fact]
        public void UIBasesShowAndHideTheirDoozyViews()
        {
            var view = Make<UIView>("SettingView").gameObject.AddComponent<UIViewBase>();
            var doozyView = view.GetComponent<UIView>();
            // Each base wraps the Doozy component on its own GameObject. OnOpen starts showing,
            // and the view is visible after one frame.
            view.OnInit(1, "SettingView", null, null);
            view.OnOpen(null);
            Assert.Equal("SettingView", doozyView.ViewName);
            Assert.True(doozyView.IsShowing);
            Engine.Frame();
            Assert.True(doozyView.IsVisible);
            // With a true first argument the view stays visible; with false it starts hiding.
            view.OnClose(true, null);
            Assert.True(doozyView.IsVisible);
            view.OnClose(false, null);
            Assert.True(doozyView.IsHiding);

            // Popups and drawers follow the same open and close pattern, checked through their own
            // state flags.
            var popup = Make<UIPopup>("popup").gameObject.AddComponent<UIPopupBase>();
            popup.OnInit(2, "popup", null, null);
            popup.OnOpen(null);
            Engine.Frame();
            Assert.True(popup.GetComponent<UIPopup>().IsVisible);
            popup.OnClose(false, null);
            Assert.True(popup.GetComponent<UIPopup>().IsHiding);

            var drawer = Make<UIDrawer>("drawer").gameObject.AddComponent<UIDrawerBase>();
            drawer.OnInit(3, "drawer", null, null);
            drawer.OnOpen(null);
            Engine.Frame();
            Assert.False(drawer.GetComponent<UIDrawer>().Closed || drawer.GetComponent<UIDrawer>().IsClosing);
            drawer.OnClose(false, null);
            Assert.True(drawer.GetComponent<UIDrawer>().IsClosing);
        }

        [Fact]
        public void ADrawerOpenedByTheUIClosesOnATouchOfItsOverlay()
        {
            // Boots the game so the UI manager can open a form by its name and return its id.
            Game.Tests.GameBoot.EnsureBooted();
            int id = Core.Base.MyGameEntry.UI.OpenUIForm("UIDrawer_Test");
            Engine.Run(0.2f);
            var drawer = Core.Base.MyGameEntry.UI.GetUIForm(id).GetComponent<UIDrawer>();
            Assert.False(drawer.Closed || drawer.IsClosing);
            Engine.Frame();
            Assert.True(Core.Base.MyGameEntry.UI.HasUIForm(id));
            // Touching the drawer's overlay starts closing it, and the form is gone from the UI
            // manager by the next frame.
            Doozy.Engine.Touchy.TouchDetector.Instance.Touch(drawer.Overlay.RectTransform.gameObject);
            Engine.Frame();
            Assert.False(Core.Base.MyGameEntry.UI.HasUIForm(id));
            Assert.True(drawer.IsClosing || drawer.Closed);
        }
    }
}
