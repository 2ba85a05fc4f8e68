/*
 * Delayed calls: Schedule runs the callback on the owner's coroutine after the delay (game time),
 * so it is dropped when the owner is disabled or destroyed first.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Timer
{
    public static Coroutine Schedule(MonoBehaviour owner, float delay, Action callback)
    {
        return owner.StartCoroutine(Run(delay, callback));
    }

    private static IEnumerator Run(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }
}
