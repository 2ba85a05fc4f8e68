/*
 * Keeps the player's life count and the next-life countdown in step with the clock, and shows both
 * in the UI. Start reads the per-life recovery time from config, runs Init to credit lives earned
 * while away, and subscribes to two life events that OnDestroy removes again. Update refreshes the
 * countdown every 30 frames through UpdateCountDownTime, which credits elapsed spans or ends an
 * expired infinite-life period. SetHeart is the only place here that writes GD.Heart, and it logs
 * only positive gains as natural recovery.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LifeComponent : MonoBehaviour
{
    public Text lifeCountText;
    public Text timeDisplay;
    public Button BuyLifeButton;
    public Image AddIconImage;
    public Sprite addIconOn;
    public Sprite addIconOff;

    public GameObject heartObj;
    public Transform heartTransform;

    /// <summary>
    /// Length of an infinite-life period, counted from PlayerData.InfinityLifeStartTime.
    /// </summary>
    TimeSpan InfinityLifeSpan = new TimeSpan(0, 30, 0);
    /// <summary>
    /// Time to regain one life, set in Start from the heart_time config in minutes.
    /// </summary>
    TimeSpan addLifeSpan;

    /// <summary>
    /// Frames since the last countdown refresh; starting at 30 makes the first Update refresh at
    /// once.
    /// </summary>
    int framecount = 30;

    void Start()
    {
        int minute = GD.Config("heart_time");
        addLifeSpan = new TimeSpan(0, minute, 0);
        Init();
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LifeCountChange, SetLifeCount);
        EventUtil.EventDispatcher.AddEventListener<int, int>(GlobalEvents.AddLifeCount, AddHeartLifeCount);
    }

    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LifeCountChange, SetLifeCount);
        EventUtil.EventDispatcher.RemoveEventListener<int, int>(GlobalEvents.AddLifeCount, AddHeartLifeCount);
    }

    void OnEnable()
    {
        UpdateLifeCountText();
    }

    void CheckBuyLifeButton()
    {
    }

    void SetLifeCount()
    {
        UpdateCountDownTime();
        UpdateLifeCountText();
        CheckBuyLifeButton();
    }

    void Init()
    {
        //初始化，用当前时间计算离上一次生命值变化了多久
        if (IsLifeContInfinity())   //无限生命处理
        {
            var infinityLifeStartTime = AppFacade.Instance.GetDataManager().PlayerData.InfinityLifeStartTime;
            // Once the period is over, life goes back to the full count instead of staying
            // infinite.
            if (DateTime.Now - infinityLifeStartTime > InfinityLifeSpan)
            {
                SetHeart(GD.Config("heart_full"));
            }
        }
        else   //普通生命
        {
            var recoveryLifeStartTime = AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime;
            // A start time in the future would give a negative interval, so no lives are credited
            // and only the display is refreshed.
            if(DateTime.Now < recoveryLifeStartTime)
            {
                SetLifeCount();
                return;
            }
            TimeSpan interval = DateTime.Now - recoveryLifeStartTime;
            int count = 0;
            // Counts whole recovery spans elapsed; e.g. with heart_time 20 and 50 minutes elapsed,
            // count is 2 and 10 minutes remain.
            while (interval >= addLifeSpan)
            {
                interval -= addLifeSpan;
                ++count;
            }
            // Caps the credited total at heart_full but never lowers the current count: 3 lives
            // plus 2 with full 5 gives 5, while 6 lives stays 6.
            SetHeart(Math.Max(GD.Heart, Math.Min(GD.Heart + count, GD.Config("heart_full"))));
            // Backdates the start by the leftover, so in the example above the next life comes in
            // 10 more minutes.
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now - interval;
        }
        SetLifeCount();
    }

    void Update()
    {
        // Throttles the countdown work to once every 30 frames.
        if (framecount >= 30)
        {
            framecount = 0;
            UpdateCountDownTime();
        }
        framecount++;
    }

    bool IsLifeContInfinity()
    {
        return AppFacade.Instance.GetDataManager().PlayerData.LifeCount == Const.LifeCountInfinity;
    }

    void UpdateCountDownTime()
    {
        if (AppFacade.Instance.GetDataManager().PlayerData.LifeCount < GD.Config("heart_full"))
        {
            TimeSpan interval = AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime + addLifeSpan - DateTime.Now;
            // The span has run out: credit every whole span passed and play the gain animation.
            if (interval <= TimeSpan.Zero)
            {
                var recoveryLifeStartTime = AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime;
                if (DateTime.Now < recoveryLifeStartTime)
                {
                    SetLifeCount();
                    return;
                }
                TimeSpan oldInterval = DateTime.Now - recoveryLifeStartTime;
                int count = 0;
                while (oldInterval >= addLifeSpan)
                {
                    oldInterval -= addLifeSpan;
                    ++count;
                }

                // The new countdown starts from now, so any leftover part of a span is dropped
                // here, unlike in Init.
                AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now;
                SetHeart(Math.Max(GD.Heart, Math.Min(GD.Heart + count, GD.Config("heart_full"))));
                UpdateLifeCountText();
                heartObj.GetComponent<Animator>().Play("Life_add");
            }
            else if (interval > addLifeSpan)
            {
                // More than a full span left means the stored start lies in the future; after
                // showing the time, the start is reset to now.
                timeDisplay.text = string.Format("{0:D2}:{1:D2}", interval.Minutes,
                    interval.Seconds);
                AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now;
            }
            else
            {
                timeDisplay.text = string.Format("{0:D2}:{1:D2}", interval.Minutes,
                    interval.Seconds);
            }
        }
        else if (IsLifeContInfinity())
        {
            // Infinite life shows the time left in the period and returns to the full count when
            // it ends.
            TimeSpan interval = AppFacade.Instance.GetDataManager().PlayerData.InfinityLifeStartTime + InfinityLifeSpan - DateTime.Now;
            if (interval <= TimeSpan.Zero)
            {
                SetHeart(GD.Config("heart_full"));
                UpdateLifeCountText();
            }
            else
            {
                timeDisplay.text = string.Format("{0:D2}:{1:D2}", interval.Minutes,
                    interval.Seconds);
            }
        }
        else
        {
            // Any other count here is full.
            timeDisplay.text = "MAX";
        }
    }

    const string MaxLabel = "MAX";

    /// <summary>
    /// Plays the heart fly effect from the world origin to this component's heart icon, passing
    /// cost and added count through unchanged.
    /// </summary>
    public void AddHeartLifeCount(int cost, int addNum)
    {
        Vector3 pos = new Vector3(0, 0, 0);
        StaticUI.Instance.HeartFly(pos, heartTransform.position, cost, addNum);

    }

    void UpdateLifeCountText()
    {
        int curlifeCount = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        lifeCountText.text = curlifeCount == Const.LifeCountInfinity ? "∞" : curlifeCount.ToString();
        // Shows MAX only at exactly heart_full; other counts show minutes and seconds left, and
        // any hours part of the TimeSpan is not shown.
        if (curlifeCount == GD.Config("heart_full"))
        {
            timeDisplay.text = MaxLabel;
        }
        else if (curlifeCount == Const.LifeCountInfinity)
        {
            TimeSpan interval = AppFacade.Instance.GetDataManager().PlayerData.InfinityLifeStartTime + InfinityLifeSpan - DateTime.Now;
            timeDisplay.text = string.Format("{0:D2}:{1:D2}", interval.Minutes,
                interval.Seconds);
        }
        else
        {
            TimeSpan interval = AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime + addLifeSpan - DateTime.Now;
            timeDisplay.text = string.Format("{0:D2}:{1:D2}", interval.Minutes,
                interval.Seconds);
        }
    }

    public void OpenBuyLifeDialog()
    {
        int curlifeCount = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        // Picks the dialog by life count: full, none left, or some but not full.
        if (curlifeCount == GD.Config("heart_full"))
        {
            DialogController.instance.ShowDialog(DialogType.LifeFullDialog);
        }
        else if (curlifeCount <= 0)
        {
            DialogController.instance.ShowDialog(DialogType.LifeBuyDialog);
            // Forces a countdown refresh on the next Update.
            framecount = 30;
            GDLog.MoreHeartPoped(true);
        }
        else
        {
            DialogController.instance.ShowDialog(DialogType.LifeCollectShowDialog);
        }
        Sound.instance.PlayButton(Sound.Button.Default);
    }

    void SetHeart(int num)
    {
        // The gain is taken before GD.Heart is overwritten; losses and no change are not logged.
        int gain = num - GD.Heart;
        GD.Heart = num;
        if (gain > 0)
        {
            GDLog.BQRewardHeart(GDBQ_RewardType.natureRecovery, gain);
        }
    }
}
