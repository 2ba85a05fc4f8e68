/*
 * Arrays among the saved values: each array is stored as JSON text under its key through CPlayerPrefs, so it
 * is encrypted like the other values and UPlayerPrefs.DeleteKey removes it. An unset key reads as an empty array.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class CryptoPlayerPrefsX
{
    public static void SetStringArray(string key, string[] value) { CPlayerPrefs.SetString(key, JsonConvert.SerializeObject(value ?? new string[0])); }
    public static string[] GetStringArray(string key)
    {
        string json = CPlayerPrefs.GetString(key, null);
        if (string.IsNullOrEmpty(json)) return new string[0];
        try
        {
            return JsonConvert.DeserializeObject<string[]>(json) ?? new string[0];
        }
        catch (JsonException)
        {
            Debug.LogError("CryptoPlayerPrefsX: " + key + " holds no array");
            return new string[0];
        }
    }

    public static void SetIntArray(string key, int[] value) { CPlayerPrefs.SetString(key, JsonConvert.SerializeObject(value ?? new int[0])); }
}
