/*
 * Runtime event that AdComponent fires when the ad manager reports a watched ad; it carries the ad
 * type, the ad id and the userdata. Create fills all three on an object taken from ReferencePool.
 * Clear returns them to 0, 0 and null, the same values a newly constructed instance has.
 */
using GameFramework;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 广告观看成功事件。
    /// </summary>
    public class WatchAdSuccessEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件编号。
        /// </summary>
        public static readonly int EventId = typeof(WatchAdSuccessEventArgs).GetHashCode();

        /// <summary>
        /// 获取事件编号。
        /// </summary>
        public override int Id
        {
            get
            {
                // Shared by every instance and taken from the type's hash code; used as the
                // subscription key.
                return EventId;
            }
        }

        /// <summary>
        /// 获取用户自定义数据。
        /// </summary>
        public object Userdata { get; set; }
        /// <summary>
        /// 获取广告类型。
        /// </summary>
        public int AdType
        {
            // Unlike the other ad events, these setters are public, so a listener can change the
            // fields on the object it receives.
            get; set;
        }

        /// <summary>
        /// 获取广告编号。
        /// </summary>
        public int AdId
        {
            get; set;
        }
        /// <summary>
        /// 初始化广告观看成功事件的新实例。
        /// </summary>
        public WatchAdSuccessEventArgs()
        {
        }

        /// <summary>
        /// 创建广告观看成功事件。
        /// </summary>
        /// <param name="e">内部事件。</param>
        /// <returns>创建的广告观看成功事件。</returns>
        public static WatchAdSuccessEventArgs Create(GameFramework.AD.WatchAdSuccessEventArgs e)
        {
            // With DefaultAdHelper, the type and id here are the values that were passed to the
            // helper's WatchAd, echoed back through the manager.
            WatchAdSuccessEventArgs watchAdSuccessEventArgs = ReferencePool.Acquire<WatchAdSuccessEventArgs>();
            watchAdSuccessEventArgs.AdId = e.AdId;
            watchAdSuccessEventArgs.AdType = e.AdType;
            watchAdSuccessEventArgs.Userdata = e.Userdata;
            return watchAdSuccessEventArgs;
        }
        /// <summary>
        /// 清理广告观看成功事件。
        /// </summary>
        public override void Clear()
        {
            AdType = 0;
            AdId = 0;
            Userdata = null;
        }
    }
}
