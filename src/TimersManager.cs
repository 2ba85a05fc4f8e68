/*
 * Timers that fire after game time has passed, ticked by the TimersManager component's Update (the
 * app adds it as "TimerManager"). SetTimer fires once, SetLoopableTimer every interval until
 * ClearTimer is given the same callback; a timer whose owner is destroyed is dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimersManager : MonoBehaviour
{
    private class TimerEntry
    {
        public MonoBehaviour owner;
        public Action callback;
        public float interval;
        public float remaining;
        public bool loop;
    }

    /// <summary>
    /// Static, so timers queued before any manager exists wait here. They are cleared when the
    /// ticking manager is destroyed.
    /// </summary>
    private static readonly List<TimerEntry> timers = new List<TimerEntry>();
    /// <summary>
    /// Only this instance runs timers; any other TimersManager skips its Update.
    /// </summary>
    private static TimersManager ticking;

    public static void SetTimer(MonoBehaviour owner, float seconds, Action callback)
    {
        Add(owner, seconds, callback, false);
    }

    public static void SetLoopableTimer(MonoBehaviour owner, float interval, Action callback)
    {
        Add(owner, interval, callback, true);
    }

    public static void ClearTimer(Action callback)
    {
        // Uses delegate equality: every entry with an equal callback is removed, whether one-shot
        // or looping.
        timers.RemoveAll(t => t.callback == callback);
    }

    private static void Add(MonoBehaviour owner, float seconds, Action callback, bool loop)
    {
        if (ticking == null)
        {
            AppFacade.Instance.AddManager<TimersManager>(ManagerName.TimerManager);
        }
        // A delay of zero or less fires on the next Update.
        timers.Add(new TimerEntry { owner = owner, callback = callback, interval = seconds, remaining = seconds, loop = loop });
    }

    void Awake()
    {
        if (ticking == null)
        {
            ticking = this;
        }
    }

    void OnDestroy()
    {
        if (ticking == this)
        {
            ticking = null;
            timers.Clear();
        }
    }

    void Update()
    {
        if (ticking != this)
        {
            return;
        }
        // Walks a copy so that callbacks may add or clear timers. The Contains check skips entries
        // cleared earlier in this same pass.
        foreach (TimerEntry timer in timers.ToArray())
        {
            if (!timers.Contains(timer))
            {
                continue;
            }
            // Unity's null test is true for a destroyed owner.
            if (timer.owner == null)
            {
                timers.Remove(timer);
                continue;
            }
            timer.remaining -= Time.deltaTime;
            if (timer.remaining > 0)
            {
                continue;
            }
            if (timer.loop)
            {
                // Carries the overshoot over: with interval 1 and remaining -0.2, the next wait is
                // 0.8. A loop fires at most once per frame.
                timer.remaining += timer.interval;
            }
            else
            {
                // Removed before the callback runs, so a callback that sets the same timer again
                // keeps its new entry.
                timers.Remove(timer);
            }
            timer.callback();
        }
    }
}
