/*
 * Does the actual ad loading and showing. It reports back through the given manager's LoadCallback
 * and WatchCallback, passing on adType, adId and userdata.
 */
namespace GameFramework.AD
{
    /// <summary>
    /// 广告辅助器接口
    /// 结果通过广告管理器的LoadCallback和WatchCallback返回
    /// </summary>
    public interface IAdHelper
    {
        void LoadAd(IAdManager adManager);

        void WatchAd(IAdManager adManager, int adType, int adId, object userdata);
    }
}
