// Stand-in for Firebase Analytics and Cloud Messaging (Firebase.Analytics, Firebase.Messaging): no analytics back end
// and no push service, so what the game gives them is written to the log, and no token or message ever arrives.
using System;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        internal readonly string text;
        public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) { Debug.Log("FirebaseAnalytics.LogEvent " + name); }
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("FirebaseAnalytics.LogEvent " + name + " {" + string.Join(", ", parameters.Select(p => p.text)) + "}");
        }
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public string From { get; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { Debug.Log("FirebaseMessaging: token listener added (no push service, no token arrives)"); }
            remove { }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { Debug.Log("FirebaseMessaging: message listener added"); }
            remove { }
        }
    }
}
