using System.Text;
using UnityEngine;

namespace Assets.Scripts.Base.Services.Http
{
    /// <summary>
    /// Collects the errors and exceptions logged since the game started, to show them or send them to
    /// the game's server.
    /// </summary>
    public static class ErrorsLog
    {
        private static readonly StringBuilder log = new StringBuilder();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Start()
        {
            log.Length = 0;
            // Removed first, so a restarted engine (tests) records each message once.
            Application.logMessageReceived -= OnLogMessage;
            Application.logMessageReceived += OnLogMessage;
        }

        private static void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
            {
                log.AppendLine("[" + type + "] " + condition);
                if (!string.IsNullOrEmpty(stackTrace))
                    log.AppendLine(stackTrace);
            }
        }

        public static string GetLog()
        {
            return log.ToString();
        }

        /// <summary>
        /// Sends the log with the device id to the server's errors.php; the request goes on by itself.
        /// </summary>
        public static void SendNow()
        {
            new WWW(Config.ServerApiUrl + "errors.php?device_id=" + SystemInfo.deviceUniqueIdentifier + "&data=" + WWW.EscapeURL(GetLog()));
        }
    }
}
