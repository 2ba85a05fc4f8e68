/*
 * Shows one ranking reward from a saved gift record and lets the player claim it. SetGiftInfo
 * keeps the record and its reward string, which is split on ':' into two parts that are both
 * parsed as integers, and builds the reward icon. Claim removes the record from the saved gift
 * list, hides the host panel, opens a reward dialog and destroys this item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using BetaLog;
using EventUtil;
using DG.Tweening;

//排行发奖
public class InboxRankPanelItem : MonoBehaviour {

	private string giftinfo;
	[SerializeField]
	private Transform giftContent;

    private System.Action hidePanel;

    private Gift gift;
    private GameObject Gifts;

    void Start () {
	}    

	public void SetGiftInfo(Gift gift, System.Action hidePanel)
	{
		giftinfo = gift.RankRewardGifts;
        this.hidePanel = hidePanel;
        this.gift = gift;


        CreatGift ();
	}

	private void CreatGift()
	{
		// An empty reward string builds no icon, and Claim then does nothing either.
		if (giftinfo.Length > 0) {
			string[] giftListSplit = giftinfo.Split (':');

            Gifts = RewardUtils.Instance.GetRewardObj(int.Parse(giftListSplit[0]), int.Parse(giftListSplit[1]));

            Gifts.transform.SetParent (giftContent, false);
            // A zero-length tween snaps the icon to the content's local origin.
            Gifts.transform.DOLocalMove(Vector3.zero, 0f);
        }
	}

	public void Claim()
    {
		if (giftinfo.Length > 0) {
			string[] giftListSplit = giftinfo.Split (':');
            GetEd();
            StartCoroutine (GetCoinDialogRank ());
		}
	}

    void GetEd()
    {
        // If the record is not in the list, the list is unchanged, but it is still saved.
        if (AppFacade.Instance.GetDataManager().FireBaseData.giftList.Contains(gift))
        {
            AppFacade.Instance.GetDataManager().FireBaseData.giftList.Remove(gift);
        }

        AppFacade.Instance.GetDataManager().FireBaseData.SaveGiftList();
    }

    IEnumerator GetCoinDialogRank(){
        if (hidePanel != null)
        {
            hidePanel();
        }
        // Waits one frame after hiding the panel before opening the dialog.
        yield return null;

        string[] gifts = giftinfo.Split(':');

        // The dialog gets the first part as a string key and the second part as its count.
        DialogData DialogData = new DialogData(new Dictionary<string, int>() { { gifts[0], int.Parse(gifts[1]) } },
                                   "Rank Gift",
                                    1,
                                    null,
                                    PropStatisticsData.RewardLocation.activity_rankreward);

        DialogController.instance.ShowDialog(DialogType.ActivityReward, DialogShow.STACK, DialogData);

        // The item is destroyed only after the dialog has been requested.
        Destroy (this.gameObject);
	}

}
