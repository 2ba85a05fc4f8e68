/*
 * A regular coin pack item that adds coin amount, bonus-percent text and no-ads markers to the
 * base price and badge setup.
 */
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopNormalItem : ShopRemoveAdItem
{
    public Text textCoins;
    public Text textPercentMore;
    public GameObject[] noAdsObj;

    protected override void Initialize()
    {
        base.Initialize();
        textCoins.text = iapItem.productCoins;
        textPercentMore.text = iapItem.percentMore;
        // Every noAdsObj entry is shown only when isNoAds is exactly "1".
        bool isNoAds = iapItem.isNoAds.Equals("1");
        for(int i = 0; i < noAdsObj.Length; i++)
        {
            noAdsObj[i].SetActive(isNoAds);
        }
    }

    protected override void InitilizeSource()
    {
        iapItem.payType = PayType.normal;
    }
}
