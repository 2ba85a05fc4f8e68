/*
 * A MonoBehaviour whose guarded coroutines cannot hang or break their owner: StartCoroutine<T>
 * runs the routine (and what it yields) under a name, logs and ends it when it throws, and stops
 * it once it has run longer than the timeout in seconds. T is the result type the caller names.
 */
using System;
using System.Collections;
using UnityEngine;

public class SafeCoroutineBehaviour : MonoBehaviour
{
    public Coroutine StartCoroutine<T>(IEnumerator routine, string name, float timeout)
    {
        return StartCoroutine(Guard(routine, name, timeout));
    }

    private IEnumerator Guard(IEnumerator routine, string name, float timeout)
    {
        float deadline = Time.time + timeout;
        while (true)
        {
            if (Time.time > deadline)
            {
                Debug.LogWarning(name + ": coroutine stopped after " + timeout + " s");
                yield break;
            }
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(name + ": coroutine failed: " + e);
                yield break;
            }
            if (!more)
            {
                yield break;
            }
            yield return routine.Current;
        }
    }
}
