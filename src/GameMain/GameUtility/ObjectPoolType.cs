namespace GameMain.GameUtility
{
    /// <summary>
    /// 对象池类型,数值是ObjectPoolManager里_initNums的下标
    /// </summary>
    public enum ObjectPoolType
    {
        /// <summary>
        /// 摆放界面的翻页项(Prefabs/Entities/CAR)
        /// </summary>
        PlacementViewPageItem = 3,
    }
}
