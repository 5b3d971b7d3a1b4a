/*
 * Carries the error message of a failed ad watch. It is pooled through ReferencePool, with Create
 * filling it and Clear resetting it.
 */
namespace GameFramework.AD
{
    public sealed class WatchAdFailureEventArgs : GameFrameworkEventArgs
    {
        public string ErrorMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// The instance may be reused, so the message is always written, even when it is null.
        /// </summary>
        public static WatchAdFailureEventArgs Create(string errorMessage)
        {
            WatchAdFailureEventArgs e = ReferencePool.Acquire<WatchAdFailureEventArgs>();
            e.ErrorMessage = errorMessage;
            return e;
        }

        public override void Clear()
        {
            ErrorMessage = null;
        }
    }
}
