namespace MyEnum
{
    /// <summary>
    /// 货币类型(数值是FrequentSaveData里货币字典的key)
    /// </summary>
    public enum EnumCurrency
    {
        /// <summary>
        /// 无,不存进货币字典
        /// </summary>
        None = 0,

        /// <summary>
        /// 金钱
        /// </summary>
        Money = 1,
    }
}
