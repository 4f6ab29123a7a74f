// Stand-in for UnityEngine.Debug: logging to the console; drawing calls do nothing (no renderer).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; } = true;

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        /// <summary>
        /// The context argument is ignored here, while Unity uses it to highlight that object when
        /// the console entry is selected in the Editor; the text also goes to standard output with
        /// a "Warning: " or "Error: " prefix rather than to a console entry of that type.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
