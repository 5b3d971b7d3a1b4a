/*
 * Carries the error message of a failed ad load. Instances come from ReferencePool through Create,
 * and Clear resets them before reuse.
 */
namespace GameFramework.AD
{
    public sealed class LoadAdFailureEventArgs : GameFrameworkEventArgs
    {
        public string ErrorMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Acquire may return a reused instance, so the field is always set here.
        /// </summary>
        public static LoadAdFailureEventArgs Create(string errorMessage)
        {
            LoadAdFailureEventArgs e = ReferencePool.Acquire<LoadAdFailureEventArgs>();
            e.ErrorMessage = errorMessage;
            return e;
        }

        public override void Clear()
        {
            ErrorMessage = null;
        }
    }
}
