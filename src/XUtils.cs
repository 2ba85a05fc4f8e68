/*
 * General helpers: lists parsed from separated text, Unix time stamps, MD5, a curve's middle point, JSON read
 * from saved values and files, validation of server fields, pictures loaded from the web with a file cache,
 * and the feedback mail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public static class XUtils
{
    const string FeedbackMail = "support@example.com";
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>The parts of text between separators, each converted to T; empty parts are skipped.</summary>
    public static List<T> BuildListFromString<T>(string text, char separator)
    {
        var list = new List<T>();
        if (string.IsNullOrEmpty(text)) return list;
        foreach (string part in text.Split(separator))
        {
            if (part.Length == 0) continue;
            list.Add((T)Convert.ChangeType(part, typeof(T), CultureInfo.InvariantCulture));
        }
        return list;
    }

    /// <summary>Seconds since 1970-01-01 UTC.</summary>
    public static long GetTimeStamp() => DateTimeToTimeStamp(DateTime.UtcNow);

    public static long DateTimeToTimeStamp(DateTime time) => (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;

    /// <summary>The local time of a stamp of seconds since 1970-01-01 UTC.</summary>
    public static DateTime TimeStampToDateTime(long timeStamp) => UnixEpoch.AddSeconds(timeStamp).ToLocalTime();

    /// <summary>The MD5 of the text's UTF-8 bytes, as 32 lower-case hex digits.</summary>
    public static string GetMD5(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            var sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    /// <summary>
    /// The middle of a flight from start to end, moved off the straight line by bend times the distance,
    /// perpendicular to it (a negative bend moves it to the right of the direction of flight).
    /// </summary>
    public static Vector3 GetMiddlePoint(Vector3 start, Vector3 end, float bend)
    {
        Vector3 middle = (start + end) / 2f;
        Vector3 direction = end - start;
        var normal = new Vector3(-direction.y, direction.x, 0);
        return middle + normal * bend;
    }

    /// <summary>The object saved as JSON under the key, or null when there is none.</summary>
    public static T GetPlayerDataPlayerPrefs<T>(string key) where T : class
    {
        T value = null;
        ReadFromString(ref value, CPlayerPrefs.GetString(key, null));
        return value;
    }

    /// <summary>JSON of saved values and manifests, read and written as ResourcesManifest does.</summary>
    public static bool ReadFromString<T>(ref T value, string text) where T : class => ResourcesManifest.ReadFromString(ref value, text);

    public static bool ReadFromFile<T>(ref T value, string fileName) where T : class => ResourcesManifest.ReadFromFile(ref value, fileName);

    public static bool WriteToFile(object value, string fileName) => ResourcesManifest.WriteToFile(value, fileName);

    public static bool IsValidDate(string text) => !string.IsNullOrEmpty(text) &&
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime _);

    public static bool IsValidInt32(string text) =>
        int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int _);

    /// <summary>True when the pointer is over a UI element, whose input goes to the UI rather than to the map.</summary>
    public static bool IsPointerOverUIObject() =>
        EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();

    /// <summary>Opens the mail program with a feedback mail that names the game's version and the device.</summary>
    public static void SendEmail()
    {
        string subject = Uri.EscapeDataString("Feedback " + Application.version);
        string body = Uri.EscapeDataString("\n\n" + SystemInfo.deviceModel + " / " + SystemInfo.operatingSystem);
        Application.OpenURL("mailto:" + FeedbackMail + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// Loads a picture from the web into a texture of the given size and hands it to the callback; with
    /// useCached, a picture loaded before is read from its cache file (loaded again when the file does not
    /// decode) and a newly loaded one is saved there.
    /// A failed load is logged and calls nothing.
    /// </summary>
    public static IEnumerator LoadPicture(string url, Action<Texture2D> callback, int width, int height, bool useCached)
    {
        string cacheFile = Path.Combine(Application.temporaryCachePath, GetMD5(url));
        byte[] bytes = null;
        var texture = new Texture2D(width, height);
        if (useCached && File.Exists(cacheFile))
        {
            bytes = File.ReadAllBytes(cacheFile);
        }
        if (bytes == null || !texture.LoadImage(bytes))
        {
            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("XUtils.LoadPicture " + url + ": " + www.error);
                yield break;
            }
            bytes = www.bytes;
            if (useCached) File.WriteAllBytes(cacheFile, bytes);
            texture.LoadImage(bytes);
        }
        callback?.Invoke(texture);
    }
}
