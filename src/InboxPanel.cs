/*
 * Lists friend gifts and rank rewards from the shared FireBaseData in the inbox. Start counts both
 * lists to decide whether the invite prompt shows, then two coroutines build the rows: one
 * InBoxItem per distinct sender of type "1" gifts and one InboxRankPanelItem per rank reward.
 * Claiming one sender's gifts or all gifts removes entries from FireBaseData.Gifts and calls
 * UpdateGifts, whose callback sets flags that Update turns into the coin dialog, balance refresh
 * events and removal of claimed rows. A "PlayerClaimItem" listener, added in Start and removed in
 * OnDestroy, updates the invite prompt after single claims.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

/// <summary>
/// inbox
/// </summary>
public class InboxPanel : BasePanel {

	public Transform ContenTransform;
	public GameObject InfocardGameObject;
	public GameObject RankGiftItem;
	public GameObject InviteGameObject;
	public GameObject ClaimAllGameObject;
    public GameObject loading;
	MapSidebar mapSidebar;//向map侧边栏汇报请求刷新
	/// <summary>
	/// Sum of friend gifts and rank rewards taken in Start; zero shows the invite prompt.
	/// </summary>
	int countList;
    public Transform[] IphonexTransforms;
    bool cliamone;
    bool claimAll;
    bool getFailed;
    /// <summary>
    /// Gift count saved by ClickAll before the list is cleared; it multiplies the coin amount in
    /// the claim-all dialog.
    /// </summary>
    int allGiftnum;
    public override void Start()
    {
        base.Start();
        ReViewIphoneX();
        EventUtil.EventDispatcher.AddEventListener("PlayerClaimItem", PlayerClickClaim);
        countList +=AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Count;
        countList += AppFacade.Instance.GetDataManager().FireBaseData.giftList.Count;
        StartCoroutine(MakeList(AppFacade.Instance.GetDataManager().FireBaseData.Gifts));
		StartCoroutine(MakeRewardList(AppFacade.Instance.GetDataManager().FireBaseData.giftList));
		// The invite reward email is sent once, guarded by sendInviteGift on the manager.
		if (AppFacade.Instance.GetFireBaseManager() && !AppFacade.Instance.GetFireBaseManager().sendInviteGift) {
            AppFacade.Instance.GetFireBaseManager().SendInviteRewardEmail();
            AppFacade.Instance.GetFireBaseManager().sendInviteGift = true;
        }
    }
    private void ReViewIphoneX()
    {
        if (CUtils.IsIphoneX())
        {
            for (int i = 0; i < IphonexTransforms.Length; i++)
            {
                // Shifts each listed transform 30 units down at once, since the tween duration is
                // 0.
                IphonexTransforms[i].DOBlendableLocalMoveBy(new Vector3(0, -30, 0), 0, false);
            }
        }
    }
	/// 测试用数据刷新重新制造InfoCard列表
	private void SetGiftData(string result) {
		List<Gift> gifts = new List<Gift>();
		gifts = JsonConvert.DeserializeObject<List<Gift>>(result);
		AppFacade.Instance.GetDataManager().FireBaseData.Gifts = gifts;
		BetaLog.Log.Info("Gift Data load success");
		StartCoroutine(MakeList(AppFacade.Instance.GetDataManager().FireBaseData.Gifts));
		StartCoroutine(MakeRewardList(AppFacade.Instance.GetDataManager().FireBaseData.giftList));
	}
	public override void SetNecessaryElement(MapSidebar MapSidebar)
    {
        mapSidebar=MapSidebar;
    }
	IEnumerator MakeList(List<Gift> list) {

		yield return null;
        // Waits 0.2 seconds once if friend gift data is not loaded yet; it does not wait again.
        if (!FaceBookManager.FacebookFriendGiftLoad)
        {
            yield return new WaitForSeconds(0.2f);
        }
        loading.SetActive(false);
        // Keeps only the first type "1" gift per sender: an entry stays when the first matching
        // index equals its own, so [A, B, A] becomes [A, B].
        var nonDuplicateList = list.Where((x, i) => x.type=="1" && list.FindIndex(z => z.fromfbid == x.fromfbid&&z.type=="1") == i).ToList();
		if (countList == 0)
		{
			InviteGameObject.SetActive(true);
		}
		else {
			InviteGameObject.SetActive(false);
		}
        for (int i = 0; i < nonDuplicateList.Count; i++)
        {
            GameObject infocard = Instantiate(InfocardGameObject);
            // Yielding the new object waits one frame per row before it is initialised.
            yield return infocard;
            // Runs IntiInfoCard as a nested coroutine before the row is attached to the list.
            yield return IntiInfoCard(infocard, nonDuplicateList[i]);
            infocard.transform.SetParent(ContenTransform, false);
        }
	}
	IEnumerator MakeRewardList(List<Gift> list)
    {
		yield return null;
	    loading.SetActive(false);
        if (countList == 0)
        {
            InviteGameObject.SetActive(true);
        }
        else
        {
            InviteGameObject.SetActive(false);
        }

        for (int i = 0; i < list.Count; i++)
        {
            GameObject infocard = Instantiate(RankGiftItem);
            yield return infocard;
            // Rank reward rows receive HideInMap so they can close the panel themselves.
            infocard.GetComponent<InboxRankPanelItem>().SetGiftInfo(list[i],HideInMap);
            infocard.transform.SetParent(ContenTransform, false);
        }
	}
    private void OnDestroy()
    {
        // Unregisters the claim listener and asks any MapSidebar in the scene to refresh its inbox
        // tips.
        EventUtil.EventDispatcher.RemoveEventListener("PlayerClaimItem", PlayerClickClaim);
        var map = FindObjectOfType<MapSidebar>();
        if (map)
        {
            map.SetInboxTips();
        }
    }
    private void PlayerClickClaim()
    {
        // Only friend gifts are counted here, so the invite prompt can show while rank reward rows
        // remain.
        if (AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Count == 0)
        {
            if (InviteGameObject)
                InviteGameObject.SetActive(true);
        }
        else
        {
            if (InviteGameObject)
                InviteGameObject.SetActive(false);
        }
    }
	IEnumerator IntiInfoCard(GameObject infocard, Gift gift) {
		yield return null;
        // times is the number of gifts from that sender, so a row for three gifts claims three
        // times the coin amount.
        var lists = AppFacade.Instance.GetDataManager().FireBaseData.Gifts.FindAll(x => x.fromfbid == gift.fromfbid);
        if (lists != null)
        {
            infocard.GetComponent<InBoxItem>().SetInfo(gift, ClickClaim, lists.Count, HideInMap);
        }
    }
	/// <summary>
	/// Handed to InBoxItem as its action; removes the sender's gifts, uploads the list and fires
	/// the refresh event at once and again on success.
	/// </summary>
	public void ClickClaim(string fbid)
    {
        var lists = AppFacade.Instance.GetDataManager().FireBaseData.Gifts.FindAll(x => x.fromfbid == fbid);
        for (int i = 0; i < lists.Count; i++)
        {
            AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Remove(lists[i]);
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
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookNeedRefreshGift);

    }
    private void Update()
    {
        if (cliamone)
        {

            cliamone = false;
            StartCoroutine(GetCoinDialog());
            EventUtil.EventDispatcher.TriggerEvent<bool, bool>(GlobalEvents.RubyBalanceSet, true, true);
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookNeedRefreshGift);
        }
        // Hides the sidebar, shows FaceBookSendCoin times allGiftnum (10 × 4 = 40) and destroys
        // only friend rows; the invite prompt shows only if no rank rows remain.
        if (claimAll){

            claimAll = false;
            if (mapSidebar)
                mapSidebar.HidePanel();
            DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.STACK, new DialogData(int.Parse(AppFacade.Instance.GetDataManager().SourceData.FileInit.FaceBookSendCoin) * allGiftnum, null));
            allGiftnum = 0;
            AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Clear();
            var  comlist= ContenTransform.GetComponentsInChildren<InBoxItem>();
            for (int i = 0; i < comlist.Length; i++)
            {
                Destroy(comlist[i].gameObject);
            }
            EventUtil.EventDispatcher.TriggerEvent<bool, bool>(GlobalEvents.RubyBalanceSet, true, true);
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookNeedRefreshGift);
            if (InviteGameObject)
                InviteGameObject.SetActive(ContenTransform.GetComponentsInChildren<InboxRankPanelItem>().Length == 0);
            ClaimAllGameObject.SetActive(false);
        }
        if (getFailed){

            Toast.instance.ShowMessage(Language.Get("CHECK_CONNECTION"), 1.5f, ToastPositionEnum.low, 35);
            getFailed = false;
        }
    }
    IEnumerator GetCoinDialog()
    {
      
        yield return null;
        mapSidebar.HidePanel();
        DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.STACK, new DialogData(int.Parse(AppFacade.Instance.GetDataManager().SourceData.FileInit.FaceBookSendCoin), null));

    }
    /// <summary>
    /// With nothing to claim the button is hidden; otherwise the count is saved, then the local
    /// list is cleared before the upload.
    /// </summary>
    public void ClickAll()
    {
        if (AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Count == 0)
        {
            ClaimAllGameObject.SetActive(false);
            return;
        }
        allGiftnum= AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Count;
        AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Clear();
        AppFacade.Instance.GetFireBaseManager().UpdateGifts((req) =>
		{
			if (req)
			{
				claimAll = true;
				
			}
			else
			{
				getFailed = true;
			}
		});

    }
    public void InviteFriend()
    {
        // The panel closes only when both the SDK login and FireBaseManager.isLogIn hold;
        // otherwise a connection toast appears.
        if (Facebook.Unity.FB.IsLoggedIn&&AppFacade.Instance.GetFireBaseManager().isLogIn)
        {
            HideInMap();
        }
        else
        {
            Toast.instance.ShowMessage(Language.Get("CHECK_CONNECTION"), 1.5f, ToastPositionEnum.low, 35);
        }
    }
    void HideInMap()
{
	mapSidebar.HidePanel();
}
}
