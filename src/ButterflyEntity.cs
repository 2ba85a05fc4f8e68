/*
 * Base of the butterflies that sit on board cells. One flies in onto its cell; a found word that
 * reveals the cell triggers it and shows the hint-hit effect; when its step is balanced it acts,
 * takes off (ButterflyReadyFly) and, once up, counts as caught (ReadyFlyFinish). In the icon stage
 * it flies to the status panel's butterfly icon, is collected there (arriveIcon) and goes back to
 * its pool. Each kind adds its own effects and reward by overriding the steps.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class ButterflyEntity : ItemEntity
{
    /// <summary>
    /// Moves that a move butterfly adds when it is balanced, from the butterfly table.
    /// </summary>
    public int moveNum => GD.ButterflyConfig(itemID).Add_Move;

    [HideInInspector]
    public bool hasCalledCatched;

    protected GameObject hintHitedPar;
    protected GameObject butterflyTouchPar;

    /// <summary>
    /// True from the hint-hit effect until it is recycled, so the effect is never shown twice.
    /// </summary>
    private bool isHintHited;

    public override void Init(ItemSpawn itemSpawn, Cell cell)
    {
        base.Init(itemSpawn, cell);
        hasCalledCatched = false;
        isHintHited = false;
    }

    /// <summary>
    /// Flies from a random offset within the art parameters' range onto the cell.
    /// </summary>
    public void ButterflyFlyIn()
    {
        ArtParam art = LevelMaster.instance.artParam;
        Vector3 delta = new Vector3(
            UnityEngine.Random.Range(art.lowestFlyDelta.x, art.highestFlyDelta.x),
            UnityEngine.Random.Range(art.lowestFlyDelta.y, art.highestFlyDelta.y),
            UnityEngine.Random.Range(art.lowestFlyDelta.z, art.highestFlyDelta.z));
        StartCoroutine(MoveCor(AttachedCell.transform.position + delta, AttachedCell.transform.position, art.EnterTime, null));
    }

    public override void Triggered()
    {
        base.Triggered();
        if (!isHintHited)
        {
            HintHintedEffect();
        }
    }

    public override void Balance()
    {
        base.Balance();
        ButterFlyActOperation();
    }

    /// <summary>
    /// The butterfly starts to act: the hint-hit effect goes and the touch effect comes.
    /// </summary>
    public virtual void ButterFlyActOperation()
    {
        RecycleHintHitedPar();
        StartCoroutine(ActiveTouchPar());
    }

    protected virtual void HintHintedEffect()
    {
        isHintHited = true;
    }

    protected virtual void RecycleHintHitedPar()
    {
        isHintHited = false;
    }

    protected abstract IEnumerator ActiveTouchPar();

    protected abstract void RecycleTouchPar();

    /// <summary>
    /// Takes off: rises towards target (or on the spot) for the art parameters' rotate time, then
    /// calls onFinish. MidItemJudgment waits for every butterfly that took off.
    /// </summary>
    protected void ButterflyReadyFly(Transform target, Action onFinish)
    {
        MidItemJudgment.instance.StartReadyFly(this);
        Vector3 to = target != null ? target.position : transform.position;
        StartCoroutine(MoveCor(transform.position, to, LevelMaster.instance.artParam.RotateTime, onFinish));
    }

    /// <summary>
    /// Caught: it leaves the triggered items and joins the game's caught butterflies.
    /// </summary>
    protected void ReadyFlyFinish()
    {
        ButterFlyGame game = itemSpawn.butterflyGame;
        itemSpawn.triggeredItem.Remove(this);
        game.catchedCount++;
        game.butterflyCatchedList.Add(this);
        MidItemJudgment.instance.FinishReadyFly(this, game);
    }

    /// <summary>
    /// Flies to the status panel's butterfly icon and is collected on arrival.
    /// </summary>
    public void ButterflyToIcon()
    {
        Transform icon = itemSpawn.butterflyGame.statusPanel.butterflyIcon;
        StartCoroutine(MoveCor(transform.position, icon.position, LevelMaster.instance.artParam.EnterTime, arriveIcon));
    }

    protected virtual void arriveIcon()
    {
        RecycleTouchPar();
        itemSpawn.butterflyGame.CollectItemCallBack(itemID);
        SelfRecycle();
    }

    private IEnumerator MoveCor(Vector3 from, Vector3 to, float duration, Action onArrive)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(from, to, t / duration);
            yield return null;
        }
        transform.position = to;
        if (onArrive != null)
        {
            onArrive();
        }
    }
}
