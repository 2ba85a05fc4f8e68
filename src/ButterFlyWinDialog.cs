/*
 * Shows the butterfly-mode win screen and records the win as soon as it is enabled: score, level
 * index, unlocks, lives and event counters are updated first, then two coroutines animate the
 * score count-up and the chapter progress bar. The canClicked flag keeps every button inert from
 * InitChapterUI until ProgressAnimation finishes, and each handled click clears it again. A
 * pending chapter reward lives in rewardItemId/rewardItemNum and TryAddReward grants it and zeroes
 * it, so whichever runs first of the play-on path or OnDisable grants it and the other finds
 * nothing. Watching the ad can raise the reward before play-on runs automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButterFlyWinDialog : InGameDialog
{
    public ButterFlyGame butterflyGame;
    public DialogType dialogType;

    /// <summary>
    /// Set in OnEnable and cleared by Close, so a second Close call before the dialog is shown
    /// again does nothing.
    /// </summary>
    protected bool isShowing;
    protected AnimatorStateInfo info;
    public RawImage winMask;
    public CanvasGroup playOnButtonCanvasgroup;
    public Text levelText;
    public Text TotalScoreText;

    protected int oldScore = 0;
    protected int newScore = 0;
    protected int endScore = 0;

    /// <summary>
    /// Blocks re-entry into PlayOnButtonClick; it is reset only on the branch that closes the
    /// dialog.
    /// </summary>
    protected bool isPlayOnButtonClicked = false;

    [Header("GD")]
    public Button adButton;
    public Text adCoinText;
    public Image progressImage;
    public Text progressText;
    public Animator rewardAnimator;
    public Sprite[] rewardSprites;
    public Image rewardImage;
    public Text rewardNumText;
    public Button dictionaryButton;

    private CanvasGroup adButtonCanvasGroup;

    /// <summary>
    /// Zero means no reward is pending; TryAddReward grants only when this is above zero.
    /// </summary>
    private int rewardItemId;
    private int rewardItemNum;
    private int adRewardCoin;
    /// <summary>
    /// False from InitChapterUI until ProgressAnimation ends, and cleared whenever the ad or
    /// play-on click is handled.
    /// </summary>
    private bool canClicked;
    /// <summary>
    /// Chooses which reward type TryAddReward logs.
    /// </summary>
    private bool isAdReward;
    
    /// <summary>
    /// Handlers are attached here once, while OnEnable runs each time the dialog is shown again.
    /// </summary>
    private void Awake()
    {
        adButtonCanvasGroup = adButton.GetComponent<CanvasGroup>();
        GDExtension.SetClick(adButton, OnClickAd);
        GDExtension.SetClick(dictionaryButton, OnClickDictionary);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Runs before ButterFlyLevelIndex is incremented below, so index 0 means the first
        // butterfly level was just won.
        CloseUserGuide();
        bool unlockNew = false;
        isShowing = true;
        ani.SetTrigger("show");

        // Read before any score is added so the tween can count up from it.
        oldScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore;
        TotalScoreText.text = oldScore.ToString();
        AppFacade.Instance.GetDataManager().RankData.Previouslevel++;
        // Only the last butterfly level adds its collected count; otherwise newScore equals
        // oldScore and the tween shows no change. Example: stored 120, collectNum 15 gives 135 in
        // both newScore and All_PlayerScore.
        if(AppFacade.Instance.GetDataManager().LevelData.IsLastButterflyLevel())
        {
            newScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore 
                += butterflyGame.statusPanel.collectNum;
        }
        else
        {
            newScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore;
        }
        if (CUtils.IsHalloweenGame())
        {
            // A won event level moves the event on; the event map reads the outcome when it loads again.
            AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType = LevelData.ButterflyModeQuitType.Win;
            AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel++;
        }
        winMask.enabled = true;

        if (AppFacade.Instance.GetDataManager().LevelData.IsLastButterflyLevel())
        {
            AppFacade.Instance.GetDataManager().PlayerData.ClearExtraWord();
            AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex++;
            // Called after the increment, so the unlocked level equals the new index.
            UnlockNewLevel();
            unlockNew = true;
        }
        else
        {
            AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex++;
        }
        
        // A win returns one life, which PlayOnButtonClick spends again; when the count lands
        // exactly on heart_full, the recovery start time is reset.
        AppFacade.Instance.GetDataManager().PlayerData.LifeCount++;
        if (AppFacade.Instance.GetDataManager().PlayerData.LifeCount == GD.Config("heart_full"))
        {
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = System.DateTime.Now;
        }
        
        StartCoroutine(DoProgressBarIncrease());
        // Resets the reward fields and canClicked, then starts ProgressAnimation.
        InitChapterUI(unlockNew);
    }

    protected void OnDisable()
    {
        // Grants any reward the play-on path did not already grant, without the coin animation.
        TryAddReward(false);
    }

    private void CloseUserGuide()
    {
        int levelIndex = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex;
        // The tutorial flag is set and step 1 logged only once; the guide is cleared every time.
        if (levelIndex == 0 && !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
        {
            CPlayerPrefs.SetBool("noviceguidance_catchbutterfly", true);
            GDLog.Tutorial(1);
        }

        butterflyGame._userguid.ClearAll();
    }

    private void UnlockNewLevel()
    {
        AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel
            = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex;
        AppFacade.Instance.GetDataManager().LevelData.UnlockButterflyNewLevel();
        AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType = LevelData.ButterflyModeQuitType.Win;
    }

    public void PlayOnButtonClick()
    {
        if (isPlayOnButtonClicked || !canClicked)
            return;

        isPlayOnButtonClicked = true;
        canClicked = false;
        Sound.instance.PlayButton(Sound.Button.Default);
        
        // Checked before the decrement, so dropping below full restarts the recovery timer from
        // now.
        if (AppFacade.Instance.GetDataManager().PlayerData.LifeCount == GD.Config("heart_full"))
        {
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = System.DateTime.Now;
        }
        AppFacade.Instance.GetDataManager().PlayerData.LifeCount--;
        AppFacade.Instance.GetDataSyncManager().OnCompleteLevel();

        int butterflyLevelIndex = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex;
        // More level data means another level can be played. Example: 30 entries and index 30
        // after the last one sends the player to the Login scene instead.
        var totalCount = AppFacade.Instance.GetDataManager().WordData.butterflyLevelData.butterflyLevelList.Count;
        if (totalCount > butterflyLevelIndex)
        {
            // Granted here with animation before Close, so the later OnDisable call finds nothing
            // left to add.
            TryAddReward(true);
            // The map's level moves on with the index, as a tap on the next level would set it: the
            // next of this sub-world, or the first of the next open one.
            LevelData levelData = AppFacade.Instance.GetDataManager().LevelData;
            // Example: level 4 of a five-level sub-world has no next level (5 is not below 5), so
            // the next sub-world opens at level 0 if it is unlocked; otherwise the level stays as
            // it is.
            if (levelData.ButterflyCurrentLevel + 1 < AppFacade.Instance.GetDataManager().ButterflyData.GetSubworld(levelData.ButterflyCurrentSubworld).levelCount)
            {
                levelData.ButterflyCurrentLevel++;
            }
            else if (levelData.ButterflyCurrentSubworld < levelData.ButterflyUnlockSubworld)
            {
                levelData.ButterflyCurrentSubworld++;
                levelData.ButterflyCurrentLevel = 0;
            }
            butterflyGame.ReadyToNextGame(() =>
            {
                butterflyGame.ChangePeriod(ButterflyGamePeriod.InitNewLevelPeriod);
            });
            winMask.enabled = false;
            // Reset so the reused dialog accepts play-on the next time it is shown.
            isPlayOnButtonClicked = false;
            Close();
        }
        else
        {
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Login", LoadSceneMode.Single);
        }
    }

    public void CloseButtonClick()
    {
        if (canClicked)
        {
            // No reward is granted here; it is left to TryAddReward in OnDisable.
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(CUtils.IsHalloweenGame() ? PreloadDefine.COMMON_HALLOWEEN_MAP : "Login", LoadSceneMode.Single);
        }
    }

    protected virtual IEnumerator DoProgressBarIncrease()
    {
        // Waits before counting; the tween overwrites oldScore as it runs, green while counting,
        // with a 1.1 scale pulse that returns to 1.
        yield return new WaitForSeconds(0.8f);
        Sound.instance.Play(Sound.Others.WinAddScore, 1f);
        DOTween.To(() => oldScore, x => oldScore = x, newScore, 0.8f)
            .OnUpdate(() =>
            {
                TotalScoreText.text = "<color=#72FF03>" + oldScore + "</color>";
            })
            .OnComplete(() =>
            {
                TotalScoreText.text = oldScore + "";
                TotalScoreText.transform.DOScale(1, 0.2f);
            })
            .OnStart(() =>
            {
                TotalScoreText.transform.DOScale(1.1f,0.2f);
                TotalScoreText.text = "<color=#72FF03>" + oldScore + "</color>";
            });

    }

    public virtual void Close()
    {
        // With an animator and close clip, the dialog is deactivated only after the hide clip's
        // length; otherwise at once.
        if (!isShowing)
            return;

        isShowing = false;

        if (ani != null && closeAnimation != null)
        {
            ani.SetTrigger("hide");
            Timer.Schedule(this, closeAnimation.length, DoClose);
        }
        else
        {
            DoClose();
        }
    }

    protected virtual void DoClose()
    {
        isShowing = false;
        this.gameObject.SetActive(false);
    }

    public virtual bool IsIdle()
    {
        if (ani != null)
        {
            // Only layer 0 is checked; without an animator the dialog counts as idle.
            info = ani.GetCurrentAnimatorStateInfo(0);
            return info.IsName("Idle");
        }

        return true;
    }

    #region GD

    private void InitChapterUI(bool isUnlockNew)
    {
        rewardItemId = 0;
        rewardItemNum = 0;
        adRewardCoin = 0;
        canClicked = false;
        isAdReward = false;
        // The label uses GD.CurrentLevel while the chapter lookups use GD.Level, each minus one.
        levelText.text = "LEVEL " + (GD.CurrentLevel-1) + " COMPLETE";
        int lastLevel = GD.Level - 1;
        
        bool canShowAd = false;
        Sprite rewardSprite = null;
        if (isUnlockNew)
        {
            int[] arr;
            // arr holds the item id at index 0 and the count at index 1.
            if (GD.CheckChapterReward(lastLevel, out arr))
            {
                rewardItemId = arr[0];
                rewardItemNum = arr[1];

                // Four item ids map to the four rewardSprites; any other id leaves the sprite
                // null, so the image is not updated and no reward animation plays, though the item
                // is still granted.
                switch (rewardItemId)
                {
                    case 30101:
                        rewardSprite = rewardSprites[0];
                        break;
                    case 30201:
                        rewardSprite = rewardSprites[1];
                        break;
                    case 30301:
                        rewardSprite = rewardSprites[2];
                        break;
                    case 30401:
                        rewardSprite = rewardSprites[3];
                        break;
                }

                if (rewardSprite)
                {
                    rewardImage.sprite = rewardSprite;
                    rewardNumText.text = "x" + rewardItemNum;
                }

                RewardAdScene ad = RewardAdScene.GameChapterDouble;
                // Only item 30101 can be raised by an ad.
                if (rewardItemId == 30101 && GDAd.CanReward(ad))
                {
                    GDLog.RewardAdPoped(ad);
                    canShowAd = true;
                    // Example: 50 items with level_reward_multiple 2 gives 50 extra and the button
                    // shows 100; with 3 it gives 100 extra and shows 150.
                    adRewardCoin = rewardItemNum * (GD.Config("level_reward_multiple")-1);
                    adCoinText.text = (rewardItemNum+adRewardCoin).ToString();
                }
            }
        }
        
        adButton.interactable = true;
        // ProgressAnimation reads this active state to pick its triggers and fade.
        adButton.gameObject.SetActive(canShowAd);
        StartCoroutine(ProgressAnimation(lastLevel, isUnlockNew, rewardSprite!=null));
    }

    /// <summary>
    /// Fills the chapter bar. Example: chapter 11–20 with lastLevel 14 gives "4/10", filling from
    /// 0.3 to 0.4 in 20 steps of 0.005, one every 0.02 s.
    /// </summary>
    IEnumerator ProgressAnimation(int lastLevel, bool isUnlockNew, bool showRewardAnim)
    {
        playOnButtonCanvasgroup.alpha = 0;
        adButtonCanvasGroup.alpha = 0;
        
        XlsxMap chapterData = GD.GetChapterDataByLevel(lastLevel);
        int numLength = chapterData.end_level - chapterData.start_level + 1;
        int numNow = lastLevel - chapterData.start_level + 1;
        progressText.text = numNow + "/" + numLength;
        bool isShowAd = adButton.gameObject.activeSelf;
        // Trigger names differ by whether the ad button is shown: idle/full with it,
        // idle2/full_big without.
        rewardAnimator.SetTrigger(isShowAd ? "idle" : "idle2");
        
        float endPer = 1f * numNow / numLength;

        if (isUnlockNew)
        {
            float startPer = 1f * (numNow-1) / numLength;
            progressImage.fillAmount = startPer;
            yield return new WaitForSeconds(0.8f);
            float plusPer = (endPer - startPer) / 20;

            for (int i = 1; i <= 20; i++)
            {
                progressImage.fillAmount = startPer + plusPer * i;
                yield return new WaitForSeconds(0.02f);
            }
            
            // Sets the exact end value so repeated float additions cannot leave it short.
            progressImage.fillAmount = endPer;

            if (showRewardAnim)
            {
                rewardAnimator.SetTrigger(isShowAd ? "full" : "full_big");
                yield return new WaitForSeconds(1f);
                GDAudio.PlaySound("Word Garden_reward");
                yield return new WaitForSeconds(1.5f);
            }
            
            if (isShowAd)
            {
                adButtonCanvasGroup.DOFade(1, 0.2f);
                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            progressImage.fillAmount = endPer;
        }
        
        playOnButtonCanvasgroup.DOFade(1, 0.2f);
        // Enables every button only after all animation is done.
        canClicked = true;
    }

    private void OnClickAd()
    {
        if(canClicked)
        {
            adButton.interactable = false;
            canClicked = false;
            // The callback runs AdFinishAnimation whatever the result, so the dialog always moves
            // on.
            GDAd.Reward(RewardAdScene.GameChapterDouble, (result, error) =>
            {
                StartCoroutine(AdFinishAnimation(result));

                if (error)
                {
                    GDLog.BQADFailure(GDBQ_AdType.subworld_ad);
                }
                else
                {
                    GDLog.BQADFinishFromWinDialog(GDBQ_AdType.subworld_ad, GD.Level-1, rewardItemId, rewardItemNum);
                }
            }); 
        }
    }

    private void OnClickDictionary()
    {
        if (canClicked)
        {
            butterflyGame.ShowDictionaryOnSuccess();
        }
    }

    IEnumerator AdFinishAnimation(bool isAdSuccess)
    {
        // Only a successful ad on item 30101 adds adRewardCoin, counting the shown number up over
        // 0.8 s; then play-on is triggered automatically, also after failure.
        canClicked = false;

        if (isAdSuccess && rewardItemId == 30101)
        {
            isAdReward = true;
            int lastNum = rewardItemNum;
            rewardItemNum += adRewardCoin;
            var act = DOTween.To(() => lastNum, x => lastNum = x, rewardItemNum, 0.8f)
                .OnUpdate(() =>
                {
                    rewardNumText.text = "x" + lastNum;
                });
            yield return act.WaitForCompletion();
        }

        canClicked = true;
        PlayOnButtonClick();
    }

    private void TryAddReward(bool isAnim = false)
    {
        if (rewardItemId > 0)
        {
            GDDebug.Print("Add Reward");
            GD.AddItem(rewardItemId, rewardItemNum);
            GD.RefreshItemEvent(false);
            // The coin fly is shown only on the play-on path and only for item 30101.
            if (isAnim && rewardItemId == 30101)
            {
                MonoSingleton<StaticUI>.Instance.CoinsFly(rewardImage.rectTransform.position, 0);
            }
            
            if(isAdReward)
                GDLog.BQRewardItem(GDBQ_RewardType.subworld_ad, rewardItemId, rewardItemNum);
            else
                GDLog.BQRewardItem(GDBQ_RewardType.missionComplete, rewardItemId, rewardItemNum);
        }
        // Zeroed even when nothing was granted, so a later call never grants again.
        rewardItemId = 0;
        rewardItemNum = 0;
    }

    #endregion
}
