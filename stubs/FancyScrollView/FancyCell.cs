// Stand-in for FancyScrollView's cells and contexts (FancyScrollView): a cell shows one item of a scroll view, gets
// the view's shared context, and is told where it sits in the viewport.
using UnityEngine;

namespace FancyScrollView
{
    /// <summary>What a scroll view tells its context: how many items it holds.</summary>
    public interface IFancyScrollRectContext
    {
        int ItemCount { get; set; }
    }

    public class FancyScrollRectContext : IFancyScrollRectContext
    {
        public int ItemCount { get; set; }
    }

    /// <summary>A grid view also tells how many cells a row holds.</summary>
    public interface IFancyGridViewContext : IFancyScrollRectContext
    {
        int ColumnCount { get; set; }
    }

    public class FancyGridViewContext : FancyScrollRectContext, IFancyGridViewContext
    {
        public int ColumnCount { get; set; }
    }

    public abstract class FancyCell<TItemData, TContext> : MonoBehaviour where TContext : class, new()
    {
        /// <summary>Index of the item shown, -1 when unused.</summary>
        public int Index { get; set; } = -1;

        public bool IsVisible => gameObject.activeSelf;

        protected TContext Context { get; private set; }

        internal void SetContext(TContext context)
        {
            Context = context;
            Initialize();
        }

        /// <summary>Called once when the cell is made, after its context is set.</summary>
        public virtual void Initialize()
        {
        }

        public virtual void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }

        public abstract void UpdateContent(TItemData itemData);

        /// <summary>Where the cell's head sits in the viewport: 0 at its head, 1 at its tail.</summary>
        public virtual void UpdatePosition(float position)
        {
        }
    }
}
