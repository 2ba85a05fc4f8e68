/*
 * Hint butterfly: when its step is balanced it reveals one hidden empty cell as a hint (the cell
 * keeps it as its butterFly), then takes off like the others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintButterflyEntity : ButterflyEntity
{
    public override void ButterFlyActOperation()
    {
        base.ButterFlyActOperation();
        ButterFlyGame game = itemSpawn.butterflyGame;
        List<Cell> cells = game.GetUnShowedCellsWithoutItem();
        if (cells.Count > 0)
        {
            Cell cell = cells[Random.Range(0, cells.Count)];
            cell.butterFly = this;
            cell.ShowHint(transform, HintType.NormalHint);
            cell.SetHintShown();
            game.NewFindCellOperation(cell);
        }
        ButterflyReadyFly(null, ReadyFlyFinish);
    }

    protected override IEnumerator ActiveTouchPar()
    {
        yield return new WaitForSeconds(0.3f);
        butterflyTouchPar = ObjectPool.instance.ButterflyTouchEffectPool_Hint.Allocate();
        butterflyTouchPar.transform.localScale = Vector3.one * (AttachedCell._cellSize / 80f);
        butterflyTouchPar.SetActive(true);
        butterflyTouchPar.transform.SetParent(transform);
        butterflyTouchPar.transform.localPosition = Vector3.zero;
    }

    protected override void RecycleTouchPar()
    {
        if (butterflyTouchPar != null)
        {
            butterflyTouchPar.SetActive(false);
            ObjectPool.instance.ButterflyTouchEffectPool_Hint.Recycle(butterflyTouchPar);
            butterflyTouchPar = null;
        }
    }
}
