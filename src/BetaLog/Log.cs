/*
 * The game's log facade: messages go to the engine log (UnityEngine.Debug), each with the properties a caller
 * attaches, written after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BetaLog
{
    public static class Log
    {
        public static void Info(object message, Dictionary<string, object> properties = null)
        {
            Debug.Log(WithProperties(message, properties));
        }

        public static void InfoFormat(string format, params object[] args)
        {
            Debug.Log(string.Format(format, args));
        }

        public static void Error(object message, Dictionary<string, object> properties = null)
        {
            Debug.LogError(WithProperties(message, properties));
        }

        public static void Exception(Exception exception, Dictionary<string, object> properties = null)
        {
            if (properties != null && properties.Count > 0) Debug.LogError(WithProperties(exception.Message, properties));
            Debug.LogException(exception);
        }

        static string WithProperties(object message, Dictionary<string, object> properties)
        {
            string text = message == null ? "Null" : message.ToString();
            if (properties == null || properties.Count == 0) return text;
            return text + " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
