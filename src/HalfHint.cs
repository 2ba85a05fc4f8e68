/*
 * Guides the player to the half-price normal hint. It shows the hint cost, keeps fakehint pinned
 * over the second skill button for five seconds, and refreshes a countdown to the sale end every
 * 30 frames. Skills are hidden while it runs and shown again on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using EventUtil;
using System;
using DG.Tweening;
using BetaLog;

public class HalfHint : NoviceGuide
{
    public Transform fakehint;
    public Transform[] hintAndShuff;
    public Transform imageContent;
    public Text _coinNum;
    public Text TimeText;

    /// <summary>
    /// Starts at 30 so the first Update fills in the countdown at once.
    /// </summary>
    int framecount = 30;

    void StartGuid()
    {
        if (hintAndShuff.Length > 1)
        {
            int value = 0;
            bool changedContentPosition = false;
            // The 0→10 tween over 5 s serves only as a per-frame callback that keeps fakehint on
            // hintAndShuff[1].
            DOTween.To(() => value, (x) => value = x, 10, 5)
                    .OnUpdate(() =>
                     {
                         fakehint.position = hintAndShuff[1].position;
                         if (!changedContentPosition)
                         {
                             changedContentPosition = true;
                         }
                     }).SetTarget(this);
        }
        EventDispatcher.TriggerEvent<bool>(GlobalEvents.HideSkills, false);
    }


    void OnDisable()
    {
        EventDispatcher.TriggerEvent<bool>(GlobalEvents.HideSkills, true);
    }

    public void SetnecessaryElement(Transform[] hintAndShuff)
    {
        _coinNum.text = AppFacade.Instance.GetDataManager().SkillData.
            NormalHintCost.ToString();
        if (hintAndShuff.Length > 1)
        {
            this.hintAndShuff = hintAndShuff;
        }
        StartGuid();
    }


    void Update()
    {
        if (framecount >= 30)
        {
            framecount = 0;
            SetHintTime();
        }
        framecount += 1;
    }

    public void SetHintTime()
    {
        TimeSpan hintTimeSpan = CheckHintHalf();
        // Hours leaves out whole days, so a span of 1 day 2:03:04 shows as 02:03:04.
        TimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
            hintTimeSpan.Hours,
            hintTimeSpan.Minutes,
            hintTimeSpan.Seconds);
    }

    TimeSpan CheckHintHalf()
    {
        DateTime Now = DateTime.Now;
        DateTime saleTime = AppFacade.Instance.GetDataManager().SkillData.
            GetNormalHintSaleEndTime();
        Log.Error(saleTime.ToString());
        TimeSpan span = saleTime.Subtract(Now);
        return span;
    }

    public void GetIt()
    {
        
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }

}
