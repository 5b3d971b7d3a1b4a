namespace GameFramework.AD
{
    /// <summary>
    /// 广告加载失败事件。
    /// </summary>
    public sealed class LoadAdFailureEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// 初始化广告加载失败事件的新实例。
        /// </summary>
        public LoadAdFailureEventArgs()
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
        /// 创建广告加载失败事件。
        /// </summary>
        /// <param name="errorMessage">错误信息。</param>
        /// <returns>创建的广告加载失败事件。</returns>
        public static LoadAdFailureEventArgs Create(string errorMessage)
        {
            LoadAdFailureEventArgs loadAdFailureEventArgs = ReferencePool.Acquire<LoadAdFailureEventArgs>();
            loadAdFailureEventArgs.ErrorMessage = errorMessage;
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
