namespace MyEnum
{
    /// <summary>
    /// 实体类型
    /// </summary>
    public enum EnumEntity
    {
        /// <summary>
        /// 顾客
        /// </summary>
        Customer,

        /// <summary>
        /// 员工
        /// </summary>
        Worker,
    }
}
