/*
 * Tweens this object's world position to a target's position over half a second, then runs an
 * optional callback.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MoveItem : MonoBehaviour
{

    public MoveItem()
    {
    }

    /// <summary>
    /// The destination is read once at call time, so the tween does not follow a target that moves
    /// afterwards.
    /// </summary>
    public void StartMove(Transform target, System.Action callback)
    {
        transform.DOMove(target.position, 0.5f).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
