// Stand-in for Facebook.MiniJSON, the JSON helper bundled with the Facebook SDK for Unity: parsing is handed on to
// Newtonsoft.Json; objects come back as Dictionary<string, object>, arrays as List<object>, integers as
// long and other numbers as double, as the helper answers.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>The parsed value, or null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return Plain(JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })); }
            catch (JsonReaderException) { return null; }
        }

        static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToList();
                case JValue v when v.Type == JTokenType.Float: return System.Convert.ToDouble(v.Value);
                case JValue v: return v.Value;
                default: return null;
            }
        }
    }
}
