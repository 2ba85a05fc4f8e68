/*
 * Runs the piggy bank's free claim slot. Initialize picks one of three states. Before the first
 * free claim, the claim button is shown and is enabled only when the bank is full. After that, a
 * cooldown from piggybankfreecd, indexed by the number of claims already made, has either elapsed
 * or is counted down by a one-second looping timer in OnClockText. Claim pays out the bank
 * balance, records the claim and restarts the cooldown; while a cooldown is running it opens the
 * reward video dialog instead. PiggyBankClaimTimeChanged re-runs Initialize.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;

public class ShopPiggyBankClaimItem : ShopBaseItem
{
    public Text textClock;
    public GameObject claimObject;
    public Image imageSlider;
    public Button claimButton;
    public GameObject RewardVideoAdBtn;

    /// <summary>
    /// Remaining cooldown; Claim treats any positive value as still cooling down.
    /// </summary>
    private TimeSpan span;
    private DateTime serverTime;
    /// <summary>
    /// Timer tick counter, used to run the video ad check every third tick.
    /// </summary>
    private long seconds = 0;
    private bool isCoinFull;

    /// <summary>
    /// Unlike the base Start, this registers no button click or purchase listeners.
    /// </summary>
    protected override void Start()
    {
        claimButton.interactable = false;
        Initialize();
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PiggyBankClaimTimeChanged, Initialize);
    }

    protected override void Initialize()
    {
        // Clearing first keeps repeated calls from the change event from stacking timers.
        // Resetting span means an old countdown cannot send Claim to the video dialog.
        TimersManager.ClearTimer(OnClockText);
        span = new TimeSpan(0, 0, 0);
        RewardVideoAdBtn.SetActive(false);
        claimButton.interactable = false;
        int freeClaimTimes = AppFacade.Instance.GetDataManager().PiggyBankData.FreeClaimTimes;
        if (freeClaimTimes == 0 && !CoinIsFull())
        {
            claimObject.SetActive(true);
            claimButton.interactable = false;
            textClock.gameObject.SetActive(false);
            return;
        }
        if (freeClaimTimes == 0 && CoinIsFull())
        {
            claimObject.SetActive(true);
            claimButton.interactable = true;
            textClock.gameObject.SetActive(false);
            return;
        }
        textClock.gameObject.SetActive(false);
        claimObject.SetActive(false);
        // payType is set only on this path, after at least one free claim.
        OnGetTimeSuccess();
        iapItem.payType = PayType.piggybankClaim;
    }

    void OnGetTimeSuccess()
    {
        DateTime preTime = AppFacade.Instance.GetDataManager().PiggyBankData.ClaimTime;
        int free = AppFacade.Instance.GetDataManager().PiggyBankData.FreeClaimTimes;

        // Claim counts past the end of the table reuse its last entry: with three entries and five
        // claims, index 2 is used.
        if (free >= iapItem.piggybankfreecd.Length)
        {
            free = iapItem.piggybankfreecd.Length - 1;
        }
        // This local is the cooldown length in seconds and shadows the tick counter field.
        long seconds = Convert.ToInt64(iapItem.piggybankfreecd[free]);

        TimeSpan preDelta = DateTime.Now.Subtract(preTime); 
        TimeSpan currentSpan = TimeSpan.FromSeconds(seconds);
        // Cooldown over: the claim button is shown and is enabled only when the bank is full.
        if (preDelta > currentSpan)
        {
            claimObject.SetActive(true);
            textClock.gameObject.SetActive(false);
            if (CoinIsFull())
            {
                claimButton.interactable = true;
            }
            else
            {
                claimButton.interactable = false;
            }
        }
        else
        {
            // Reset to 0 so that the first tick, with the counter at 1, runs the video check.
            this.seconds = 0;
            // Example: a 3600-second cooldown with the last claim 1000 seconds ago leaves 2600
            // seconds; the immediate tick below subtracts one and shows "00:43:19".
            span = currentSpan - preDelta;
            OnClockText();
            TimersManager.SetLoopableTimer(this, 1, OnClockText);
            claimObject.SetActive(false);
            textClock.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Does not call the base, whose button and purchase listeners were never added here.
    /// </summary>
    protected override void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PiggyBankClaimTimeChanged, Initialize);
        for (int i = coinList.Count, j = 0; j < i; j++)
        {
            GameObject element = coinList.Pop();
            if (element && element != null)
            {
                Destroy(element);
            }
        }
    }

    public void Claim()
    {
        // During a countdown the button can only be enabled by the video check in OnClockText, so
        // a click then offers the reward video.
        if (span.TotalSeconds > 0)
        {
            ShowRewardVideoAdDialog();
            return;
        }
        claimButton.interactable = false;
        int coins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
        // The whole bank balance is credited, and CreditBalance keeps the claimed amount.
        AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(coins);
        AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance = 0;
        AppFacade.Instance.GetDataManager().PiggyBankData.CreditBalance = coins;
        // Raising the count before OnGetTimeSuccess selects the next cooldown entry, and stamping
        // ClaimTime now makes that cooldown start at its full length.
        AppFacade.Instance.GetDataManager().PiggyBankData.FreeClaimTimes++;
        AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes = 0;
        AppFacade.Instance.GetDataManager().PiggyBankData.FullPopuptimes = 0;
        AppFacade.Instance.GetDataManager().PiggyBankData.ClaimTime = DateTime.Now;

        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.piggybank_free,0,0,0,coins,false,0,0);

        imageSlider.DOFillAmount(0, 0.2f);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankClaim);
        TimersManager.ClearTimer(OnClockText);
        OnGetTimeSuccess();

        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReadyAddCoin);
        StartCoroutine(PlayCoinAnimation(coinStart.transform, coins));

        string gameId = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        int freeClaimTimes = AppFacade.Instance.GetDataManager().PiggyBankData.FreeClaimTimes;
    }
    IEnumerator PlayCoinAnimation(Transform coinsStartTrans, int coins)
    {
        Transform rubyBalanceTarget = AdsOnSaleIconCtrl.instance.GetCoinTransform();
        Vector3 targetpos = rubyBalanceTarget.position;
        float time = Vector2.Distance(coinsStartTrans.position, targetpos) / 5f;
      
        for (int i = 0; i < 5; i++)
        {
            // A per-iteration copy, so each callback sees its own index and only the first coin
            // launched spawns the particle burst.
            int index = i;
            GameObject gameObj = Instantiate(rubyFly);
            gameObj.GetComponent<RubyFly>().DelayDestroy(time);
            coinList.Push(gameObj);
            gameObj.transform.localScale = 0.35F * Vector3.one;
            gameObj.transform.position = coinsStartTrans.position;
            gameObj.transform.DOScale(0.2f * Vector3.one, time);
            gameObj.transform.DOMove(targetpos, time).OnComplete(() =>
            {
                if (index == 0)
                {
                    GameObject obj = Instantiate(MonoUtils.instance.rubypar_shop, rubyBalanceTarget.parent.position, Quaternion.identity);
                    coinList.Push(obj);
                }
            });

            Sound.instance.Play(Sound.Others.GetCoin, 1f);
            yield return new WaitForSeconds(0.06f + 0.01f * i);
        }
      
        // AddCoinFinished fires right after the last coin launches, before the coins land.
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddCoinFinished);
        yield return new WaitForSeconds(0.3f + time);
    }

    protected void ShowSuccessDialog(int coins)
    {
        DialogController.instance.ShowDialog(DialogType.ShopSuccessDialog,
            DialogShow.OVER_CURRENT, new DialogData(coins));
    }

    void OnApplicationFocus(bool focus)
    {
    }

    void OnClockText()
    {
        seconds++;
        span = span.Subtract(new TimeSpan(0, 0, 1));
        // At zero the countdown ends, and claim is enabled only when the bank is full.
        if (span.TotalSeconds <= 0)
        {
            claimObject.SetActive(true);
            textClock.gameObject.SetActive(false);
            claimButton.interactable = CoinIsFull();
        }else if(seconds % 3 == 1 && CoinIsFull())
        {
            if (AppFacade.Instance.GetAdManager().PiggyBankVideoIsAvailable() )
            {
                RewardVideoAdBtn.SetActive(true);
                claimButton.interactable = true;
            }
            else
            {
                RewardVideoAdBtn.SetActive(false);
                claimButton.interactable = false;
            }
        }

        string result = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
        textClock.SetText(result);
    }

    bool CoinIsFull()
    {
        int coins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
        int limitCoins = Convert.ToInt32(iapItem.piggybanklimitcoins);

        // The result is also kept in isCoinFull; piggybanklimitcoins must parse as an int.
        isCoinFull = coins >= limitCoins;
        return isCoinFull;
    }

    /// <summary>
    /// 展示视频广告对话框
    /// </summary>
    public void ShowRewardVideoAdDialog()
    {
        // Passes the remaining whole seconds of cooldown to the dialog.
        DialogController.instance.ShowDialog(DialogType.PiggyBankRewardVideoDialog, new DialogParams().putExtraInt("seconds", (int)span.TotalSeconds));
    }
}
