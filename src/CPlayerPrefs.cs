/*
 * The game's saved values on the engine's PlayerPrefs, each stored as text under its own key. After
 * useRijndael(true) a value is written encrypted with AES (Rijndael) under the key held here, so the prefs
 * file doesn't show coins, hints or purchases in plain text; values written either way are read back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CPlayerPrefs
{
    /// <summary>Marks a stored value as encrypted: the rest is Base64 of the IV followed by the AES cipher text.</summary>
    const string EncryptedMark = "\u0001rj:";
    static readonly byte[] Key = Encoding.ASCII.GetBytes("sAvEd-VaLuEs:PrEfS!kEy#AeS$2561x");
    static bool encrypt;

    public static void useRijndael(bool use)
    {
        encrypt = use;
    }

    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
    public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
    public static void Save() { PlayerPrefs.Save(); }

    public static string GetString(string key) => GetString(key, "");
    public static string GetString(string key, string defaultValue)
    {
        string stored = Read(key);
        return stored ?? defaultValue;
    }
    public static void SetString(string key, string value) { Write(key, value ?? ""); }

    public static int GetInt(string key) => GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) =>
        int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
    public static void SetInt(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }

    public static long GetLong(string key) => GetLong(key, 0);
    public static long GetLong(string key, long defaultValue) =>
        long.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;
    public static void SetLong(string key, long value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }

    public static bool GetBool(string key) => GetBool(key, false);
    public static bool GetBool(string key, bool defaultValue) => GetInt(key, defaultValue ? 1 : 0) != 0;
    public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }

    /// <summary>The stored text of a key, decrypted if it was written encrypted; null when the key is unset.</summary>
    static string Read(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return null;
        string stored = PlayerPrefs.GetString(key, null);
        if (stored == null || !stored.StartsWith(EncryptedMark, StringComparison.Ordinal)) return stored;
        try
        {
            return Decrypt(stored.Substring(EncryptedMark.Length));
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException)
        {
            Debug.LogError("CPlayerPrefs: the value of " + key + " can't be decrypted");
            return null;
        }
    }

    static void Write(string key, string value)
    {
        PlayerPrefs.SetString(key, encrypt ? EncryptedMark + Encrypt(value) : value);
    }

    static string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            aes.GenerateIV();
            using (var output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }

    static string Decrypt(string base64)
    {
        byte[] data = Convert.FromBase64String(base64);
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            byte[] iv = new byte[aes.BlockSize / 8];
            if (data.Length < iv.Length) throw new FormatException("too short");
            Array.Copy(data, iv, iv.Length);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
