// Stand-in for UnityEngine.Application: an Android player whose data folder is the setting GAME_DATA_PATH, whose
// language is GAME_LANGUAGE, and whose network is reachable only when GAME_SERVER_URL points at a server.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        /// <summary>
        /// Not part of Unity's API: reads an environment variable, null when it is unset.
        /// </summary>
        public static string Setting(string name) => Environment.GetEnvironmentVariable(name);

        public static string persistentDataPath
        {
            get
            {
                string path = Setting("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "word-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>
        /// Fixed at Android whatever machine runs it, unlike Unity, which reports the real
        /// platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isEditor => false;
        public static string version => "1.0.0";
        public static string identifier => "com.example.wordgame";
        public static string installerName => "";
        /// <summary>
        /// Starts at 30, where Unity starts at -1.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;

        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Setting("GAME_LANGUAGE"), true, out SystemLanguage language) ? language : SystemLanguage.English;

        public static NetworkReachability internetReachability =>
            string.IsNullOrEmpty(Setting("GAME_SERVER_URL")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs the URL, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); Engine.QuitRequested = true; }
    }
}
