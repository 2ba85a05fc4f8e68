/*
 * Shows the bonus-word reward each time the panel is enabled: it locks line drawing, consumes one
 * reward target from the player's bonus progress, and fills in the base and doubled coin amounts.
 * A timed intro reveals the close button, and the watch button if a rewarded ad is available, then
 * starts accepting clicks. Closing claims the base reward, while a completed ad multiplies it
 * first. DoClaim counts the shown number up to the final amount, flies the coins, fades the panel
 * out, restores line drawing and disables the panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordBox : MonoBehaviour
{
    public Animator ani;
    public ParticleSystem ExtraBoxPar;
    public Transform coinsStartTrans;
    public Transform rubyBalance;
    public GameObject rubyFly;
    public Image Cover;
    public Text coinText;
    public Text claimCoinText;
    public Text videoCoinText;
    public CanvasGroup watchButton;
    public CanvasGroup closeButton;
    public CanvasGroup totalCanvasGroup;
	
    private int rewardCoin;
    private int prefsTarget;
    /// <summary>
    /// Blocks Close and WatchVideo until the intro ends, and is cleared before claiming so a second
    /// tap cannot claim twice.
    /// </summary>
    private bool canClicked;
    /// <summary>
    /// Selects which reward type AddCoin logs.
    /// </summary>
    private bool isAdReward;

    private void OnEnable()
    {
        GetExtraWordReward();
    }

    private void GetExtraWordReward()
    {
        LevelMaster.instance.gamePtr._pan.lineDrawer.canControl = false;
        canClicked = false;
        isAdReward = false;
        totalCanvasGroup.alpha = 1;
        closeButton.alpha = 0;
        watchButton.gameObject.SetActive(false);
        watchButton.alpha = 0;
        prefsTarget = AppFacade.Instance.GetDataManager().PlayerData.ExtraTarget;
        PlayerData playerData = AppFacade.Instance.GetDataManager().PlayerData;
        // Subtracts the target instead of zeroing, so progress above the target carries over: with
        // progress 12 and target 10, 2 remains.
        playerData.ExtraProgress -= prefsTarget;
        rewardCoin = GD.Config("bonus_reward");
        coinText.text = rewardCoin.ToString();
        claimCoinText.text = rewardCoin.ToString();
        // With a configured reward of 20 and a multiple of 2, the video button shows 40;
        // rewardCoin itself is multiplied only if the ad pays out.
        int doubleReward = rewardCoin * GD.Config("level_reward_multiple");
        videoCoinText.text = doubleReward.ToString();
        Sound.instance.Play(Sound.Others.ExtraGet);
        StartCoroutine(RewardFinish());
    }

    /// <summary>
    /// The cover fades to 0.558 alpha over 0.8 s. After 0.4 s the box animates in, after another
    /// 0.5 s the particles and close button appear, and clicks open 0.5 s after that.
    /// </summary>
    private IEnumerator RewardFinish()
    {
        PluginExtension.SetColorAlpha(Cover, 0);
        Cover.DOFade(0.558f,0.8f);
        yield return new WaitForSeconds(0.4f);
        ani.SetTrigger("Show");
        yield return new WaitForSeconds(0.5f);
        ExtraBoxPar.Play();
        closeButton.DOFade(1,0.5f);
        if (GDAd.CanReward(RewardAdScene.ExtraWord))
        {
            watchButton.gameObject.SetActive(true);
            watchButton.GetComponent<Button>().interactable = true;
            watchButton.DOFade(1,0.5f);
        }

        yield return new WaitForSeconds(0.5f);
        canClicked = true;
    }

    public void Close()
    {
        if (canClicked)
        {
            canClicked = false;
            Sound.instance.PlayButton(Sound.Button.Default);
            StartCoroutine(DoClaim());
        }
    }

    /// <summary>
    /// The button is disabled at once to block repeat taps. On an ad error the box stays open with
    /// clicks still allowed, so Close can still claim the base reward. Any other outcome claims,
    /// doubled only when result is true.
    /// </summary>
    public void WatchVideo()
    {
           
        if (canClicked)
        {
            watchButton.GetComponent<Button>().interactable = false;
            canClicked = false;
            Sound.instance.PlayButton(Sound.Button.Default);
            GDAd.Reward(RewardAdScene.ExtraWord, (result, error) =>
            {
                if(error){
                    GDLog.BQADFailure(GDBQ_AdType.bonusword_ao);
                    canClicked = true;
                    return;
                }
                if (result)
                {
                    isAdReward = true;
                    rewardCoin *= GD.Config("level_reward_multiple");
                }
                GDLog.BQADFinishWithNewCoin(GDBQ_AdType.bonusword_ao, GD.Coin+rewardCoin);
                canClicked = false;
                StartCoroutine(DoClaim());
            });
        }
    }

    private IEnumerator DoClaim()
    {
        // coinText was set from rewardCoin, so the two differ only after an ad multiplied it; in
        // that case the figure counts up over 0.8 s.
        int shownCoin = int.Parse(coinText.text);
        if (shownCoin != rewardCoin)
        {
            Tweener act = DOTween.To(() => shownCoin, (x) => shownCoin = x, rewardCoin, 0.8f).OnUpdate(() =>
            {
                coinText.text = shownCoin.ToString("N0");
            });
            yield return act.WaitForCompletion();
        }

        yield return AddCoin(rewardCoin);
        // Returns the balance to the base UI group after AddCoin lifted it into the highest one.
        LevelMaster.instance.JoinBaseUIGroup(rubyBalance.parent);
        totalCanvasGroup.DOFade(0, 0.8f).OnComplete(() =>
        {
            LevelMaster.instance.gamePtr._pan.lineDrawer.canControl = true;
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Lifts the balance above other UI and signals ReadyAddCoin so it slides in, then starts the
    /// coin flight after 0.2 s. AddCoinFinished fires when the flight completes, but this coroutine
    /// returns without waiting for it.
    /// </summary>
    IEnumerator AddCoin(int coin) {
        LevelMaster.instance.JoinHighestUIGroup(rubyBalance.parent);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReadyAddCoin);
        yield return new WaitForSeconds(0.2f);
        StaticUI.Instance.CoinsFly(coinsStartTrans.position, coin, () => {
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddCoinFinished);
        });
        if (isAdReward)
        {
            GDLog.BQRewardCoin(GDBQ_RewardType.bonusword_ao, coin);
        }
        else
        {
            GDLog.BQRewardCoin(GDBQ_RewardType.bonusWord, coin);
        }
    }
}
