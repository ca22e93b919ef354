// Stand-in for UnityEngine.Debug (engine not rebuilt): log messages go to standard error and to
// Application.logMessageReceived; the debug lines are editor drawing and draw nothing.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Writes each message to standard error and to the log callback; the draw calls have empty
    /// bodies, unlike Unity, which shows the lines in the editor's Scene view.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration)
        {
        }

        private static void Write(LogType type, object message)
        {
            Console.Error.WriteLine("[" + type + "] " + (message == null ? "Null" : message.ToString()));
            var exception = message as Exception;
            if (exception != null)
            {
                Application.CallLogCallback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", type);
            }
            else
            {
                Application.CallLogCallback(message == null ? "Null" : message.ToString(), "", type);
            }
        }
    }
}
