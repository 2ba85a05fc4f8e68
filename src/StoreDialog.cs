/*
 * Runs the in-app store dialog. Init runs on both the success and the failure event of the
 * business config request; it reads the IAP store and picks the item list by the player's
 * remove-ads state. Build then instantiates one row prefab per item into the scroll content, with
 * optional sale header and divider rows. In folded mode only items flagged first-shown get rows,
 * and the more-offers button rebuilds the full list. Every rebuild first destroys the rows tracked
 * in listPoolObj. After a build, AutoMove tweens the content once the show clip ends, and any key
 * press stops that tween.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class StoreDialog : ShopBaseDialog
{
    public AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float scrollMoveDuration = 0.5f;

    public GameObject loadingObj;
    public GameObject content;
    public Transform scrollContent;
    public Transform ShopCoinTransform;
    public AnimationClip dialogShowClip;
    public Animator RubyBalanceAni;

    public ScrollRect scrollRect;
    //扫光iphoneX tab+45
    public Transform[] IphonexTransforms;

    // 提示用
    public Button moreOfferButton;

    private List<IapItem> listItems;
    /// <summary>
    /// Every row that Build creates, including the header and the divider; each Build destroys them
    /// all before it creates new ones.
    /// </summary>
    public List<GameObject> listPoolObj = new List<GameObject>();
    /// <summary>
    /// Row prefabs by index: 0 normal, 1 no-ads, 2 and 3 promotion groups, 4 sale header, 5 divider
    /// after the sale items, 6 subscription, 7 festival-sale normal item.
    /// </summary>
    public List<GameObject> listPrefabs = new List<GameObject>();

    /// <summary>
    /// Sale item counts for the unfolded and folded lists, read in StartInitialize.
    /// </summary>
    private int saleCount;
    private int foldSaleCount;

    // 自动阅读滚动条
    private Tweener tweener;

    //Ads 1.1.0
    public static OpenSource Source = OpenSource.Map;

    public enum OpenSource
    {
        Map = 0,
        Setting,
        ButtterflyFail,
        BuyLife,
        HalloweenFail,
        HalloweenBuyLife,
        NormalHint,
        SpecificHint,
        MultiHint,
    }

    public override void ReActive()
    {
        base.ReActive();
        content.SetActive(true);

    }
    /// <summary>
    /// 显示货币
    /// </summary>
    /// <param name="show"></param>
    void DisableRubybalance(bool show)
    {
        if (SceneManager.GetActiveScene().name == "PlayScene" || SceneManager.GetActiveScene().name == "ButterFlyGameScene")
        {
            if (!show)
            {
                Timer.Schedule(AdsOnSaleIconCtrl.instance, 0.3f, () => {
                    CanvasGroup cg = AdsOnSaleIconCtrl.instance.gameObject.GetComponent<CanvasGroup>();
                    if (cg)
                    {
                        cg.alpha = show ? 0 : 1;
                    }
                });

            }
            else
            {
                CanvasGroup cg = AdsOnSaleIconCtrl.instance.gameObject.GetComponent<CanvasGroup>();
                if (cg)
                {
                    cg.alpha = show ? 0 : 1;
                }
            }

        }
    }


    /// <summary>
    /// Keeps the dialog object active but hides its content; ReActive shows the content again.
    /// </summary>
    protected override void Leave()
    {
        base.Leave();
        this.gameObject.SetActive(true);
        content.SetActive(false);

    }

    void ReViewIphoneX()
    {
        if (CUtils.IsIphoneX())
        {
            for (int i = 0; i < IphonexTransforms.Length; i++)
            {
                // With zero duration each transform moves 45 units down at once. The move is
                // relative and blendable, so every further call adds another 45.
                IphonexTransforms[i].DOBlendableLocalMoveBy(new Vector3(0f, -45f, 0), 0);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        DisableRubybalance(true);//Ads 1.1.0 隐藏货币balance
        ReViewIphoneX();
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.ShopCoinAniPack, TriggerRubyAni);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataRequestSuccess, Init);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataRequestFail, Init);
        // AdsOnSaleIconCtrl傳入顯示資訊的位置
        AdsOnSaleIconCtrl.instance.ShopCoinOverrideTransform = ShopCoinTransform;
        // more oppoer button
        moreOfferButton.onClick.AddListener(ShowMoreOffers);
        // for ao log
        if (LevelMaster.instance != null)
            LevelMaster.instance.gamePtr.openShopTimes++;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopAllCoroutines();
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.ShopCoinAniPack, TriggerRubyAni);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataRequestSuccess, Init);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataRequestFail, Init);
        // Pairs with the override assigned in Start.
        AdsOnSaleIconCtrl.instance.ShopCoinOverrideTransform = null;
        // more oppoer button
        moreOfferButton.onClick.RemoveListener(ShowMoreOffers);
        // Restores the balance icon that Start hid.
        DisableRubybalance(false);//Ads 1.1.0 显示货币balance
        AppFacade.Instance.GetDataManager().PlayerData.OpenShopTimes++;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (tweener != null)
        {
            tweener.Kill(false);
        }
        StopAllCoroutines();
    }

    protected override void Init()
    {
        // Hides the banner while the store is open; Close shows it again.
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
        RequestState urlState = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
        RequestState textState = AppFacade.Instance.GetDataManager().BusinessData.RequestTextState;
        StartInitialize();
    }


    void StartInitialize()
    {
        IapStore store = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        bool isSub = AppFacade.Instance.GetDataManager().PlayerData.IsSubscription;
        // Sale counts depend on the subscription state, and the item list depends on whether ads
        // were removed.
        saleCount = store.GetSaleItemsCount(isSub);
        foldSaleCount = store.GetFoldSaleItemsCount(isSub);
        listItems = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd ? store.GetAttacthItems() : store.GetNoAttatchItems();

        bool isFold = false;
        // IsFold is an integer string: 1 folds and 0 does not. A non-numeric value makes int.Parse
        // throw.
        if (!string.IsNullOrEmpty(store.IsFold))
        {
            isFold = Convert.ToBoolean(int.Parse(store.IsFold));
        }

        if (!isFold)
        {
            moreOfferButton.gameObject.SetActive(false);
        }
        // A result of zero or less means no divider was placed, or nothing but the sale header
        // comes before it. In folded mode that falls back to the full list and hides the button.
        int scrollValue = Build(isFold);
        if (scrollValue <= 0 && isFold)
        {
            Build(false);
            moreOfferButton.gameObject.SetActive(false);
        }
        StartCoroutine(AutoMove());

    }

    /// <summary>
    /// Returns the index in listPoolObj of the row just before the divider, or 0 when no divider is
    /// made. Example: with saleCount 3, the sale header and items 0 to 2 all get rows, so at i = 3
    /// the pool holds 4 rows and the result is 3.
    /// </summary>
    public int Build(bool isFold)
    {
        int saleScrollValue = 0;

        // 將先前生成的 dragObj 全部 destroy
        for (int i = 0; i < listPoolObj.Count; i++)
        {
            Destroy(listPoolObj[i]);
        }
        listPoolObj.Clear();

        // The header depends on the count for the current mode, but the divider below is placed by
        // saleCount in both modes.
        int curSaleCount = isFold ? foldSaleCount : saleCount;
        if (curSaleCount > 0)
        {
            GameObject dragObjSale = Instantiate(listPrefabs[4], scrollContent);
            listPoolObj.Add(dragObjSale);
        }
        for (int i = 0; i < listItems.Count; i++)
        {

            // The divider goes in before item saleCount, so it never appears when the list has
            // saleCount items or fewer.
            if (saleCount != 0 && i == saleCount)
            {
                // 大量折扣
                GameObject dragObjNoSale = Instantiate(listPrefabs[5], scrollContent);
                saleScrollValue = listPoolObj.Count - 1;
                listPoolObj.Add(dragObjNoSale);
            }

            GameObject dragObj = null;
            bool isShown = false;
            // IsFirstShown is an integer string; 1 keeps the item visible in folded mode.
            if (!string.IsNullOrEmpty(listItems[i].IsFirstShown))
            {
                isShown = Convert.ToBoolean(int.Parse(listItems[i].IsFirstShown));
            }
            // iapType must parse as an integer, or int.Parse throws and the build stops.
            IapType type = (IapType)int.Parse(listItems[i].iapType);

            switch (type)
            {
                case IapType.e_Normal:
                    if (!string.IsNullOrEmpty(listItems[i].isFestivalSale) && int.Parse(listItems[i].isFestivalSale) == 1)
                    {
                        dragObj = InstantiatePrefab(listPrefabs[7], scrollContent, isFold, isShown);
                    }
                    else
                    {
                        dragObj = InstantiatePrefab(listPrefabs[0], scrollContent, isFold, isShown);
                    }
                    break;
                case IapType.e_NoAds:
                    // The no-ads offer is left out once ads have been removed.
                    if (!AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd)
                    {
                        dragObj = InstantiatePrefab(listPrefabs[1], scrollContent, isFold, isShown);
                    }
                    break;
                case IapType.e_Promotion_1:
                case IapType.e_Promotion_2:
                case IapType.e_Promotion_3:
                    dragObj = InstantiatePrefab(listPrefabs[2], scrollContent, isFold, isShown);
                    break;
                case IapType.e_Promotion_4:
                case IapType.e_Promotion_5:
                case IapType.e_Promotion_6:
                    dragObj = InstantiatePrefab(listPrefabs[3], scrollContent, isFold, isShown);
                    break;
                case IapType.e_Subscription:
                    // 检查当前时间, 大逃杀期间不显示
                    if (!XUtils.IsValidDate(listItems[i].startTime) || !XUtils.IsValidDate(listItems[i].endTime))
                    {
                        break;
                    }
                    DateTime startTime = Convert.ToDateTime(listItems[i].startTime);
                    DateTime endTime = Convert.ToDateTime(listItems[i].endTime);
                    // The subscription row appears only when the current UTC time is outside the
                    // start-to-end window and the player is not subscribed; dates that fail
                    // validation skip it.
                    if (!(DateTime.UtcNow > startTime) || !(DateTime.UtcNow < endTime))
                    {
                        if (!AppFacade.Instance.GetDataManager().PlayerData.IsSubscription)
                        {
                            dragObj = InstantiatePrefab(listPrefabs[6], scrollContent, isFold, isShown);
                        }
                    }

                    break;
                case IapType.e_LimitSale:
                    // 限时折扣
                    break;

                default:
                    break;
            }
            // Items with no row (filtered out, folded away or of an unhandled type) take no pool
            // slot.
            if (dragObj == null)
            {
                continue;
            }
            listPoolObj.Add(dragObj);
            ShopBaseItem item = dragObj.GetComponent<ShopBaseItem>();
            if (item)
            {
                item.iapItem = listItems[i];
                int isNoAds = Convert.ToInt32(item.iapItem.isNoAds);
                // Marks the row as ad-free when the player has removed ads or the item's isNoAds
                // value is 0.
                item.isRemoveAds = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd || !Convert.ToBoolean(isNoAds);
                item.dialog = this;
            }

            // Resets the content to its anchored origin after every row that is added.
            scrollContent.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
        return saleScrollValue;
    }



    public override void StartLoading()
    {
        if (loadingObj != null)
        {
            loadingObj.SetActive(true);
        }
    }

    public override void StopLoading()
    {
        if (loadingObj != null)
        {
            loadingObj.SetActive(false);
        }
    }

    protected override void CloseByBackPress()
    {
        CloseButtonClick();
    }
    /// <summary>
    /// 关闭商城，视频可用时弹出奖励视频面板，否则加载奖励视频
    /// </summary>
    public void CloseButtonClick()
    {
        // 关闭弹框功能
        Close();

        // The reward video dialog replaces the closed store only when both the normal and the shop
        // video are available; otherwise a reward video load is started.
        bool normalVideo = AppFacade.Instance.GetAdManager().NormalVideoIsAvailable();
        bool coinVideo = AppFacade.Instance.GetAdManager().ShopVideoIsAvailable();

   
        if (normalVideo && coinVideo)
        {
            coinVideo = true;
            DialogController.instance.ShowDialog(DialogType.RewardVideoDialog, DialogShow.REPLACE_CURRENT, null);
        }
        else
        {
            AppFacade.Instance.GetAdManager().LoadRewardVideo();
        }

        Debug.LogError("close button click logic");
    }

    #region Close Logic
    public override void Close()
    {
        base.Close();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
    }

    /// <summary>
    /// Drops folding: rebuilds every item, restarts the auto scroll and fires the showMore animator
    /// trigger.
    /// </summary>
    void ShowMoreOffers()
    {
        Build(false);
        StartCoroutine(AutoMove());
        moreOfferButton.gameObject.SetActive(false);
        anim.SetTrigger("showMore");
    }
    #endregion

    void TriggerRubyAni()
    {
        RubyBalanceAni.SetTrigger("Shake");
    }

    IEnumerator AutoMove()
    {
        // Waits one fixed step so the new rows are laid out before the content and viewport
        // heights are compared.
        yield return new WaitForFixedUpdate();
        if (scrollRect.content.rect.height > scrollRect.viewport.rect.height)
        {
            // Scrolls only when the content is taller than the viewport. The delay equals the show
            // clip's length, so the scroll starts once that clip has played.
            tweener = scrollContent.DOLocalMoveY(0, scrollMoveDuration).SetEase(easeCurve).SetDelay(dialogShowClip.length);
        }
    }

    /// <summary>
    /// Folded: only first-shown items get an instance and the rest return null. Unfolded: every
    /// item gets one.
    /// </summary>
    GameObject InstantiatePrefab(GameObject prefab, Transform parent, bool isFold, bool isShown)
    {
        if (isFold)
        {
            if (isShown)
            {
                return Instantiate(prefab, parent);
            }
        }
        else
        {
            return Instantiate(prefab, parent);
        }
        return null;
    }

    protected override void Update()
    {
        // Any key or mouse button press stops the auto scroll where it is.
        if (Input.anyKeyDown)
        {
            if (tweener != null)
            {
                tweener.Kill(false);
            }
        }
        base.Update();
    }
}
