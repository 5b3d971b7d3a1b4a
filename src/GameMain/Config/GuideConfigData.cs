/*
 * Loads guide entries from a JSON array into a dictionary keyed by id, which Clear empties.
 */
using System.Collections.Generic;
using GameFramework.Config;
using GameFramework.Utility;

namespace GameMain.Config
{
    public class GuideConfigData : ConfigData
    {
        public Dictionary<int, GuideConfig> mGuideDic = new Dictionary<int, GuideConfig>();

        public override void LoadConfig(string json)
        {
            var configList = Json.ToObject<List<GuideConfig>>(json);
            foreach (var config in configList)
            {
                // Dictionary.Add throws if two guide entries share an id.
                mGuideDic.Add(config.id, config);
            }
        }

        public override void Clear()
        {
            mGuideDic.Clear();
        }
    }
}
