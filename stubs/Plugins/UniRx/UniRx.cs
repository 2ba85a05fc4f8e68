// Stand-in for UniRx (neuecc): Observable.Timer on the main-thread scheduler, which fires on the frame loop once the
// due time has passed in the engine's simulated (scaled) time, and Subscribe with an onNext action. Timers are checked
// at the end of each frame (Engine.FrameEnded); Engine.Reset drops them (seen as Time.frameCount going back).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Sends 0 once, dueTime after the subscription, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => new TimerObservable(dueTime);

        sealed class TimerObservable : IObservable<long>
        {
            readonly TimeSpan dueTime;
            public TimerObservable(TimeSpan dueTime) { this.dueTime = dueTime; }

            public IDisposable Subscribe(IObserver<long> observer) =>
                FrameTimers.Add(Time.time + (float)dueTime.TotalSeconds, () => { observer.OnNext(0); observer.OnCompleted(); });
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new ActionObserver<T>(onNext));

        sealed class ActionObserver<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            public ActionObserver(Action<T> onNext) { this.onNext = onNext; }
            public void OnNext(T value) { onNext(value); }
            public void OnError(Exception error) { throw error; }
            public void OnCompleted() { }
        }
    }

    /// <summary>The pending timers, run on the frame loop (not a UniRx type); disposing a subscription cancels its timer.</summary>
    internal static class FrameTimers
    {
        sealed class Entry : IDisposable
        {
            public float at;
            public Action action;
            public void Dispose() { lock (entries) entries.Remove(this); }
        }

        static readonly List<Entry> entries = new List<Entry>();
        static int lastFrame;

        static FrameTimers() { Engine.FrameEnded += Run; }

        internal static IDisposable Add(float at, Action action)
        {
            var entry = new Entry { at = at, action = action };
            lock (entries) { CheckReset(); entries.Add(entry); }
            return entry;
        }

        static void CheckReset()
        {
            if (Time.frameCount < lastFrame) entries.Clear();
            lastFrame = Time.frameCount;
        }

        static void Run()
        {
            Entry[] due;
            lock (entries)
            {
                CheckReset();
                due = entries.FindAll(e => e.at <= Time.time).ToArray();
                foreach (Entry e in due) entries.Remove(e);
            }
            foreach (Entry e in due)
            {
                try { e.action(); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }
}
