namespace MyEnum
{
    /// <summary>
    /// 员工(和玩家)工作的点位类型
    /// </summary>
    public enum EnumWorkerPoint
    {
        /// <summary>
        /// 前台(顾客点位的默认值)
        /// </summary>
        Counter = 0,

        /// <summary>
        /// 餐厅出餐台,拿食物
        /// </summary>
        DiningTable,

        /// <summary>
        /// 餐桌上放食物的点
        /// </summary>
        PutFood,

        /// <summary>
        /// 杂物间拿饮料
        /// </summary>
        TakeDrinking,

        /// <summary>
        /// 售货机补饮料
        /// </summary>
        PutDrinking,

        /// <summary>
        /// 杂物间拿毛巾
        /// </summary>
        TakeTowel,

        /// <summary>
        /// 毛巾架补毛巾
        /// </summary>
        PutTowel,

        /// <summary>
        /// 酒吧吧台
        /// </summary>
        BarCounter,

        /// <summary>
        /// 客房打扫点
        /// </summary>
        CleanPoint,
    }
}
