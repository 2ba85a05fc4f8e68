/*
 * Gift-package promotion with three toggles, each tied by position to one gift-package IAP item.
 * Start selects the toggle for the promoted product, disables toggles whose items are already
 * bought, and shows the promotion badges. ChangeToggleState writes the chosen item into
 * promotionItem.iapItem and refreshes every text that depends on it. Update checks the countdown,
 * which closes the dialog with a 0.4 s delay once the end time has passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftPackageActivity : PromoteDialog
{
    public float defaultLocationY;
    /// <summary>
    /// Marker meaning no selection is pending; the ClickPackage handlers act only while
    /// CurrentToggleIndex equals it.
    /// </summary>
    private const int toggleNoselectState = -1;

    //活动结束时间
    DateTime activityEndtime;

    //首富礼包列表
    private List<IapItem> items;

    //倒计时剩余时间
    public Text packageTime;

    //价格文字Text
    public Text priceText;

    //原价文字Text
    public Text originText;

    //当Toggle激活时，额外变化的高度
    public float ChangeHeightWhenActive;

    //Toggles
    public Toggle[] packages;

    //选中后出现的三角形
    public GameObject[] toggleTriangle;

    //选中后出现促销字样
    public GameObject[] togglePromotion;

    //Toggle的文字
    public Text[] toggleTexts;

    //代币数量
    public Text coinText;

    //闪电倍率
    public Text TextSpecificHint;

    //闪电额外倍率
    public Text TextMutiHint;

    public GameObject coinObj;

    public GameObject lightningObj;

    //闪电道具
    public GameObject hintObj;

    //折扣比例
    public Text discountText;

    //折扣描述
    public Text discountDes;

    //中间大标题
    public Text centerTitle;

    //当前选中的物品
    int CurrentToggleIndex = toggleNoselectState;

    //刷新时间的间隔
    int framecount = 30;

    protected override void Start()
    {
        base.Start();
        // Convert.ToDateTime parses the string with the current culture.
        activityEndtime = Convert.ToDateTime(promotionItem.iapItem.endTime);
        UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        items = config.IapStore.GetIapItemsForDifferentType(IapType.e_GiftPackageActivities);
        var currentShowIndex = items.FindIndex(x => x.productId == promotionItem.iapItem.productId);
        CurrentToggleIndex = currentShowIndex;
        ChangeToggleState(CurrentToggleIndex);
        for (int i = 0; i < 3; ++i)
        {
            var item = items[i];
            var toggle = packages[i];
            if (item.isPurchaserSucceed)
            {
                toggle.interactable = false;
            }

            // Only the first three items are paired with toggles. A badge shows only when
            // isActivePackage is exactly the string "1"; null counts as inactive.
            togglePromotion[i].SetActive(item.isActivePackage != null && item.isActivePackage.Equals("1"));
        }

        if (CUtils.IsIphoneX())
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }

        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ActivityPanelShow, false);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
    }

    protected override void Update()
    {
        base.Update();
        // RefreshTimer runs on frames 1, 31, 61 and so on: the counter resets to 0 and is
        // incremented back to 30 over the next 30 frames.
        if (framecount >= 30)
        {
            framecount = 0;
            RefreshTimer();
        }

        framecount++;
    }

    private void RefreshTimer()
    {
        // Remaining time is the end time minus the current UTC time. At exactly zero the countdown
        // still shows; below zero the dialog closes.
        TimeSpan remainingTime = activityEndtime.Subtract(DateTime.UtcNow);
        if (remainingTime.TotalSeconds >= 0)
        {
            packageTime.text = CUtils.GetFormatTime(remainingTime);
        }
        else
        {
            CloseButton();
        }
    }

    public void ClickPackage1(bool flag)
    {
        // While ChangeToggleState runs, CurrentToggleIndex holds the chosen index, so a
        // ClickPackage call made during it does nothing and cannot restart the selection.
        if (CurrentToggleIndex == toggleNoselectState)
        {
            CurrentToggleIndex = 0;
            ChangeToggleState(CurrentToggleIndex);
        }
    }

    public void ClickPackage2(bool flag)
    {
        if (CurrentToggleIndex == toggleNoselectState)
        {
            CurrentToggleIndex = 1;
            ChangeToggleState(CurrentToggleIndex);
        }
    }

    public void ClickPackage3(bool flag)
    {
        if (CurrentToggleIndex == toggleNoselectState)
        {
            CurrentToggleIndex = 2;
            ChangeToggleState(CurrentToggleIndex);
        }
    }

    //根据选择的toggleIndex改变按钮的状态
    private void ChangeToggleState(int toggleIndex)
    {
        // Changing the selection replaces promotionItem.iapItem, the same item Start read the end
        // time and product id from.
        promotionItem.iapItem = items[toggleIndex];
        // Falls back to a dollar-formatted productDollarPrice only when productPrice is null; an
        // empty string is shown as it is.
        priceText.text = promotionItem.iapItem.productPrice ??
                         string.Format("${0}", promotionItem.iapItem.productDollarPrice);
        //计算打折比例
        if (promotionItem.iapItem.originPriceMultiples != null)
        {
            // float.Parse uses the invariant culture, so a "2.5" value reads the same where
            // the decimal mark is a comma.
            float fOriginPriceMultiples = float.Parse(promotionItem.iapItem.originPriceMultiples, CultureInfo.InvariantCulture);
            // The discount from a price multiple m is (m - 1) / m × 100, rounded up: "2.5" gives
            // 60%, and "3" gives 66.67, which shows as 67%.
            float fDiscount = (fOriginPriceMultiples - 1) / fOriginPriceMultiples * 100;
            discountText.text = String.Format("{0}%", Math.Ceiling(fDiscount));
            discountDes.text = string.Format(Language.Get("GiftPackageActivity_Discount"), discountText.text);
        }

        string strOrriginPrice = promotionItem.iapItem.GetOriginPrice();
        // A null original price leaves the previous item's text in place.
        if (strOrriginPrice != null)
        {
            originText.text = strOrriginPrice;
        }

        // Each optional field controls its whole block: a null value hides the object instead of
        // showing empty text.
        if (promotionItem.iapItem.productSpecificHint != null)
        {
            hintObj.SetActive(true);
            TextSpecificHint.text = promotionItem.iapItem.productSpecificHint;
        }
        else
        {
            hintObj.SetActive(false);
        }

        if (promotionItem.iapItem.productMultiHint != null)
        {
            lightningObj.SetActive(true);
            TextMutiHint.text = promotionItem.iapItem.productMultiHint;
        }
        else
        {
            lightningObj.SetActive(false);
        }

        if (promotionItem.iapItem.productCoins != null)
        {
            coinObj.SetActive(true);
            coinText.text = promotionItem.iapItem.productCoins;
        }
        else
        {
            coinObj.SetActive(false);
        }

        // The title is copied from the label at the same index, so toggleTexts must line up with
        // items and packages.
        centerTitle.text = toggleTexts[toggleIndex].text;

        for (int i = 0; i < packages.Length; ++i)
        {
            var toggle = packages[i];
            if (toggleIndex == i)
            {
                toggle.isOn = true;
                toggleTriangle[i].SetActive(true);
            }
            else
            {
                toggle.isOn = false;
                toggleTriangle[i].SetActive(false);
            }
        }

        CurrentToggleIndex = toggleNoselectState;
    }

    private void ChangeTogglePosition(bool isOn, Toggle toggle)
    {
        Vector3 pos = toggle.gameObject.transform.localPosition;
        //选中后上移ChangeHeightWhenActive
        if (isOn)
        {
            pos.y = defaultLocationY + ChangeHeightWhenActive;
        }
        else
        {
            pos.y = defaultLocationY;
        }

        toggle.gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// The banner and activity-panel events fire at once; the real close and
    /// ActivitysRewardDialogClose follow 0.4 s later.
    /// </summary>
    public override void CloseButton()
    {
        Timer.Schedule(this, 0.4f, () =>
        {
            base.CloseButton();
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ActivitysRewardDialogClose);
        });
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ActivityPanelShow, true);
    }

    public void ClickDes()
    {
        // Opens the help dialog on the stack, passing fixed strings through the title and
        // description DialogData constructor.
        DialogController.instance.ShowDialog(DialogType.ActivityHelpDialog, DialogShow.STACK,
            new DialogData("Title", "value"), null);
    }
}
