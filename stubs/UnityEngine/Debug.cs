// Stand-in for UnityEngine.Debug: every message is one line on standard output, prefixed with its level.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        /// <summary>
        /// context is ignored and only the first stack frame is printed; Unity links the message to
        /// context and logs the whole trace.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) { Write("Exception", "null"); return; }
            string at = "";
            string trace = exception.StackTrace;
            if (!string.IsNullOrEmpty(trace))
            {
                string first = trace.Split('\n')[0].Trim();
                at = " (" + first + ")";
            }
            Write("Exception", exception.GetType().FullName + ": " + exception.Message + at);
        }

        private static void Write(string level, object message)
        {
            Console.Out.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }
    }
}
