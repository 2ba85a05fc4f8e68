/*
 * A purchasable piggy bank offer that shows the bank balance times piggybankmultiple, a bonus
 * percentage against the dollar price, and a cat sprite chosen by bank level. It listens on a
 * Button found among its children rather than on its own object. After a purchase, the success
 * dialog shows PiggyBankData.CreditBalance and then clears it. Reset re-runs Initialize to refresh
 * the labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopPiggyBankItem : ShopBaseItem
{
    public Text textMultiple;
    public Text textMore;
    public Text textCoins;
    public Sprite[] sprites;
    public Image imageCat;
    public GameObject imageMore;

    protected override void Start()
    {
        Initialize();

        GetComponentInChildren<Button>().onClick.AddListener(BuyProduct);
        EventUtil.EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
    }

    protected override void OnDestroy()
    {
        GetComponentInChildren<Button>().onClick.RemoveListener(BuyProduct);
        EventUtil.EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
        for (int i = coinList.Count, j = 0; j < i; j++)
        {
            GameObject element = coinList.Pop();
            if (element && element != null)
            {
                Destroy(element);
            }
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        int level = AppFacade.Instance.GetDataManager().PiggyBankData.Level;
        int coins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
        textMultiple.text = iapItem.piggybankmultiple;
        textCoins.text = (coins*int.Parse( iapItem.piggybankmultiple)).ToString();
        textMore.text = CaculateSaleMore();
        // Level must be a valid index into sprites.
        imageCat.sprite = sprites[level];
        // The more badge shows once the balance reaches piggybankadjustcoins.
        if (coins<int.Parse(iapItem.piggybankadjustcoins))
        {
            imageMore.SetActive(false);
        }
        else
        {
            imageMore.SetActive(true);
        }

    }

    protected override void InitilizeSource()
    {
        iapItem.payType = PayType.piggybank;
    }

    protected override void ShowSuccessDialog()
    {
        int coins = AppFacade.Instance.GetDataManager().PiggyBankData.CreditBalance;
        // Zeroing the value after reading it means the amount is reported only once.
        AppFacade.Instance.GetDataManager().PiggyBankData.CreditBalance = 0;
        DialogController.instance.ShowDialog(DialogType.ShopSuccessDialog,
            DialogShow.REPLACE_CURRENT, new DialogData(coins, iapItem));
    }

    string CaculateSaleMore()
    {
        int coins= AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
        float dollarPrice =float.Parse(iapItem.productDollarPrice);
        // Example: 1000 coins, multiple 2 and price 4.99 give 2000/998 ≈ 2.004, so the result is
        // 100%; an empty bank gives -100, which is clamped up to 5%.
        int sale = (int)((coins * int.Parse(iapItem.piggybankmultiple)/(200f*dollarPrice) - 1)*100);
        sale = Mathf.Clamp(sale, 5, int.MaxValue);
        return string.Format("{0}%",sale);
    }

    public void Reset()
    {
        Initialize();
    }

}
