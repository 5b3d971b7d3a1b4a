namespace GameMain.Config
{
    /// <summary>
    /// 酒店等级表的一行(Configs/HotelLevelConfigData)
    /// </summary>
    public class HotelLevelConfig
    {
        /// <summary>
        /// 等级
        /// </summary>
        public int level;

        /// <summary>
        /// 升到下一级需要的经验
        /// </summary>
        public int needExp;
    }
}
