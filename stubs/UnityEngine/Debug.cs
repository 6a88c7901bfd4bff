// Stand-in for Unity (not Unity's code): Debug. Every line goes to Application.logMessageReceived;
// the host prints or collects them.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>
        /// Fixed at false here, whereas Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Application.Write(LogType.Log, message); }
        public static void LogWarning(object message) { Application.Write(LogType.Warning, message); }
        public static void LogError(object message) { Application.Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Application.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }

        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }
}
