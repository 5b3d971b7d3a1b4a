namespace GameFramework.AD
{
    /// <summary>
    /// 广告观看失败事件。
    /// </summary>
    public sealed class WatchAdFailureEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// 初始化广告观看失败事件的新实例。
        /// </summary>
        public WatchAdFailureEventArgs()
        {
            ErrorMessage = null;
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
        /// 创建广告观看失败事件。
        /// </summary>
        /// <param name="errorMessage">错误信息。</param>
        /// <returns>创建的广告观看失败事件。</returns>
        public static WatchAdFailureEventArgs Create(string errorMessage)
        {
            WatchAdFailureEventArgs watchAdFailureEventArgs = ReferencePool.Acquire<WatchAdFailureEventArgs>();
            watchAdFailureEventArgs.ErrorMessage = errorMessage;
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
