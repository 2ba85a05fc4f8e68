/*
 * One day cell of the daily sign-in grid, driven by a DailySignController. Init sets the day
 * number, builds one gift icon for each positive reward in the config, and marks special days.
 * SetState switches the visuals and calls back to the parent for the current gift position and
 * today's image. OnClaim opens the reward dialog, grants the rewards to the data managers and
 * records statistics, using the parent's ShowGetGiftAnim as the dialog's close callback. Between
 * Start and OnDestroy, the item follows the particle-visibility event that the activity dialogs
 * raise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EventUtil;
using UnityEngine.Events;

public class DailySignItem : MonoBehaviour
{
    // Hint3Lock根节点，里边的Character节点会实例化一下
    public GameObject GiftHint3Lock;
    // 代表多次提示类型的节点，会动态添加
    public GameObject IconNumPrefab;
    // 代表限时特效的节点，会动态添加
    public GameObject IconSalePrefab;
    // 金币图标
    public Sprite GiftCoins;
    // 转盘图标
    public Sprite GiftWheel;
    // 提示1图标
    public Sprite GiftHint1;
    // 提示2图标
    public Sprite GiftHint2;
    // 提示3图标
    public Sprite GiftHint3;
    // 已领取的节点
    public Image Claimed;
    // 倒计时Text
    public Text Countdown;
    // 占空间的整体节点
    public Button WholeItem;

    public Image background;

    public Image dayBackground;

    public Text DayTitle;

    public Text DayNumber;

    public GameObject GiftContainer;

    private DailySignController Parent;

    private UserConfigDailyGiftItem ConfigDataItem;

    /// <summary>
    /// Zero-based; the visible day number is dayIndex + 1.
    /// </summary>
    public int dayIndex = 0; // 第几个节点

    /// <summary>
    /// Set only when the config has Hint3Unlock; stopped, destroyed and nulled once the item
    /// reaches the claimed state.
    /// </summary>
    private ParticleSystem Hint3UnlockParticleSystem;

    public GameObject SpecialDayBG;

    public GameObject TodayTag;

    public Transform TodayTagContainer;

    public GameObject TodayStar;

    /// <summary>
    /// Holds the last state passed to SetState.
    /// </summary>
    public SignItemState itemState;

    [SerializeField] private GameObject Tomorrowtag;

    [SerializeField] private GameObject TodayImage;

    [SerializeField] private Text SevenText;

    [SerializeField] private Text SevenDayText;

    [SerializeField] private Image SevenImage;

    void Start()
    {
        // Paired with the removal in OnDestroy, so the dispatcher drops this handler when the item
        // is destroyed.
        EventDispatcher.AddEventListener<bool>(GlobalEvents.DailySignParticleSystemVisible, OnParticleSystemChange);
    }
    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<bool>(GlobalEvents.DailySignParticleSystemVisible, OnParticleSystemChange);
    }

    /// <summary>
    /// Toggles the hint-3 lock particles, and toggles the today star only while TodayTag is active,
    /// so a cell that is not today never shows the star.
    /// </summary>
    void OnParticleSystemChange(bool bShow)
    {
        if (Hint3UnlockParticleSystem != null)
        {
            Hint3UnlockParticleSystem.gameObject.SetActive(bShow);
        }
        if (TodayTag.activeSelf)
        {
            TodayStar.SetActive(bShow);
        } 
    }

    /// <summary>
    /// 初始化Item，包括区分 + 标志，显示节点和内容
    /// </summary>
    /// <param name="parent">DailySignController</param>
    /// <param name="itemIndex">第几个节点</param>
    /// <param name="configItem">当天的奖励配置</param>
    /// <param name="allDays">总天数</param>
    public void Init(DailySignController parent, int itemIndex, UserConfigDailyGiftItem configItem, int allDays)
    {
        Parent = parent;
        dayIndex = itemIndex;
        // Concatenation with string.Empty converts the number; itemIndex 0 shows "1".
        DayNumber.text = string.Empty + (itemIndex + 1);

        InitItemWithConfig(configItem);
        SpecialDayBG.SetActive(false);

        // Indexes 6, 13 and 20 are days 7, 14 and 21, and allDays - 1 is the last day; with
        // allDays 30, the fourth special cell is index 29.
        if (itemIndex == 6 || itemIndex == 13 || itemIndex == 20 || itemIndex == allDays -1)
        { 
            SpecialDayBG.SetActive(true);
        }

        // Every seventh day (indexes 6, 13, 20, 27…) gets the seven-day colours. Clearing the
        // dayBackground reference leaves the Image in place but makes SetState skip its
        // recolouring for this cell.
        if ((itemIndex + 1) % 7 == 0) {
            if (dayBackground) {
                dayBackground = null;
            }
            SetSevenEffect();
        }
    }

    /// <summary>
    /// Icons are created in a fixed order: hint-3 lock, coins, wheel, hints 1 to 3, then hint 1 to
    /// 3 sale durations. They are parented in that order, so GiftContainer lays them out that way.
    /// A zero or negative amount adds no icon. Each call appends icons and listeners; nothing here
    /// removes earlier ones.
    /// </summary>
    public void InitItemWithConfig(UserConfigDailyGiftItem configItem)
    {
        List<GameObject> iconList = new List<GameObject>();
        ConfigDataItem = configItem;
        if (ConfigDataItem.Hint3Unlock)
        {
            GameObject GO = Instantiate(GiftHint3Lock);
            // Kept so OnParticleSystemChange can toggle it and SetState can destroy it on claim.
            Hint3UnlockParticleSystem = GO.GetComponentInChildren<ParticleSystem>();
            iconList.Add(GO);
            // Clicking the cell opens the multi-hint guide until the claimed state removes all
            // listeners.
            WholeItem.onClick.AddListener(delegate
            {
                DialogController.instance.ShowDialog(DialogType.MultiHintGuideDialog, null);
            });
        }
        if (configItem.Coins > 0)
        {
            GameObject GO = Instantiate(IconNumPrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftCoins);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Coins);
            iconList.Add(GO);
        }
        if (configItem.WheelTimes > 0)
        {
            GameObject GO = Instantiate(IconNumPrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftWheel);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.WheelTimes);
            iconList.Add(GO);
        }
        if (configItem.Hint1Count > 0)
        {
            GameObject GO = Instantiate(IconNumPrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Hint1Count);
            iconList.Add(GO);
        }
        if (configItem.Hint2Count > 0)
        {
            GameObject GO = Instantiate(IconNumPrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Hint2Count);
            iconList.Add(GO);
        }
        if (configItem.Hint3Count > 0)
        {
            GameObject GO = Instantiate(IconNumPrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Hint3Count);
            iconList.Add(GO);
        }
        // Sale entries use the sale prefab and pass the duration in as their count.
        if (configItem.Hint1SaleDuration > 0)
        {
            GameObject GO = Instantiate(IconSalePrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Hint1SaleDuration);
            iconList.Add(GO);
        }
        if (configItem.Hint2SaleDuration > 0)
        {
            GameObject GO = Instantiate(IconSalePrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Hint2SaleDuration);
            iconList.Add(GO);
        }
        if (configItem.Hint3SaleDuration > 0)
        {
            GameObject GO = Instantiate(IconSalePrefab);
            GO.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
            GO.GetComponent<DailySignChildGift>().SetCount(configItem.Hint3SaleDuration);
            iconList.Add(GO);
        }

        foreach (GameObject tempObject in iconList)
        {
            // worldPositionStays false keeps the prefab's local layout values under GiftContainer
            // instead of preserving its world position.
            tempObject.GetComponent<Transform>().SetParent(GiftContainer.GetComponent<Transform>(), false);
        }
    }

    /// <summary>
    /// 用于设置Item状态
    /// </summary>
    /// <param name="itemState">SignItemState</param>
    public void SetState(SignItemState itemState)
    {
        this.itemState = itemState;
        if (TodayTag != null)
        {
            if (itemState == SignItemState.to_claim)
            {
                TodayTag.SetActive(true);
                background.color = new Color(255f / 255, 241f / 255, 174f / 255);
                if (dayBackground) {
                    dayBackground.color = new Color(250 / 255f, 211 / 255f, 126 / 255f);
                }
            }
            else
            {
                TodayTag.SetActive(false);
                background.color = new Color(243f / 255, 250f / 255, 247f / 255);
                if (dayBackground) {
                    dayBackground.color = new Color(201 / 255f, 239 / 255f, 226 / 255f);
                }
            }
        }

        switch (itemState)
        {
            case SignItemState.claimed:
                if (Claimed)
                {
                    Claimed.gameObject.SetActive(true);
                }
                if (Countdown)
                {
                    Countdown.gameObject.SetActive(false);
                }
                // On claim, the hint-3 particles are stopped and destroyed, and the field is
                // nulled so the visibility handler skips it. RemoveAllListeners drops the runtime
                // guide-dialog listener added in InitItemWithConfig.
                if (ConfigDataItem.Hint3Unlock)
                {
                    if (Hint3UnlockParticleSystem != null)
                    {
                        Hint3UnlockParticleSystem.Stop();
                        Destroy(Hint3UnlockParticleSystem.gameObject);
                        Hint3UnlockParticleSystem = null;
                    }
                    WholeItem.onClick.RemoveAllListeners();
                }
                break;
            case SignItemState.to_claim:
                // Unlike claimed and none, to_claim and wait_claim use Claimed and Countdown
                // without null checks, so both must be assigned for these states.
                Claimed.gameObject.SetActive(false);
                Countdown.gameObject.SetActive(false);
                
                // Tells the parent that this cell is the one to claim now.
                Parent.SetCurrentGiftPosition(this);
                break;
            case SignItemState.wait_claim:
                Claimed.gameObject.SetActive(false);
                // Waiting for the next day: the countdown is shown, the tomorrow tag is set, and
                // dayIndex is passed to Parent.SetTodayImage.
                Countdown.gameObject.SetActive(true);
                SetTomorrowTag();
                ParentChangeToday();
                break;
            case SignItemState.none:
            default:
                if (Claimed)
                {
                    Claimed.gameObject.SetActive(false);
                }
                if (Countdown)
                {
                    Countdown.gameObject.SetActive(false);
                }
                break;
        }
    }
    /// <summary>
    /// 播放领取动画
    /// </summary>
    public void ShowGetGiftAnim()
    {
        SetState(SignItemState.claimed);
    }

    public void SetTomorrowTag()
    {
        Tomorrowtag.SetActive(true);
    }

    public void SetTodayImage()
    {
        TodayImage.SetActive(true);
    }


    public void ParentChangeToday()
    {
        Parent.SetTodayImage(dayIndex);
    }

    /// <summary>
    /// 每秒调用一次，用于刷新Item上倒计时显示
    /// </summary>
    /// <param name="timeSpan">剩余时间TimeSpan对象，格式为HH:mm:ss</param>
    public void UpdateCountdown(System.TimeSpan timeSpan)
    {
        if (Countdown != null)
        {
            Countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }

    /// <summary>
    /// 点击领取当天奖励
    /// </summary>
    public void OnClaim()
    {
        Dictionary<string, string> d = new Dictionary<string, string>();
        // Hint3Unlock items use the parent's Hint3UnlockDialog prefab, read as DailyGiftDialog,
        // and also unlock the multi hint and add three multi-hint uses. Other items use the
        // GiftDialog prefab.
        if (ConfigDataItem.Hint3Unlock)
        {
            GameObject GO = Instantiate(Parent.Hint3UnlockDialog);
            DailyGiftDialog dialog = GO.GetComponent<DailyGiftDialog>();
            // The day is passed as a one-based string, so dayIndex 6 sends "7".
            dialog.ShowGift(Parent, ConfigDataItem, (dayIndex + 1).ToString(), Parent.ShowGetGiftAnim);
            d.Add("Hint3Unlock", "true");

            AppFacade.Instance.GetDataManager().SkillData.UnlockMultiHint();
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(3);
        }
        else
        {
            GameObject GO = Instantiate(Parent.GiftDialog);
            DailyGiftClaimDialog dialog = GO.GetComponent<DailyGiftClaimDialog>();
            dialog.ShowGift(Parent, ConfigDataItem, (dayIndex + 1).ToString(), Parent.ShowGetGiftAnim);
        }

        if (ConfigDataItem.Coins > 0)
        {
            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(ConfigDataItem.Coins);
            d.Add("gold", string.Empty + ConfigDataItem.Coins);
        }
        // Wheel times are only recorded in the dictionary; nothing in this method grants them.
        if (ConfigDataItem.WheelTimes > 0)
        {
            d.Add("turntable", string.Empty + ConfigDataItem.WheelTimes);
        }
        if (ConfigDataItem.Hint1Count > 0)
        {
            d.Add("hint1", string.Empty + ConfigDataItem.Hint1Count);
            AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(ConfigDataItem.Hint1Count);
        }
        if (ConfigDataItem.Hint2Count > 0)
        {
            d.Add("hint2", string.Empty + ConfigDataItem.Hint2Count);
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(ConfigDataItem.Hint2Count);
        }
        if (ConfigDataItem.Hint3Count > 0)
        {
            d.Add("hint3", string.Empty + ConfigDataItem.Hint3Count);
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(ConfigDataItem.Hint3Count);
        }
        if (ConfigDataItem.Hint1SaleDuration > 0)
        {
            d.Add("hint1sale", string.Empty + ConfigDataItem.Hint1SaleDuration);
            AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(0, ConfigDataItem.Hint1SaleDuration);
        }
        if (ConfigDataItem.Hint2SaleDuration > 0)
        {
            d.Add("hint2sale", string.Empty + ConfigDataItem.Hint2SaleDuration);
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintHalfTime(0, ConfigDataItem.Hint2SaleDuration);
        }
        if (ConfigDataItem.Hint3SaleDuration > 0)
        {
            d.Add("hint3sale", string.Empty + ConfigDataItem.Hint3SaleDuration);
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintHalfTime(0, ConfigDataItem.Hint3SaleDuration);
        }

        Sound.instance.Play(Sound.Others.SignClaim);
        
        // Statistics receive the three hint counts and the coins; sale durations and wheel times
        // are not passed.
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.daily_sign, ConfigDataItem.Hint1Count, ConfigDataItem.Hint2Count, ConfigDataItem.Hint3Count, ConfigDataItem.Coins);
    }

    /// <summary>
    /// Colours for every seventh day. Alpha 139 of 255 makes them partly transparent, and each
    /// target is optional.
    /// </summary>
    private void SetSevenEffect() {
        if (SevenImage) {
            SevenImage.color = new Color32(211,200,243,139);
        }
        
        if (SevenDayText) {
            SevenDayText.color = new Color32(63,0,234,139);
        }

        if (SevenText) {
            SevenText.color = new Color32(63,0,234,139);
        }
    }
}
