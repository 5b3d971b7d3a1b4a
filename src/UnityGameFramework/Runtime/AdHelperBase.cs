/*
 * Base for the MonoBehaviour helper that AdComponent attaches and hands to the ad manager, which
 * calls it to load and show ads.
 */
using UnityEngine;
using GameFramework.AD;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 广告辅助器基类。
    /// </summary>
    public abstract class AdHelperBase : MonoBehaviour, IAdHelper
    {
        public abstract void LoadAd(IAdManager adManager);

        public abstract void WatchAd(IAdManager adManager, int adType,int adId, object userdata);
    }
}
