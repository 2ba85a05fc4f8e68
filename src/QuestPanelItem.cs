/*
 * Shows one daily-quest row. SetInfo fills in the text, progress, difficulty flag, reward icons,
 * new-badge and icon from the quest, and stores the panel's rebuild callback. GoClick either
 * claims the reward and asks the panel to rebuild, or sends the player to the quest's target
 * through CUtils.Go.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPanelItem : MonoBehaviour
{

    public Text des;
    public Text ButtonDes;
    public Image buttonBG;
    public Color butonBGColor;
    public Image progressbar;
    public Text TimeText;

    private QuestItem questItem;

    private bool canUpdate = false;
    public Transform Content;
    public Text ProgressText;
    public GameObject easyHardFlag;
    [SerializeField]
    private GameObject New;
    [SerializeField]
    private Image itemIcon;

    private System.Action ItemChanged;


    public void SetInfo(QuestItem qt,System.Action OnItemChanged)
    {
            questItem = qt;
            ItemChanged = OnItemChanged;
            des.text = qt.DES;
            // A finished quest gets the claim label and the highlight colour; otherwise the label
            // reads Go and the button keeps the prefab's colour.
            if (qt.EventQuestItemFinished())
            {
                ButtonDes.text = Language.Get("Common_Btn_Claim_Small");
                buttonBG.color = butonBGColor;
            }
            else
            {
                ButtonDes.text = Language.Get("Common_Btn_Go");
            }

            if (qt.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
            {
                easyHardFlag.SetActive(true);
            }
            else
            {
                easyHardFlag.SetActive(false);
            }
            // Example: 3 of 10 gives the text 3/10 and a fill of 0.3.
            ProgressText.text = string.Format("{0}/{1}", qt.CurrentSubTaskFinishCount, qt.totalSubTaskCount);
            progressbar.fillAmount = (float)qt.CurrentSubTaskFinishCount / (float)qt.totalSubTaskCount;
            canUpdate = true;
            SetReward();
            // The badge is only switched on here; a shown quest keeps the prefab's own badge
            // state.
            if (questItem.showState == EventQuestItem.ShowingState.NotShowed)
            {
                New.SetActive(true);
            }

            SetItemIcon();
    }

    private void SetItemIcon()
    {
        // The icon is chosen by quest type and combo name and loaded from Activitys/; when the
        // texture is missing, the prefab's sprite stays.
        string ImageName = CUtils.GetEventQuestImageName(questItem.itemType.ToString(), questItem.ComboName.ToString());
        Texture2D te = AppFacade.Instance.GetResourceManager().LoadLocalAsset<Texture2D>("Activitys/" + ImageName, ImageName);
        if (te != null)
        {
            itemIcon.sprite = Sprite.Create(te, new Rect(0, 0, te.width, te.height), new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// 设置奖励的Item
    /// </summary>
    public void SetReward()
    {
        // Keys are reward IDs kept as strings and converted with int.Parse, which throws on a
        // non-numeric key; each entry adds one reward object under Content.
        System.Collections.Generic.Dictionary<string, int> rewardDictionary = questItem.GetRewarDictionary();
        GameObject temp;
        foreach (string key in rewardDictionary.Keys)
        {
            temp = RewardUtils.Instance.GetRewardObj(int.Parse(key),rewardDictionary[key]);
            temp.transform.SetParent(Content, false);
        }
    }

    public void GoClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        // The finished check runs at click time, so progress gained after SetInfo is taken into
        // account.
        if (questItem.EventQuestItemFinished())
        {
            questItem.ClickGetReward();
            if (ItemChanged != null)
            {
                // The callback rebuilds the whole panel, which destroys this row as well.
                ItemChanged();
            }
            else
            {
                BetaLog.Log.Info(">>>> 没有刷新panel 界面的回调");
            }
            // ReflashTips lets listeners such as QuestWindow refresh their display after a claim.
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReflashTips);
        }
        else
        {
            CUtils.Go(questItem.ClickGoID);
        }
    }

}
