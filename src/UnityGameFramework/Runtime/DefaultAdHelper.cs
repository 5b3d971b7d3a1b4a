/*
 * Helper that shows no real ad: each call immediately reports success back to the manager.
 */
using GameFramework.AD;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// 默认广告辅助器。
    /// </summary>
    public class DefaultAdHelper : AdHelperBase
    {
        public override void LoadAd(IAdManager adManager)
        {
            adManager.LoadCallback(true, null);
        }

        public override void WatchAd(IAdManager adManager, int adType, int adId, object userdata)
        {
            // The type, id and userdata are passed back unchanged.
            adManager.WatchCallback(true, adType, adId, userdata);
        }
    }
}
