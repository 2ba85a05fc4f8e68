/*
 * Shows one activity milestone row: a grade icon, reward icons, a title, a progress bar with count
 * text, and either a Get button or a rewarded marker. The owning CombPanel calls
 * SetNecessaryElement first, which copies the row's stored progress and starts the coroutines that
 * fill the visuals. Later calls to IncreaseAndShowDialog animate the bar from the last shown value
 * to the stored progress. Once the gear target is reached, the row is marked rewarded, a reward
 * dialog opens, and activity data is saved. The Get button loads the classic play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CombPanelContent : MonoBehaviour
{
    public Transform rewardContent;

    private ActivityItemGearData itemData;
    private CombPanel combPanel;

    public Text Text_tittle;
    public Image progressBar;


    private Dictionary<int, ActivityItemNativeData> activityItemNativeDatas;
    public GameObject RewardedGameObject;
    public GameObject Getbutton;

    public ProgressBar ProgressBar;

    /// <summary>
    /// Value the bar last showed. IncreaseProgeress animates from here to progress, then sets it
    /// equal to progress so that a repeat call starts from the new value.
    /// </summary>
    private int LastProgress;
    private int progress;

    private bool rewarded;

    /// <summary>
    /// One-shot guard so repeated taps cannot request the scene load twice. The button sound still
    /// plays on every tap because it comes before the check.
    /// </summary>
    private bool Clicked;

    public Text progressNumnText;

    // Use this for initialization
    private void Start()
    {
        Getbutton.GetComponent<Button>().onClick.AddListener(Onclick);
    }

    private void Onclick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        if (Clicked)
            return;

        Clicked = true;
        // When all levels are passed, play goes to the fixed level 17, sub-world 4 of the last
        // world (worldCount - 1). Otherwise it goes to the unlocked level, sub-world and world.
        if (AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
        {
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = 17;
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld =4;
            AppFacade.Instance.GetDataManager().LevelData.CurrentWorld = AppFacade.Instance.GetDataManager().WordData.wordLib.worldCount - 1;
        }
        else
        {
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel;
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld;
            AppFacade.Instance.GetDataManager().LevelData.CurrentWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld;
        }
        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.Classic;

        AppFacade.Instance.GetSceneLoadManager().LoadScene("PlayScene");
    }

    /// <summary>
    /// Must run before any other public method, since they all read itemData. If the dictionary has
    /// no entry for this gearType, a new ActivityItemNativeData is used. The image and title wait
    /// one frame, and the button state waits for end of frame.
    /// </summary>
    public void SetNecessaryElement(CombPanel combPanel, ActivityItemGearData itemData, Dictionary<int, ActivityItemNativeData> activityItemNativeDatas)
    {
        this.itemData = itemData;
        this.combPanel = combPanel;
        this.activityItemNativeDatas = activityItemNativeDatas;
        ActivityItemNativeData i = GetSelfNativeData();
        LastProgress = i.LastDisplayProgress;
        this.progress = i.progress;
        rewarded = i.rewarded;

        StartCoroutine(SetItemImage());
        StartCoroutine(SetItemRewards());

        StartCoroutine(InitData());
        StartCoroutine(SetButtonState());
    }

    private IEnumerator SetButtonState()
    {
        yield return new WaitForEndOfFrame();

        if (rewarded)
        {
            Sound.instance.Play(Sound.Others.missionconpleted);
            RewardedGameObject.SetActive(true);
            Getbutton.SetActive(false);
        }
        else
        {
            RewardedGameObject.SetActive(false);
            Getbutton.SetActive(true);
        }
    }

    [SerializeField]
    private Image iconImage;

    private IEnumerator SetItemImage()
    {
        yield return null;
        // Only the last decimal digit of gearType picks the icon: gearType 13 gives 3, which maps
        // to "Amazing".
        string name = GetImageName(itemData.gearType % 10);

        Texture2D tex = AppFacade.Instance.GetResourceManager().LoadLocalAsset<Texture2D>("Activitys/" + name, name);
        if (tex != null)
        {
            iconImage.sprite = UnityEngine.Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
     }

    /// <summary>
    /// Maps 0 to 5 to a grade name. Any other value falls back to "Good", including the negative
    /// remainder from a negative gearType.
    /// </summary>
    private string GetImageName(int type)
    {
        string name = "Good";

        switch (type)
        {
            case 0:
                name = "Good";
                break;

            case 1:
                name = "Great";
                break;

            case 2:
                name = "Excellent";
                break;

            case 3:
                name = "Amazing";
                break;

            case 4:
                name = "Unbelievable";
                break;

            case 5:
                name = "Outstanding";
                break;
        }
        return name;
    }

    private IEnumerator SetItemRewards()
    {
        // A reward id of -1 leaves that slot empty; otherwise the id indexes CombPanel.Gift_Item.
        // Yielding the new object resumes the coroutine on a later frame, before the item is
        // parented and labelled.
        if (itemData.gearReward1 != -1)
        {
            GameObject imageItem = Instantiate(combPanel.Gift_Item[itemData.gearReward1]);
            yield return imageItem;
            imageItem.transform.SetParent(rewardContent, false);
            imageItem.GetComponent<GiftItem>().SetText(this.itemData.gearReward1Num.ToString(), false);
        }


        if (itemData.gearReward2 != -1)
        {
            GameObject imageItem = Instantiate(combPanel.Gift_Item[itemData.gearReward2]);
            yield return imageItem;
            imageItem.transform.SetParent(rewardContent, false);
            imageItem.GetComponent<GiftItem>().SetText(this.itemData.gearReward2Num.ToString(), false);
        }
    }

    private IEnumerator InitData()
    {
        yield return null;
        Text_tittle.text = itemData.DES;
    }

    public void IncreaseAndShowDialog()
    {
        if (gameObject)
            StartCoroutine(IncreaseProgeress());
    }

    /// <summary>
    /// Only the row whose gearType equals type animates, and the return value tells the caller
    /// whether this row matched. SetRightPosition only logs the sibling index.
    /// </summary>
    public bool IncreaseAndShowDialog(int type)
    {
        bool isThis = false;
        if (type == itemData.gearType)
        {
            StartCoroutine(IncreaseProgeress());
            isThis = true;
        }
        SetRightPosition();
        return isThis;
    }

    private void SetRightPosition()
    {
        BetaLog.Log.Info("item 位置:" + transform.GetSiblingIndex(), null);
    }

    public void SetResetState()
    {
        // Shows the count capped at the target, without animation: progress 12 and gear 10 give
        // "10/10". The bar shows LastProgress / gear.
        progressNumnText.text = string.Format("{0}/{1}", progress > itemData.gear ? itemData.gear : progress, itemData.gear);
        ProgressBar.SetFloat((float)LastProgress / (float)itemData.gear);
    }

    /// <summary>
    /// Trace with LastProgress 2, progress 5, gear 10: the text reads "5/10", the bar starts at
    /// 0.2, and GetDistanceProgress(3) gives a step of 0.2. After 0.5 s the bar advances every 0.01
    /// s until it reaches 5, then it is set to 0.5. There is no reward, because 5 &lt; 10. With
    /// progress 12 the step is 0.4, and reaching 12 marks the row rewarded and opens the dialog.
    /// </summary>
    private IEnumerator IncreaseProgeress()
    {
        progressNumnText.text = string.Format("{0}/{1}", progress > itemData.gear ? itemData.gear : progress, itemData.gear);
        ProgressBar.SetFloat((float)LastProgress / (float)itemData.gear);
        float lastDisplayProgress = LastProgress;
        int currentProgress = this.progress;
        // Updated before the animation runs. A second call during this one sees no gap and only
        // sets the bar to its final value.
        LastProgress = progress;
        float distancef = GetDistanceProgress(currentProgress - lastDisplayProgress);
        if (lastDisplayProgress < currentProgress)
        {
            yield return new WaitForSeconds(0.5f);
            while (lastDisplayProgress < currentProgress)
            {
                yield return new WaitForSeconds(0.01f);
                lastDisplayProgress += distancef;

                ProgressBar.SetFloat(lastDisplayProgress / itemData.gear);

                if (lastDisplayProgress >= currentProgress)
                {
                    lastDisplayProgress = currentProgress;
                    ProgressBar.SetFloat(this.progress / (float)itemData.gear);
                    if (currentProgress >= itemData.gear)
                    {
                        SetButtonRewarded();
                        ShowGiftDialog(itemData); ;
                    }
                }
            }
        }
        else
            ProgressBar.SetFloat(this.progress / (float)itemData.gear);

        yield return new WaitForEndOfFrame();
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    /// <summary>
    /// 计算进度增加的动画速度，
    /// </summary>
    private float GetDistanceProgress(float distance)
    {
        // distance is the gap in progress units, and the result is the step added every 0.01 s, so
        // larger gaps fill faster. A gap of 20 gives 0.6, which takes about 34 ticks.
        float speed = 0.1f;
        if (distance <= 3)
        {
            speed = 0.2f;
        }
        else if (distance > 3 && distance <= 10)
        {
            speed = 0.4f;
        }
        else if (distance > 10)
        {
            speed = 0.6f;
        }
        return speed;
    }

    private ActivityItemNativeData GetSelfNativeData()
    {
        if (activityItemNativeDatas.ContainsKey(itemData.gearType))
        {
            return activityItemNativeDatas[itemData.gearType];
        }
        else
        {
            return new ActivityItemNativeData();
        }
    }

    /// <summary>
    /// Both slots are always sent. A slot stays null with count 0 when its id is -1 or beyond
    /// Gift_Item, while indexs passes the raw ids, -1 included. The stacked dialog receives
    /// IncressNestSelf as its callback.
    /// </summary>
    private void ShowGiftDialog(ActivityItemGearData GetGifts)
    {
        List<ActivityGiftData> gifts = new List<ActivityGiftData>();
        GameObject[] giftObjects = new GameObject[2];
        int[] giftNums = new int[2];
        int[] indexs = new int[] { GetGifts.gearReward1, GetGifts.gearReward2 };
        if (GetGifts.gearReward1 != -1)
        {
            if (combPanel.Gift_Item.Length > GetGifts.gearReward1)
                giftObjects[0] = combPanel.Gift_Item[GetGifts.gearReward1];
            giftNums[0] = GetGifts.gearReward1Num;
        }
        if (GetGifts.gearReward2 != -1)
        {
            if (combPanel.Gift_Item.Length > GetGifts.gearReward2)
                giftObjects[1] = combPanel.Gift_Item[GetGifts.gearReward2];
            giftNums[1] = GetGifts.gearReward2Num;
        }
        gifts.Add(new ActivityGiftData(giftObjects, giftNums, indexs));

        DialogController.instance.ShowDialog(DialogType.ActivityReward, DialogShow.STACK, new DialogData(gifts, GetGifts.FinishItemNotice, this.IncressNestSelf, PropStatisticsData.RewardLocation.activity_comb));
    }

    private void SetButtonRewarded()
    {
        RewardedGameObject.SetActive(true);
        Getbutton.SetActive(false);
    }

    private void IncressNestSelf()
    {
        if (combPanel)
            combPanel.IncreaseAndGiveGiftsAndClose();
    }


}
