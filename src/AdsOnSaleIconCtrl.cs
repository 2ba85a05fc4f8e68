/*
 * The coin balance icon of the HUD: where reward coins fly to (GetCoinTransform, or the shop's own
 * balance while the shop sets ShopCoinOverrideTransform), the curve they fly on, and the icon's
 * bump when they arrive (TriggerRubyAni).
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class AdsOnSaleIconCtrl : MonoBehaviour
{
    public static AdsOnSaleIconCtrl instance;

    public Transform coinTransform;
    public Animator coinAnimator;
    public string rubyAniTrigger = "add";
    public AnimationCurve CoinAnimCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public Transform ShopCoinOverrideTransform;

    void Awake()
    {
        instance = this;
    }

    public Transform GetCoinTransform()
    {
        return coinTransform;
    }

    public Transform GetShopCoinTransform()
    {
        return ShopCoinOverrideTransform != null ? ShopCoinOverrideTransform : coinTransform;
    }

    public void TriggerRubyAni()
    {
        coinAnimator.SetTrigger(rubyAniTrigger);
    }
}
