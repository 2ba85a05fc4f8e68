// The DES encoding that the game's server protocol uses (as src/DESEncrypt.cs): cipher text is Base64, plain text
// UTF-8, padding PKCS7, an 8-character key that is also the IV in CBC mode. Configs are sent in ECB mode with the key
// DESEncrypt.Key; the save sync in CBC mode with the key of DataSyncManager (secretKey).
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    static class Des
    {
        public const string ConfigKey = "Wd8#Lv2q";
        public const string SyncKey = "YOUR_KEY";

        public static string Encrypt(string key, CipherMode mode, string text)
        {
            using DES des = Create(key, mode);
            using ICryptoTransform encryptor = des.CreateEncryptor();
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return System.Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
        }

        /// <summary>Throws FormatException or CryptographicException for text that isn't cipher text of this key.</summary>
        public static string Decrypt(string key, CipherMode mode, string text)
        {
            byte[] cipher = System.Convert.FromBase64String(text);
            using DES des = Create(key, mode);
            using ICryptoTransform decryptor = des.CreateDecryptor();
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        static DES Create(string key, CipherMode mode)
        {
            DES des = DES.Create();
            des.Mode = mode;
            des.Padding = PaddingMode.PKCS7;
            des.Key = Encoding.UTF8.GetBytes(key);
            if (mode == CipherMode.CBC) des.IV = des.Key;
            return des;
        }
    }
}
