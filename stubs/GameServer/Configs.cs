// Stand-in for the game's config and time servers (/api/wordMania/*, /api/game/checkCurTime): each config answer is a
// file of ServerData/configs, initConfig's by its configName (AdsConfig, ActivityConfig, bigactivity, butterflyconfig),
// the others by the path's last segment. Before answering, {{base}} becomes this server's address and {{day+N:format}}
// the date N days from today (UTC; format default yyyy-MM-dd), so events are on whenever it runs; the fields that the
// game decrypts are then encrypted with the game's DES (Des.cs). GET /encrypted/<name> answers a file of
// ServerData/encrypted (the per-tag business configs and the purchase parameters that initConfigV4 and parameterInit
// point to), encrypted whole, as the game reads it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    sealed class Configs
    {
        /// <summary>The answer fields that the game reads with DESEncrypt.DesDecryptECB (AppConnectSer, ServerConfig.cs).</summary>
        static readonly Dictionary<string, string[]> Encrypted = new Dictionary<string, string[]>
        {
            ["initConfigV4"] = new[] { "$.data.records[*].userLevel", "$.data.records[*].initUrl" },
            ["parameterInit"] = new[] { "$.data.initUrl" },
            ["wordsConfigNs"] = new[] { "$.data" },
        };

        readonly string folder;

        public Configs(string dataFolder) { folder = dataFolder; }

        public static JObject Time() =>
            new JObject { ["code"] = 0, ["data"] = new JObject { ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture) } };

        public Answer Config(string name, string baseUrl)
        {
            string text = Read("configs", name, baseUrl);
            if (text == null) return Answer.NotFound;
            JToken answer = JToken.Parse(text);
            if (Encrypted.TryGetValue(name, out string[] paths))
                foreach (string path in paths)
                    foreach (JToken field in answer.SelectTokens(path).ToList())
                        field.Replace(Des.Encrypt(Des.ConfigKey, CipherMode.ECB, field.Type == JTokenType.String ? (string)field : field.ToString(Formatting.None)));
            return Answer.Json(answer);
        }

        public Answer EncryptedFile(string name, string baseUrl)
        {
            string text = Read("encrypted", Path.GetFileNameWithoutExtension(name), baseUrl);
            return text == null ? Answer.NotFound : Answer.Text(200, Des.Encrypt(Des.ConfigKey, CipherMode.ECB, text));
        }

        /// <summary>The file's text with its address and dates filled in, or null when there is no such file.</summary>
        string Read(string subfolder, string name, string baseUrl)
        {
            if (string.IsNullOrEmpty(name) || !Regex.IsMatch(name, "^[A-Za-z0-9_]+$")) return null;
            string file = Path.Combine(folder, subfolder, name + ".json");
            if (!File.Exists(file)) return null;
            DateTime today = DateTime.UtcNow.Date;
            return Regex.Replace(File.ReadAllText(file).Replace("{{base}}", baseUrl), @"\{\{day([+-]\d+)?(?::([^}]+))?\}\}", m =>
                today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0)
                    .ToString(m.Groups[2].Success ? m.Groups[2].Value : "yyyy-MM-dd", CultureInfo.InvariantCulture));
        }
    }
}
