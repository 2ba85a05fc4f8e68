/*
 * Parses one failed session result into plain properties, either from a string-to-string map or
 * from a whole JSON string. Both constructors read the ad id, message, timestamp, retry flag and a
 * nested JSON response through AdjustUtils helpers. The nested response is copied into a
 * dictionary only when it parses as a JSON object. BuildJsonResponseFromString can later replace
 * that dictionary, and GetJsonResponse turns it back into compact text.
 */
using System;
using System.Collections.Generic;
namespace com.adjust.sdk
{
    public class AdjustSessionFailure
    {
        public AdjustSessionFailure() { }
        public AdjustSessionFailure(Dictionary<string, string> sessionFailureDataMap)
        {
            // A null map leaves every property at its default: null strings, WillRetry false and
            // JsonResponse null.
            if (sessionFailureDataMap == null) return;
            Adid = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyAdid);
            Message = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyTimestamp);

            bool boolValue;
            // WillRetry changes only when the stored text parses as a boolean, such as "true" or
            // "False"; any other text leaves it false without throwing.
            if (Boolean.TryParse(AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyWillRetry), out boolValue))
            {
                WillRetry = boolValue;
            }

            var jsonResponseStr = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyJsonResponse);
            var jsonNodeObj = JSON.Parse(jsonResponseStr);
            if (jsonNodeObj != null && jsonNodeObj.AsObject != null)
            {
                JsonResponse = new Dictionary<string, object>();
                AdjustUtils.WriteJsonResponseDictionary(jsonNodeObj.AsObject, JsonResponse);
            }
        }
        public AdjustSessionFailure(string jsonString)
        {
            var dict = JSON.Parse(jsonString);
            if (dict == null) return;
            Adid = AdjustUtils.GetJsonString(dict, AdjustUtils.KeyAdid);
            Message = AdjustUtils.GetJsonString(dict, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.GetJsonString(dict, AdjustUtils.KeyTimestamp);
            // This path uses Convert.ToBoolean, so text other than a boolean literal throws here
            // instead of being ignored as in the map constructor.
            WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(dict, AdjustUtils.KeyWillRetry));
            var jsonResponse = dict[AdjustUtils.KeyJsonResponse];
            // Either early return leaves JsonResponse null: the key is absent, or its value is not
            // a JSON object.
            if (jsonResponse == null) return;
            if (jsonResponse.AsObject == null) return;
            JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonResponse.AsObject, JsonResponse);
        }
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }
        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNodeObj = JSON.Parse(jsonResponseString);
            if (jsonNodeObj == null) return;
            // Any earlier dictionary is replaced with a fresh one rather than merged.
            JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonNodeObj.AsObject, JsonResponse);
        }
        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(JsonResponse);
        }
    }
}
