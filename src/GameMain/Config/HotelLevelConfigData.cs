/*
 * Loads the hotel level table from JSON and converts map experience into a level. LoadConfig keeps
 * the parsed list in file order for GetMapLevel and also indexes the same entries by level.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.Config;
using Utility = GameFramework.Utility;

namespace GameMain.Config

{
    public class HotelLevelConfigData : ConfigData
    {
        public readonly Dictionary<int, HotelLevelConfig> HotelLevelConfigDict =
            new Dictionary<int, HotelLevelConfig>();

        private List<HotelLevelConfig> _configs;

        public override void LoadConfig(string json)
        {
            _configs = Utility.Json.ToObject<List<HotelLevelConfig>>(json);
            foreach (var config in _configs)
            {
                // Dictionary.Add throws on a repeated level.
                HotelLevelConfigDict.Add(config.level, config);
            }
        }

        public override void Clear()
        {
            HotelLevelConfigDict.Clear();
        }

        public int GetMapLevel(int mapExp, out float ratio)
        {
            var level = 0;
            var targetExp = mapExp;
            // Each level's needExp is spent in list order, and the loop stops at the last entry,
            // so leftover experience there can give a ratio above 1. With needExp 100, 200, 300
            // and mapExp 250, 150 remains at the second entry, so the ratio is 0.75.
            while (_configs.Count - 1 > level)
            {
                if (targetExp >= _configs[level].needExp)
                {
                    targetExp -= _configs[level].needExp;
                    level++;
                }
                else
                {
                    break;
                }
            }

            ratio = (float) targetExp / _configs[level].needExp;
            return _configs[level].level;
        }
    }
}
