// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage (engine not rebuilt): a playing, non-editor
// player whose platform, data folder and device language the host chooses (SetPlatform, SetPersistentDataPath,
// SetSystemLanguage).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private const RuntimePlatform DefaultPlatform = RuntimePlatform.Android;

        private const SystemLanguage DefaultLanguage = SystemLanguage.English;

        private static RuntimePlatform currentPlatform = DefaultPlatform;
        private static SystemLanguage deviceLanguage = DefaultLanguage;
        private static string dataPath;
        private static int frameRate = -1;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return currentPlatform; }
        }

        /// <summary>The folder the game keeps its files in; it exists when read.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = DefaultDataPath();
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }

        /// <summary>The language the device is set to.</summary>
        public static SystemLanguage systemLanguage
        {
            get { return deviceLanguage; }
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every message logged through Debug and every exception the engine catches in a script.</summary>
        public static event LogCallback logMessageReceived;

        public static int targetFrameRate
        {
            get { return frameRate; }
            set { frameRate = value; }
        }

        // Host API.

        public static void SetPlatform(RuntimePlatform value)
        {
            currentPlatform = value;
        }

        public static void SetSystemLanguage(SystemLanguage value)
        {
            deviceLanguage = value;
        }

        /// <summary>Chooses the data folder (created if missing); null goes back to the default under the temp folder.
        /// PlayerPrefs and the download cache follow it.</summary>
        public static void SetPersistentDataPath(string path)
        {
            dataPath = path == null ? null : Path.GetFullPath(path);
        }

        internal static void ResetState()
        {
            currentPlatform = DefaultPlatform;
            deviceLanguage = DefaultLanguage;
            dataPath = null;
            frameRate = -1;
            logMessageReceived = null;
        }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        private static string DefaultDataPath()
        {
            return Path.Combine(Path.GetTempPath(), "GameStandIn", "persistentDataPath");
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }
}
