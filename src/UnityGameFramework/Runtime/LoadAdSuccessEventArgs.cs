/*
 * Runtime event that AdComponent fires when the ad manager reports a finished load; it carries the
 * load's userdata. Create takes an object from ReferencePool and copies the userdata into it.
 * Clear sets the userdata back to null, so a reused object holds no earlier reference.
 */
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 事件类型。
    /// </summary>
    public class LoadAdSuccessEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件编号。
        /// </summary>
        public static readonly int EventId = typeof(LoadAdSuccessEventArgs).GetHashCode();

        /// <summary>
        /// 获取事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Same value for every instance, derived from the type's hash code; listeners
                // subscribe with it.
                return EventId;
            }
        }
        /// <summary>
        /// 获取用户自定义数据。
        /// </summary>
        public object Userdata
        {
            get;
            private set;
        }
        /// <summary>
        /// 初始化广告加载成功事件的新实例。
        /// </summary>
        public LoadAdSuccessEventArgs()
        {
            Userdata = null;
        }

        /// <summary>
        /// 创建广告加载成功事件。
        /// </summary>
        /// <param name="e">内部事件。</param>
        /// <returns>创建的广告加载成功事件。</returns>
        public static LoadAdSuccessEventArgs Create(GameFramework.AD.LoadAdSuccessEventArgs e)
        {
            // Only the userdata is copied; the framework event itself is not kept.
            LoadAdSuccessEventArgs loardAdSuccessEventArgs = ReferencePool.Acquire<LoadAdSuccessEventArgs>();
            loardAdSuccessEventArgs.Userdata = e.Userdata;
            return loardAdSuccessEventArgs;
        }

        /// <summary>
        /// 清理广告加载成功事件。
        /// </summary>
        public override void Clear()
        {
            Userdata = null;
        }
    }
}
