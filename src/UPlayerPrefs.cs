/*
 * Typed saved values and saved files. Values are kept through CPlayerPrefs, so a key written here is the same
 * key there (and in CryptoPlayerPrefsX); objects are stored as JSON, dates as their binary form. Files live in
 * Application.persistentDataPath; the "Ansy" methods read and write them on a worker thread.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

public static class UPlayerPrefs
{
    /// <summary>
    /// Guards every file read and write in this class, so a read waits for any write-and-replace in
    /// progress.
    /// </summary>
    static readonly object fileGate = new object();

    public static bool HasKey(string key) => CPlayerPrefs.HasKey(key);
    public static void DeleteKey(string key) { CPlayerPrefs.DeleteKey(key); }
    public static void Save() { CPlayerPrefs.Save(); }

    public static string GetString(string key) => CPlayerPrefs.GetString(key);
    public static string GetString(string key, string defaultValue) => CPlayerPrefs.GetString(key, defaultValue);
    public static void SetString(string key, string value) { CPlayerPrefs.SetString(key, value); }

    public static int GetInt(string key) => CPlayerPrefs.GetInt(key);
    public static int GetInt(string key, int defaultValue) => CPlayerPrefs.GetInt(key, defaultValue);
    public static void SetInt(string key, int value) { CPlayerPrefs.SetInt(key, value); }

    public static bool GetBool(string key) => CPlayerPrefs.GetBool(key);
    public static bool GetBool(string key, bool defaultValue) => CPlayerPrefs.GetBool(key, defaultValue);
    public static void SetBool(string key, bool value) { CPlayerPrefs.SetBool(key, value); }

    /// <summary>
    /// Floats are kept as invariant-culture strings, and "R" keeps enough digits to read back the
    /// same value under any device locale. Text that does not parse, null included, gives
    /// defaultValue.
    /// </summary>
    public static float GetFloat(string key, float defaultValue) =>
        float.TryParse(CPlayerPrefs.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;
    public static void SetFloat(string key, float value) { CPlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

    public static double GetDouble(string key, double defaultValue) =>
        double.TryParse(CPlayerPrefs.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : defaultValue;
    public static void SetDouble(string key, double value) { CPlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

    /// <summary>
    /// Text that is not an invariant integer gives defaultValue. FromBinary undoes ToBinary and
    /// keeps the DateTime's Kind.
    /// </summary>
    public static DateTime GetDate(string key, DateTime defaultValue) =>
        long.TryParse(CPlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out long binary)
            ? DateTime.FromBinary(binary) : defaultValue;
    public static void SetDate(string key, DateTime value) { CPlayerPrefs.SetLong(key, value.ToBinary()); }

    public static T GetObject<T>(string key, T defaultValue)
    {
        string json = CPlayerPrefs.GetString(key, null);
        // Null or empty text returns defaultValue without running the deserializer.
        if (string.IsNullOrEmpty(json)) return defaultValue;
        try
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        catch (JsonException e)
        {
            // Only JSON errors fall back to defaultValue; other exceptions reach the caller.
            Debug.LogError("UPlayerPrefs: " + key + " holds no " + typeof(T).Name + ": " + e.Message);
            return defaultValue;
        }
    }
    /// <summary>
    /// A null value is saved as the text "null", which for a reference type T reads back as null
    /// rather than as defaultValue.
    /// </summary>
    public static void SetObject<T>(string key, T value) { CPlayerPrefs.SetString(key, JsonConvert.SerializeObject(value)); }

    static string FilePath(string fileName) => Path.Combine(Application.persistentDataPath, fileName);

    public static bool HasFile(string fileName) => File.Exists(FilePath(fileName));

    public static byte[] LoadFileByBytes(string fileName)
    {
        string path = FilePath(fileName);
        // Returns null when the file is absent.
        lock (fileGate) return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    /// <summary>Reads a saved text file on a worker thread and hands its content (null if there is none) to the callback there.</summary>
    public static void LoadFileAnsy(string fileName, Action<string> callback)
    {
        // The path is resolved on the calling thread, before Task.Run, because Unity's Application
        // properties belong to the main thread.
        string path = FilePath(fileName);
        Task.Run(() =>
        {
            string content = null;
            try
            {
                lock (fileGate) if (File.Exists(path)) content = File.ReadAllText(path, Encoding.UTF8);
            }
            catch (IOException e)
            {
                // A read failure is logged and the callback still gets null. Exceptions other than
                // IOException end the task without calling it.
                Debug.LogError("UPlayerPrefs: can't read " + fileName + ": " + e.Message);
            }
            // The callback runs on the worker thread, after the lock is released.
            callback?.Invoke(content);
        });
    }

    public static void SaveStringInFileAnsy(string content, string fileName)
    {
        // A null string is saved as an empty file.
        SaveBytesAnsy(Encoding.UTF8.GetBytes(content ?? ""), fileName);
    }

    public static void SaveStringInFileAnsy(byte[] bytes, string fileName)
    {
        // Raw-bytes overload; null bytes save an empty file.
        SaveBytesAnsy(bytes ?? new byte[0], fileName);
    }

    /// <summary>Writes on a worker thread to a temporary file that then replaces the old one, so a reader never sees half a file.</summary>
    static void SaveBytesAnsy(byte[] bytes, string fileName)
    {
        string path = FilePath(fileName);
        Task.Run(() =>
        {
            try
            {
                lock (fileGate)
                {
                    // The whole content goes to the .tmp file first, then the three-argument
                    // File.Move replaces any existing target. Both steps hold the lock, so a
                    // locked reader sees either the old file or the new one.
                    File.WriteAllBytes(path + ".tmp", bytes);
                    File.Move(path + ".tmp", path, true);
                }
            }
            catch (IOException e)
            {
                // A failed save is only logged; the caller gets no other sign of it.
                Debug.LogError("UPlayerPrefs: can't save " + fileName + ": " + e.Message);
            }
        });
    }
}
