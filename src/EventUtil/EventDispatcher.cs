/*
 * The game's event bus: listeners are kept per event name (GlobalEvents) and called in the order they were
 * added. A trigger reaches the listeners whose delegate takes the arguments it carries, so a listener added
 * as Action<bool> hears TriggerEvent(name, true) and one added as Action hears TriggerEvent(name).
 */
using System;
using System.Collections.Generic;

namespace EventUtil
{
    public static class EventDispatcher
    {
        static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

        public static void AddEventListener(string eventType, Action handler) { Add(eventType, handler); }
        public static void AddEventListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
        public static void AddEventListener<T1, T2>(string eventType, Action<T1, T2> handler) { Add(eventType, handler); }

        public static void RemoveEventListener(string eventType, Action handler) { Remove(eventType, handler); }
        public static void RemoveEventListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
        public static void RemoveEventListener<T1, T2>(string eventType, Action<T1, T2> handler) { Remove(eventType, handler); }

        public static void TriggerEvent(string eventType)
        {
            foreach (Action handler in Listeners<Action>(eventType)) handler();
        }

        public static void TriggerEvent<T>(string eventType, T arg)
        {
            foreach (Action<T> handler in Listeners<Action<T>>(eventType)) handler(arg);
        }

        public static void TriggerEvent<T1, T2>(string eventType, T1 arg1, T2 arg2)
        {
            foreach (Action<T1, T2> handler in Listeners<Action<T1, T2>>(eventType)) handler(arg1, arg2);
        }

        static void Add(string eventType, Delegate handler)
        {
            if (handler == null) return;
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out List<Delegate> list))
                    listeners[eventType] = list = new List<Delegate>();
                list.Add(handler);
            }
        }

        /// <summary>Removes the handler's last registration, as removing it from a multicast delegate does.</summary>
        static void Remove(string eventType, Delegate handler)
        {
            if (handler == null) return;
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out List<Delegate> list)) return;
                int index = list.LastIndexOf(handler);
                if (index >= 0) list.RemoveAt(index);
                if (list.Count == 0) listeners.Remove(eventType);
            }
        }

        /// <summary>A copy of the listeners of this form, so a handler may add or remove listeners while it runs.</summary>
        static List<T> Listeners<T>(string eventType) where T : Delegate
        {
            var found = new List<T>();
            lock (listeners)
            {
                if (listeners.TryGetValue(eventType, out List<Delegate> list))
                    foreach (Delegate d in list)
                        if (d is T typed) found.Add(typed);
            }
            return found;
        }
    }
}
