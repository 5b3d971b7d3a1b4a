namespace MyEnum
{
    /// <summary>
    /// 任务类型
    /// 数值就是任务表(MainTaskConfig)的type,同一类型同时只进行一个主线任务;
    /// 任务图标按数值加载(Image/TaskIcon/icon_{type})
    /// </summary>
    public enum EnumTask
    {
    }
}
