namespace Core.Task
{
    /// <summary>
    /// 任务服务接口,由TaskLocator按名字提供
    /// </summary>
    public interface ITaskService
    {
        /// <summary>
        /// 服务名(TaskLocator按它匹配,不区分大小写)
        /// </summary>
        string GetName();

        /// <summary>
        /// 获取正在进行的任务
        /// </summary>
        /// <param name="id">任务表ID</param>
        BaseTask GetEntry(int id);

        /// <summary>
        /// 已完成任务在列表中的索引,没有则返回-1
        /// </summary>
        int IsHaveComplete();

        /// <summary>
        /// 更新某种类型的任务值
        /// </summary>
        /// <param name="type">任务类型</param>
        /// <param name="add">增加的值</param>
        void UpdateValue(MyEnum.EnumTask type, int add);

        /// <summary>
        /// 领取奖励
        /// </summary>
        /// <param name="task">当前任务</param>
        void GetAward(BaseTask task);
    }
}
