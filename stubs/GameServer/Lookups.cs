// Stand-in for the game's code and dictionary servers. /words/insert/checkCode looks the bonus code up in
// ServerData/codes.json ({"CODE": {"number": coins, "type": "coins"}}, any case) and refuses an unknown one with a
// message, as it does a code that the device or the email has claimed (the claims kept in claims.json of its state
// folder); /api/dictionary/searchvs answers the definitions of ServerData/dictionary.txt (word, part of speech and
// text, tab-separated, one a line), which holds the words of the shipped levels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    sealed class Lookups
    {
        readonly JObject codes;
        readonly string claimsFile;
        readonly JObject claims;
        readonly ILookup<string, string[]> definitions;

        public Lookups(string dataFolder, string claimsFile)
        {
            codes = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "codes.json")));
            this.claimsFile = claimsFile;
            claims = Server.Load(claimsFile);
            definitions = File.ReadAllLines(Path.Combine(dataFolder, "dictionary.txt"))
                .Select(line => line.Split('\t')).Where(f => f.Length == 3).ToLookup(f => f[0].ToLowerInvariant());
        }

        /// <summary>row = {email, deviceid, bonuscode}: code 200 and the code's reward, or another code and a message.</summary>
        public JObject CheckCode(string row)
        {
            JObject ask = JObject.Parse(row);
            string code = ((string)ask["bonuscode"] ?? "").Trim();
            JToken reward = codes.GetValue(code, StringComparison.OrdinalIgnoreCase);
            if (reward == null) return new JObject { ["code"] = 404, ["message"] = "This code is not valid." };
            lock (claims)
            {
                var claimed = (JArray)(claims[((JProperty)reward.Parent).Name] ??= new JArray());
                if (claimed.Any(c => (string)c["deviceid"] == (string)ask["deviceid"] || (string)c["email"] == (string)ask["email"]))
                    return new JObject { ["code"] = 403, ["message"] = "This code has already been claimed." };
                claimed.Add(new JObject { ["deviceid"] = ask["deviceid"], ["email"] = ask["email"] });
                Server.Save(claimsFile, claims);
            }
            return new JObject
            {
                ["code"] = 200,
                ["message"] = "ok",
                ["data"] = new JObject { ["type"] = reward["type"], ["bonusCode"] = code, ["number"] = reward["number"] },
            };
        }

        /// <summary>word = the words asked, comma-separated: those the dictionary holds, in lower case, with their definitions.</summary>
        public JObject Define(string words)
        {
            var found = new JArray();
            foreach (string word in (words ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(w => w.Trim().ToLowerInvariant()).Distinct())
                if (definitions.Contains(word))
                    found.Add(new JObject
                    {
                        ["Word"] = word,
                        ["Def"] = new JArray(definitions[word].Select(d => new JObject
                        {
                            ["Src"] = "ServerData/dictionary.txt",
                            ["Txt"] = d[2],
                            ["Pos"] = new JObject { ["name"] = d[1] },
                        })),
                    });
            return new JObject { ["Code"] = 0, ["Data"] = found };
        }
    }
}
