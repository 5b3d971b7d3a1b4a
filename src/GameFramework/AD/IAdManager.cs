using System;

namespace GameFramework.AD
{
    /// <summary>
    /// 广告管理器接口
    /// </summary>
    public interface IAdManager
    {
        /// <summary>
        /// 广告加载成功事件
        /// </summary>
        event EventHandler<LoadAdSuccessEventArgs> LoadAdSuccess;

        /// <summary>
        /// 广告加载失败事件
        /// </summary>
        event EventHandler<LoadAdFailureEventArgs> LoadAdFailure;

        /// <summary>
        /// 广告观看成功事件
        /// </summary>
        event EventHandler<WatchAdSuccessEventArgs> WatchAdSuccess;

        /// <summary>
        /// 广告观看失败事件
        /// </summary>
        event EventHandler<WatchAdFailureEventArgs> WatchAdFailure;

        /// <summary>
        /// 设置广告辅助器
        /// </summary>
        void SetAdHelper(IAdHelper adHelper);

        /// <summary>
        /// 是否有加载好的广告
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// 加载广告
        /// </summary>
        void LoadAd();

        /// <summary>
        /// 观看广告
        /// </summary>
        /// <param name="adType">广告类型</param>
        /// <param name="userdata">用户自定义数据</param>
        /// <returns>这次观看请求的编号</returns>
        int WatchAd(int adType, object userdata);

        /// <summary>
        /// 广告加载的结果(由辅助器调用)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="errorMessage">失败的错误信息</param>
        void LoadCallback(bool success, string errorMessage);

        /// <summary>
        /// 广告观看的结果(由辅助器调用)
        /// </summary>
        /// <param name="success">是否成功</param>
        /// <param name="adType">广告类型</param>
        /// <param name="adId">观看请求的编号</param>
        /// <param name="userdata">用户自定义数据</param>
        /// <param name="errorMessage">失败的错误信息</param>
        void WatchCallback(bool success, int adType, int adId, object userdata, string errorMessage = null);
    }
}
