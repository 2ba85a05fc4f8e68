/*
 * Drives one shop purchase button. Start fills the price label and subscribes the button click and
 * the global purchase success and failure events, and OnDestroy removes those subscriptions. A
 * click goes through BuyProduct(string), which locks the owning dialog and hands the product id to
 * the purchaser manager; the result comes back later as a PurchaseSuccessful event. On a matching
 * success the item either shows SubscriptionSuccessDialog or NoAdsSuccessDialog, or flies coins to
 * the balance icon and then closes the shop and shows a success dialog. Subclasses override the
 * virtual hooks (Initialize, InitilizeSource, ShowSuccessDialog, RecordPlayerClick) to change
 * labels, payType and dialogs.
 */
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;


public class ShopBaseItem : MonoBehaviour
{
    public Text textPrice;
    public GameObject rubyFly;
    public Transform coinStart;
    /// <summary>
    /// Holds every coin and particle object spawned by the animation, so OnDestroy can remove any
    /// that are still alive.
    /// </summary>
    public Stack<GameObject> coinList = new Stack<GameObject>();
    
    /// <summary>
    /// Must be assigned before Start runs; Initialize does nothing while it is null.
    /// </summary>
    public IapItem iapItem { get; set; }

    public bool isRemoveAds { get; set; }

    public ShopBaseDialog dialog { get; set; }

