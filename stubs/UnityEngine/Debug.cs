// Stand-in for UnityEngine.Debug: log lines to the console (errors and exceptions to stderr).
using System;

namespace UnityEngine
{
    /// <summary>Logging to the console.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        /// <summary>Debug drawing needs a renderer; nothing is drawn.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color))
        {
        }
    }
}
