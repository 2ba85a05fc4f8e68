// Stand-in for DOTween (DG.Tweening, Demigiant): tweens, sequences, the DO... shortcuts the game calls and the
// settings and callbacks it chains on them. Tweens move their value over the engine's simulated time: every
// tween is advanced at the end of each frame (Engine.FrameEnded) by Time.deltaTime, or Time.unscaledDeltaTime
// after SetUpdate(true). Start values are taken when a tween starts (after its delay). Callbacks run in
// DOTween's order: OnStart, OnUpdate, OnComplete, then OnKill when the completed tween is killed. A tween
// whose target was destroyed is killed silently, one that fails (its target missing) with a warning, as in safe
// mode. Engine.Reset drops every tween (seen as Time.frameCount going back).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, InOutQuad, InQuart, InOutQuart, InBack, OutBack }
    public enum AutoPlay { None, All }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D, TopDown2D }

    public abstract class Tween
    {
        internal Object target;
        internal float delay, duration;
        internal int loops = 1;
        internal bool independentUpdate, speedBased;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onStart, onUpdate, onKill;
        public TweenCallback onComplete;
        internal Sequence owner;
        internal bool active = true, playing, started, complete;
        float position;
        int loopsDone;

        protected Tween()
        {
            playing = DOTween.defaultAutoPlay == AutoPlay.All;
            TweenManager.Add(this);
        }

        /// <summary>Takes the start values (the first time the tween runs, after its delay).</summary>
        internal abstract void Startup();
        /// <summary>Shows the tween at a time within one loop (0..duration).</summary>
        internal abstract void Render(float time);
        /// <summary>Goes back to the start of a loop before the next one.</summary>
        internal virtual void Rewind() { }
        internal virtual void Killed() { }
        internal virtual bool TargetLost => !ReferenceEquals(target, null) && target == null;

        internal float Eased(float fraction)
        {
            if (curve != null) return curve.Evaluate(fraction);
            switch (ease)
            {
                case Ease.Linear: return fraction;
                case Ease.OutQuad: return fraction * (2 - fraction);
                case Ease.InOutQuad: return fraction < 0.5f ? 2 * fraction * fraction : 1 - 2 * (1 - fraction) * (1 - fraction);
                case Ease.InQuart: return fraction * fraction * fraction * fraction;
                case Ease.InOutQuart:
                    return fraction < 0.5f ? 8 * fraction * fraction * fraction * fraction : 1 - 8 * (float)Math.Pow(1 - fraction, 4);
                case Ease.InBack: return fraction * fraction * ((Overshoot + 1) * fraction - Overshoot);
                case Ease.OutBack:
                    float f = fraction - 1;
                    return f * f * ((Overshoot + 1) * f + Overshoot) + 1;
                default: return fraction;
            }
        }

        const float Overshoot = 1.70158f;

        /// <summary>Advances a tween that no sequence holds by dt seconds of its clock. A tween that fails (its target
        /// missing when it starts or renders) is killed and logged, as DOTween's safe mode does.</summary>
        internal void Advance(float dt)
        {
            if (!active || !playing) return;
            if (TargetLost) { active = false; return; }
            position += dt;
            if (position < delay) return;
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                    Call(onStart);
                    if (!active) return;
                }
                GoTo(position - delay);
            }
            catch (Exception e)
            {
                active = playing = false;
                Debug.LogWarning("DOTween safe mode: a tween failed and was killed: " + e.Message);
            }
        }

        void GoTo(float elapsed)
        {
            float d = duration;
            int loop = d <= 0 ? int.MaxValue : (int)(elapsed / d);
            if (loops >= 0 && loop >= Math.Max(loops, 1))
            {
                Render(d);
                Call(onUpdate);
                complete = true;
                playing = false;
                Call(onComplete);
                DoKill();
                return;
            }
            if (loop > loopsDone)
            {
                loopsDone = loop;
                Render(d);
                Rewind();
            }
            Render(elapsed - loop * d);
            Call(onUpdate);
        }

        /// <summary>Ends the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
        internal void DoKill(bool completeFirst = false)
        {
            if (!active) return;
            if (completeFirst && !complete)
            {
                if (!started) { started = true; Startup(); Call(onStart); }
                Render(duration);
                complete = true;
                Call(onComplete);
            }
            active = playing = false;
            Killed();
            Call(onKill);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Waits in a coroutine until the tween completes or is killed.</summary>
        sealed class Completion : CustomYieldInstruction
        {
            readonly Tween tween;
            public Completion(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.active && !tween.complete;
        }

        internal CustomYieldInstruction Waiter() => new Completion(this);
    }

    public class Tweener : Tween
    {
        readonly Func<Tweener, Action<float>> setup;
        Action<float> apply;
        internal float pathLength;
        internal float lookAhead;

        internal Tweener(Object target, float duration, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup()
        {
            apply = setup(this);
            if (speedBased && duration > 0) duration = pathLength / duration;
        }

        internal override void Render(float time)
        {
            if (TargetLost) return;
            apply(Eased(duration <= 0 ? 1 : Math.Min(1, time / duration)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
        readonly HashSet<Tween> finished = new HashSet<Tween>();

        internal Sequence() { }

        internal void Add(Tween t)
        {
            t.owner = this;
            TweenManager.Remove(t);
            items.Add((t, duration + t.delay));
            duration += t.delay + t.duration;
        }

        internal override void Startup() { }

        internal override void Render(float time)
        {
            foreach (var (t, at) in items)
            {
                if (time < at || t.TargetLost) continue;
                if (!t.started) { t.started = true; t.Startup(); Call(t.onStart); }
                t.Render(time - at);
                Call(t.onUpdate);
                if (time - at >= t.duration && finished.Add(t)) Call(t.onComplete);
            }
        }

        internal override void Killed() { foreach (var item in items) item.tween.active = item.tween.playing = false; }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween.started && !items[i].tween.TargetLost) items[i].tween.Render(0);
            finished.Clear();
        }
    }

    /// <summary>Advances the running tweens at the end of each frame (not a DOTween type).</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int lastFrame;

        static TweenManager() { Engine.FrameEnded += Update; }

        static void CheckReset()
        {
            if (Time.frameCount < lastFrame)
            {
                tweens.Clear();
                DOTween.defaultAutoPlay = AutoPlay.All;
            }
            lastFrame = Time.frameCount;
        }

        internal static void Add(Tween t) { CheckReset(); tweens.Add(t); }
        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static int Kill(object target, bool complete)
        {
            List<Tween> killed = tweens.FindAll(t => t.active && ReferenceEquals(t.target, target));
            foreach (Tween t in killed) t.DoKill(complete);
            return killed.Count;
        }

        static void Update()
        {
            CheckReset();
            foreach (Tween t in tweens.ToArray())
                t.Advance(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class DOTween
    {
        public static AutoPlay defaultAutoPlay = AutoPlay.All;

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, duration, t => { int from = getter(); return e => setter((int)Math.Round(from + (endValue - from) * e)); });

        /// <summary>Kills the tweens whose target is the one given; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
    }

    /// <summary>The settings and callbacks chained on tweens.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t.owner == null) t.delay = delay;
            return t;
        }
        /// <summary>-1 loops forever; each loop restarts from the start.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        /// <summary>The object the tween belongs to, for DOTween.Kill (a tween on a destroyed object stops).</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target as Object; return t; }
        /// <summary>The duration given is a speed in units per second (path tweens).</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
        /// <summary>A path tween turns its target toward the point lookAhead (a fraction of the path) ahead.</summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead) { t.lookAhead = lookAhead; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t != null && t.active && t.owner == null && !t.started) s.Add(t);
            return s;
        }
    }

    /// <summary>Control of tweens; a null or killed tween is ignored, as DOTween's safe mode does.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.owner == null && !t.complete) t.playing = true;
            return t;
        }
        public static void Kill(this Tween t, bool complete = false) { if (t != null && t.owner == null) t.DoKill(complete); }
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? new WaitWhile(() => false) : t.Waiter();
    }
}
