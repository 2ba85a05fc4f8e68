/*
 * Runs the level-complete screen from Start. Start picks which next button to show, adds this
 * level's score to the running total, ranks the player among friends, and starts the
 * AppearProgress coroutine. That coroutine fades the parts in one after another and finally
 * reveals the next button. oldScore and newScore are shared state: WinScoreCalculate sets them,
 * DoFriendsAnimator compares friends against them, and DoProgressBarIncrease tweens oldScore up to
 * newScore. NextClick either flies coins to the shop icon and then loads Map, or syncs progress,
 * shows an interstitial and loads PlayScene.
 */
using BetaLog;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Log = BetaLog.Log;

public class WinDialog : MonoBehaviour
{
    public Animator anim;
    public AnimationClip hidingAnimation;
    public DialogType dialogType;

    /// <summary>
    /// Guards Close so the hide step starts at most once; in this class only BaseStart sets it to
    /// true.
    /// </summary>
    bool isShowing;
    AnimatorStateInfo info;

    [Space]
    public Text textProgerss;
    public Text worldnameText;
    public Text subWorldText;
    public Text videoCoinsText;

    public Transform SingleNextButtonCoins;
    public Transform ButtonGroupCoins;

    public Text NextText;
    public float minVal;
    public float maxVal = 1.0f;

    public GameObject[] shouldHide;

    public Animator ani;
    public Animator nextButtonAni;
    public winFriendComp _winFriendComp;

    public GameObject rubyFly;
    public GameAniComp _gameAniComp;

    public GameObject winFlowerPar;
    public UnityEngine.UI.Button rubyButton;
    public GameObject NextButton;
    public GameObject NextVideoButtonGroup;

    [Header("通关次序出现UI引用")]
    public CanvasGroup winLevel;
    public CanvasGroup winScore;
    public CanvasGroup winCoreImage;
    public CanvasGroup winNextButton;
    public CanvasGroup fbRegionPart;
    /// <summary>
    /// Both static flags steer CheckUnlock, WinScoreCalculate, NextClick and CoinsFly. Nothing in
    /// this class assigns them, so they must hold the right values before Start runs.
    /// </summary>
    public static bool isLastLevel = false;
    public static bool isSubWorldLastLevel = false;
    public Button Btn_Next;
    public Button Btn_GroupNext;
    public Button Btn_Video;

    int numLevels;
    int world;
    int subWorld;

    int startPercent;
    const string WIN_ACTION_NAME = "win_rewarded_video";
    private int startScore;
    private int endScore;
    public Text TotalText;
    /// <summary>
    /// oldScore starts as the total before this level and is later tweened toward newScore, the
    /// total after this level. DoFriendsAnimator reads both before the tween changes oldScore.
    /// </summary>
    private int oldScore;
    private int newScore;

