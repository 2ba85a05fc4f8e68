// Stand-in for UnityEngine.MonoBehaviour: the lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy), coroutines, Invoke/InvokeRepeating and SendMessage receivers, driven by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awakeCalled, startCalled, onEnableState;

        internal void BecameActive()
        {
            if (!awakeCalled)
            {
                awakeCalled = true;
                Engine.Track(this);
                Call("Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledRaw && !onEnableState) { onEnableState = true; Call("OnEnable"); }
        }

        internal void BecameInactive()
        {
            if (onEnableState) { onEnableState = false; Call("OnDisable"); }
            Engine.StopCoroutines(this);
        }

        internal void EnabledChanged(bool value)
        {
            if (value) BecameActive();
            else if (onEnableState) { onEnableState = false; Call("OnDisable"); }
        }

        internal void Destroyed()
        {
            if (onEnableState) { onEnableState = false; Call("OnDisable"); }
            if (awakeCalled) Call("OnDestroy");
            Engine.StopCoroutines(this);
            Engine.CancelInvokes(this);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount = 0)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue((type, name + parameterCount), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
                messageCache[(type, name + parameterCount)] = found;
                return found;
            }
        }

        /// <summary>Sends a message without arguments; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal bool Call(string message, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), message, args.Length);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(this, args);
                // Any message whose method returns an enumerator is started as a coroutine, Awake
                // and Update included, while Unity runs Start and some event messages this way but
                // not Awake or the update messages.
                if (result is IEnumerator routine && !destroyed) StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); }
            return true;
        }

        internal bool Receive(string methodName, object value)
        {
            if (value != null && FindMethod(GetType(), methodName, 1) != null) return Call(methodName, value);
            if (FindMethod(GetType(), methodName, 0) != null) return Call(methodName);
            return value == null && FindMethod(GetType(), methodName, 1) != null && Call(methodName, new object[] { null });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Has no case of its own in Coroutine.Ready, so a coroutine yielding it resumes as after a
    /// null yield, on a later frame, where Unity resumes it after the next fixed update.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>A running coroutine: a stack of enumerators, resumed by Engine when what it waits for is done.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;

        internal void Stop() { done = true; stack.Clear(); }

        /// <summary>Runs the coroutine until it next yields something to wait for.</summary>
        internal void Advance()
        {
            waitingFor = null;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt && Time.frameCount > yieldFrame; // never the frame it began
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine other: return !endOfFrame && other.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > yieldFrame;
            }
        }
    }
}
