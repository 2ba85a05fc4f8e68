/*
 * Runs the map's event button. Start subscribes to dispatcher events, reads the event count, and
 * writes the badge total after a short delay. The rotating activity images come from
 * CreatTurnImage, which runs on MapSliderButtonFlushedButtons or when EventWindowImageChange finds
 * the list empty. ChanedImage then steps through the list. The red dot shows only while hasredDot,
 * ShowRedDot and ShowRedDotWithDialog are all true. HalloweenSlideGuide shows the guide mask,
 * flies a particle along effectPath and then opens sidebar panel 7.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

public class EventWindow : EventQuestWindowParent {

    public GameObject ParticleObject;
    public DG.Tweening.DOTweenPath path;
    public GameObject GuideMask;

    public Text eventNumText;
    /// <summary>
    /// Set once in MakeWindowCircle from the event quest manager. Every badge refresh adds it.
    /// </summary>
    private int currentEventNums = 0;
    private List<Image> circleList = new List<Image>();
    public GameObject CircleItemGameObject;
    public GameObject CircleItemContent;
    public GameObject DailyGuide;
    private Dictionary<string, EventItem> currentItem;
    /// <summary>
    /// Index of the next image in Show_images. ChanedImage wraps it back to 0 when it runs past the
    /// end.
    /// </summary>
    private int currentImagePos;

    /// <summary>
    /// Cleared between ClickOn and ClickOff. ShowRedDotWithDialog follows the GlobalEvents.RedDot
    /// event.
    /// </summary>
    private bool ShowRedDot = true;
    private bool ShowRedDotWithDialog = true;

    private SlideCaseButton slideCaseButton;
    private List<string> Show_images = new List<string>();
    public Image ChangeImage;
    /// <summary>
    /// Start sets this from the unlock level and the daily play state. Each CreatTurnImage call
    /// overwrites it with the big-activity open flag.
    /// </summary>
    private bool hasredDot = false;
    [SerializeField]
    public GameObject RedDot;
    public Transform[] effectPath;
    private void Start()
    {
        ShinkAnimator = GetComponent<Animator>();
        // Every listener added here is removed in OnDestroy, so the two lists must be kept in
        // step.
        EventUtil.EventDispatcher.AddEventListener<bool>(GlobalEvents.RedDot, RedDotWithDialog);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.HalloweenSlideGuide, HalloweenSlideGuide);
        currentItem = AppFacade.Instance.GetEventQuestManager().GetCurrentItem();

        MakeWindowCircle();
        StartCoroutine(CreatWindowTips(0.02f));
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.ReflashTips, RefreshTips);

        slideCaseButton = GetComponent<SlideCaseButton>();
        if (slideCaseButton)
        {
            slideCaseButton.act_normal += Normal;
            slideCaseButton.act_onfouce+= OnActive;
        }
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.MapSliderButtonFlushedButtons, ReCreatImage);
        // Show_images is filled only by CreatTurnImage, which Start does not call. Until the list
        // is built, this returns without drawing.
        ChanedImage();
        hasredDot = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel >= Const.DailyUnlockLevel
                    && !DailySelectController.instance.getDailyPlayState();

        StartCoroutine(RedDotAnim());
    }

    private void ReCreatImage()
    {
        CreatTurnImage();
        ChanedImage();
        StartCoroutine(RedDotAnim());
    }

    int CreatTurnImage()
    {
        // The order in which images are added is the rotation order. The big-activity flag also
        // decides whether the red dot may show.
        Show_images.Clear();
        if (AppFacade.Instance.GetDataManager().BigActivitysdata.bigActivityOpen)
        {
            Show_images.Add("Halloween");
            hasredDot = true;
        }
        else
        {
            hasredDot = false;
        }
        if (HasSubscriptionItem())
        {
            Show_images.Add("Show_vip");
        }
        if (AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCoinItem)
        {
            Show_images.Add("Show_coin");
        }
        if (AppFacade.Instance.GetDataManager().CurrentActivityData.ShowLevelItem)
        {
            Show_images.Add("Show_level");
        }
        if (AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCombItem)
        {
            Show_images.Add("Show_comb");
        }
        return Show_images.Count;
    }

    void MakeWindowCircle()
    {
        currentEventNums= AppFacade.Instance.GetEventQuestManager().GetEventNum();
    }

    IEnumerator CreatWindowTips(float time)
    {
        yield return new WaitForSeconds(time);
        // Example: 2 events, 3 activities and an unlock level of 20 give a badge of "6". A level
        // of 15 or less adds nothing.
        int daily = 0;
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel > 15)
        {
            daily = 1;
        }
        eventNumText.text = (currentEventNums + AppFacade.Instance.GetDataManager().CurrentActivityData.ActivitysNum + daily)+ "";
        UpdateSymboState();
    }

    public void Click()
    {
        if (DailyGuide.activeInHierarchy)
        {
            DailyGuide.SetActive(false);
        }
        StartCoroutine(CreatWindowTips(1.0f));
    }

    void RefreshTips()
    {
        StartCoroutine(CreatWindowTips(0.2f));
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.ReflashTips, RefreshTips);
        EventUtil.EventDispatcher.RemoveEventListener<bool>(GlobalEvents.RedDot, RedDotWithDialog);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.MapSliderButtonFlushedButtons, ReCreatImage);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.HalloweenSlideGuide, HalloweenSlideGuide);
        if (slideCaseButton)
        {
            slideCaseButton.act_normal -= Normal;
            slideCaseButton.act_onfouce-= OnActive;
        }
    }

    /// <summary>
    /// Rebuilds the list when it is empty and loads the single image when there is exactly one. It
    /// returns true only when there are two or more images to rotate.
    /// </summary>
    public bool EventWindowImageChange()
    {
        if (Show_images.Count == 0)
        {
            CreatTurnImage();
            BetaLog.Log.Error("重新生成图片" + Show_images.Count, null);
        }
        if (Show_images.Count == 1)
        {
            LoadTargetImage();
        }
        return Show_images.Count > 1;
    }
    public void ChanedImage()
    {
        if (Show_images.Count == 0) return;
        string targetimg;
        // Example: with 3 images and currentImagePos 3, the index wraps to 0, the first image is
        // shown and the position becomes 1.
        if (Show_images.Count > currentImagePos)
        {
            targetimg = Show_images[currentImagePos];
            currentImagePos++;
        }
        else
        {
            currentImagePos = 0;
            targetimg = Show_images[currentImagePos];
            currentImagePos++;
        }
        // The asset is looked up at "Activitys/" plus the image name. A null texture keeps the
        // previous sprite.
        Texture2D tex = AppFacade.Instance.GetResourceManager().LoadLocalAsset<Texture2D>("Activitys/"+ targetimg, targetimg);
        if (tex != null)
        {
            // Each call builds a new sprite with a centred pivot, and SetNativeSize resizes the
            // Image to the texture.
            ChangeImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            ChangeImage.SetNativeSize();
        }
    }
    private void LoadTargetImage()
    {
        Texture2D tex = AppFacade.Instance.GetResourceManager().LoadLocalAsset<Texture2D>("Activitys/" + Show_images[0], Show_images[0]);
        if (tex != null)
        {
            ChangeImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            ChangeImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Colours the dot at pos blue and every other dot white. A pos outside the list leaves them
    /// all white.
    /// </summary>
    void SetWindowCircleColor(int pos)
    {
        for (int i = 0; i < circleList.Count; i++)
        {
            if (i == pos)
            {
                circleList[i].color = Color.blue;
            }
            else
            {
                circleList[i].color = Color.white;
            }
        }
    }

    public override bool HasFinishedItem()
    {
        return AppFacade.Instance.GetEventQuestManager().HasFinished_Event() > 0;
    }

    private bool HasSubscriptionItem()
    {
        UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        bool IsSubscription = AppFacade.Instance.GetDataManager().PlayerData.IsSubscription;
        // With no config or store, or for a player who already subscribes, no VIP image is
        // offered.
        if (config == null || config.IapStore == null || IsSubscription)
            return false;

        var returnResult = false;
        var cur_storeid = AppFacade.Instance.GetDataManager().ShopData.StoreId;

        var IaplistItem = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd
            ? config.IapStore.GetAttacthItems()
            : config.IapStore.GetNoAttatchItems();

        for (int i = 0; i < IaplistItem.Count; i++)
        {
            // iapType is a numeric string. Int32.Parse throws on anything else.
            IapType type = (IapType)Int32.Parse(IaplistItem[i].iapType);
            if (type != IapType.e_Subscription)
                continue;
            if (!XUtils.IsValidDate(IaplistItem[i].startTime) || !XUtils.IsValidDate(IaplistItem[i].endTime))
                continue;
            DateTime activityStartTime = Convert.ToDateTime(IaplistItem[i].startTime);
            DateTime activityEndTime = Convert.ToDateTime(IaplistItem[i].endTime);
            // Both ends of the window are exclusive against UtcNow. One matching subscription item
            // is enough to return true.
            if (DateTime.UtcNow > activityStartTime && DateTime.UtcNow < activityEndTime)
            {
                returnResult = true;
            }
        }

        return returnResult;
    }

    public IEnumerator RedDotAnim()
    {
        // Waits 1.5 s, then shows the dot only when both flags allow it. It never hides the dot.
        yield return new WaitForSeconds(1.5f);
        if (hasredDot && ShowRedDotWithDialog)
        {
            RedDot.SetActive(true);
        }
    }

    /// <summary>
    /// False hides the dot at once. True only sets the flag, and the dot comes back on the next
    /// RedDotAnim, ChangeImageEnd or ClickOff.
    /// </summary>
    private void RedDotWithDialog(bool show)
    {
        if (!show)
        {
            RedDot.SetActive(false);
        }
        ShowRedDotWithDialog = show;
    }

    public void ChangeImageStart()
    {
        RedDot.SetActive(false);
    }

    /// <summary>
    /// ChangeImageStart hides the dot during an image change. This brings it back only when all
    /// three flags allow it.
    /// </summary>
    public void ChangeImageEnd()
    {
        if (hasredDot && ShowRedDot && ShowRedDotWithDialog)
        {
            RedDot.SetActive(true);
        }
    }

    public void ClickOn()
    {
        ShowRedDot = false;
        RedDot.SetActive(false);
        GuideMask.SetActive(false);
    }

    public void ClickOff()
    {
        if (hasredDot && ShowRedDotWithDialog)
        {
            RedDot.SetActive(true);
        }
        ShowRedDot = true;
    }
    public void HalloweenSlideGuide()
    {
        GuideMask.SetActive(true);
        StartCoroutine(CloseEvent());
    }
    /// <summary>
    /// The particle follows effectPath over 0.4 s on a CatmullRom path with InQuart easing. The red
    /// dot turns on at 0.1 s, the particle hides at 0.9 s, and then the sidebar opens panel 7.
    /// </summary>
    private IEnumerator CloseEvent()
    {
        ParticleObject.SetActive(true);
        // Positions go into a three-slot array, so effectPath must hold no more than three
        // transforms. Any unfilled slots stay at Vector3.zero.
        Vector3[] vec3Array = new Vector3[3];
        for (int i = 0; i < effectPath.Length; i++)
        {
            vec3Array[i] = effectPath[i].position;
        }
        ParticleObject.transform.DOPath(vec3Array, 0.4f, PathType.CatmullRom).Play().SetEase(Ease.InQuart);
        yield return new WaitForSeconds(0.1f);
        RedDot.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        ParticleObject.SetActive(false);
        MapSidebar mapsliderbar = FindObjectOfType<MapSidebar>();
        if (mapsliderbar)
        {
            mapsliderbar.ShowPanel(7);
        }
    }
}
