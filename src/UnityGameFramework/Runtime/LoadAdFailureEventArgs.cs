/*
 * Runtime event that AdComponent fires when the ad manager reports a failed load; it carries only
 * the error message. Instances are taken from ReferencePool through Create. Clear sets the message
 * back to null, so a reused object starts without an old message.
 */
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 事件类型。
    /// </summary>
    public class LoadAdFailureEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LoadAdFailureEventArgs).GetHashCode();
        /// <summary>
        /// 获取事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Every instance reports the same id, taken from the type's hash code; listeners
                // subscribe with this key.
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
        /// 初始化广告加载失败事件的新实例。
        /// </summary>
        public LoadAdFailureEventArgs()
        {
            ErrorMessage = null;
        }

        /// <summary>
        /// 创建广告加载失败事件。
        /// </summary>
        /// <param name="e">内部事件。</param>
        /// <returns>创建的广告加载失败事件。</returns>
        public static LoadAdFailureEventArgs Create(GameFramework.AD.LoadAdFailureEventArgs e)
        {
            // Taken from ReferencePool instead of being constructed; only the error message is
            // copied from the framework event.
            LoadAdFailureEventArgs loadAdFailureEventArgs = ReferencePool.Acquire<LoadAdFailureEventArgs>();
            loadAdFailureEventArgs.ErrorMessage = e.ErrorMessage;
            return loadAdFailureEventArgs;
        }

        /// <summary>
        /// 清理广告加载失败事件。
        /// </summary>
        public override void Clear()
        {
            ErrorMessage = null;
        }
    }
}
