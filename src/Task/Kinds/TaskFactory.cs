/*
 * Chooses the task class for a MainTaskConfig by its type. The switch has only a default branch,
 * so every type yields a plain BaseMainTask.
 */
using GameMain.Data;
using GameMain.Save;
using Task.Kinds.MainTask;
using Task.Services;
using UnityGameFramework.Runtime;

namespace Task.Kinds
{
    /// <summary>
    /// 任务工厂类，用于构建任务类型
    /// </summary>
    public class TaskFactory
    {
        public static BaseMainTask CreateMainTask(MainTaskService service, MainTaskConfig config)
        {
            //各种类型的任务
            MyEnum.EnumTask type = (MyEnum.EnumTask)config.type;
            switch (type)
            {
                default:
                    return BaseMainTask.Create(service, config);
            }
        }
    }
}
