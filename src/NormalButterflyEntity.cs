/*
 * Plain butterfly entity whose own code only covers its effects: the touch effect appears 0.3
 * seconds after activation under the butterfly, and the hint-hit effect sits on the attached cell,
 * both taken from and returned to the normal-butterfly object pools.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NormalButterflyEntity : ButterflyEntity {
    [HideInInspector] public NormalButterfly normalButterfly;

    public override void ButterFlyActOperation() {
        base.ButterFlyActOperation();
        // Starts the ready-to-fly step with no first callback and ReadyFlyFinish on completion.
        ButterflyReadyFly(null, ReadyFlyFinish);
    }

    protected override IEnumerator ActiveTouchPar() {
        yield return new WaitForSeconds(0.3f);
        butterflyTouchPar = ObjectPool.instance.ButterflyTouchEffectPool_Normal.Allocate();
        butterflyTouchPar.transform.localScale = Vector3.one * (AttachedCell._cellSize / 80f);
        butterflyTouchPar.SetActive(true);
        butterflyTouchPar.transform.SetParent(transform);
        butterflyTouchPar.transform.localPosition = Vector3.zero;
    }

    protected override void HintHintedEffect() {
        base.HintHintedEffect();
        hintHitedPar = ObjectPool.instance.ButterflyNormalHintHitedEffectPool.Allocate();
        // Effect size follows the cell, with a cell size of 80 giving scale 1.
        hintHitedPar.transform.localScale = Vector3.one * (AttachedCell._cellSize / 80f);
        hintHitedPar.transform.SetParent(AttachedCell.transform);
        hintHitedPar.transform.localPosition = Vector3.zero;
        hintHitedPar.transform.localPosition += new Vector3(0, 0, -100);
        hintHitedPar.SetActive(true);
    }

    protected override void RecycleTouchPar() {
        if (butterflyTouchPar != null) {
            // Deactivated before it goes back to the pool.
            butterflyTouchPar.SetActive(false);
            ObjectPool.instance.ButterflyTouchEffectPool_Normal.Recycle(butterflyTouchPar);
        }
    }

    protected override void RecycleHintHitedPar() {
        base.RecycleHintHitedPar();
        // Clearing the field keeps the effect from being recycled twice.
        if (hintHitedPar != null) {
            ObjectPool.instance.ButterflyNormalHintHitedEffectPool.Recycle(hintHitedPar);
            hintHitedPar = null;
        }
    }
}
