/*
 * Adds a JumpTo to FancyScrollView's grid view that takes the game's Alignment, converts it with
 * GetAlignment and passes it to the base JumpTo.
 */
using GameMain.GameUtility;
using FancyScrollView;

namespace UIFramework.Widgets.VirtualGridView
{
    public abstract class BaseVirtualGridView<TItemData, TContext> : FancyGridView<TItemData, TContext>
        where TContext : class, IFancyGridViewContext, new()
    {
        public void JumpTo(int index, Global.Alignment alignment = Global.Alignment.Middle)
        {
            JumpTo(index, alignment.GetAlignment());
        }
    }
}
