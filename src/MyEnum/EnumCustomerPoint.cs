namespace MyEnum
{
    /// <summary>
    /// 顾客使用的点位类型
    /// </summary>
    public enum EnumCustomerPoint
    {
        /// <summary>
        /// 餐桌座位(员工点位的默认值)
        /// </summary>
        FoodTable = 0,

        /// <summary>
        /// 自动售货机
        /// </summary>
        VendingMachine,

        /// <summary>
        /// 毛巾架
        /// </summary>
        TowelRack,

        /// <summary>
        /// 温泉池
        /// </summary>
        SpaPool,

        /// <summary>
        /// 酒吧座位
        /// </summary>
        BarTable,

        /// <summary>
        /// 厕所
        /// </summary>
        Toilet,

        /// <summary>
        /// 淋浴
        /// </summary>
        Shower,

        /// <summary>
        /// 床
        /// </summary>
        Bed,
    }
}
