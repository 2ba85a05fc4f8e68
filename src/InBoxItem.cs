/*
 * Shows one inbox row for a gift and claims it. SetInfo fills the name, photo and description
 * either for a rank reward (type "RewardCoinsInRank") or for a friend gift, preferring the
 * friend-list entry with the sender's id over the name and photo stored on the gift. ClickClaim
 * removes every stored gift from the same sender and pushes the list with UpdateGifts. The
 * callback only sets flags, which Update handles on a later frame. On success a coroutine hides
 * the panel, shows the coin dialog, records the reward and destroys the row; on failure a toast
 * appears and the button is re-enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// inbox item
/// </summary>
public class InBoxItem : MonoBehaviour
{
	public Text NameText;
	private Gift gifts;
	public Photo ImagePhoto;
	public Text DesText;
	public Button buton;
	System.Action hidePanel;
	/// <summary>
	/// Selects GetCoinDialogRank over GetCoinDialog when the claim succeeds.
	/// </summary>
	bool isRank;
	/// <summary>
	/// cliamone and getFailed are set by the UpdateGifts callback and cleared by Update once
	/// handled.
	/// </summary>
	bool cliamone;  
    bool getFailed;
	/// <summary>
	/// Number of gifts from this sender merged into the row; it multiplies the configured coin
	/// amount.
	/// </summary>
	int times=1;
	public void SetInfo(Gift gift, System.Action<string> action,int times,System.Action hidePanel)
    {
        gifts = gift;
		this.times=times;
		this.hidePanel=hidePanel;
		// Rank gifts return here, so the friend lookup and the multiplied description below are
		// skipped and gift.count is shown instead.
		if (gift.type == "RewardCoinsInRank")
        {
            RankGift(gift, action, times, hidePanel);
            isRank = true;
            return;
        }

		FBFriendItem find = FaceBookManager.GetFriendList().Find(x => x.id == gift.fromfbid);
		if (find == null)
        {
            // Type "2" gifts get a "(GIFT)" prefix before the sender's name.
            if (gift.type == "2")
            {
                if (NameText)
                    NameText.text = "(GIFT)" + gift.fromfbName;

            }
            else
            {
                if (NameText)
                    NameText.text = gift.fromfbName;
            }
            if (ImagePhoto)
            {
                ImagePhoto.url = gift.fromfbPhotoUrl;
            }
            if (ImagePhoto)
            {
                ImagePhoto.Load();
            }


        }
        else
        {
            if (gift.type == "2")
            {
                if (NameText)
                    NameText.text = "(GIFT)" + find.name;
            }
            else
            {
                if (NameText)
                    NameText.text = find.name;
            }

            ImagePhoto.url = find.photoUrl;
            ImagePhoto.Load();

        }
		// The amount is FaceBookSendCoin times times, so 10 coins and 3 gifts from one sender read
		// 30.
		if(DesText)
		DesText.text = string.Format(Language.Get("FB_SentGift_Des"), int.Parse(AppFacade.Instance.GetDataManager().SourceData.FileInit.FaceBookSendCoin) * times);
    }
    private void RankGift(Gift gift, System.Action<string> action, int times, System.Action hidePanel)
    {
         NameText.text = Language.Get("FB_RankGift_Title");
         DesText.text = string.Format(Language.Get("FB_SentGift_Des"), gift.count);
         ImagePhoto.url = AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl;
         ImagePhoto.Load();
     }

    private void OnDestroy()
    {
    }
    public void ClickClaim(){
        // The button stays disabled until Update sees the upload result.
        buton.interactable = false;
        // One row stands for all gifts from a sender, so every gift with that fromfbid is removed
        // before the upload.
        var list = AppFacade.Instance.GetDataManager().FireBaseData.Gifts.FindAll(x => x.fromfbid == gifts.fromfbid);
        for (int i = 0; i < list.Count; i++)
        {
            AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Remove(list[i]);
        }
        AppFacade.Instance.GetFireBaseManager().UpdateGifts((req) =>
		{
			if (req)
			{
				cliamone = true;

			}
			else
			{
				getFailed = true;
			}
		});
    }
	/// <summary>
	/// Each flag is reset as soon as it is handled, so one callback triggers its dialog or toast
	/// once.
	/// </summary>
	private void Update(){
        if (cliamone){

            cliamone = false;
            StartCoroutine(isRank ? GetCoinDialogRank() : GetCoinDialog());
            buton.interactable = true;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookNeedRefreshGift);
            EventUtil.EventDispatcher.TriggerEvent<bool,bool>(GlobalEvents.RubyBalanceSet,true,true);
            EventUtil.EventDispatcher.TriggerEvent("PlayerClaimItem");
        }
        if (getFailed)
        {
            Toast.instance.ShowMessage(Language.Get("CHECK_CONNECTION"), 1.5f, ToastPositionEnum.low, 35);
            getFailed = false;
            buton.interactable = true;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookNeedRefreshGift);
        }
    }
    /// <summary>
    /// Hides the panel, waits one frame and shows the dialog for FaceBookSendCoin times times, then
    /// records the same amount and destroys the row.
    /// </summary>
    IEnumerator GetCoinDialog()
    {
      
        if (hidePanel != null)
        {
            hidePanel();
        }
        yield return null;
		DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.STACK, new DialogData(int.Parse(AppFacade.Instance.GetDataManager().SourceData.FileInit.FaceBookSendCoin)*times, null));
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.activity_ranksend, 0, 0, 0, (int.Parse(AppFacade.Instance.GetDataManager().SourceData.FileInit.FaceBookSendCoin)*times));
        Destroy(this.gameObject);

    }
    /// <summary>
    /// Uses the gift's own count, parsed as an integer, for both the dialog and the recorded
    /// reward.
    /// </summary>
    IEnumerator GetCoinDialogRank()
    {
       
        if (hidePanel != null)
        {
            hidePanel();
        }
        yield return null;
		DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.STACK, new DialogData(int.Parse(gifts.count), null));
        Destroy(this.gameObject);
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.activity_ranksend, 0, 0, 0, int.Parse(gifts.count));

    }
    
}
