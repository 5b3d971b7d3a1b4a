namespace GameFramework.AD
{
    /// <summary>
    /// 广告辅助器接口
    /// 结果通过广告管理器的LoadCallback和WatchCallback返回
    /// </summary>
    public interface IAdHelper
    {
        /// <summary>
        /// 加载广告
        /// </summary>
        void LoadAd(IAdManager adManager);

        /// <summary>
        /// 观看广告
        /// </summary>
        /// <param name="adManager">广告管理器</param>
        /// <param name="adType">广告类型</param>
        /// <param name="adId">这次观看请求的编号</param>
        /// <param name="userdata">用户自定义数据</param>
        void WatchAd(IAdManager adManager, int adType, int adId, object userdata);
    }
}
