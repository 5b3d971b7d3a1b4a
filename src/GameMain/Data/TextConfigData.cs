/*
 * Deserializes a JSON array of text entries into TextDic keyed by their string id; Clear must run
 * before loading again, since Add throws on an existing key.
 */
using System.Collections.Generic;
using GameFramework.Config;
using GameFramework.Utility;
using UnityEngine;

namespace GameMain.Data
{
    public class TextConfigData:ConfigData
    {
        public Dictionary<string,TextCfg> TextDic = new Dictionary<string, TextCfg>();
        
        public override void LoadConfig(string json)
        {
            var list = Json.ToObject<List<TextCfg>>(json);
            foreach (var cfg in list)
            {
                TextDic.Add(cfg.id,cfg);
            }
        }
        public override void Clear()
        {
            TextDic.Clear();
        }
    }
}
