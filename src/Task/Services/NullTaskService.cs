/*
 * Stands in as an ITaskService that does nothing. Lookups return null, IsHaveComplete returns -1
 * as if no task were complete, update, award and refresh only log a debug message, and SceneChange
 * is empty.
 */
using GameFramework;
using Core.Task;
using UnityGameFramework.Runtime;

namespace Task.Services
{
    /// <summary>
    /// Null任务服务，防止空引用
    /// </summary>
    public class NullTaskService : ITaskService
    {
        public string GetName()
        {
            return "NULL";
        }

        public BaseTask GetEntry(int id)
        {
            Log.Debug("服务为空");
            return null;
        }

        public int IsHaveComplete()
        {
            return -1;
        }

        public void UpdateValue(MyEnum.EnumTask type, int add)
        {
            Log.Debug("服务为空");
        }

        public void GetAward(BaseTask task)
        {
            Log.Debug("服务为空");
        }

        public void Refresh()
        {
            Log.Debug("服务为空");
        }

        public void SceneChange()
        {
        }
    }
}
