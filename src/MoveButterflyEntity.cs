/*
 * Butterfly entity that grants extra moves: on balance it adds its move count to the game's moves,
 * and when its flight reaches the icon it spawns a move item that travels to the moves panel, then
 * updates the shown total and plays the collect effect. Its hint and touch effects come from
 * move-specific object pools and go back to them on recycle.
 */
using System.Collections;
using UnityEngine;

public class MoveButterflyEntity : ButterflyEntity {
    public MoveItem moveItemPrefab;

    [HideInInspector] public MoveButterfly moveButterfly;

    /// <summary>
    /// Moves total saved by Balance and shown by the arrival callback in arriveIcon.
    /// </summary>
    private int move;

    public override void ButterFlyActOperation() {
        base.ButterFlyActOperation();
        ButterflyReadyFly(null, ReadyFlyFinish);
    }

    public override void Balance() {
        base.Balance();
        // Chained assignment: the game's moves grow by moveNum and the new total is kept in move.
        move = itemSpawn.butterflyGame.moves += moveNum;
        GDAudio.PlaySound("Word Garden_collectmove");
    }

    protected override void HintHintedEffect() {
        base.HintHintedEffect();
        hintHitedPar = ObjectPool.instance.ButterflyMoveHintHitedEffectPool.Allocate();
        // Scales the effect with the cell, e.g. a cell size of 120 gives a scale of 1.5.
        hintHitedPar.transform.localScale = Vector3.one * (AttachedCell._cellSize / 80f);
        hintHitedPar.transform.SetParent(AttachedCell.transform);
        hintHitedPar.transform.localPosition = Vector3.zero;
        // Offsets the effect 100 units along local z from the cell centre.
        hintHitedPar.transform.localPosition += new Vector3(0, 0, -100);
        hintHitedPar.SetActive(true);
    }

    protected override void RecycleHintHitedPar() {
        base.RecycleHintHitedPar();
        // Nulling the field makes a second recycle call do nothing.
        if (hintHitedPar != null) {
            ObjectPool.instance.ButterflyMoveHintHitedEffectPool.Recycle(hintHitedPar);
            hintHitedPar = null;
        }
    }

    protected override IEnumerator ActiveTouchPar() {
        // Delays the touch effect by 0.3 seconds.
        yield return new WaitForSeconds(0.3f);
        butterflyTouchPar = ObjectPool.instance.ButterflyTouchEffectPool_Move.Allocate();
        butterflyTouchPar.transform.localScale = Vector3.one * (AttachedCell._cellSize / 80f);
        butterflyTouchPar.SetActive(true);
        butterflyTouchPar.transform.SetParent(transform);
        butterflyTouchPar.transform.localPosition = Vector3.zero;
    }

    protected override void arriveIcon() {
        base.arriveIcon();
        
        var item = Instantiate(moveItemPrefab);
        item.transform.position = transform.position;
        // The item is destroyed only in this arrival callback.
        item.StartMove(itemSpawn.butterflyGame.statusPanel.movesPack, () => {
            itemSpawn.butterflyGame.statusPanel.UpdateMove(move);
            itemSpawn.butterflyGame.statusPanel.moveCollectPar.Play();
            Destroy(item.gameObject);
        });
    }

    protected override void RecycleTouchPar() {
        if (butterflyTouchPar != null) {
            butterflyTouchPar.SetActive(false);
            ObjectPool.instance.ButterflyTouchEffectPool_Move.Recycle(butterflyTouchPar);
        }
    }
}
