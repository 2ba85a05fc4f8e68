// Stand-in for the device Unity reports (Screen, SystemInfo, Ping) and for its Android Java bridge: a 1080x1920
// Android phone whose unique id is kept in the data folder, with no network to ping and no Java VM, so Java
// classes answer as on a device without them: calls are logged and return nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public enum DeviceType { Handheld }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string deviceModel => "Stand-in Android phone";
        public static string operatingSystem => "Android OS 10 / API-29";

        /// <summary>A random id made on first use and kept in the data folder, so it stays the same for that folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    /// <summary>A ping that cannot reach its host: done at once, with time -1 as Unity reports a failed ping.</summary>
    public sealed class Ping
    {
        public Ping(string address) { Debug.Log("Ping " + address + ": no network here"); }
        public bool isDone => true;
        public int time => -1;
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string javaName;

        public AndroidJavaObject(string className) { javaName = className; }

        /// <summary>Logs the call; there is no Java object to run it.</summary>
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + javaName + "." + methodName + ": no Java VM here");
        }

        /// <summary>The static field's value: for a Java object, one standing for it (whose calls are logged); else default.</summary>
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaObject " + javaName + "." + fieldName + ": no Java VM here");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(javaName + "." + fieldName) : default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
