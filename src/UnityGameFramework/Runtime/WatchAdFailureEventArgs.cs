/*
 * Runtime event that AdComponent fires when the ad manager reports a failed watch; it carries only
 * the error message. Create takes an object from ReferencePool and copies the message into it.
 * Clear sets the message back to null, so a reused object starts without an old one.
 */
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 广告观看失败事件。
    /// </summary>
    public class WatchAdFailureEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件编号。
        /// </summary>
        public static readonly int EventId = typeof(WatchAdFailureEventArgs).GetHashCode();

        /// <summary>
        /// 获取事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Shared by every instance and taken from the type's hash code; this is the key
                // listeners subscribe with.
                return EventId;
            }
        }
        /// <summary>
        /// 获取错误信息。
        /// </summary>
        public string ErrorMessage
        {
            get;
            private set;
        }
        /// <summary>
        /// 初始化广告观看失败事件的新实例。
        /// </summary>
        public WatchAdFailureEventArgs()
        {
            ErrorMessage = null;
        }

        /// <summary>
        /// 创建广告观看失败事件。
        /// </summary>
        /// <param name="e">内部事件。</param>
        /// <returns>创建的广告观看失败事件。</returns>
        public static WatchAdFailureEventArgs Create(GameFramework.AD.WatchAdFailureEventArgs e)
        {
            // Taken from ReferencePool instead of being constructed; only the error message is
            // copied from the framework event.
            WatchAdFailureEventArgs watchAdFailureEventArgs = ReferencePool.Acquire<WatchAdFailureEventArgs>();
            watchAdFailureEventArgs.ErrorMessage = e.ErrorMessage;
            return watchAdFailureEventArgs;
        }
        /// <summary>
        /// 清理广告观看失败事件。
        /// </summary>
        public override void Clear()
        {
            ErrorMessage = null;
        }
    }
}