    void Start()
    {
        if (Camera.main)
        {
            // Gives the canvas the camera tagged MainCamera to render and raycast with; this is
            // skipped when no such camera exists.
            GetComponent<Canvas>().worldCamera = Camera.main;
        }

        anim.SetTrigger("show");
        BaseStart();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ComboStateShow, false, 0);
        // The order matters. CheckUnlock's counter coroutine waits 2.1 s before it reads the
        // scores, and WinScoreCalculate must run before DoFriendsAnimator, which compares friends
        // against the two totals.
        CheckUnlock();
        WinScoreCalculate();
        DoFriendsAnimator();
        StartCoroutine(AppearProgress());
        WinDataCollect();
        Sound.instance.Play(Sound.Others.PanelShow);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PiggyBankFinish, OnPiggyBankFinish);

        // If any link in the config chain is missing, Start stops here: videoCoinsText is left
        // unchanged and the activity check is skipped, but everything above has already run.
        if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData == null)
        {
            return;
        }
        if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig == null)
        {
            return;
        }
        if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.SubworldRewardVideoConfig == null)
        {
            return;
        }
        int coins = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.SubworldRewardVideoConfig.RewardCoin;
        bool isHasHintDoub = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;

        // The shown reward is either multiplied by the integer HintDouble or scaled by the economy
        // ratio and rounded. RewardCoin 30 with HintDouble 2 shows 60, and 30 with ratio 1.5 shows
        // 45.
        if (isHasHintDoub)
        {
            coins *= AppFacade.Instance.GetDataManager().BusinessData.HintDouble;
        }
        else
        {
            float economicRatio = AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio;
            coins = Mathf.RoundToInt(coins * economicRatio);
        }

        videoCoinsText.text = coins.ToString();

        if (AppFacade.Instance.GetDataManager().BigActivitysdata != null)
        {
            AppFacade.Instance.GetDataManager().BigActivitysdata.LevelPassCheckActivity();
        }
    }

    void OnDestroy()
    {
        // Removes the listener added in Start, so the dispatcher keeps no reference to a destroyed
        // dialog.
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PiggyBankFinish, OnPiggyBankFinish);
    }

    void BaseStart()
    {
        isShowing = true;
    }



    void UpdateFBData()
    {
        // Pushes the player's data only when both the Facebook and Firebase logins are active and
        // a Facebook user ID is known. The player's entry is removed from the friend list by ID
        // and then added back.
        if (Facebook.Unity.FB.IsLoggedIn && AppFacade.Instance.GetFireBaseManager().isLogIn)
        {
            //把FB头像、名字、分数传给FB
            if (AppFacade.Instance.GetDataManager().FireBaseData.FBUserID == string.Empty || AppFacade.Instance.GetDataManager().FireBaseData.FBUserID == string.Empty ||
                AppFacade.Instance.GetDataManager().FireBaseData.FBUserID == null)
            {
                return;
            }

            AppFacade.Instance.GetFireBaseManager().UploadMyData(null);
            FaceBookManager.RemoveFriendItem(AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
            AppFacade.Instance.GetFireBaseManager().AddMyItem2FriendList();
        }
    }

    /// <summary>
    /// Builds the level label and books the score. The label normally shows CurrentAbsLevel minus
    /// one, so 42 shows Level 41. It shows CurrentAbsLevel itself only when all levels are passed
    /// and this is not the last level of the last sub world.
    /// </summary>
    void WinScoreCalculate()
    {
        oldScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore;
        startScore = 0;
        endScore = AppFacade.Instance.GetDataManager().ScoreData.PlayerScore;
        if (AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
        {
            if (isSubWorldLastLevel && isLastLevel)
            {
                worldnameText.text = Language.Get("Common_Text_Level") + " " + (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel - 1);
            }
            else
            {
                worldnameText.text = Language.Get("Common_Text_Level") + " " + (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);
            }
        }
        else
        {
            worldnameText.text = Language.Get("Common_Text_Level") + " " + (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel - 1);
        }

        TotalText.text = oldScore + string.Empty;
        AppFacade.Instance.GetDataManager().RankData.Previouslevel++;
        // The chained assignment adds this level's PlayerScore to the saved total and keeps the
        // result as newScore: 1200 + 150 stores 1350. Because of this, and the Previouslevel
        // increment above, the method must run only once per win.
        newScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore += endScore;
        AppFacade.Instance.GetDataManager().RankData.UpLoadInfos(false);
    }

    private void WinDataCollect()
    {
        DateTime installTime = AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime;
        if (DateTime.Now < installTime.AddDays(7))
        {
            // Counts calendar days from install, starting at 1, so an install yesterday gives day
            // 2. Only wins within 7 days of the install time are recorded.
            int day = (DateTime.Now.Date - installTime.Date).Days + 1;
            PlayerInfoUtils.Set1stWeekPassLevel(day);
        }
        PlayerInfoUtils.SetPassLevelDay();
        if (AppFacade.Instance.GetDataManager().ProcessData.ActivityData != null)
        {
            AppFacade.Instance.GetDataManager().CurrentActivityData.ChangeActivityData(AppFacade.Instance.GetDataManager().ProcessData.ActivityData);
        }
    }

    /// <summary>
    /// Timeline: the level, score, core image and friends region fade in 0.1 s apart. The score
    /// block grows and the flowers start at about 1.0 s, and the shake and friend ranking start at
    /// about 1.92 s.
    /// </summary>
    IEnumerator AppearProgress()
    {
        // Read once here. A zero score skips the shake and shortens the wait before the next
        // button from 1.4 s to 0.5 s.
        int tempScore = AppFacade.Instance.GetDataManager().ScoreData.PlayerScore;
        winScore.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        yield return new WaitForSeconds(0.1f);
        winLevel.DOFade(1, 0.2f);

        yield return new WaitForSeconds(0.1f);
        winScore.DOFade(1, 0.2f);

        yield return new WaitForSeconds(0.1f);
        winCoreImage.DOFade(1, 0.2f);

        //fbRegionPart
        yield return new WaitForSeconds(0.1f);
        fbRegionPart.DOFade(1, 0.2f);

        yield return new WaitForSeconds(0.6f);
        winScore.transform.DOScale(1.4f, 0.2f);
        winFlowerPar.SetActive(true);

        yield return new WaitForSeconds(0.92f);

        //shake animator
        if (tempScore > 0)
        {
            ani.enabled = true;
            ani.SetTrigger("Shake");
        }

        //friend order animator
        _winFriendComp.StartOverAnimation();
        if (tempScore > 0)
        {
            yield return new WaitForSeconds(1.4f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        // When the account animation should play, the current level and score are stored before
        // the savings-bank dialog opens. Storing the level as AccountAnimationLevel restarts the
        // level interval that IsPlayPiggyBankAnimation checks.
        if (IsPlayPiggyBankAnimation())
        {
            int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
            AppFacade.Instance.GetDataManager().PiggyBankData.AccountAnimationLevel = level;
            AppFacade.Instance.GetDataManager().PiggyBankData.FlowerScore = tempScore;
            DialogController.instance.ShowDialog(DialogType.PiggyBankAccountDialog, DialogShow.REPLACE_CURRENT);
        }

        ShowWinDialog();
    }

    /// <summary>
    /// Each rank is one plus the number of other friends scoring strictly above the player. Friends
    /// at 500, 300 and 100, with an old total of 250 and a new total of 350, give ranks 3 and 2.
    /// </summary>
    void DoFriendsAnimator()
    {
        try
        {
            if (AppFacade.Instance.GetFireBaseManager().isLogIn == false && AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished == false)
            {
                return;
            }

            List<FBFriendItem> t_FBFriends = CUtils.GetOrderedFriends();
            List<FBFriendItem> friendList = new List<FBFriendItem>();
            foreach (FBFriendItem frendItem in t_FBFriends)
            {
                if (frendItem.id == AppFacade.Instance.GetDataManager().FireBaseData.FBUserID)
                {
                    continue;
                }
                friendList.Add(frendItem);
            }
            List<FBFriendItem> oldlist = friendList.FindAll(x => x.GetScore() > oldScore);
            List<FBFriendItem> newlist = friendList.FindAll(x => x.GetScore() > newScore);
            List<FBFriendItem> checkList = friendList.OrderBy(x => x.GetScore()).ToList();
            // With fewer than two other friends, the component gets rank 1 both times and no list.
            if (checkList.Count > 1)
            {
                _winFriendComp.StartFunc(oldlist.Count + 1, newlist.Count + 1, checkList);
            }
            else
            {
                _winFriendComp.StartFunc(1, 1, null);
            }
        }
        catch (Exception e)
        {
            _winFriendComp.gameObject.SetActive(false);
            Debug.LogError(e.StackTrace);
        }
    }

    /// <summary>
    /// On the last level of the last sub world, the video button group appears when a sub-world
    /// video is ready and levels remain. Otherwise the single coins button appears unless all
    /// levels are passed, and a rewarded video is preloaded.
    /// </summary>
    void CheckUnlock()
    {
        if (isSubWorldLastLevel && isLastLevel)
        {
            if (AppFacade.Instance.GetAdManager().SubWorldVideoIsAvailable() && !AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
            {
                NextVideoButtonGroup.SetActive(true);
                NextButton.SetActive(false);
            }
            else
            {
                if (!AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
                {
                    SingleNextButtonCoins.gameObject.SetActive(true);
                }
                AppFacade.Instance.GetAdManager().LoadRewardVideo();
            }
        }

        // isLastLevel on its own starts the total counter and adds one to the level activity
        // progress.
        if (isLastLevel)
        {
            StartCoroutine(DoProgressBarIncrease());
            AppFacade.Instance.GetDataManager().CurrentActivityData.PlayerIncreaseActivityProgress(ActivityEnum.Level, 1);
        }
    }

    IEnumerator DoProgressBarIncrease()
    {
        //倒计时2秒出现
        yield return new WaitForSeconds(2.1f);

        Sound.instance.Play(Sound.Others.WinAddScore);
        // Tweens the oldScore field itself from the old total to newScore over 0.8 s, for example
        // 1200 to 1350. The running value is shown in a highlight color and the final value as
        // plain text; the label scales to 1.1 at the start and 0.77 at the end.
        DOTween.To(() => oldScore, x => oldScore = x, newScore, 0.8f)
            .OnUpdate(() =>
            {
                TotalText.text = "<color=#72FF03>" + oldScore + "</color>";
            })
            .OnComplete(() =>
            {
                TotalText.text = oldScore + string.Empty;
                TotalText.transform.DOScale(0.77f, 0.2f);
            })
            .OnStart(() =>
            {
                TotalText.transform.DOScale(1.1f, 0.2f);
                TotalText.text = "<color=#72FF03>" + oldScore + "</color>";
            });
    }

    public void NextClick()
    {
        // All three buttons are disabled first, so a second tap cannot start the flow again.
        Btn_Next.interactable = false;
        Btn_GroupNext.interactable = false;
        Btn_Video.interactable = false;

        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.OnHideScoreSlide);
        rubyButton.enabled = false;
        int curunlocklevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        AppFacade.Instance.GetAdManager().SetGameLevel(curunlocklevel);

        // With both flags set, the coins fly from whichever button group CheckUnlock left visible,
        // and CoinsFly finishes the scene change.
        if (isSubWorldLastLevel && isLastLevel)
        {
            //通关了开始飞行
            Sound.instance.PlayButton(Sound.Button.Default);
            _gameAniComp.RubyBalanceSlideAtOnce(true);
            if (NextVideoButtonGroup.activeSelf)
            {
                StartCoroutine(CoinsFly(ButtonGroupCoins));
            }
            else
            {
                StartCoroutine(CoinsFly(SingleNextButtonCoins));
            }
        }
        else
        {
            //如果是蝴蝶关的第一关
            if (curunlocklevel - 1 == AppFacade.Instance.GetDataManager().ButterflyData.FirstUnlockLevel)
            {
                //进入Map场景
                AppFacade.Instance.GetDataSyncManager().OnCompleteLevel();
                AppFacade.Instance.GetDataManager().ProcessData.PlayerSceneToMapButterflyGuide = true;
                AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart = true;  //主界面出现蝴蝶关动画
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map", LoadSceneMode.Single);
            }
            else
            {
                AppFacade.Instance.GetDataSyncManager().OnCompleteLevel();
                // Unlock level 10 uses the call that ignores the usual interstitial conditions;
                // every other level uses the normal call.
                if (curunlocklevel == 10)
                {
                    AppFacade.Instance.GetAdManager().ShowInterstitialIgnoreCondition("complete");
                }
                else
                {
                    AppFacade.Instance.GetAdManager().ShowInterstitial("complete");
                }
                
                Close();
                if (!AppFacade.Instance.GetDataManager().PlayerData.ButterflyPlayersceneToMap)
                {
                    AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("PlayScene", LoadSceneMode.Single);
                }
                else
                {
                    AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("PlayScene", LoadSceneMode.Single);
                }

                Sound.instance.Play(Sound.Others.EnterGame);
				AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid = false;
            }
        }
        StaticUI.Instance.isWinDialogShowing = false;
		
        Log.Info(">>>> windilog nextclick");
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
    }

    public void VideoButtonClick()
    {
        Btn_Video.interactable = false;
        Sound.instance.PlayButton(Sound.Button.Default);
        // The button stays visible only when ShowSubworldRewardVideo returns true, and it is left
        // non-interactable either way.
        Btn_Video.gameObject.SetActive(AppFacade.Instance.GetAdManager().ShowSubworldRewardVideo());
    }

    IEnumerator CoinsFly(Transform coins)
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.RubyBalanceSet, true, true);
        Transform rubyBalance = AdsOnSaleIconCtrl.instance.GetShopCoinTransform();
        var middlePoint = XUtils.GetMiddlePoint(coins.position, rubyBalance.position, -0.4f);
        Vector3[] waypoints = new Vector3[3] { coins.position, middlePoint, rubyBalance.position };
        // Ten coins follow a three-point path from the button, through an offset midpoint, to the
        // shop coin icon, and each destroys itself after 1 s. The wait after coin i is 0.06 s plus
        // 0.01 s per index, so 0.06 s up to 0.15 s, about 1.05 s in all.
        for (int i = 0; i < 10; i++)
        {
            var gameObj = Instantiate(rubyFly);
            gameObj.GetComponent<RubyFly>().DelayDestroy(1.0f);
            gameObj.transform.position = waypoints[0];
            gameObj.transform.localScale = 0.2f * Vector3.one;
            Sound.instance.Play(Sound.Others.GetCoin);
            gameObj.transform.DOScale(0.2f, 0.3f);
            gameObj.transform.DOPath(waypoints, 1.0f, PathType.Linear, PathMode.Full3D, 10);
            yield return new WaitForSeconds(0.06f + 0.01f * i);
            // The 25 coins are credited once, after the sixth coin's wait, so the balance changes
            // while coins are still in flight.
            if (i == 5)
            {
                AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(25);
                AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.sub_world, 0, 0, 0, 25, true,
                    AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);
            }
        }

        // After the last coin, progress is synced, the dialog closes, the balance display is
        // released, and Map loads when this is a sub world's last level.
        AppFacade.Instance.GetDataSyncManager().OnCompleteLevel();
        Close();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.RubyBalanceSet, false, false);
        if (isSubWorldLastLevel)
        {
            AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid = true;
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map", LoadSceneMode.Single);
        }
    }

    public void Close()
    {
        // Returns at once when not showing, so repeated calls do nothing. With both an animator
        // and a clip, DoClose runs after the clip's length; otherwise it runs immediately.
        if (!isShowing) return;
        isShowing = false;
        if (anim != null && hidingAnimation != null)
        {
            anim.SetTrigger("hide");
            Timer.Schedule(this, hidingAnimation.length, DoClose);
        }
        else
        {
            DoClose();
        }
    }

    void DoClose()
    {
        isShowing = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks the name of layer 0's current state; with no animator the dialog counts as idle.
    /// </summary>
    public bool IsIdle()
    {
        if (anim != null)
        {
            info = anim.GetCurrentAnimatorStateInfo(0);
            return info.IsName("Idle");
        }
        return true;
    }

    private void OnPiggyBankFinish()
    {
    }


    void ShowWinDialog()
    {
        winNextButton.DOFade(1, 0.5f);
        nextButtonAni.enabled = true;
        winNextButton.interactable = true;
    }

    /// <summary>
    /// Uses the list already showing, falling back to the store's items for the bank level, and
    /// reads the limits from the first item. With no store config or no items the answer is false.
    /// </summary>
    private bool IsPlayPiggyBankAnimation()
    {
        var iapstore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData?.IapStore;
        if (iapstore == null)
        {
            return false;
        }
        int cat = AppFacade.Instance.GetDataManager().PiggyBankData.Level;
        int levelIndex = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
        int lastAnimationLevel = AppFacade.Instance.GetDataManager().PiggyBankData.AccountAnimationLevel;
        List<IapItem> iapItems = AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList;
        if (iapItems == null || iapItems.Count == 0)
        {
            iapItems = iapstore.GetPiggyBankIapItem(cat);
        }

        if (iapItems == null || iapItems.Count == 0)
        {
            return false;
        }

        // int.Parse throws when these config strings are not whole numbers.
        var flower = int.Parse(iapItems[0].piggybankadjustcoins);
        var coinlimit = int.Parse(iapItems[0].piggybanklimitcoins);
        // The bank opens from the store's begin level on, while its purchases stay under the maximum.
        if (levelIndex >= Convert.ToInt32(iapstore.PiggyBankBeginLevel) && AppFacade.Instance.GetDataManager().PiggyBankData.PurchaseCount < Convert.ToInt32(iapstore.PiggyBankMaxCount))
        {
            AppFacade.Instance.GetDataManager().PiggyBankData.IsActive = true;
        }
        bool isActive = AppFacade.Instance.GetDataManager().PiggyBankData.IsActive;

        switch (AppFacade.Instance.GetDataManager().PiggyBankData.GetCurrentState(flower, coinlimit))
        {
            case PiggyBankData.State.Empty:
            case PiggyBankData.State.Little:
            case PiggyBankData.State.AboveLimit:
                // In every non-full state, the answer is just whether the bank is active.
                return isActive;
            case PiggyBankData.State.Full:
                if (string.IsNullOrEmpty(iapItems[0].settlementinterval))
                {
                    return isActive;
                }
                // A full bank is limited by settlementinterval, a comma list indexed by popup
                // count minus one and clamped to its ends. With "3,5,8", FullPopuptimes 1 picks 3
                // and FullPopuptimes 5 picks 8. At level 20 with the last animation at level 15, 5
                // levels have passed, so an interval of 3 allows it.
                int popupTimes = AppFacade.Instance.GetDataManager().PiggyBankData.FullPopuptimes - 1;
                string[] times = iapItems[0].settlementinterval.Split(',');
                popupTimes = Mathf.Clamp(popupTimes, 0, times.Length - 1);
                int intervalLevel = Convert.ToInt32(times[popupTimes]);
                return isActive && !((levelIndex - lastAnimationLevel) < intervalLevel);
            default:
                return false;
        }

    }

    public void ShareFbBtnClick()
    {
        Uri linkAppstore = new Uri("http://dl.example/mypage/WordPuzzleFbShare/fb_Internet_celebrity_share.php?");
        // Shares a fixed link with an empty title and description; Facebook reports the outcome
        // through ShareResult.
        Facebook.Unity.FB.ShareLink(linkAppstore, string.Empty, string.Empty, null, ShareResult);
    }

    void ShareResult(Facebook.Unity.IShareResult result)
    {
        // The checks run in order: an error wins over a cancel, and success needs a non-empty raw
        // result. An empty response is only logged, with no toast.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Toast.instance.ShowMessage("Share Failed", 1.5f, ToastPositionEnum.low);
            Log.Info("Error Response:\n" + result.Error);
        }
        else if (result.Cancelled)
        {
            Toast.instance.ShowMessage("Share Cancelled", 1.5f, ToastPositionEnum.low);
            Log.Info("Cancelled Response:\n" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Toast.instance.ShowMessage("Share Success", 1.5f, ToastPositionEnum.low);
            Log.Info("Success Response:\n" + result.RawResult);
        }
        else
        {
            Log.Info("Empty Response\n");
        }
    }
}
