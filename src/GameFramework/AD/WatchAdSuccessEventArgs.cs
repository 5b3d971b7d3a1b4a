/*
 * Carries the ad type, the request id returned by WatchAd, and the userdata of a successful watch.
 * Instances are pooled through ReferencePool: Create fills every field and Clear resets them.
 */
namespace GameFramework.AD
{
    public sealed class WatchAdSuccessEventArgs : GameFrameworkEventArgs
    {
        public int AdType
        {
            get;
            private set;
        }

        public int AdId
        {
            get;
            private set;
        }

        public object Userdata
        {
            get;
            private set;
        }

        /// <summary>
        /// All three fields are set because Acquire may hand back an instance used before.
        /// </summary>
        public static WatchAdSuccessEventArgs Create(int adType, int adId, object userdata)
        {
            WatchAdSuccessEventArgs e = ReferencePool.Acquire<WatchAdSuccessEventArgs>();
            e.AdType = adType;
            e.AdId = adId;
            e.Userdata = userdata;
            return e;
        }

        /// <summary>
        /// Resets to default values so a pooled instance keeps nothing from its last use.
        /// </summary>
        public override void Clear()
        {
            AdType = 0;
            AdId = 0;
            Userdata = null;
        }
    }
}
