/*
 * Adapts Newtonsoft.Json to the framework's IJsonHelper interface. Each serialize and deserialize
 * call goes straight to JsonConvert with its default settings, and no state is kept between calls.
 */
using System;
using static GameFramework.Utility.Json;
using Newtonsoft.Json;

namespace GameMain.GameUtility
{
    /// <summary>
    /// 替换Json的方法
    /// </summary>
    public class MyJsonHelper : IJsonHelper
    {
        public string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public object ToObject(Type objectType, string json)
        {
            return JsonConvert.DeserializeObject(json, objectType);
        }
    }
}
