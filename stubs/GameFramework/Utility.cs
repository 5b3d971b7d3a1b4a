// Stand-in for the game framework's GameFramework.Utility: the Json facade over a pluggable
// helper (the project sets MyJsonHelper) and Text.Format.
using System;

namespace GameFramework.Utility
{
    /// <summary>
    /// Json hands each call to the set helper. Text.Format returns a null format unchanged here,
    /// while the framework throws.
    /// </summary>
    public static class Json
    {
        public interface IJsonHelper
        {
            string ToJson(object obj);

            T ToObject<T>(string json);

            object ToObject(Type objectType, string json);
        }

        private static IJsonHelper s_JsonHelper;

        public static void SetJsonHelper(IJsonHelper jsonHelper)
        {
            s_JsonHelper = jsonHelper;
        }

        public static string ToJson(object obj)
        {
            return s_JsonHelper.ToJson(obj);
        }

        public static T ToObject<T>(string json)
        {
            return s_JsonHelper.ToObject<T>(json);
        }

        public static object ToObject(Type objectType, string json)
        {
            return s_JsonHelper.ToObject(objectType, json);
        }
    }

    public static class Text
    {
        public static string Format(string format, params object[] args)
        {
            return args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