    protected virtual void Start()
    {
        Initialize();
        GetComponent<Button>().onClick.AddListener(BuyProduct);
        EventUtil.EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
    }
    protected virtual void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveListener(BuyProduct);
        EventUtil.EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
        // The count is captured once because each Pop shrinks the stack, and the Unity bool check
        // skips objects that are already destroyed.
        for (int i = coinList.Count, j = 0; j < i; j++)
        {
            GameObject element = coinList.Pop();
            if (element && element != null)
            {
                Destroy(element);
            }
        }
    }
    protected virtual void BuyProduct()
    {
        BuyProduct(iapItem.productId);
        // With the test URL flag on, a short toast echoes the product id and its configured price
        // after the purchase request has been sent.
        if (ConsoleManager._instacne.UseTestURL)
        {
            Toast.instance.ShowMessage(
                iapItem.productId + "\n 价格:" + AppFacade.Instance.GetDataManager().BusinessData.GetPrice(iapItem.productId),
                0.5f,
                ToastPositionEnum.low,35);
        }
    }
    protected virtual void Initialize()
    {
        if (iapItem == null || textPrice == null)
        {
            return;
        }
        // productType "2" gets a price with a period suffix: productPrice "$4.99" and
        // SubscriptionPrice "9.99/week" give "$4.99/week", so SubscriptionPrice must contain a
        // '/'. When productPrice is null, the dollar price is prefixed instead, so "4.99" becomes
        // "$4.99".
        if (int.Parse(iapItem.productType) == 2)
        {
            string dollarPrice = iapItem.productPrice ?? string.Format("${0}", iapItem.productDollarPrice);
            textPrice.text = string.Format("{0}/{1}", dollarPrice, iapItem.SubscriptionPrice.Split('/')[1]);
        }
        else
        {
            textPrice.text = iapItem.productPrice ?? string.Format("${0}", iapItem.productDollarPrice);
        }
        // Runs only when both the item and the label exist, after the price text is set.
        InitilizeSource();
    }
    protected virtual void BuyProduct(string productId)
    {
        if (dialog != null)
        {
            dialog.StartLoading();
        }
        // With no network the loading state and close button are restored and no purchase is
        // requested; without a dialog this check is skipped entirely.
        if (dialog != null && Application.internetReachability == NetworkReachability.NotReachable)
        {


            Toast.instance.ShowMessage("Please check your connection and try again later",
                1.5f, ToastPositionEnum.low, 35);
            dialog.StopLoading();
            dialog.SetCloseButtonCanClick();
            return;
        }
        if (dialog != null)
        {
            // Locks the dialog's controls while the store request is pending.
            dialog.CloseInteractable();
        }
        AppFacade.Instance.GetPurchaserManager().BuyProductID(
            productId
        );
        Sound.instance.PlayButton(Sound.Button.Default);
        RecordPlayerClick();

        ReportData();
    }
    protected virtual void OnPurchaseSucceed(IapItem item)
    {
        if (item == null)
            return;
        // Only the matching product animates, but every success event disables this item's button,
        // including purchases made through other items.
        if (item.productId.Equals(iapItem.productId))
        {
            PlayCoinAnimation();
        }
        GetComponentInChildren<Button>().interactable = false;
    }
    protected virtual void OnPurchaseFailed()
    {
    }
    protected virtual void OnClose()
    {
        if (dialog != null)
        {
            dialog.Close();
        }
    }
    protected virtual void PlayCoinAnimation()
    {
        // A completed purchase of productType 2 closes the shop and replaces it with
        // SubscriptionSuccessDialog; no-ads items show their own dialog; all other items fly
        // coins.
        if (int.Parse(iapItem.productType) == 2 && iapItem.isPurchaserSucceed)
        {
            if (dialog != null)
            {
                dialog.SetCloseButtonCanClick();
            }
            OnClose();
            DialogController.instance.ShowDialog(DialogType.SubscriptionSuccessDialog, DialogShow.REPLACE_CURRENT, new DialogData(0 ));

        }
        else
        {
            IapType iapType = (IapType)int.Parse(iapItem.iapType);
            if (iapType == IapType.e_NoAds)
            {
                DialogController.instance.ShowDialog(DialogType.NoAdsSuccessDialog, DialogShow.REPLACE_CURRENT, null);
            }
            else
            {
                StartCoroutine(PlayCoinAnimation(coinStart));
            }
        }
    }
    protected virtual void ReportData()
    {
        string userId = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.GetCurrentUserConfig().ConfigName;
    }

    IEnumerator PlayCoinAnimation(Transform coinsStartTrans)
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReadyAddCoin);
        Transform  rubyBalanceTarget =  AdsOnSaleIconCtrl.instance.GetCoinTransform();
        Vector3 targetpos = rubyBalanceTarget.position;
        bool coinGetAni = false;
        // Flight time scales with distance: 10 world units give a 2-second flight per coin.
        float time = Vector2.Distance(coinsStartTrans.position, targetpos) / 5f;
        // Five coins launch, staggered by 0.06 to 0.10 seconds, so the last one starts at 0.30 s
        // and the loop ends at 0.40 s.
        for (int i = 0; i < 5; i++)
        {
            GameObject gameObj = Instantiate(rubyFly);
            gameObj.GetComponent<RubyFly>().DelayDestroy(time);
            coinList.Push(gameObj);
            gameObj.transform.localScale = 0.35F * Vector3.one;
            gameObj.transform.position = coinsStartTrans.position;
            gameObj.transform.DOScale(0.2f * Vector3.one, time);
            gameObj.transform.DOMove(targetpos, time).OnComplete(() =>
            {
                // The flag makes the particle burst and ShopCoinAniPack fire once, when the first
                // coin lands.
                if (!coinGetAni)
                {
                    GameObject obj =  Instantiate(MonoUtils.instance.rubypar_shop, rubyBalanceTarget.parent.position, Quaternion.identity);
                    coinList.Push(obj);
                    coinGetAni = true;
                    EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShopCoinAniPack);
                }
            });

            Sound.instance.Play(Sound.Others.GetCoin, 1f);
            yield return new WaitForSeconds(0.06f + 0.01f * i);

        }
       
        // The wait ends at 0.70 s plus the flight time, after the last coin has landed. Only then
        // is the coin total signalled and the dialogs swapped.
        yield return new WaitForSeconds(0.3f + time);
        
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddCoinFinished);
        if (dialog != null)
        {
            dialog.SetCloseButtonCanClick();
        }
        OnClose();
        ShowSuccessDialog();
    }

    protected virtual void ShowSuccessDialog()
    {
        // productCoins must parse as an int, or this throws.
        DialogController.instance.ShowDialog(DialogType.ShopSuccessDialog,
            DialogShow.REPLACE_CURRENT, new DialogData(int.Parse(iapItem.productCoins)));
    }

    protected virtual void RecordPlayerClick()
    {
        CUtils.RecordPlayerClickIap(iapItem.productId);
    }
    protected virtual void InitilizeSource()
    {

    }
}
