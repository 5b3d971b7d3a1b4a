// Stand-in for Unity's UnityEngine.Debug: log lines to the console (warnings and errors marked), and
// exceptions with their stack, which Engine.Exceptions also keeps.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        private static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message is Object o && !o ? "null" : message.ToString();
            lock (s_Lock)
            {
                Console.WriteLine(level == null ? text : level + " " + text);
            }
        }

        public static void Log(object message) => Write(null, message);

        public static void LogWarning(object message) => Write("[Warning]", message);

        public static void LogError(object message) => Write("[Error]", message);

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            Engine.RecordException(exception);
            Write("[Exception]", exception);
        }
    }
}
