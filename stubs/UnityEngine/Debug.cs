// Stand-in for UnityEngine.Debug and Application.logMessageReceived: writes the log to standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's Assert member, so Warning, Log and Exception here are 1, 2 and 3, unlike
    /// Unity's 2, 3 and 4.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception.StackTrace); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, "in " + context + ": " + exception, exception.StackTrace); }

        internal static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
