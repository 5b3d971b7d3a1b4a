/*
 * A singleton that loads localized strings once in Init from TextConfigData into mTextDic. It
 * takes the cn column when IsDebug is set or the system language name starts with "chinese", and
 * the en column otherwise. GetText returns the loaded string for a key, or logs a warning and
 * returns the key itself when it is absent. GetTextFormat passes that result to string.Format.
 */
using GameMain.Data;
using System.Collections.Generic;
using Core.Base;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameMain.GameUtility
{
    /// <summary>
    /// 文本管理器
    /// </summary>
    internal class TextManager : SingletonBase<TextManager>
    {
        public string language;

        public Dictionary<string, string> mTextDic;

        protected override void Init()
        {
            mTextDic = new Dictionary<string, string>();
            var systemLauguage = Application.systemLanguage.ToString();
            systemLauguage = systemLauguage.ToLower();
            Log.Debug("当前系统语言为:" + systemLauguage);
            if (Global.IsDebug)
            {
                language = "cn";
                foreach (var item in MyGameEntry.ConfigData.GetConfigData<TextConfigData>().TextDic)
                {
                    mTextDic.Add(item.Key, item.Value.cn);
                }
            }
            else if (systemLauguage.StartsWith(SystemLanguage.Chinese.ToString().ToLower()))
            {
                language = "cn";
                foreach (var item in MyGameEntry.ConfigData.GetConfigData<TextConfigData>().TextDic)
                {
                    mTextDic.Add(item.Key, item.Value.cn);
                }
            }
            else
            {
                language = "en";
                foreach (var item in MyGameEntry.ConfigData.GetConfigData<TextConfigData>().TextDic)
                {
                    mTextDic.Add(item.Key, item.Value.en);
                }
            }
        }

        public override void Reset()
        {
        }

        public string GetText(string keyText)
        {
            if (mTextDic.TryGetValue(keyText, out var value)) return value;

            Log.Warning("没有找到对应的文本:" + keyText);
            // A missing key is returned unchanged, so callers never receive null from this method.
            return keyText;
        }

        public string GetTextFormat(string key, params object[] args)
        {
            return string.Format(GetText(key), args);
        }

        public string GetFeatureName(int unlockFeatureId)
        {
            // Builds a fixed label followed by the id and does not use mTextDic.
            return "功能" + unlockFeatureId;
        }
    }
}
