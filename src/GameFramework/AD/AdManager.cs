/*
 * Sends load and watch requests to the ad helper. The helper reports the results back through
 * LoadCallback and WatchCallback, and the manager turns them into success or failure events. Event
 * args come from ReferencePool and go back to it once the handlers have run. SetAdHelper must be
 * called before LoadAd or WatchAd.
 */
using System;

namespace GameFramework.AD
{
    /// <summary>
    /// 广告管理器
    /// 加载和观看都交给广告辅助器,辅助器通过LoadCallback/WatchCallback返回结果并抛出对应事件
    /// </summary>
    internal sealed class AdManager : GameFrameworkModule, IAdManager
    {
        private IAdHelper m_AdHelper;
        /// <summary>
        /// Set only by LoadCallback, so a failed load clears it.
        /// </summary>
        private bool m_IsLoaded;

        /// <summary>
        /// 上一次观看请求的编号,每次观看加一
        /// </summary>
        private int m_LastAdId;

        public event EventHandler<LoadAdSuccessEventArgs> LoadAdSuccess;

        public event EventHandler<LoadAdFailureEventArgs> LoadAdFailure;

        public event EventHandler<WatchAdSuccessEventArgs> WatchAdSuccess;

        public event EventHandler<WatchAdFailureEventArgs> WatchAdFailure;

        public void SetAdHelper(IAdHelper adHelper)
        {
            m_AdHelper = adHelper;
        }

        public bool IsLoaded()
        {
            return m_IsLoaded;
        }

        public void LoadAd()
        {
            m_AdHelper.LoadAd(this);
        }

        public int WatchAd(int adType, object userdata)
        {
            // Increments before use, so the first watch gets id 1, the next 2, and so on. The
            // helper returns this id through WatchCallback.
            int adId = ++m_LastAdId;
            m_AdHelper.WatchAd(this, adType, adId, userdata);
            return adId;
        }

        /// <summary>
        /// 记下是否有加载好的广告,并抛出加载成功或失败事件
        /// </summary>
        public void LoadCallback(bool success, string errorMessage)
        {
            m_IsLoaded = success;
            if (success)
            {
                // Loading passes no userdata, so the success event always carries null.
                Raise(LoadAdSuccess, LoadAdSuccessEventArgs.Create(null));
            }
            else
            {
                Raise(LoadAdFailure, LoadAdFailureEventArgs.Create(errorMessage));
            }
        }

        public void WatchCallback(bool success, int adType, int adId, object userdata, string errorMessage = null)
        {
            if (success)
            {
                Raise(WatchAdSuccess, WatchAdSuccessEventArgs.Create(adType, adId, userdata));
            }
            else
            {
                Raise(WatchAdFailure, WatchAdFailureEventArgs.Create(errorMessage));
            }
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : GameFrameworkEventArgs
        {
            // Handlers run first and the args are released afterwards, even when no one
            // subscribes. A handler must not keep e, because it may be reused.
            handler?.Invoke(this, e);
            ReferencePool.Release(e);
        }
    }
}
