/*
 * Presents a gift-box reward or an unlock notice, animates the box opening and grants the rewards
 * when the dialog is closed. ShowButterflyGift builds icons from the config item, places the first
 * two, picks the normal or last-day box art, shows the dialog and starts ShowBoxAni and SendEvent;
 * ShowButterflyUnlock places one prefab and starts ShowGiftAni. Each of these two coroutines ends
 * by setting isAniFinished, and Close ignores calls until then. A completed Close invokes doClaim,
 * which ShowButterflyGift points at ClaimButterflyGift so coins, hints and sale time are added
 * through the data manager.
 */
using System.Collections;
using System.Collections.Generic;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class
    GiftShowDialog : Dialog
{
    [Header("ButterflyGiftDialog数据")] public GameObject IconNumPrefab;
    public GameObject IconSalePrefab;
    public GameObject ButterflyPrefab;
    public Sprite GiftCoins;
    public Sprite GiftHint1;
    public Sprite GiftHint2;
    public Sprite GiftHint3;
    public GameObject GiftBox1;
    public GameObject GiftBox2;
    public GameObject GiftBoxLast1;
    public GameObject GiftBoxLast2;
    public Animator GiftBoxOpenAni;
    public GameObject GiftBoxStar;
    public GameObject GiftBoxLastStar;
    public GameObject GiftContainerOne;
    public GameObject GiftContainerTwo1;
    public GameObject GiftContainerTwo2;
    public GameObject giftBgOne;
    public GameObject giftBgTwo;
    public Text titleText;
    public Text contentText;
    public Text buttonText;

    /// <summary>
    /// Kept so ClaimButterflyGift grants the same values that were displayed.
    /// </summary>
    private ButterFlyGiftItem giftItem;
    /// <summary>
    /// Assigned only in ShowButterflyGift; on a new instance the unlock path leaves it null, so
    /// closing that dialog grants nothing.
    /// </summary>
    private System.Action doClaim;
    /// <summary>
    /// Gate for Close: cleared when a show starts, set at the end of the entrance coroutine and
    /// cleared again on a successful Close.
    /// </summary>
    private bool isAniFinished;

    /// <summary>
    /// Only the first two non-zero rewards are shown, in a fixed order: coins, hint counts, then
    /// hint sale durations. With zero entries, configs[1] below throws. With more than two, the
    /// extra icons are instantiated and then destroyed.
    /// </summary>
    public virtual void ShowButterflyGift(ButterFlyGiftItem configItem, bool isLast = false)
    {
        titleText.text = Language.Get("Gift_Box_Title2");
        contentText.text = Language.Get("Gift_Box_Des2");
        // The gift description gets its text but stays hidden; ShowButterflyUnlock sets the text
        // without changing its visibility.
        contentText.gameObject.SetActive(false);
        giftItem = configItem;

        // Order is fixed: coins, the three hint counts, then the three sale durations; there is no
        // wheel entry here. Example: Coins 50 and Hint1SaleDuration 30 put the coin icon in the
        // first slot and the sale icon in the second.
        List<GameObject> configs = new List<GameObject>();
        //金币
        if (configItem.Coins > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftCoins);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Coins);
            configs.Add(newItem);
        }

        if (configItem.Hint1Count > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint1Count);
            configs.Add(newItem);
        }
        if (configItem.Hint2Count > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint2Count);
            configs.Add(newItem);
        }
        if (configItem.Hint3Count > 0)
        {
            GameObject newItem = Instantiate(IconNumPrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint3Count);
            configs.Add(newItem);
        }
        if (configItem.Hint1SaleDuration > 0)
        {
            GameObject newItem = Instantiate(IconSalePrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint1);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint1SaleDuration);
            configs.Add(newItem);
        }
        if (configItem.Hint2SaleDuration > 0)
        {
            GameObject newItem = Instantiate(IconSalePrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint2);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint2SaleDuration);
            configs.Add(newItem);
        }
        if (configItem.Hint3SaleDuration > 0)
        {
            GameObject newItem = Instantiate(IconSalePrefab);
            newItem.GetComponent<DailySignChildGift>().SetIcon(GiftHint3);
            newItem.GetComponent<DailySignChildGift>().SetCount(configItem.Hint3SaleDuration);
            configs.Add(newItem);
        }

        if (giftBgOne != null)
        {
            giftBgOne.SetActive(false);
        }

        if (giftBgTwo != null)
        {
            giftBgTwo.SetActive(false);
        }

        if (configs.Count == 1)
        {
            configs[0].GetComponent<Transform>().SetParent(GiftContainerOne.GetComponent<Transform>(), false);
        }
        else
        {
            // Icons from index 2 on are destroyed, so only the first two are ever visible.
            configs[0].GetComponent<Transform>().SetParent(GiftContainerTwo1.GetComponent<Transform>(), false);
            configs[1].GetComponent<Transform>().SetParent(GiftContainerTwo2.GetComponent<Transform>(), false);
            for (int i = 2; i < configs.Count; i++)
            {
                Destroy(configs[i]);
            }
        }
        
        //设置一般模式 或者 活动最后一天模式下的gift box
        if (isLast)
        {
            GiftBox1.SetActive(false);
            GiftBox2.SetActive(false);
            GiftBoxLast1.SetActive(true);
            GiftBoxLast2.SetActive(true);
        }
        else
        {
            GiftBox1.SetActive(true);
            GiftBox2.SetActive(true);
            GiftBoxLast1.SetActive(false);
            GiftBoxLast2.SetActive(false);
        }
       GiftBoxStar.SetActive(false); 
       GiftBoxLastStar.SetActive(false); 
       // Close calls this only once the animation has finished.
       doClaim = ClaimButterflyGift;
       // Reset so Close is blocked until ShowBoxAni completes.
       isAniFinished = false;
       Show();
       StartCoroutine(ShowBoxAni(isLast, configs.Count));
       // SendEvent runs alongside ShowBoxAni on its own timer.
       StartCoroutine(SendEvent());
       EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
    }

    IEnumerator ShowBoxAni(bool isLast, int giftCount)
    {
        // Timeline from Show: box animator and star at 0.5 s, background scale-in at 1.5 s over
        // 0.5 s, container reset at 1.6 s, and Close allowed at 2.6 s.
        yield return new WaitForSeconds(0.5f);
        // Enabling the Animator here is what starts the box open animation.
        GiftBoxOpenAni.enabled = true;
        if (isLast)
        {
           GiftBoxLastStar.SetActive(true); 
        }
        else
        {
            GiftBoxStar.SetActive(true);
        }
        yield return new WaitForSeconds(1.0f);
        // Only counts of exactly 1 or 2 animate a background.
        if (giftCount == 1 && giftBgOne != null) //1 gift
        {
            giftBgOne.transform.localScale = Vector3.zero;
            giftBgOne.SetActive(true);
            giftBgOne.transform.DOScale(Vector3.one, 0.5f);
        }
        else if (giftCount == 2 && giftBgTwo != null) //2 gift
        {
            giftBgTwo.transform.localScale = Vector3.zero;
            giftBgTwo.SetActive(true);
            giftBgTwo.transform.DOScale(Vector3.one, 0.5f);
        }
        yield return new WaitForSeconds(0.1f);
        //为了解决star item动画不显示的问题，重置gift container
        GiftContainerOne.SetActive(false);
        GiftContainerOne.SetActive(true);
        GiftContainerTwo1.SetActive(false);
        GiftContainerTwo1.SetActive(true);
        GiftContainerTwo2.SetActive(false);
        GiftContainerTwo2.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        isAniFinished = true;
    }
    
    IEnumerator SendEvent()
    {
        // The event is sent only if IsShowing still reports the dialog as open after the 1.5
        // second wait.
        yield return new WaitForSeconds(1.5f);
        if (IsShowing())
        {
            EventDispatcher.TriggerEvent("BoxGiftClaimed");
        }
    }

    public override void RefreshData()
    {
        base.RefreshData();
    }
    
    public void ShowButterflyUnlock()
    {
        // The unlock path uses its own title and description keys; the gift icons and box objects
        // are left untouched.
        titleText.text = Language.Get("Gift_Box_Title1");
        contentText.text = Language.Get("Gift_Box_Des1");

        if (giftBgOne != null)
        {
            giftBgOne.SetActive(false);
        }

        if (giftBgTwo != null)
        {
            giftBgTwo.SetActive(false);
        }

        GameObject newItem = Instantiate(ButterflyPrefab);
        // Activating the copy makes it visible even if the prefab is saved inactive.
        newItem.SetActive(true);
        newItem.transform.SetParent(GiftContainerOne.transform, false);
        isAniFinished = false;
        Show();
        StartCoroutine(ShowGiftAni());
    }

    IEnumerator ShowGiftAni()
    {
        // Only giftBgOne is used, since the unlock shows a single prefab in GiftContainerOne.
        if (giftBgOne != null)
        {
            giftBgOne.transform.localScale = Vector3.zero;
            giftBgOne.SetActive(true);
            giftBgOne.transform.DOScale(Vector3.one, 0.2f);
        }

        yield return new WaitForSeconds(0.1f);
        //为了解决star item动画不显示的问题，重置gift container
        GiftContainerOne.SetActive(false);
        GiftContainerOne.SetActive(true);
        // Close becomes possible 1.1 seconds after ShowButterflyUnlock.
        yield return new WaitForSeconds(1.0f);
        isAniFinished = true;
    }
    
    private void RemoveChildren(GameObject parent)
    {
        for (int i = parent.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.transform.GetChild(i).gameObject);
        }
    }

    public override void Close()
    {
        // Early calls, such as a tap during the opening, return without closing and without
        // claiming.
        if (!isAniFinished)
        {
            return;
        }

        // Cleared before base.Close so a repeated call returns early and cannot run doClaim a
        // second time.
        isAniFinished = false;
        base.Close();
        if (doClaim != null)
        {
            doClaim();
        }
    }

    private void ClaimButterflyGift()
    {
        // Each reward is granted only when positive, which matches the icons that were built.
        if (giftItem.Coins > 0)
        {
            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(giftItem.Coins);
        }

        if (giftItem.Hint1Count > 0)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(giftItem.Hint1Count);
        }

        if (giftItem.Hint2Count > 0)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(giftItem.Hint2Count);
        }

        if (giftItem.Hint3Count > 0)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(giftItem.Hint3Count);
        }

        if (giftItem.Hint1SaleDuration > 0)
        {
            // Sale durations go to the half-time method for the matching hint type.
            AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(0, giftItem.Hint1SaleDuration);
        }

        if (giftItem.Hint2SaleDuration > 0)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintHalfTime(0, giftItem.Hint2SaleDuration);
        }

        if (giftItem.Hint3SaleDuration > 0)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintHalfTime(0, giftItem.Hint3SaleDuration);
        }
        
        // Statistics receive the three hint counts and the coins, zeros included; sale durations
        // are not recorded here.
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.butterfly_box, giftItem.Hint1Count, giftItem.Hint2Count, giftItem.Hint3Count, giftItem.Coins);
        // Called after every grant above has been applied.
        AppFacade.Instance.GetDataSyncManager().OnCompleteLevel();
    }
}
