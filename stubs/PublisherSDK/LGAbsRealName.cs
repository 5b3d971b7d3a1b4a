// Stand-in for the publisher SDK's real-name (identity) and anti-addiction callbacks (ByteDance.Union): settable
// delegates the SDK calls when a real-name check succeeds or fails or the anti-addiction limit is hit.
using System;

namespace ByteDance.Union
{
    public static class LGAbsRealName
    {
        public static Action AntiAddictionCallback { get; set; }

        /// <summary>(isAdult, rewardInfo).</summary>
        public static Action<bool, string> GlobalRealNameSuccessCallback { get; set; }

        /// <summary>(errorCode, errorMessage).</summary>
        public static Action<int, string> GlobalRealNameFailCallback { get; set; }
    }
}
