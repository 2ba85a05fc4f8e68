/*
 * Lets code without its own MonoBehaviour run a coroutine. Each call creates a new GameObject
 * holding a CoroutinerInstance, which survives scene loads, runs the routine, and destroys its
 * object once the routine completes.
 */
using UnityEngine;
using System.Collections;
public class Coroutiner
{
    public static Coroutine StartCoroutine(IEnumerator iterationResult)
    {

        GameObject go = new GameObject("Coroutiner");

        CoroutinerInstance coroutiner = go.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
        return coroutiner.ProcessWork(iterationResult);
    }

}

public class CoroutinerInstance : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public Coroutine ProcessWork(IEnumerator iterationResult)
    {
        return StartCoroutine(DestroyWhenComplete(iterationResult));
    }

    //Run the coroutine and destroy this object when it completes
    public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
    {
        yield return StartCoroutine(iterationResult);
        Destroy(gameObject);
    }
}
