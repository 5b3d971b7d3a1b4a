/*
 * Lets the game load and watch ads and subscribe to their results. The helper set through
 * SetAdHelper does the work and reports back through the two callback methods.
 */
using System;

namespace GameFramework.AD
{
    /// <summary>
    /// 广告管理器接口
    /// </summary>
    public interface IAdManager
    {
        /// <summary>
        /// Raised from LoadCallback, and the args are released right after the handlers return.
        /// </summary>
        event EventHandler<LoadAdSuccessEventArgs> LoadAdSuccess;

        event EventHandler<LoadAdFailureEventArgs> LoadAdFailure;

        event EventHandler<WatchAdSuccessEventArgs> WatchAdSuccess;

        event EventHandler<WatchAdFailureEventArgs> WatchAdFailure;

        void SetAdHelper(IAdHelper adHelper);

        bool IsLoaded();

        void LoadAd();

        /// <summary>
        /// 观看广告,返回这次观看请求的编号
        /// </summary>
        int WatchAd(int adType, object userdata);

        /// <summary>
        /// 广告加载的结果(由辅助器调用)
        /// </summary>
        void LoadCallback(bool success, string errorMessage);

        /// <summary>
        /// 广告观看的结果(由辅助器调用)
        /// </summary>
        void WatchCallback(bool success, int adType, int adId, object userdata, string errorMessage = null);
    }
}
