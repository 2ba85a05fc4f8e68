/*
 * Drives one tier row in the coin panel. SetNecessaryElement must be called first: it stores the
 * tier config, the shared per-tier records and the parent panel, shows the target, and starts two
 * coroutines. One coroutine spawns up to two reward icons from the panel's prefab list. The other
 * waits for the end of the frame, then shows or hides the claimed marker. ChangeButtonState
 * refreshes the same marker later for a matching tier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinPanelContent : MonoBehaviour
{
    private ActivityItemGearData itemData;
    private Dictionary<int, ActivityItemNativeData> activityItemNativeDatas;

    private CoinsPanel coinsPanel;
    private ActivityItemNativeData selfNativeData;

    public Transform rewardContent;
    public GameObject RewardedGameObject;
    public GameObject Getbutton;

    public Text currentProgress;

    private bool hasButtonChangeAninator = false;

    // Start is called before the first frame update
    private void Start()
    {
        Getbutton.SetActive(false);
    }

    private void ClickGo()
    {
        Sound.instance.PlayButton(Sound.Button.Default);

        StoreDialog.Source = StoreDialog.OpenSource.Map;
        DialogController.instance.ShowDialog(DialogType.Shop);
    }
    
    public void SetNecessaryElement(CoinsPanel coinsPanel,ActivityItemGearData itemData,
        Dictionary<int, ActivityItemNativeData> activityItemNativeDatas,
        bool hasButtonChangeAninator)
    {
        this.itemData = itemData;
        this.coinsPanel = coinsPanel;
        this.activityItemNativeDatas = activityItemNativeDatas;
        this.hasButtonChangeAninator = hasButtonChangeAninator;
        
        // Shows the tier's gear target after a dollar sign; for example, a gear of 500 shows as
        // $500.
        currentProgress.text = "$" + itemData.gear;
        selfNativeData = GetSelfNativeData();
        StartCoroutine(SetItemRewards());
        StartCoroutine(SetButtonState());
    }
    
    public void ChangeButtonState(int gear)
    {
        // Compares against gear, the target amount, while GetSelfNativeData looks the record up by
        // gearType.
        if (itemData.gear == gear)
        {
            if (selfNativeData.rewarded)
            {
                RewardedGameObject.SetActive(true);
                Getbutton.SetActive(false);
            }
            else
            {
                RewardedGameObject.SetActive(false);
            }
        }
    }
    
    private ActivityItemNativeData GetSelfNativeData()
    {
        if (activityItemNativeDatas.ContainsKey(itemData.gearType))
        {
            return activityItemNativeDatas[itemData.gearType];
        }
        // A tier with no saved record gets a fresh unrewarded record that is not added to the
        // dictionary, so the row shows as unclaimed.
        return new ActivityItemNativeData();
    }
    
    IEnumerator SetItemRewards()
    {
        // A value of -1 marks an empty reward slot. Any other value indexes ActivityGiftItmes, and
        // the matching count is shown as the item's text.
        if (itemData.gearReward1 != -1)
        {
            GameObject imageItem = Instantiate(coinsPanel.ActivityGiftItmes[itemData.gearReward1]);
            
            yield return imageItem;
            imageItem.transform.SetParent(rewardContent, false);

            imageItem.GetComponent<GiftItem>().SetText(itemData.gearReward1Num + "", false);
        }

        if (itemData.gearReward2 != -1)
        {
            GameObject imageItem = Instantiate(coinsPanel.ActivityGiftItmes[itemData.gearReward2]);
            yield return imageItem;
            imageItem.transform.SetParent(rewardContent, false);
            imageItem.GetComponent<GiftItem>().SetText(itemData.gearReward2Num + "", false);
        }
    }
    
    IEnumerator SetButtonState()
    {
        yield return new WaitForEndOfFrame();
        // When the animator flag is set, the claimed marker stays hidden whatever the record says,
        // and the Get button is left as Start set it.
        if (hasButtonChangeAninator)
        {
            RewardedGameObject.SetActive(false);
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
            }
        }
    }

    
}
