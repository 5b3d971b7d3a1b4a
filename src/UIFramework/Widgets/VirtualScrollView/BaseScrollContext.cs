/*
 * Scroll context that carries the selected item index, with -1 meaning no selection.
 */
using FancyScrollView;

namespace UIFramework.Widgets.VirtualScrollView
{
    public class BaseScrollContext : FancyScrollRectContext
    {
        public int SelectedIndex = -1;

        public BaseScrollContext()
        {
        }
    }
}
