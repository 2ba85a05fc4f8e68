// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no Facebook app or server. Init succeeds; a login answers
// as cancelled unless the setting FB_USER_ID names a user, who is then logged in (the login is kept in the data folder,
// as on a device), his friends who play being the ids of the setting FB_FRIEND_IDS (comma separated); Graph requests
// answer from that user; a share is posted as that user (cancelled while logged out); app requests answer cancelled
// (no dialogs); app events are written to the log.
// Callbacks arrive on the next frame, on the frame loop's thread, as the SDK's do after its native dialogs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    /// <summary>One answer of the stand-in: raw JSON, or an error, or a cancellation.</summary>
    class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }

        public static Result Of(object answer) => new Result { RawResult = JsonConvert.SerializeObject(answer) };
        public static Result Cancel() => new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
        public static Result Failure(string error) => new Result { Error = error, RawResult = JsonConvert.SerializeObject(new { error = new { message = error } }) };
    }

    public class AccessToken
    {
        static AccessToken current;
        static string currentFolder;

        /// <summary>The login kept in the app's data folder, as the SDK keeps its token on a device: it lasts across
        /// runs that keep the folder, until LogOut.</summary>
        public static AccessToken CurrentAccessToken
        {
            get
            {
                if (currentFolder != Application.persistentDataPath)
                {
                    currentFolder = Application.persistentDataPath;
                    current = File.Exists(TokenFile) ? JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(TokenFile)) : null;
                }
                return current;
            }
            internal set
            {
                current = value;
                currentFolder = Application.persistentDataPath;
                if (value == null) File.Delete(TokenFile);
                else File.WriteAllText(TokenFile, JsonConvert.SerializeObject(value));
            }
        }

        static string TokenFile => Path.Combine(Application.persistentDataPath, "facebook_token.json");

        [JsonProperty] public string UserId { get; private set; }
        [JsonProperty] public IEnumerable<string> Permissions { get; private set; }

        [JsonConstructor]
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.ToList();
        }
    }

    public static class FB
    {
        public static string AppId => "";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null)
        {
            Later(() =>
            {
                IsInitialized = true;
                Debug.Log("FB.Init: initialised");
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() { Debug.Log("FB.ActivateApp"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Later(() =>
            {
                string userId = Application.Setting("FB_USER_ID");
                Result result;
                if (string.IsNullOrEmpty(userId))
                {
                    Debug.Log("FB login: cancelled (no FB_USER_ID)");
                    result = Result.Cancel();
                }
                else
                {
                    var token = new AccessToken(userId, permissions ?? Enumerable.Empty<string>());
                    AccessToken.CurrentAccessToken = token;
                    Debug.Log("FB login: " + userId);
                    result = Result.Of(new { user_id = userId, granted_permissions = token.Permissions });
                }
                callback?.Invoke(result);
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB.LogOut");
        }

        /// <summary>Answers "me" with the user's id and name, "me/friends" with the friends of FB_FRIEND_IDS and every other
        /// edge of "me" (requests, invitable friends...) with an empty list; anything else is an error, as is any request
        /// while logged out.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            Later(() =>
            {
                string path = query.Split('?')[0].Trim('/');
                Result result;
                if (!IsLoggedIn)
                    result = Result.Failure("An active access token must be used to query information about the current user.");
                else if (path == "me")
                    result = Result.Of(new { id = AccessToken.CurrentAccessToken.UserId, name = "User " + AccessToken.CurrentAccessToken.UserId });
                else if (path == "me/friends")
                    result = Result.Of(new { data = (Application.Setting("FB_FRIEND_IDS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                        .Select(id => new { id = id.Trim(), name = "User " + id.Trim() }) });
                else if (path.StartsWith("me/") && path.IndexOf('/', 3) < 0)
                    result = Result.Of(new { data = new object[0] });
                else
                    result = Result.Failure("Unsupported request: " + method + " " + query);
                Debug.Log("FB.API " + method + " " + query + ": " + (result.Error ?? result.RawResult));
                callback?.Invoke(result);
            });
        }

        /// <summary>Posts the link as the logged-in user; logged out, there is no share dialog and it answers cancelled.</summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            string user = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
            Debug.Log("FB.ShareLink " + contentURL + (user == null ? ": cancelled (no share dialog)" : ": posted by " + user));
            Later(() => callback?.Invoke(user == null ? Result.Cancel() : Result.Of(new { postId = user + "_" + DateTime.UtcNow.Ticks })));
        }

        /// <summary>Answers cancelled: there is no request dialog (and the user has no friends to ask).</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB.AppRequest " + title + ": " + message + ": cancelled (no request dialog)");
            Later(() => callback?.Invoke(Result.Cancel()));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null)
        {
            Debug.Log("FB.LogPurchase " + logPurchase + " " + currency);
        }

        static string Format(Dictionary<string, object> parameters) =>
            parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";

        static void Later(Action action) { Engine.QueueOnMainThread(action); }
    }

    public static class Utilities
    {
        /// <summary>The value under key when there is one of type T, else default and false.</summary>
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object found) && found is T typed) { value = typed; return true; }
            value = default(T);
            return false;
        }

        /// <summary>Copies every pair of source into dest; a key already in dest takes the value from source.</summary>
        public static void AddAllKVPFrom<T1, T2>(this IDictionary<T1, T2> dest, IDictionary<T1, T2> source)
        {
            foreach (KeyValuePair<T1, T2> pair in source) dest[pair.Key] = pair.Value;
        }
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string AddedPaymentInfo = "fb_mobile_add_payment_info";
        public const string AddedToCart = "fb_mobile_add_to_cart";
        public const string AddedToWishlist = "fb_mobile_add_to_wishlist";
        public const string CompletedRegistration = "fb_mobile_complete_registration";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
        public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
        public const string SpentCredits = "fb_mobile_spent_credits";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
        public const string ViewedContent = "fb_mobile_content_view";
    }

    public static class AppEventParameterName
    {
        public const string ContentID = "fb_content_id";
        public const string ContentType = "fb_content_type";
        public const string Currency = "fb_currency";
        public const string Description = "fb_description";
        public const string Level = "fb_level";
        public const string NumItems = "fb_num_items";
        public const string PaymentInfoAvailable = "fb_payment_info_available";
    }
}
