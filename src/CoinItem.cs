/*
 * Flies a coin to a target and, on arrival, runs a callback and shows a pooled hit effect on the
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CoinItem : MonoBehaviour
{
    public void StartMove(Transform target, System.Action callback)
    {
        // The callback and the hit effect both run only when a callback is supplied. The coin
        // object is not destroyed here.
        transform.DOMove(target.position, 0.5f).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
                // The effect is parented to the target and kept for 1 s before DelayRecycle
                // returns it.
                var toBeDestroyEffect = ObjectPool.instance.ButterflyCoinHintHitedEffectPool.Allocate();
                toBeDestroyEffect.transform.localScale = Vector3.one;
                toBeDestroyEffect.transform.SetParent(target);
                toBeDestroyEffect.transform.localPosition = Vector3.zero;
                toBeDestroyEffect.SetActive(true);
                StartCoroutine(DelayRecycle(toBeDestroyEffect));
            }
        });
    }

    IEnumerator DelayRecycle(GameObject par)
    {
        yield return new WaitForSeconds(1);
        ObjectPool.instance.ButterflyCoinHintHitedEffectPool.Recycle(par);
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
