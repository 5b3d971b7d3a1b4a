namespace GameMain.Data
{
    /// <summary>
    /// 主线任务表的一行(Configs/TaskConfigData)
    /// </summary>
    public class MainTaskConfig
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int id;

        /// <summary>
        /// 任务描述
        /// </summary>
        public string des;

        /// <summary>
        /// 任务类型(EnumTask)
        /// </summary>
        public int type;

        /// <summary>
        /// 任务目标值
        /// </summary>
        public int param;

        /// <summary>
        /// 解锁限制
        /// </summary>
        public int unlockLimit;

        /// <summary>
        /// 奖励
        /// </summary>
        public string award;
    }
}
