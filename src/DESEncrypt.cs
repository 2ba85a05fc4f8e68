/*
 * DES, the encoding of the level data's word fields, the server's configurations and the saved-data sync:
 * cipher text is Base64, plain text UTF-8, padding PKCS7. DesDecrypt and DesEncrypt use CBC with the key as
 * IV; DesDecryptECB reads the configurations sent in ECB mode. Both use Key, held here, unless a caller hands
 * in its own 8-character key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class DESEncrypt
{
    public const string Key = "Wd8#Lv2q";

    /// <summary>Encrypts text with the given key (CBC); null when it can't be encrypted, such as with a key shorter than 8 bytes.</summary>
    public static string DesEncrypt(string key, string text)
    {
        try
        {
            using (DES des = Create(key, CipherMode.CBC))
            using (ICryptoTransform encryptor = des.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
        catch (Exception e) when (e is ArgumentException || e is CryptographicException)
        {
            return null;
        }
    }

    public static string DesDecrypt(string text) => Decrypt(Key, text, CipherMode.CBC);

    public static string DesDecrypt(string key, string text) => Decrypt(key, text, CipherMode.CBC);

    public static string DesDecryptECB(string text) => Decrypt(Key, text, CipherMode.ECB);

    /// <summary>Throws FormatException or CryptographicException for text that isn't cipher text of this key.</summary>
    static string Decrypt(string key, string text, CipherMode mode)
    {
        byte[] cipher = Convert.FromBase64String(text);
        using (DES des = Create(key, mode))
        using (ICryptoTransform decryptor = des.CreateDecryptor())
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
    }

    static DES Create(string key, CipherMode mode)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        if (keyBytes.Length < 8) throw new ArgumentException("A DES key has 8 bytes.", nameof(key));
        Array.Resize(ref keyBytes, 8);
        DES des = DES.Create();
        des.Mode = mode;
        des.Padding = PaddingMode.PKCS7;
        des.Key = keyBytes;
        if (mode == CipherMode.CBC) des.IV = keyBytes;
        return des;
    }
}
