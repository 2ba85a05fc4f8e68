/*
 * Judges the middle of a butterfly step: the caught butterflies take off one by one, and once none
 * is still taking off and no triggered item waits, the step moves on to flying them to the icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class MidItemJudgment : MonoBehaviour
{
    public static MidItemJudgment instance;

    /// <summary>
    /// Butterflies that have started to take off and not yet finished.
    /// </summary>
    public List<ButterflyEntity> ReadyFlyButterfly = new List<ButterflyEntity>();

    void Awake()
    {
        instance = this;
    }

    public void StartReadyFly(ButterflyEntity butterfly)
    {
        if (!ReadyFlyButterfly.Contains(butterfly))
        {
            ReadyFlyButterfly.Add(butterfly);
        }
    }

    /// <summary>
    /// A butterfly finished taking off; the last one of the step sends the game to the icon stage.
    /// </summary>
    public void FinishReadyFly(ButterflyEntity butterfly, ButterFlyGame game)
    {
        ReadyFlyButterfly.Remove(butterfly);
        if (ReadyFlyButterfly.Count == 0 && game.itemSpawnContainer.GetTriggeredItemCount() == 0)
        {
            game.ChangePeriod(ButterflyGamePeriod.ButterflyToIconPeriod);
        }
    }
}
