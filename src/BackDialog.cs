/*
 * Offers a fixed gift of 100 coins. Start writes 100 into the description, and Claim hides the
 * claim button, triggers the balance icon's animation and runs ClaimCoroutine. The coroutine flies
 * five reward objects along a curved path to the balance icon, then credits 100, records the
 * reward under the back_game location and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BackDialog : Dialog
{
    public GameObject coinsFly;
    public Transform coinsStartTrans;
    public Text description;
    public GameObject claimButton;
    public GameObject rubyFly;
    private int giftCoins;

    protected override void Start()
    {
        base.Start();
        description.text = String.Format(Language.Get("BackDialog_Text_description"), 100);
    }

    /// <summary>
    /// Claim the gif.
    /// </summary>
    public void Claim()
    {
        PlayButton();
        // Hiding the button first means a second tap cannot start another claim while the
        // coroutine runs.
        claimButton.SetActive(false);
        AdsOnSaleIconCtrl.instance.TriggerRubyAni();
        StartCoroutine(ClaimCoroutine());
    }

    private IEnumerator ClaimCoroutine()
    {
        Transform rubyBalance = AdsOnSaleIconCtrl.instance.GetCoinTransform();

        // The path runs from the start transform, through a midpoint offset by -0.4, to the
        // balance icon's position.
        var middlePoint = XUtils.GetMiddlePoint(coinsStartTrans.position, rubyBalance.position, -0.4f);
        Vector3[] waypoints = new Vector3[3] { coinsStartTrans.position, middlePoint, rubyBalance.position };

        for (int i = 0; i < 5; i++)
        {
            var gameObj = Instantiate(rubyFly);
            gameObj.transform.position = waypoints[0];
            gameObj.transform.localScale = 1.5f * Vector3.one;
            Sound.instance.Play(Sound.Others.GetCoin);
            gameObj.transform.DOPath(waypoints, 1, PathType.Linear, PathMode.Full3D, 10).SetEase(AdsOnSaleIconCtrl.instance.CoinAnimCurve)
                                                                                   .OnComplete(() =>
                                                                                   {
                                                                                       // Each flying object removes itself when its path
                                                                                       // completes.
                                                                                       Destroy(gameObj);
                                                                                   });
            gameObj.transform.DOScale(0.7f, 0.3f);
            // Launches are staggered by waits of 0.06, 0.07, 0.08, 0.09 and 0.10 seconds, about
            // 0.4 seconds in all.
            yield return new WaitForSeconds(0.06f + 0.01f * i);
        }


        // The credit comes after the last launch wait, not when each object arrives.
        AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(100);
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.back_game, 0, 0, 0, 100);
        Close();
    }
}
