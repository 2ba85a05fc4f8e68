// The stand-in's player loop (not a Unity type): registry of live objects, scenes, the frame loop with simulated
// time (1/30 s a frame), coroutine and Invoke scheduling and the end-of-frame Destroy queue. play/ and tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Queue<Action> mainThreadQueue = new Queue<Action>();

        static readonly List<(float at, Action action)> timed = new List<(float, Action)>();

        class Invocation { public MonoBehaviour target; public string method; public float at; public float repeat; }

        /// <summary>Called for every component added with AddComponent, before its Awake (the inspector placeholders hook in here).</summary>
        public static event Action<Component> ComponentAdded;
        /// <summary>Called at the end of every frame.</summary>
        public static event Action FrameEnded;

        /// <summary>Set by Application.Quit; the host loop ends when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Ends the run as a player that shuts down does (every object destroyed, with OnDisable and OnDestroy),
        /// forgets every scene and queued work and sets the clock to zero (tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); registered.Clear(); behaviours.Clear(); coroutines.Clear();
            destroyQueue.Clear(); invokes.Clear(); timed.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
            Time.ResetClock();
            Input.Reset();
            Scenes.Reset();
            QuitRequested = false;
        }

        internal static void Register(GameObject go)
        {
            if (registered.Add(go))
            {
                objects.Add(go);
                if (go.transform.parent == null) Scenes.Adopt(go);
            }
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        internal static void Track(MonoBehaviour mb) { behaviours.Add(mb); }

        internal static void OnComponentAdded(Component c) { ComponentAdded?.Invoke(c); }

        public static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToArray();

        /// <summary>Root objects, in creation order.</summary>
        public static GameObject[] Roots() => objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray();

        internal static void KeepOnLoad(GameObject root) { Scenes.Keep(root); }

        /// <summary>For the host's scene table: a prefab (an asset GameObject in no scene, woken only when instantiated)
        /// with the components, made a child of parent when parent is a prefab too.</summary>
        public static GameObject NewPrefab(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, false);
            if (parent != null) go.transform.SetParentRaw(parent);
            go.SetActiveSilently(false);
            foreach (Type t in components) go.AddComponent(t);
            go.SetActiveSilently(true);
            return go;
        }

        /// <summary>Runs an action on the frame loop's thread at the start of the next frame (for work finished on other threads).</summary>
        public static void QueueOnMainThread(Action action) { lock (mainThreadQueue) mainThreadQueue.Enqueue(action); }

        public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Step(); }

        /// <summary>Runs frames until the condition holds; false when maxFrames ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        /// <summary>One frame, in Unity's order: scene loads, Start, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Step()
        {
            Time.Advance();
            while (true)
            {
                Action action;
                lock (mainThreadQueue) { if (mainThreadQueue.Count == 0) break; action = mainThreadQueue.Dequeue(); }
                Guard(action);
            }
            Scenes.RunPendingLoads();
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.startCalled && mb.isActiveAndEnabled) { mb.startCalled = true; mb.Call("Start"); }
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.startCalled && mb.isActiveAndEnabled) mb.Call("Update");
            RunInvokes();
            foreach (var t in timed.Where(t => t.at <= Time.time).ToArray()) { timed.Remove(t); Guard(t.action); }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.startCalled && mb.isActiveAndEnabled) mb.Call("LateUpdate");
            ResumeCoroutines(true);
            RunDestroyQueue();
            FrameEnded?.Invoke();
        }

        static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        static MonoBehaviour[] LiveBehaviours()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.ToArray();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live behaviour.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.gameObject.activeInHierarchy) mb.Call(message, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner) co.Stop();
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.Stop(); continue; }
                if (co.Ready(endOfFrame)) co.Advance();
            }
        }

        /// <summary>Runs an action on the frame loop after delay seconds of simulated time (the stand-in's own timers).</summary>
        internal static void After(float delay, Action action) { timed.Add((Time.time + delay, action)); }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            invokes.RemoveAll(i => i.target == (object)target);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                if (inv.target.isActiveAndEnabled || inv.repeat <= 0) inv.target.Call(inv.method);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroyQueue.Add((target, Time.time + delay));
        }

        static void RunDestroyQueue()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.at > Time.time + 1e-4f) continue;
                destroyQueue.Remove(entry);
                if (!entry.target.destroyed) DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            switch (target)
            {
                case GameObject go:
                    // As in Unity, the branch is disabled first, while all of it still exists: OnDisable reaches the children.
                    if (go.activeInHierarchy) go.Deactivated();
                    foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    // Every OnDestroy runs before any part is gone: a component still reaches its siblings there, as in Unity.
                    Component[] parts = go.components.Where(c => !(c is Transform) && !c.destroyed).ToArray();
                    foreach (Component c in parts) if (c is MonoBehaviour mb) mb.Destroyed();
                    foreach (Component c in parts) c.destroyed = true;
                    go.destroyed = true;
                    go.transform.destroyed = true;
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    objects.Remove(go);
                    registered.Remove(go);
                    Scenes.Forget(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) mb.Destroyed();
            c.destroyed = true;
        }
    }

    public static class Time
    {
        static float elapsed, elapsedUnscaled;
        static int frames;
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float time => elapsed;
        public static float realtimeSinceStartup => elapsedUnscaled;
        public static int frameCount => frames;

        internal static void Advance() { frames++; elapsed += deltaTime; elapsedUnscaled += unscaledDeltaTime; }
        internal static void ResetClock() { elapsed = elapsedUnscaled = 0; frames = 0; timeScale = 1; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action work;
        internal bool finished;
        public bool isDone => finished;
        public virtual float progress => finished ? 1 : allowSceneActivation ? 0 : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish() { finished = true; completed?.Invoke(this); }
    }
}
