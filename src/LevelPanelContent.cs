/*
 * Shows one activity row: reward icons taken from LevelPanel's ActivityGiftItmes, the gear value
 * with an "lv" suffix, and a rewarded marker. LevelPanel calls SetNecessaryElement first, which
 * stores its inputs, looks up this row's stored state by gearType, and starts the coroutines that
 * build the icons and set the marker. ChangeButtonState later refreshes the marker for the row
 * whose gear matches. The Get button sends the player into the classic play scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BetaLog;

public class LevelPanelContent : MonoBehaviour
{

    private ActivityItemGearData itemData;
    //奖励图标父物体
    public Transform rewardContent;

    private Dictionary<int, ActivityItemNativeData> activityItemNativeDatas;

    private LevelPanel levelPanel;

    public GameObject RewardedGameObject;
    public GameObject Getbutton;

    /// <summary>
    /// Read once in SetNecessaryElement. SetButtonState and ChangeButtonState both use it instead
    /// of looking up the dictionary again.
    /// </summary>
    private ActivityItemNativeData selfNativeData;

    public Text gearText;
    /// <summary>
    /// 激活后，不处理动画
    /// </summary>
    private bool hanButtonAnim;


    /// <summary>
    /// One-shot guard against repeated taps. Unlike CombPanelContent, no sound plays here.
    /// </summary>
    private bool clickGo;
    // Use this for initialization
    private void Start()
    {
        Getbutton.GetComponent<Button>().onClick.AddListener(ClickGo);
    }

    private void ClickGo()
    {
        if (clickGo)
            return;

        clickGo = true;
        // Same target as CombPanelContent: fixed level 17, sub-world 4 of the last world once all
        // levels are passed, otherwise the unlocked position.
        if (AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
        {
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = 17;
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld = 4;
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
    /// Fields are assigned before GetSelfNativeData and the coroutines run, because both read them.
    /// A gear of 20 shows as "20lv".
    /// </summary>
    public void SetNecessaryElement(LevelPanel levelPanel, ActivityItemGearData itemData, Dictionary<int, ActivityItemNativeData> activityItemNativeDatas, bool hanButtonAnim)
    {
        this.itemData = itemData;
        this.levelPanel = levelPanel;
        this.activityItemNativeDatas = activityItemNativeDatas;
        this.hanButtonAnim = hanButtonAnim;
        selfNativeData = GetSelfNativeData();
        StartCoroutine(SetItemRewards());
        StartCoroutine(SetButtonState());

        gearText.text = itemData.gear + "lv";
    }
    public void ChangeButtonState(int gear)
    {
        // Matches on gear (the level number), not gearType.
        if (this.itemData.gear == gear)
        {
            // Only the marker varies; the Get button is hidden in both branches.
            if (selfNativeData.rewarded)
            {
                RewardedGameObject.SetActive(true);
                Getbutton.SetActive(false);
            }
            else
            {
                RewardedGameObject.SetActive(false);
                Getbutton.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 根据ID值获得本份数据在本地的存储。
    /// </summary>
    /// <returns></returns>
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
    private IEnumerator SetItemRewards()
    {
        // A reward id of -1 leaves its slot empty; otherwise the id indexes ActivityGiftItmes.
        // Each icon is parented to rewardContent a frame after it is created.
        if (itemData.gearReward1 != -1)
        {
            GameObject imageItem = Instantiate(levelPanel.ActivityGiftItmes[itemData.gearReward1]);
            yield return imageItem;
            imageItem.transform.SetParent(rewardContent, false);
            imageItem.GetComponent<GiftItem>().SetText(this.itemData.gearReward1Num.ToString(), false);
        }

        if (itemData.gearReward2 != -1)
        {
            Log.Info("level奖励" + itemData.gearReward2, null);
            GameObject imageItem = Instantiate(levelPanel.ActivityGiftItmes[itemData.gearReward2]);
            yield return imageItem;
            imageItem.transform.SetParent(rewardContent, false);
            imageItem.GetComponent<GiftItem>().SetText(this.itemData.gearReward2Num.ToString(), false);
        }
    }
    private IEnumerator SetButtonState()
    {
        yield return new WaitForEndOfFrame();

        // With hanButtonAnim set, both objects are hidden whatever the stored state. Otherwise the
        // marker shows the rewarded flag, and the Get button stays hidden either way.
        if (hanButtonAnim)
        {
            RewardedGameObject.SetActive(false);
            Getbutton.SetActive(false);
        }
        else
        {
            if (selfNativeData.rewarded)
            {
                RewardedGameObject.SetActive(true);
                Getbutton.SetActive(false);
            }
            else
            {
                RewardedGameObject.SetActive(false);
                Getbutton.SetActive(false);
            }
        }
    }
}
