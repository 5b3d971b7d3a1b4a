namespace MyEnum
{
    /// <summary>
    /// 房间类型
    /// </summary>
    public enum EnumRoom
    {
        /// <summary>
        /// 前厅(排队,前台收银)
        /// </summary>
        Hall,

        /// <summary>
        /// 餐厅
        /// </summary>
        Dining,

        /// <summary>
        /// 售卖间(自动售货机)
        /// </summary>
        SaleRoom,

        /// <summary>
        /// 温泉
        /// </summary>
        Spa,

        /// <summary>
        /// 酒吧
        /// </summary>
        Bar,

        /// <summary>
        /// 客房
        /// </summary>
        HotelRoom,

        /// <summary>
        /// 杂物间(饮料,毛巾补给)
        /// </summary>
        UtilityRoom,

        /// <summary>
        /// 电梯房
        /// </summary>
        Elevator,
    }
}
