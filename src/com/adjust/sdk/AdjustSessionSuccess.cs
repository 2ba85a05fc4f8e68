/*
 * Parses one successful session result into plain properties, from either a string-to-string map
 * or a whole JSON string. It follows the same steps as the failure result but has no retry flag.
 * Ad id, message and timestamp come through AdjustUtils lookups, and the nested response becomes a
 * dictionary only when it parses as a JSON object. GetJsonResponse serializes that dictionary back
 * to compact text.
 */
using System.Collections.Generic;
namespace com.adjust.sdk
{
    public class AdjustSessionSuccess
    {
        public AdjustSessionSuccess() { }
        public AdjustSessionSuccess(Dictionary<string, string> sessionSuccessDataMap)
        {
            // A null map leaves all properties null.
            if (sessionSuccessDataMap == null) return;
            Adid = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyAdid);
            Message = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyTimestamp);
            var jsonResponseStr = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyJsonResponse);
            var jsonNodeObj = JSON.Parse(jsonResponseStr);
            // Both checks are needed: the text may fail to parse, or it may parse to something
            // other than an object.
            if (jsonNodeObj != null && jsonNodeObj.AsObject != null)
            {
                JsonResponse = new Dictionary<string, object>();
                AdjustUtils.WriteJsonResponseDictionary(jsonNodeObj.AsObject, JsonResponse);
            }
        }
        public AdjustSessionSuccess(string jsonString)
        {
            var dict = JSON.Parse(jsonString);
            if (dict == null) return;

            Adid = AdjustUtils.GetJsonString(dict, AdjustUtils.KeyAdid);
            Message = AdjustUtils.GetJsonString(dict, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.GetJsonString(dict, AdjustUtils.KeyTimestamp);
            var jsonResponse = dict[AdjustUtils.KeyJsonResponse];
            // Without this key, or with a non-object value, JsonResponse stays null.
            if (jsonResponse == null) return;
            if (jsonResponse.AsObject == null) return;
            JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponse.AsObject, JsonResponse);
        }
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }
        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNodeObj = JSON.Parse(jsonResponseString);
            if (jsonNodeObj == null) return;
            // The old dictionary is discarded, so a second call does not merge the two responses.
            JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonNodeObj.AsObject, JsonResponse);
        }
        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(JsonResponse);
        }
    }
}
