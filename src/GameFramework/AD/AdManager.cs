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
        private bool m_IsLoaded;

        /// <summary>
        /// 上一次观看请求的编号,每次观看加一
        /// </summary>
        private int m_LastAdId;

        private EventHandler<LoadAdSuccessEventArgs> m_LoadAdSuccessEventHandler;
        private EventHandler<LoadAdFailureEventArgs> m_LoadAdFailureEventHandler;
        private EventHandler<WatchAdSuccessEventArgs> m_WatchAdSuccessEventHandler;
        private EventHandler<WatchAdFailureEventArgs> m_WatchAdFailureEventHandler;

        public AdManager()
        {
            m_AdHelper = null;
            m_IsLoaded = false;
            m_LastAdId = 0;
            m_LoadAdSuccessEventHandler = null;
            m_LoadAdFailureEventHandler = null;
            m_WatchAdSuccessEventHandler = null;
            m_WatchAdFailureEventHandler = null;
        }

        public event EventHandler<LoadAdSuccessEventArgs> LoadAdSuccess
        {
            add
            {
                m_LoadAdSuccessEventHandler += value;
            }
            remove
            {
                m_LoadAdSuccessEventHandler -= value;
            }
        }

        public event EventHandler<LoadAdFailureEventArgs> LoadAdFailure
        {
            add
            {
                m_LoadAdFailureEventHandler += value;
            }
            remove
            {
                m_LoadAdFailureEventHandler -= value;
            }
        }

        public event EventHandler<WatchAdSuccessEventArgs> WatchAdSuccess
        {
            add
            {
                m_WatchAdSuccessEventHandler += value;
            }
            remove
            {
                m_WatchAdSuccessEventHandler -= value;
            }
        }

        public event EventHandler<WatchAdFailureEventArgs> WatchAdFailure
        {
            add
            {
                m_WatchAdFailureEventHandler += value;
            }
            remove
            {
                m_WatchAdFailureEventHandler -= value;
            }
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            // 结果由辅助器回调推进,每帧没有要做的事
        }

        internal override void Shutdown()
        {
            m_AdHelper = null;
            m_IsLoaded = false;
            m_LoadAdSuccessEventHandler = null;
            m_LoadAdFailureEventHandler = null;
            m_WatchAdSuccessEventHandler = null;
            m_WatchAdFailureEventHandler = null;
        }

        public void SetAdHelper(IAdHelper adHelper)
        {
            if (adHelper == null)
            {
                throw new GameFrameworkException("Ad helper is invalid.");
            }

            m_AdHelper = adHelper;
        }

        public bool IsLoaded()
        {
            return m_IsLoaded;
        }

        public void LoadAd()
        {
            if (m_AdHelper == null)
            {
                throw new GameFrameworkException("You must set ad helper first.");
            }

            m_AdHelper.LoadAd(this);
        }

        /// <summary>
        /// 给这次观看一个新的编号,交给辅助器,返回编号
        /// </summary>
        public int WatchAd(int adType, object userdata)
        {
            if (m_AdHelper == null)
            {
                throw new GameFrameworkException("You must set ad helper first.");
            }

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
                if (m_LoadAdSuccessEventHandler != null)
                {
                    LoadAdSuccessEventArgs loadAdSuccessEventArgs = LoadAdSuccessEventArgs.Create(null);
                    m_LoadAdSuccessEventHandler(this, loadAdSuccessEventArgs);
                    ReferencePool.Release(loadAdSuccessEventArgs);
                }
            }
            else
            {
                if (m_LoadAdFailureEventHandler != null)
                {
                    LoadAdFailureEventArgs loadAdFailureEventArgs = LoadAdFailureEventArgs.Create(errorMessage);
                    m_LoadAdFailureEventHandler(this, loadAdFailureEventArgs);
                    ReferencePool.Release(loadAdFailureEventArgs);
                }
            }
        }

        /// <summary>
        /// 抛出观看成功或失败事件
        /// </summary>
        public void WatchCallback(bool success, int adType, int adId, object userdata, string errorMessage = null)
        {
            if (success)
            {
                if (m_WatchAdSuccessEventHandler != null)
                {
                    WatchAdSuccessEventArgs watchAdSuccessEventArgs = WatchAdSuccessEventArgs.Create(adType, adId, userdata);
                    m_WatchAdSuccessEventHandler(this, watchAdSuccessEventArgs);
                    ReferencePool.Release(watchAdSuccessEventArgs);
                }
            }
            else
            {
                if (m_WatchAdFailureEventHandler != null)
                {
                    WatchAdFailureEventArgs watchAdFailureEventArgs = WatchAdFailureEventArgs.Create(errorMessage);
                    m_WatchAdFailureEventHandler(this, watchAdFailureEventArgs);
                    ReferencePool.Release(watchAdFailureEventArgs);
                }
            }
        }
    }
}
