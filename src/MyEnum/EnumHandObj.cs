namespace MyEnum
{
    /// <summary>
    /// 手持物类型
    /// 食物从1开始连续排列,餐厅设施等级n可以点前n种食物(Room.GetFoodMenu)
    /// 想要的图标子节点名是名字的小写
    /// </summary>
    public enum EnumHandObj
    {
        /// <summary>
        /// 默认,没有想要的东西
        /// </summary>
        Default = 0,

        /// <summary>
        /// 汉堡
        /// </summary>
        Hamburger = 1,

        /// <summary>
        /// 披萨
        /// </summary>
        Pizza = 2,

        /// <summary>
        /// 饮料
        /// </summary>
        Drink = 3,

        /// <summary>
        /// 毛巾
        /// </summary>
        Towel = 4,

        /// <summary>
        /// 没有准备好东西的点,和Default是同一个值(字段默认值)
        /// </summary>
        None = Default,
    }
}
