/*
 * Deserializes a JSON array of main-task configs into MainTaskDict keyed by id; Clear empties it
 * before a reload.
 */
using System.Collections.Generic;
using GameFramework.Config;
using GameFramework.Utility;

namespace GameMain.Data
{
    /// <summary>
    /// 任务数据
    /// </summary>
    public class TaskConfigData : ConfigData
    {
        /// <summary>
        /// 主线任务字典
        /// </summary>
        public Dictionary<int, MainTaskConfig> MainTaskDict = new Dictionary<int, MainTaskConfig>();
        public override void LoadConfig(string json)
        {
            var list = Json.ToObject<List<MainTaskConfig>>(json);
            foreach (var config in list)
            {
                // Dictionary.Add throws on a duplicate id, including ids left over from an earlier
                // load that was not cleared.
                MainTaskDict.Add(config.id,config);
            }
        }

        public override void Clear()
        {
            MainTaskDict.Clear();
        }
    }
}
