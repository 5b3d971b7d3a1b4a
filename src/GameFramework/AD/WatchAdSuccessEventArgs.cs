namespace GameFramework.AD
{
    /// <summary>
    /// 广告观看成功事件。
    /// </summary>
    public sealed class WatchAdSuccessEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// 初始化广告观看成功事件的新实例。
        /// </summary>
        public WatchAdSuccessEventArgs()
        {
            AdType = 0;
            AdId = 0;
            Userdata = null;
        }

        /// <summary>
        /// 获取广告类型。
        /// </summary>
        public int AdType
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取观看请求的编号。
        /// </summary>
        public int AdId
        {
            get;
            private set;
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
        /// 创建广告观看成功事件。
        /// </summary>
        /// <param name="adType">广告类型。</param>
        /// <param name="adId">观看请求的编号。</param>
        /// <param name="userdata">用户自定义数据。</param>
        /// <returns>创建的广告观看成功事件。</returns>
        public static WatchAdSuccessEventArgs Create(int adType, int adId, object userdata)
        {
            WatchAdSuccessEventArgs watchAdSuccessEventArgs = ReferencePool.Acquire<WatchAdSuccessEventArgs>();
            watchAdSuccessEventArgs.AdType = adType;
            watchAdSuccessEventArgs.AdId = adId;
            watchAdSuccessEventArgs.Userdata = userdata;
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
