/*
 * The UI that lives across scenes: the loading transitions, the settings panel, the dialog mask
 * sprites, the flags that tell the other screens what is showing, and the coin and heart flights.
 * A coin flight credits its coins when it arrives; a heart flight that adds lives first pays its
 * coin cost and adds the lives on arrival; a heart flight that spends one takes the life at once.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class StaticUI : MonoSingleton<StaticUI>
{
    private const float FLY_TIME = 0.8f;

    public LoadingScript loadingScript;
    public ButterflyMapLoading butterflyMapLoading;
    public HalloweenMapLoading halloweenMapLoading;
    public SettingPanel settingPanel;

    public Sprite dialogMask;
    public Sprite originalMask;
    public Sprite exceptGameMask;

    /// <summary>
    /// Templates cloned for each flight; they stay hidden.
    /// </summary>
    public GameObject coinFlyTemplate;
    public GameObject heartFlyTemplate;
    /// <summary>
    /// Where coins fly to when they are credited.
    /// </summary>
    public Transform coinTarget;

    [NonSerialized] public bool isWinDialogShowing;
    [NonSerialized] public bool isMapSidebarShowing;
    [NonSerialized] public bool isDialogInClosing;
    [NonSerialized] public bool isUserGuideShowing;
    [NonSerialized] public bool isMapDailyShowing;
    [NonSerialized] public bool isSpecialHintShowing;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        coinFlyTemplate.SetActive(false);
        heartFlyTemplate.SetActive(false);
    }

    public void ShowSetting(bool show, bool immediate = false)
    {
        settingPanel.ShowOrHide(show, immediate);
    }

    /// <summary>
    /// Flies coins from a world position to the balance and credits them there; then calls
    /// onArrive.
    /// </summary>
    public void CoinsFly(Vector3 from, int coins = 0, Action onArrive = null)
    {
        Sound.instance.Play(Sound.Others.GetCoin);
        Fly(coinFlyTemplate, from, coinTarget.position, () =>
        {
            if (coins > 0)
            {
                AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(coins);
            }
            if (onArrive != null)
            {
                onArrive();
            }
        });
    }

    /// <summary>
    /// Buys addNum lives for cost coins: the coins go at once, the lives when the heart arrives.
    /// </summary>
    public void HeartFly(Vector3 from, Vector3 to, int cost, int addNum)
    {
        if (cost > 0)
        {
            AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(cost);
        }
        Fly(heartFlyTemplate, from, to, () =>
        {
            AppFacade.Instance.GetDataManager().PlayerData.LifeCount += addNum;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.LifeCountChange);
        });
    }

    /// <summary>
    /// Spends one life on a retry; the heart flies away from the life display.
    /// </summary>
    public void SubHeartFly(Vector3 from, Vector3 to, Action onArrive)
    {
        AppFacade.Instance.GetDataManager().PlayerData.LifeCount--;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.LifeCountChange);
        Fly(heartFlyTemplate, from, to, onArrive);
    }

    private void Fly(GameObject template, Vector3 from, Vector3 to, Action onArrive)
    {
        GameObject flyer = Instantiate(template, transform);
        flyer.transform.position = from;
        flyer.SetActive(true);
        flyer.transform.DOMove(to, FLY_TIME).OnComplete(() =>
        {
            Destroy(flyer);
            if (onArrive != null)
            {
                onArrive();
            }
        });
    }
}
