// Stand-in for the game framework's GameFramework.Utility: the Json facade over a pluggable
// helper (the project sets MyJsonHelper) and Text.Format.
using System;

namespace GameFramework.Utility
{
    public static class Json
    {
        public interface IJsonHelper
        {
            string ToJson(object obj);

            T ToObject<T>(string json);

            object ToObject(Type objectType, string json);
        }

        private static IJsonHelper s_JsonHelper = null;

        public static void SetJsonHelper(IJsonHelper jsonHelper)
        {
            s_JsonHelper = jsonHelper;
        }

        public static string ToJson(object obj)
        {
            return GetHelper().ToJson(obj);
        }

        public static T ToObject<T>(string json)
        {
            return GetHelper().ToObject<T>(json);
        }

        public static object ToObject(Type objectType, string json)
        {
            if (objectType == null)
            {
                throw new GameFrameworkException("Object type is invalid.");
            }

            return GetHelper().ToObject(objectType, json);
        }

        private static IJsonHelper GetHelper()
        {
            if (s_JsonHelper == null)
            {
                throw new GameFrameworkException("JSON helper is invalid.");
            }

            return s_JsonHelper;
        }
    }

    public static class Text
    {
        public static string Format(string format, params object[] args)
        {
            if (format == null)
            {
                throw new GameFrameworkException("Format is invalid.");
            }

            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
