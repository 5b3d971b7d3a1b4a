namespace GameFramework.Libraries.Save
{
    /// <summary>
    /// 存档数据接口(存档管理器用到的部分)
    /// </summary>
    public interface ISaveData
    {
        bool IsDataChanged
        {
            get;
        }

        /// <summary>
        /// 自动保存的时间点(Time.unscaledTime)
        /// </summary>
        float NextAutoSaveTime
        {
            get;
        }

        void SetDataChangedFalse();

        void SetHelper(ISaveHelper helper);

        /// <summary>
        /// 关闭(切到后台)前调用,之后会被写入
        /// </summary>
        void SaveWhenClose();

        /// <summary>
        /// 从后台回到游戏时调用
        /// </summary>
        void ReOpenGame();
    }
}
