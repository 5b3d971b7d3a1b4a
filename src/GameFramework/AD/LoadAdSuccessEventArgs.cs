namespace GameFramework.AD
{
    /// <summary>
    /// 广告加载成功事件。
    /// </summary>
    public sealed class LoadAdSuccessEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// 初始化广告加载成功事件的新实例。
        /// </summary>
        public LoadAdSuccessEventArgs()
        {
            Userdata = null;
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
        /// 创建广告加载成功事件。
        /// </summary>
        /// <param name="userdata">用户自定义数据。</param>
        /// <returns>创建的广告加载成功事件。</returns>
        public static LoadAdSuccessEventArgs Create(object userdata)
        {
            LoadAdSuccessEventArgs loadAdSuccessEventArgs = ReferencePool.Acquire<LoadAdSuccessEventArgs>();
            loadAdSuccessEventArgs.Userdata = userdata;
            return loadAdSuccessEventArgs;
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
