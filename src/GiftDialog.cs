/*
 * Coin gift dialog that shows the amount from dialogData.coin and lets itself close only after the
 * claim sequence. Claim hides the button and starts a coroutine that flies five sprites from
 * coinsStartTrans toward the balance icon. The coroutine then credits the coins, sets haveClaim
 * and calls Close.
 */
using System.Collections;
using System.Collections.Generic;
using BaseFramework;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftDialog : Dialog
{
    public GameObject coinsFly;
    public Transform coinsStartTrans;
    public Text description;
    public GameObject claimButton;

    public GameObject rubyFly;

    private int giftCoins;
    private bool haveClaim;

    protected override void Start()
    {
        base.Start();
    }

    public override void RefreshData()
    {
        base.RefreshData();
        giftCoins = 25; //默认值25
        // The amount comes from the DialogData passed to SetData; with Dialog's default data it is
        // 0.
        giftCoins = dialogData.coin;
        description.text = string.Format(Language.Get("GiftDialog_des_getcoin"),
            giftCoins);
    }

    /// <summary>
    /// Blocks back key and close buttons until Claim's coins are credited.
    /// </summary>
    public override void Close()
    {
        if (haveClaim)
        {
            base.Close();
        }
    }


    public void Claim()
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReadyAddCoin);
        claimButton.SetActive(false);
        AdsOnSaleIconCtrl.instance.TriggerRubyAni();
        StartCoroutine(ClaimCoroutine());
    }

    private IEnumerator ClaimCoroutine()
    {
        var rubyBalance = AdsOnSaleIconCtrl.instance.GetCoinTransform();
        var middlePoint = XUtils.GetMiddlePoint(coinsStartTrans.position, rubyBalance.position, -0.4f);
        var waypoints = new[] { coinsStartTrans.position, middlePoint, rubyBalance.position };

        // The gaps between spawns are 0.06 + 0.01·i seconds: 0.06, 0.07, 0.08, 0.09 and 0.10,
        // about 0.40 s in all. The loop therefore ends while the last sprite's 1 s path is still
        // running.
        for (var i = 0; i < 5; i++)
        {
            var gameObj = Instantiate(rubyFly);
            gameObj.transform.position = waypoints[0];
            gameObj.transform.localScale = 0.5f * Vector3.one;
            Sound.instance.Play(Sound.Others.GetCoin);
            gameObj.transform
                .DOPath(waypoints, 1f, PathType.Linear, PathMode.Full3D)
                .SetEase(AdsOnSaleIconCtrl.instance.CoinAnimCurve)
                .OnComplete(() => { Destroy(gameObj); });
            // Each sprite shrinks from 0.5 to 0.2 over its first 0.3 s while the path tween
            // carries it.
            gameObj.transform
                .DOScale(0.2f, 0.3f);
            yield return new WaitForSeconds(0.06f + 0.01f * i);
        }

        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddCoinFinished);
        // Credited after the animation; the dialog can be closed only from here on.
        AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(giftCoins);
        haveClaim = true;
        Close();
    }
}
