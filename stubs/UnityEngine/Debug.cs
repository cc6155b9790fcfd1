// Stand-in of the Unity engine: Debug writes to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes each message to the standard console streams and ignores any context object;
    /// LogException also records the exception in PlayerLoopHost.LastException.
    /// </summary>
    public sealed class Debug
    {
        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            PlayerLoopHost.LastException = exception;
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
