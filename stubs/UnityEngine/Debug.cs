// Stand-in for Unity's UnityEngine.Debug: log lines to the console (errors marked), and
// exceptions with their stack.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message is Object o && !o ? "null" : message.ToString();
            Console.WriteLine(level == null ? text : level + " " + text);
        }

        public static void Log(object message) => Write(null, message);

        public static void LogError(object message) => Write("[Error]", message);

        public static void LogException(Exception exception) => Write("[Exception]", exception);
    }
}
