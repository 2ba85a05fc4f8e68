/*
 * Builds the scrolling event list under Content and rebuilds it when a quest reward is claimed. On
 * the first build it adds a title row, then the online promotion rows (subscription, gift package,
 * big activity, and the coin, level and combo activities) or a "coming soon" row, then one row per
 * current event quest if events are shown and the unlock level is high enough, and finally a daily
 * row for English. Each quest row gets AddNew as its callback. A claim destroys the queued rows
 * and calls MakePanel with onlineCreat false, which leaves the online rows in place. A purchase
 * listener, added in Start and removed in OnDestroy, removes the subscription row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EventPanel : BasePanel
{
    public GameObject EventItem;

    public GameObject Comingsoon;

    public GameObject EventTittleItem;

    public ScrollRect ScrollView;

    public GameObject CoinActivityItem;
    public GameObject LevelActivityItem;
    public GameObject CombActivityItem;
    public GameObject DailyItem;

    public GameObject SubscriptionItem;
    public GameObject GiftPackageActivityItem;
    public GameObject HalloweenActivityItem;

    [SerializeField]
    Transform Content;

    /// <summary>
    /// Kept so OnPurchaseSuccessful can destroy the subscription row later.
    /// </summary>
    GameObject subscriptionItem;
    GameObject giftPackageActivityItem;

    /// <summary>
    /// Set by MakeOnLineItem and handed to the guide in CheckHalloween, including on rebuilds,
    /// which do not reset it.
    /// </summary>
    GameObject halloweenItem;

    /// <summary>
    /// Records whether the first build found no online rows, so a rebuild can recreate the queued
    /// "coming soon" row.
    /// </summary>
    bool showComingsoon;

    Dictionary<string, EventItem> eventItemList = new Dictionary<string, EventItem>();
    /// <summary>
    /// Holds the rows a rebuild must replace: title, "coming soon", quest rows and the daily row.
    /// The other online rows are never queued, so they survive rebuilds.
    /// </summary>
    Queue<GameObject> ItemQueue = new Queue<GameObject>();

    void Start()
    {
        eventItemList = AppFacade.Instance.GetEventQuestManager().GetCurrentItem();

        StartCoroutine(MakePanel());

        EventUtil.EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSuccessful);
    }

    IEnumerator MakePanel(bool onlineCreat = true)
    {
        // Waits one frame before any row is created.
        yield return null;

        GameObject obj = GameObject.Instantiate(EventTittleItem);
        obj.transform.SetParent(Content.transform, false);
        // On a rebuild the surviving online rows are already in Content, so the new title is moved
        // above them.
        if (!onlineCreat)
            obj.transform.SetAsFirstSibling();
        ItemQueue.Enqueue(obj);

        if (onlineCreat)
        {
            // The nested coroutine finishes before the quest rows are added, so promotions sit
            // between the title and the quests.
            yield return MakeOnLineItem();
        }
        else if (showComingsoon)
        {
            obj = GameObject.Instantiate(Comingsoon);
            obj.transform.SetParent(Content.transform, false);
            ItemQueue.Enqueue(obj);
        }

        // 活动任务UI
        if (AppFacade.Instance.GetDataManager().SourceData.EventShow &&
            AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel > Const.EventsOpenLevel)
        {
            if (eventItemList.Count == 0)
            {
            }
            else
            {
                foreach (string key in eventItemList.Keys)
                {
                    obj = GameObject.Instantiate(EventItem);
                    obj.transform.SetParent(Content.transform, false);
                    EventPanelItem EventPanelItem = obj.GetComponent<EventPanelItem>();
                    BetaLog.Log.Error("MakePanel" + key);
                    // Passing AddNew lets the row trigger the rebuild after its reward is claimed.
                    EventPanelItem.SetInfo(eventItemList[key], AddNew);
                    ItemQueue.Enqueue(obj);
                }
            }
        }

        //刷新任务状态
        AppFacade.Instance.GetEventQuestManager().SaveEventCurrentItems();

        if (Language.settings.defaultLangCode == "EN")
        {
            obj = Instantiate(DailyItem);
            obj.transform.SetParent(Content.transform, false);
            ItemQueue.Enqueue(obj);
        }

        CheckHalloween();
    }

    /// <summary>
    /// Starts the slide guide only if the "HalloweenSlideGuide" preference is not yet set and the
    /// big activity is open. It runs after every build.
    /// </summary>
    void CheckHalloween()
    {
        // 第一次引导
        bool guideFinished = UPlayerPrefs.GetBool("HalloweenSlideGuide");
        bool bigActivityOpen = AppFacade.Instance.GetDataManager().BigActivitysdata.bigActivityOpen;
        if (!guideFinished && bigActivityOpen)
        {
            var guide = FindObjectOfType<HalloweenGuid>();
            guide.StartHalloweenGuid(halloweenItem);
        }
    }

    /// <summary>
    /// The item name is ignored; any claim rebuilds the whole queued part of the list.
    /// </summary>
    void AddNew(string itemName)
    {
        StartCoroutine(AddNewItem());
    }

    IEnumerator AddNewItem()
    {
        yield return new WaitForSeconds(0.2f);
        // The quest list is reloaded so the rebuild shows the quests as they are after the claim.
        eventItemList = AppFacade.Instance.GetEventQuestManager().GetCurrentItem();
        // Removes at most 20 queued rows per rebuild; any beyond that stay in Content and in the
        // queue.
        for (int i = 0; i < 20; i++)
        {
            if (ItemQueue.Count > 0)
            {
                Destroy(ItemQueue.Dequeue());
            }
            else
                break;
        }
        yield return MakePanel(false);
    }

    IEnumerator MakeOnLineItem()
    {
        bool hasItem = false;

        hasItem = InstantiateSubscriptionItem();
        yield return null;

        // The gift-package call is placed first so it runs even when a subscription row already
        // set hasItem.
        hasItem = InstanceGiftPackageActivityItem() || hasItem;

        if (AppFacade.Instance.GetDataManager().BigActivitysdata.bigActivityOpen)
        {
            var obj = GameObject.Instantiate(HalloweenActivityItem);
            obj.transform.SetParent(Content.transform, false);
            halloweenItem = obj;
            hasItem = true;
        }

        if (AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCoinItem)
        {
            var obj = GameObject.Instantiate(CoinActivityItem);
            obj.transform.SetParent(Content.transform, false);
            obj.GetComponent<OnLineActivityItem>().SetInfo(ActivityEnum.Coin);
            hasItem = true;
        }

        if (AppFacade.Instance.GetDataManager().CurrentActivityData.ShowLevelItem)
        {
            var obj = GameObject.Instantiate(LevelActivityItem);
            obj.transform.SetParent(Content.transform, false);
            obj.GetComponent<OnLineActivityItem>().SetInfo(ActivityEnum.Level);
            hasItem = true;
        }

        if (AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCombItem)
        {
            var obj = GameObject.Instantiate(CombActivityItem);
            obj.transform.SetParent(Content.transform, false);
            obj.GetComponent<OnLineActivityItem>().SetInfo(ActivityEnum.Combo);
            hasItem = true;
        }


        // "Coming soon" is the only online row that is queued, so a rebuild removes it and
        // MakePanel puts it back.
        showComingsoon = !hasItem;
        if (!hasItem)
        {
            var obj = GameObject.Instantiate(Comingsoon);
            obj.transform.SetParent(Content.transform, false);
            ItemQueue.Enqueue(obj);
        }
    }

    /// <summary>
    /// Returns false without adding rows if there is no store config or the player already
    /// subscribes. It reads the no-attachment item list when ads are not removed, and the
    /// attachment list otherwise.
    /// </summary>
    bool InstantiateSubscriptionItem()
    {
        var iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        var isSub = AppFacade.Instance.GetDataManager().PlayerData.IsSubscription;

        if (iapStore == null || isSub)
        {
            return false;
        }


        bool haveItem = false;
        var id = AppFacade.Instance.GetDataManager().ShopData.StoreId;
        var iapItem = !AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd ?
                 iapStore.GetNoAttatchItems() : iapStore.GetAttacthItems();

        for (int i = 0; i < iapItem.Count; i++)
        {
            // iapType is a numeric string cast to IapType; a non-numeric value makes int.Parse
            // throw.
            var prototype = (IapType)int.Parse(iapItem[i].iapType);
            if (prototype != IapType.e_Subscription)
            {
                continue;
            }

            if (!XUtils.IsValidDate(iapItem[i].startTime) || !XUtils.IsValidDate(iapItem[i].endTime))
            {
                continue;
            }

            var start = Convert.ToDateTime(iapItem[i].startTime);
            var dead = Convert.ToDateTime(iapItem[i].endTime);

            // Both bounds are exclusive and compared against UTC. Each matching item gets its own
            // row, but subscriptionItem keeps only the last one.
            if (DateTime.UtcNow > start && DateTime.UtcNow < dead)
            {
                subscriptionItem = GameObject.Instantiate(SubscriptionItem);
                subscriptionItem.transform.SetParent(Content.transform, false);
                var baseItem = subscriptionItem.GetComponent<ShopBaseItem>();
                baseItem.iapItem = iapItem[i];
                haveItem = true;
            }
        }

        return haveItem;
    }

    private void OnDestroy()
    {
        // Tip refresh is triggered on close, before the purchase listener is removed.
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReflashTips);
        EventUtil.EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSuccessful);
    }

    void OnPurchaseSuccessful(IapItem item)
    {
        var prototype = (IapType)int.Parse(item.iapType);
        // Any subscription purchase destroys the stored row; other purchase types are ignored.
        if (prototype == IapType.e_Subscription)
        {
            Destroy(subscriptionItem);
        }
    }

    /// <summary>
    /// Adds the gift row only when the config and store exist and the store reports an unpurchased
    /// package.
    /// </summary>
    bool InstanceGiftPackageActivityItem()
    {
        bool result = false;
        var config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (config != null &&
            config.IapStore != null &&
            config.IapStore.HasPackageUnpurchased())
        {
            giftPackageActivityItem = GameObject.Instantiate(GiftPackageActivityItem);
            giftPackageActivityItem.transform.SetParent(Content.transform, false);
            result = true;
        }

        return result;
    }
}
