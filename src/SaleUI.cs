/*
 * Sale dialog for one good. SetGood fills in the coins, free-hint counts, bonus percent, package
 * art and price, and wires up the close and buy buttons. If the good has an end time, a timer
 * repeating every 0.25 seconds updates the countdown. It closes the dialog when time runs out,
 * unless a purchase is in progress. A successful purchase replaces this dialog with
 * PurchaseSuccessUI and hands that dialog the callback; otherwise Close runs the callback itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SaleUI : Dialog
{
    Text item2_TimeText;
    /// <summary>
    /// End time of the offer, filled in by GD.GetItemOverTime. It is read only while the countdown
    /// timer is running.
    /// </summary>
    DateTime item2_OverTime = DateTime.MinValue;
    /// <summary>
    /// True from the buy click until the purchase result arrives. While it is set, an expired
    /// countdown does not close the dialog during payment.
    /// </summary>
    bool isPaying = false;
    Action callback;

    public void SetGood(int goodId)
    {
        IAPData data = GD.GetItemData(goodId);

        Text coinText = GD.Seek<Text>(this, "CoinText");
        coinText.text = data.gold.ToString("N0");

        Transform itemPanel = GD.Seek<Transform>(this, "ItemPanel");
        // Child indexes 0, 1 and 2 of ItemPanel map to free hints 1, 2 and 3. A child whose hint
        // is not in the good is hidden.
        for (int i = 0; i < itemPanel.childCount; i++)
        {
            int itemId = 0;
            int count = 0;

            switch (i)
            {
                case 0:
                    itemId = GameConst.Item.FREE_HINT1;
                    break;
                case 1:
                    itemId = GameConst.Item.FREE_HINT2;
                    break;
                case 2:
                    itemId = GameConst.Item.FREE_HINT3;
                    break;
            }

            Transform tf = itemPanel.GetChild(i);
            if (data.items.TryGetValue(itemId, out count))
            {
                tf.GetComponentInChildren<Text>().text = count.ToString();
            }
            else
            {
                tf.gameObject.SetActive(false);
            }
        }

        Text bonusText = GD.Seek<Text>(this, "BonusText");
        bonusText.text = data.addition_percent + "%";

        RectTransform picNode = GD.Seek<RectTransform>(this, "CoinPanel2");
        ShopUI.SetPackageImage(picNode, goodId);

        Transform timePanel = GD.Seek<Transform>(this, "TimePanel");
        // If the good has no end time, the time panel is hidden and no timer starts.
        if (GD.GetItemOverTime(goodId, out item2_OverTime))
        {
            item2_TimeText = timePanel.GetComponentInChildren<Text>();
            // The first tick runs immediately, then again every 0.25 seconds.
            InvokeRepeating(nameof(UpdateItem2Time), 0, 0.25f);
        }
        else
        {
            timePanel.gameObject.SetActive(false);
        }

        Button closeButton = GD.Seek<Button>(this, "CloseButton");
        GDExtension.SetClick(closeButton, () =>
        {
            Close();
        });

        Button buyButton = GD.Seek<Button>(this, "BuyButton");
        GDExtension.SetClick(buyButton, () =>
        {
            isPaying = true;
            GDAudio.PlaySound(string.Empty);
            GD.Buy(goodId, (result, code) =>
            {
                isPaying = false;

                if (result)
                {
                    // The callback is handed to the success dialog and cleared here. This way,
                    // closing this dialog during the replacement does not fire it; it runs when
                    // the success dialog closes instead.
                    Action cacheFunc = callback;
                    callback = null;

                    PurchaseSuccessUI psUI = GD.ShowDialog<PurchaseSuccessUI>("Shop/PurchaseSuccessUI", DialogShow.REPLACE_CURRENT);
                    psUI.SetGood(goodId);
                    psUI.SetCallback(cacheFunc);
                }
                else
                {
                    ShopUI.TryShowBadNetwork(code);
                }
            }, GDPurchaseScene.Sale);
        });

        Text buyText = buyButton.GetComponentInChildren<Text>();
        // The price is cents divided by 100 as a float, so 499 shows as $4.99 and 500 shows as $5.
        buyText.text = "$" + data.cent / 100f;
    }

    public void SetCallback(Action callback)
    {
        this.callback = callback;
    }

    void UpdateItem2Time()
    {
        if (item2_TimeText)
        {
            TimeSpan tim = item2_OverTime - DateTime.Now;
            // An expired offer closes the dialog. While paying, ticks keep running, and the first
            // tick after isPaying is cleared closes it.
            if (tim.TotalSeconds >= 0)
            {
                item2_TimeText.text = ShopUI.FormatTimeString(tim);
            }
            else if (!isPaying)
            {
                // CancelInvoke stops the repeating update before Close, so the update is not
                // called again.
                CancelInvoke();

                Close();
            }
        }
    }

    public override void Close()
    {
        base.Close();

        // The callback runs on every close path, including the close button and expiry, unless it
        // was handed to the success dialog.
        if (callback != null)
        {
            callback();
        }
    }
}
