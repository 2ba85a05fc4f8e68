// Stand-in for the Adjust SDK for Unity (com.adjust.sdk): no attribution service. The Adjust component starts when it
// is added, as the SDK's does with its inspector settings, and only writes to the log: the install is organic, with no
// attribution. AdjustUtils and JSON are the SDK's helpers that the session result classes in src/ use; JSON parsing is
// handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.adjust.sdk
{
    public class Adjust : MonoBehaviour
    {
        void Awake()
        {
            Debug.Log("Adjust: started (no attribution service; attribution: organic)");
        }
    }

    public static class AdjustUtils
    {
        public const string KeyAdid = "adid";
        public const string KeyMessage = "message";
        public const string KeyTimestamp = "timestamp";
        public const string KeyWillRetry = "willRetry";
        public const string KeyJsonResponse = "jsonResponse";

        public static string TryGetValue(Dictionary<string, string> dictionary, string key) =>
            dictionary.TryGetValue(key, out string value) ? value : null;

        public static string GetJsonString(JSONNode node, string key) => node[key]?.Value;

        /// <summary>Copies a JSON object into the dictionary: objects as dictionaries, arrays as lists, values as text.</summary>
        public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
        {
            foreach (JProperty p in ((JObject)jsonObject.token).Properties()) output[p.Name] = Plain(p.Value);
        }

        static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToList();
                default: return JSONNode.Text(token);
            }
        }

        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary) =>
            dictionary == null ? "" : JsonConvert.SerializeObject(dictionary, Formatting.None);
    }

    /// <summary>A parsed JSON value, as the SDK's JSON helper gives it: Value is its text, AsObject is the object or null.</summary>
    public class JSONNode
    {
        internal readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }

        internal static JSONNode Of(JToken token) => token == null ? null : token is JObject ? new JSONClass(token) : new JSONNode(token);
        internal static string Text(JToken token) => token is JValue v ? v.Value == null ? "" : v.Value is bool b ? (b ? "true" : "false") : System.Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString(Formatting.None);

        public string Value => Text(token);
        public JSONClass AsObject => this as JSONClass;
        /// <summary>The member named key, or null when this is not an object or has no such member.</summary>
        public JSONNode this[string key] => Of((token as JObject)?[key]);
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JToken token) : base(token) { }
    }

    public static class JSON
    {
        /// <summary>The parsed node, or null for empty or malformed text.</summary>
        public static JSONNode Parse(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try { return JSONNode.Of(JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })); }
            catch (JsonReaderException) { return null; }
        }
    }
}
