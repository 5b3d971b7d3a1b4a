/*
 * Carries the userdata of a successful ad load. Instances are pooled: Create takes one from
 * ReferencePool and Clear resets it.
 */
namespace GameFramework.AD
{
    public sealed class LoadAdSuccessEventArgs : GameFrameworkEventArgs
    {
        public object Userdata
        {
            get;
            private set;
        }

        /// <summary>
        /// Every field is set because the pooled instance may hold old values.
        /// </summary>
        public static LoadAdSuccessEventArgs Create(object userdata)
        {
            LoadAdSuccessEventArgs e = ReferencePool.Acquire<LoadAdSuccessEventArgs>();
            e.Userdata = userdata;
            return e;
        }

        public override void Clear()
        {
            Userdata = null;
        }
    }
}
