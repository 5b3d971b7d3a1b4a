/*
 * Unity-side front for the ad module. Awake fetches the IAdManager module and subscribes to its
 * four result events. Start finds the event component, builds the ad helper, parents it under this
 * object and hands it to the manager. LoadAd, WatchAd and IsLoaded only forward to the manager.
 * Each manager result is rewrapped in a pooled runtime event and fired through the event
 * component, so listeners subscribe by that event's EventId.
 */
using UnityEngine;
using GameFramework;
using GameFramework.AD;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 广告组件。
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class AdComponent : GameFrameworkComponent
    {
        private IAdManager m_AdManager = null;
        private EventComponent m_EventComponent = null;

        [SerializeField]
        private string m_AdHelperTypeName = "UnityGameFramework.Runtime.DefaultAdHelper";

        [SerializeField]
        private AdHelperBase m_CustomAdHelper = null;

        protected override void Awake()
        {
            base.Awake();

            m_AdManager = GameFrameworkEntry.GetModule<IAdManager>();
            // Without the module it returns before subscribing, so no ad results are forwarded.
            if (m_AdManager == null)
            {
                Log.Fatal("Ad manager is invalid.");
                return;
            }

            m_AdManager.LoadAdSuccess += OnLoadAdSuccess;
            m_AdManager.LoadAdFailure += OnLoadAdFailure;
            m_AdManager.WatchAdSuccess += OnWatchAdSuccess;
            m_AdManager.WatchAdFailure += OnWatchAdFailure;
        }

        private void Start()
        {
            m_EventComponent = GameEntry.GetComponent<EventComponent>();
            // Returning here also skips helper creation, so the manager is given no helper.
            if (m_EventComponent == null)
            {
                Log.Fatal("Event component is invalid.");
                return;
            }

            // Helper.CreateHelper receives both the serialized type name and the optional custom
            // helper, and decides which one is used.
            AdHelperBase adHelper = Helper.CreateHelper(m_AdHelperTypeName, m_CustomAdHelper);
            if (adHelper == null)
            {
                Log.Error("Can not create ad helper.");
                return;
            }

            adHelper.name = "Ad Helper";
            Transform transform = adHelper.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;

            m_AdManager.SetAdHelper(adHelper);
        }
        public bool IsLoaded()
        {
            return m_AdManager.IsLoaded();
        }
        public void LoadAd()
        {
            m_AdManager.LoadAd();
        }
        public int WatchAd(int adType, object userdata)
        {
            return m_AdManager.WatchAd(adType, userdata);
        }

        /// <summary>
        /// Parameter types are qualified with GameFramework.AD; the unqualified event types fired
        /// in these handlers are this namespace's runtime versions.
        /// </summary>
        private void OnWatchAdFailure(object sender, GameFramework.AD.WatchAdFailureEventArgs e)
        {
            m_EventComponent.Fire(this, WatchAdFailureEventArgs.Create(e));
        }

        private void OnWatchAdSuccess(object sender, GameFramework.AD.WatchAdSuccessEventArgs e)
        {
            m_EventComponent.Fire(this, WatchAdSuccessEventArgs.Create(e));
        }

      
        private void OnLoadAdFailure(object sender, GameFramework.AD.LoadAdFailureEventArgs e)
        {
            m_EventComponent.Fire(this, LoadAdFailureEventArgs.Create(e));
        }

        private void OnLoadAdSuccess(object sender, GameFramework.AD.LoadAdSuccessEventArgs e)
        {
            m_EventComponent.Fire(this, LoadAdSuccessEventArgs.Create(e));
        }
    }
}
