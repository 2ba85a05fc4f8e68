/*
 * Shows the player's bonus-word list and a progress bar toward the bonus reward. Start builds one
 * clickable text per stored word, each opening a stacked DictionaryDialog for that word, then
 * reads progress and target from PlayerData. Claiming removes one target's worth of progress,
 * flies the coins and closes once they land.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExtraWordDialog : Dialog
{
    public Text BonusWordListText;
    public Text ProgressText;
    public Text RewardCoinText;
    public Button ClaimButton;
    
    public Image SlideFillImage;
    public RectTransform WordAreaRect;
    public Animator CoinsAni;
    public GameObject BonusWordEffect;
    public Transform coins;
    public GameObject rubyFly;
    
    private int ProgressCount;
    private int TargetCount;
    private List<string> extraWords= new List<string>();
    private int reward=25;
    protected override void Start()
    {
        base.Start();
        InitWords();
        InitCountData();
    }

    void InitWords()
    {
        // A null or empty stored list is refilled from GetExtraWords; afterwards the local
        // extraWords and PlayerData.extraWords refer to the same List.
        if (AppFacade.Instance.GetDataManager().PlayerData.extraWords==null||AppFacade.Instance.GetDataManager().PlayerData.extraWords.Count==0)
        {
            AppFacade.Instance.GetDataManager().PlayerData.extraWords =
                AppFacade.Instance.GetDataManager().PlayerData.GetExtraWords().ToList();
        }

        extraWords = AppFacade.Instance.GetDataManager().PlayerData.extraWords;
        for (int i = 0; i < extraWords.Count; i++)
        {
            // word is declared inside the loop, so each button's closure captures its own word and
            // not the last one.
            var word = extraWords[i];
           var wordItem = Instantiate(BonusWordListText,WordAreaRect);
            wordItem.text = word;
            var button = wordItem.gameObject.GetComponent<Button>();
            button.SetClick(() =>
            {
                var dialog = GD.ShowDialog<DictionaryDialog>("Game/DictionaryDialog",DialogShow.STACK);
                dialog.SetWords(new string[]{word}, 0);
            });
        }

        // The serialized Text serves only as the Instantiate template and is hidden once every
        // copy exists.
        BonusWordListText.gameObject.SetActive(false);


    }

    void InitCountData()
    {
        ProgressCount = AppFacade.Instance.GetDataManager().PlayerData.ExtraProgress;
        TargetCount = AppFacade.Instance.GetDataManager().PlayerData.ExtraTarget;
        // The config value replaces the field's initial 25 before the label shows it.
        reward = GD.Config("bonus_reward");
        RewardCoinText.text = "+" + reward.ToString();
        CheckClaimButton();
        // If ExtraTarget is 0 this divides by zero and gives Infinity or NaN; e.g. 7/10 gives a
        // fill of 0.7.
        SlideFillImage.fillAmount = (float) ProgressCount / (float) TargetCount;
        ProgressText.text = ProgressCount.ToString() + "/" + TargetCount.ToString();
    }

    void CheckClaimButton()
    {
        // Reads PlayerData directly rather than the cached counts, so it reflects progress already
        // reduced by a claim.
        var flag = AppFacade.Instance.GetDataManager().PlayerData.ExtraProgress >=
                   AppFacade.Instance.GetDataManager().PlayerData.ExtraTarget;
        CoinsAni.SetBool("Full",flag);
        ClaimButton.interactable = flag;
        BonusWordEffect.SetActive(flag);
    }

    public void ClickClaimButton()
    {
                var target = AppFacade.Instance.GetDataManager().PlayerData.ExtraTarget;
                // Only one target is subtracted, so any surplus carries over: progress 12 with
                // target 10 leaves 2. The InitCountData call below then shows 2/10 and disables
                // the button before the coins finish flying.
                AppFacade.Instance.GetDataManager().PlayerData.ExtraProgress -= target;
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ClaimBonusWordReward);
                MonoSingleton<StaticUI>.Instance.CoinsFly(coins.position,reward, () =>
                {
                    Close();
                });
                InitCountData();
                Sound.instance.Play(Sound.Others.ExtraGet);
       
        
    }
}
