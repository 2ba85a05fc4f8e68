// Stand-in for UnityEngine.PlayerPrefs: ints and strings kept in one JSON file, PlayerPrefs.json in
// Application.persistentDataPath, written on every change so that a later run finds them. The file is read
// again whenever the data folder changes or the file changed since this process last read or wrote it.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFile;
        static DateTime loadedStamp;

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { lock (gate) return Current().ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) if (Current().Remove(key)) Write(); }
        public static void Save() { lock (gate) { Current(); Write(); } }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Current().TryGetValue(key, out object v) && v is T typed ? typed : defaultValue;
        }

        static void Set(string key, object value)
        {
            lock (gate) { Current()[key] = value; Write(); }
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>The values of the current data folder, read from its file when that is new to this process.</summary>
        static Dictionary<string, object> Current()
        {
            string file = FilePath;
            DateTime stamp = File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
            if (file == loadedFile && stamp == loadedStamp) return values;
            values = new Dictionary<string, object>();
            if (stamp != DateTime.MinValue)
                foreach (var pair in JObject.Parse(File.ReadAllText(file)))
                    switch (pair.Value.Type)
                    {
                        case JTokenType.Integer: values[pair.Key] = pair.Value.Value<int>(); break;
                        case JTokenType.String: values[pair.Key] = pair.Value.Value<string>(); break;
                    }
            loadedFile = file;
            loadedStamp = stamp;
            return values;
        }

        static void Write()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            loadedStamp = File.GetLastWriteTimeUtc(FilePath);
        }
    }
}
