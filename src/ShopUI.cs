/*
 * Shop dialog that lists the goods from GD.GetShopShownItemsData in a scroll view. Type 3 goods
 * come first, then type 2, then type 1, each group sorted by ascending price and limited to goods
 * GD.CanBuyItem allows. Each entry shows coins, a price and a buy button. Types 2 and 3 also show
 * a name, hint counts and package art, and the type 3 entry gets a countdown that removes it. The
 * coin label follows balance changes through a delegate on the shared currency data. SaleUI also
 * uses the static helpers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class ShopUI : Dialog
{
    public RectTransform viewPort;
    ScrollRect iapScroll;
    Text coinText;

    GameObject item2_Object;
    Text item2_TimeText;

    IAPData[] itemDatas;

    DateTime item2_OverTime;
    /// <summary>
    /// True from a buy click until GD.Buy reports back. While it is set, an expired countdown entry
    /// is not removed.
    /// </summary>
    bool isPaying = false;

    public static string FormatTimeString(TimeSpan tim)
    {
        // A span of 1 day, 2 hours, 3 minutes and 4 seconds gives LIMITED TIME: 1 Days 02:03:04.
        // Under one day the days part is left out, for example LIMITED TIME: 02:03:04.
        string str = "LIMITED TIME: ";
        if (tim.Days > 0)
        {
            str += tim.Days + " Days ";
        }

        str += string.Format("{0:D2}:{1:D2}:{2:D2}", tim.Hours, tim.Minutes, tim.Seconds);
        return str;
    }

    public static void SetPackageImage(RectTransform root, int goodId)
    {
        // The art prefab is looked up by good id. If no prefab exists for that id, nothing is
        // added under the root.
        GameObject prefGo = GD.Load<GameObject>("Dialog/Shop/Package/spr" + goodId);
        if (prefGo)
        {
            Instantiate(prefGo, root);
        }
    }

    protected override void CheckIphoneX()
    {
        base.CheckIphoneX();
        if (CUtils.IsIphoneX())
        {
            viewPort.sizeDelta = new Vector2(0, -88);
        }
    }

    public static void TryShowBadNetwork(int code)
    {
        // Codes that GD does not mark for a failure dialog show nothing.
        if (!GD.IsShowBuyFailedDialog(code))
        {
            return;
        }

        // The dialog is created straight from its prefab rather than through GD.ShowDialog, and
        // its OK button closes it.
        Dialog prefDialog = GD.Load<Dialog>("Dialog/Shop/PurchaseBadNetworkUI");
        Dialog dialog = Instantiate(prefDialog);
        dialog.Show();

        Button closeButton = GD.Seek<Button>(dialog, "Btn_OK");
        GDExtension.SetClick(closeButton, () =>
        {
            dialog.Close();
        });

        string message = null;
        // The title and info texts are replaced only when GD has a message for the code; otherwise
        // the prefab's own texts stay.
        if (GD.GetBuyFailedMessage(code, out message))
        {
            Text msg = GD.Seek<Text>(dialog, "TitleText");
            msg.text = "Purchase Failed";

            Text msg2 = GD.Seek<Text>(dialog, "InfoText");
            msg2.text = message;
        }
    }

    void FiltrToPut(int type, Action<IAPData> func)
    {
        List<IAPData> typeDatas = new List<IAPData>();
        foreach (IAPData item in itemDatas)
        {
            if (item.type == type)
            {
                typeDatas.Add(item);
            }
        }

        // Sorted ascending by price in cents, so cheaper goods appear first within a type.
        typeDatas.Sort((a, b) => a.cent.CompareTo(b.cent));
        foreach (IAPData data in typeDatas)
        {
            // Goods that GD.CanBuyItem rejects are skipped.
            if (GD.CanBuyItem(data.goods_id))
            {
                func(data);
            }
        }
    }

    RectTransform CreateItemBase(string prebName, IAPData data)
    {
        RectTransform itemPref = GD.Load<RectTransform>("Dialog/Shop/Item/" + prebName);
        // Instantiating with a parent adds the entry as the last child of the scroll content, so
        // the order of creation sets the display order.
        RectTransform item = Instantiate(itemPref, iapScroll.content);

        //coin
        Text coinText = item.Find("CoinPanel").GetComponentInChildren<Text>();
        coinText.text = data.gold.ToString("N0");

        // The id is copied into a local variable so that each button's click handler buys its own
        // good.
        int goodId = data.goods_id;
        Button buyButton = GD.Seek<Button>(item, "BuyButton");
        GDExtension.SetClick(buyButton, () =>
        {
            OnClickBuy(goodId);
        });

        Text buyText = buyButton.transform.GetComponentInChildren<Text>();
        // The price is cents divided by 100, so 1999 shows as $19.99.
        buyText.text = "$" + data.cent / 100f;

        return item;
    }

    void SetAsItem2(RectTransform node, IAPData data)
    {
        //name
        Text nameText = GD.Seek<Text>(node, "NameText");
        nameText.text = data.displayName;

        //items
        Transform itemPanel = node.Find("ItemPanel");
        // Nodes Item1 to Item3 map to free hints 1 to 3. A hint that is missing from the good
        // hides its node.
        for (int i = 1; i <= 3; i++)
        {
            int itemId = 0;
            int addCount = 0;

            switch (i)
            {
                case 1:
                    itemId = GameConst.Item.FREE_HINT1;
                    break;
                case 2:
                    itemId = GameConst.Item.FREE_HINT2;
                    break;
                case 3:
                    itemId = GameConst.Item.FREE_HINT3;
                    break;
            }

            Transform itemNode = itemPanel.Find("Item" + i);
            if (data.items.TryGetValue(itemId, out addCount))
            {
                itemNode.GetComponentInChildren<Text>().text = addCount.ToString();
            }
            else
            {
                itemNode.gameObject.SetActive(false);
            }
        }

        RectTransform picNode = GD.Seek<RectTransform>(node, "CoinPanel2");
        SetPackageImage(picNode, data.goods_id);
    }

    void SetItem1(IAPData data)
    {
        RectTransform item = CreateItemBase("ShopItem1", data);


        Text moreText = GD.Seek<Text>(item, "MoreText");
        // Bonus text appears only for a positive percent, for example 20 shows 20% BONUS. Zero or
        // less leaves the text empty.
        if (data.addition_percent > 0)
        {
            moreText.text = data.addition_percent + "% BONUS";
        }
        else
        {
            moreText.text = string.Empty;
        }
    }

    void SetItem2(IAPData data)
    {
        RectTransform item = CreateItemBase("ShopItem2", data);

        SetAsItem2(item, data);
    }

    void SetItem3(IAPData data)
    {
        RectTransform item = CreateItemBase("ShopItem3", data);

        SetAsItem2(item, data);

        // The countdown fields point at the type 3 entry that was built last.
        item2_Object = item.gameObject;
        item2_TimeText = GD.Seek<Text>(item, "TimeText");

        // The repeating update compares the current time with the end time GD gives for this good,
        // starting now and repeating every 0.25 seconds.
        GD.GetItemOverTime(data.goods_id, out item2_OverTime);
        InvokeRepeating(nameof(UpdateItem2Time), 0, 0.25f);
    }

    void UpdateItem2Time()
    {
        if (item2_Object)
        {
            TimeSpan tim = item2_OverTime - DateTime.Now;
            // Once time is up and no purchase is pending, the timer stops and the entry is
            // destroyed. The references are cleared so that later ticks do nothing.
            if (tim.TotalSeconds >= 0)
            {
                item2_TimeText.text = FormatTimeString(tim);
            }
            else if (!isPaying)
            {
                CancelInvoke();
                Destroy(item2_Object);

                item2_Object = null;
                item2_TimeText = null;
            }
        }
    }

    void OnClickBuy(int goodId)
    {
        isPaying = true;
        GDAudio.PlaySound(string.Empty);
        GD.Buy(goodId, (result, code) =>
        {
            isPaying = false;

            if (result)
            {
                // REPLACE_CURRENT swaps the shop for the success dialog, which is then filled in
                // for the bought good.
                PurchaseSuccessUI psUI = GD.ShowDialog<PurchaseSuccessUI>("Shop/PurchaseSuccessUI", DialogShow.REPLACE_CURRENT);
                psUI.SetGood(goodId);
            }
            else
            {
                TryShowBadNetwork(code);
            }
        }, GDPurchaseScene.Shop);
    }

    /// <summary>
    /// Reads and writes the balance-changed delegate on the shared currency data, so += here adds
    /// to that shared delegate.
    /// </summary>
    public Action<int> CoinFunc
    {
        set
        {
            AppFacade.Instance.GetDataManager().CurrencyData.OnBalanceChanged = value;
        }
        get
        {
            return AppFacade.Instance.GetDataManager().CurrencyData.OnBalanceChanged;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        iapScroll = transform.Find("Content").GetComponentInChildren<ScrollRect>();
    }

    protected override void Start()
    {
        base.Start();

        // Subscribed here and removed in OnDestroy, so a destroyed shop stops receiving balance
        // changes.
        CoinFunc += OnCoinChanged;

        Button closeButton = GD.Seek<Button>(this, "CloseButton");
        GDExtension.SetClick(closeButton, () =>
        {
            Close();

            // After the shop closes, GDAd may show its shop ad UI.
            GDAd.TryShowShopAdUI();
        });

        coinText = GD.Seek<Text>(this, "CoinText");
        coinText.text = GD.Coin.ToString("N0");
        itemDatas = GD.GetShopShownItemsData();

        // Type 3 goods are placed first, then type 2, then type 1.
        FiltrToPut(3, SetItem3);
        FiltrToPut(2, SetItem2);
        FiltrToPut(1, SetItem1);
    }

    protected void OnDestroy()
    {
        CoinFunc -= OnCoinChanged;
    }

    void OnCoinChanged(int coins)
    {
        // The start value is parsed back from the label, which may hold separators such as 1,200.
        // The tween then counts it to GD.Coin over 0.8 seconds, rewriting the label on each
        // update.
        int lastCoin = int.Parse(coinText.text, System.Globalization.NumberStyles.AllowThousands);
        DOTween.To(() => lastCoin, (x) => lastCoin = x, GD.Coin, 0.8f)
            .OnUpdate(() =>
            {
                coinText.text = lastCoin.ToString("N0");
            });
    }
}
