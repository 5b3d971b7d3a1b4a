namespace GameMain.Config
{
    /// <summary>
    /// 引导表的一行(Configs/GuideConfigData)
    /// </summary>
    public class GuideConfig
    {
        /// <summary>
        /// 引导ID
        /// </summary>
        public int id;
    }
}
