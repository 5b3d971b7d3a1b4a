namespace GameMain.Config
{
    /// <summary>
    /// 解锁内容表的一行(Configs/ContentConfigData)
    /// 表按区域-房间-设施/点位/员工的顺序排列,ContentConfigData按顺序向前查找所属区域和房间
    /// </summary>
    public class ContentConfig
    {
        /// <summary>
        /// 内容ID
        /// </summary>
        public int id;

        /// <summary>
        /// 内容类型(EnumContentType)
        /// </summary>
        public int type;

        /// <summary>
        /// 等级
        /// </summary>
        public int level;

        /// <summary>
        /// 自定义字段,员工类型时是EnumWorker的数值
        /// </summary>
        public string customField;

        /// <summary>
        /// 解锁花费
        /// </summary>
        public int cost;

        /// <summary>
        /// 解锁后增加的地图经验
        /// </summary>
        public int exp;

        /// <summary>
        /// 解锁条件类型
        /// </summary>
        public int condition;

        /// <summary>
        /// 解锁条件参数(前置内容ID或地图等级)
        /// </summary>
        public int conditionValue;
    }
}
