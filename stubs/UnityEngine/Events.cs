// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent, which call their persistent calls (those a
// scene or prefab file holds: a target and its method's name, which Instantiate points at the copy) and then their
// run-time listeners, in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, string>> persistentCalls = new List<KeyValuePair<Object, string>>();

        /// <summary>The stand-in's inspector wiring (not a Unity member): a call of target's method that copies keep.</summary>
        public void AddPersistentListener(Object target, string methodName) { persistentCalls.Add(new KeyValuePair<Object, string>(target, methodName)); }

        protected void InvokePersistent()
        {
            foreach (var call in persistentCalls.ToArray()) ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), call.Key, call.Value))();
        }

        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public override void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0)
        {
            foreach (var call in persistentCalls.ToArray()) ((UnityAction<T0>)Delegate.CreateDelegate(typeof(UnityAction<T0>), call.Key, call.Value))(arg0);
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}
