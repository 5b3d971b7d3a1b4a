// Stand-in for FancyScrollView's cells and contexts (FancyScrollView): a cell shows one item of a scroll view and gets
// the view's shared context.
using UnityEngine;

namespace FancyScrollView
{
    public interface IFancyScrollRectContext
    {
    }

    public class FancyScrollRectContext : IFancyScrollRectContext
    {
    }

    public interface IFancyGridViewContext : IFancyScrollRectContext
    {
    }

    public class FancyGridViewContext : FancyScrollRectContext, IFancyGridViewContext
    {
    }

    public abstract class FancyCell<TItemData, TContext> : MonoBehaviour where TContext : class, new()
    {
        /// <summary>Index of the item shown, -1 when unused.</summary>
        public int Index { get; set; } = -1;

        protected internal TContext Context { get; internal set; }

        public abstract void UpdateContent(TItemData itemData);
    }
}
