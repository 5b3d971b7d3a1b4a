namespace MyEnum
{
    /// <summary>
    /// 解锁内容类型(数值对应ContentConfig的type)
    /// </summary>
    public enum EnumContentType
    {
        /// <summary>
        /// 区域
        /// </summary>
        Area = 1,

        /// <summary>
        /// 房间
        /// </summary>
        Room = 2,

        /// <summary>
        /// 设施升级
        /// </summary>
        LvUpItem = 3,

        /// <summary>
        /// 功能点
        /// </summary>
        PointItem = 4,

        /// <summary>
        /// 员工
        /// </summary>
        Worker = 5,
    }
}
