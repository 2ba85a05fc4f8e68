/*
 * Coin butterfly: when it reaches the icon, its coins fly to the balance and are credited there.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A coin butterfly swaps in its own effects and arrival. When acted on, it starts the base flight
/// with ReadyFlyFinish as the callback. Its hint and touch effects are taken from coin-specific
/// pools and returned to them. On reaching the icon, it sends its coin count to StaticUI.CoinsFly
/// before the base arrival runs.
/// </summary>
public class CoinButterflyEntity : ButterflyEntity
{
    /// <summary>
    /// Coins it brings, from the butterfly table.
    /// </summary>
    public int coinNum => GD.ButterflyConfig(itemID).Add_Coins;

    public override void ButterFlyActOperation()
    {
        base.ButterFlyActOperation();
        ButterflyReadyFly(null, ReadyFlyFinish);
    }

    protected override void HintHintedEffect()
    {
        base.HintHintedEffect();
        hintHitedPar = ObjectPool.instance.ButterflyCoinHintHitedEffectPool.Allocate();
        // The effect scales with the cell: a cell size of 120 gives a scale of 1.5.
        hintHitedPar.transform.localScale = Vector3.one * (AttachedCell._cellSize / 80f);
        hintHitedPar.transform.SetParent(AttachedCell.transform);
        hintHitedPar.transform.localPosition = new Vector3(0, 0, -100);
        hintHitedPar.SetActive(true);
    }

    protected override void RecycleHintHitedPar()
    {
        base.RecycleHintHitedPar();
        if (hintHitedPar != null)
        {
            ObjectPool.instance.ButterflyCoinHintHitedEffectPool.Recycle(hintHitedPar);
            // Clearing the field lets a second recycle call skip the pool instead of returning the
            // same object twice.
            hintHitedPar = null;
        }
    }

    protected override IEnumerator ActiveTouchPar()
    {
        yield return new WaitForSeconds(0.3f);
        butterflyTouchPar = ObjectPool.instance.ButterflyTouchEffectPool_Coin.Allocate();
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
            ObjectPool.instance.ButterflyTouchEffectPool_Coin.Recycle(butterflyTouchPar);
            butterflyTouchPar = null;
        }
    }

    protected override void arriveIcon()
    {
        // The coins start flying from the butterfly's world position, which is why this comes
        // before the base arrival.
        StaticUI.Instance.CoinsFly(transform.position, coinNum);
        base.arriveIcon();
    }
}
