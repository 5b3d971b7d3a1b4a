namespace MyEnum
{
    /// <summary>
    /// 员工类型
    /// 数值写在ContentConfig的customField里,名字是员工模型的子节点名
    /// </summary>
    public enum EnumWorker
    {
        /// <summary>
        /// 前台
        /// </summary>
        Receptionist = 1,

        /// <summary>
        /// 服务员
        /// </summary>
        Waiter = 2,

        /// <summary>
        /// 搬运工
        /// </summary>
        Mover = 3,

        /// <summary>
        /// 兔女郎(酒吧)
        /// </summary>
        Bunny = 4,

        /// <summary>
        /// 清洁工
        /// </summary>
        Cleaner = 5,

        /// <summary>
        /// 停车员
        /// </summary>
        Parker = 6,
    }
}
