// Stand-in for Unity's UnityEngine.Debug: log lines go to standard output; errors and exceptions
// are counted for the tests.
using System;

namespace UnityEngine
{
    /// <summary>The engine's log.</summary>
    public static class Debug
    {
        /// <summary>LogError and LogException calls since EngineHost.Reset().</summary>
        public static int ErrorCount;

        /// <summary>Logs a message.</summary>
        public static void Log(object message)
        {
            Console.Out.WriteLine(message ?? "Null");
        }

        /// <summary>Logs a warning.</summary>
        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + (message ?? "Null"));
        }

        /// <summary>Logs an error.</summary>
        public static void LogError(object message)
        {
            ErrorCount++;
            Console.Out.WriteLine("Error: " + (message ?? "Null"));
        }

        /// <summary>Logs an exception.</summary>
        public static void LogException(Exception exception)
        {
            ErrorCount++;
            Console.Out.WriteLine("Exception: " + exception);
        }
    }
}
