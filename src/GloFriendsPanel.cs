/*
 * Builds the weekly global score ranking panel. On Start it reuses a response cached on the parent
 * GlobalRankPanel, or downloads the list with a 10-second timeout from a release or sandbox host.
 * GetListCallBack writes the JSON into the shared RankData, removes null entries and works out the
 * player's rank. It then fills a recycled scroll list, the player's own card, the preview slots
 * from last week's list and a countdown to the weekly reset. The Showing flag, cleared in
 * OnDestroy, keeps late download callbacks from touching the panel, and a separate dialog previews
 * rewards read from a '|'-separated config string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class GloFriendsPanel : MonoBehaviour
{
    //排行榜列表
    [SerializeField]
    private UIWarpContent warpContent;


    [SerializeField]
    private RankGloInfoCard selfGameObject;

    //领取列表
    [SerializeField]
    private PreviewItem[] previewItems;
    [SerializeField]
    private PreViewPanel PreViewPanel;
    [SerializeField]
    private Transform[] rewardGifts;
    [SerializeField]
    private GameObject PreViewRewardPanel;
    [SerializeField]
    private Text LastTime;
    [SerializeField]
    private GameObject Loading;
    [SerializeField]
    private Text myRankText;

    /// <summary>
    /// Null-free copy of the current list sorted by descending score; the player's index in it can
    /// replace selfRanking.
    /// </summary>
    private List<GloInfoCardModel> tempInfoList;
    /// <summary>
    /// Starts from myRanking, which is one-based, but becomes a zero-based index when the player is
    /// found in tempInfoList; the cards always display it plus one.
    /// </summary>
    private int selfRanking;

    private GlobalRankPanel parentRankPanel;
    public Animator DialogAnimators;
    [SerializeField]
    private Transform PreViewRewardScrowView;

    private bool Showing = true;

    /// <summary>
    /// Starts as the local clock and is replaced by the server time from the response; SubTime
    /// counts down from the reset time minus this value.
    /// </summary>
    DateTime timeNow;

    CanvasGroup selfCanvasGroup;
    private void Start()
    {
        timeNow = DateTime.Now;
        parentRankPanel = this.transform.parent.GetComponent<GlobalRankPanel>();
        // A cached response longer than 30 characters is parsed directly, skipping both the
        // download and the loading indicator.
        if (parentRankPanel && !string.IsNullOrEmpty(parentRankPanel.tempRankInfo) && parentRankPanel.tempRankInfo.Length > 30)
        {
            GetListCallBack(parentRankPanel.tempRankInfo);
            return;
        }
        Loading.SetActive(true);
        var url = string.Format("http://ranking.service.example/words/score/getListV2?deviceId={0}", AppFacade.Instance.GetDataManager().RankData.IdfaID);
        // Non-release builds query the sandbox host instead; both requests pass the player's id as
        // deviceId.
        if (!ConsoleManager._instacne.AppIsRelease)
            url = string.Format("http://ranking-sandbox.service.example/words/score/getListV2?deviceId={0}", AppFacade.Instance.GetDataManager().RankData.IdfaID);
        BetaLog.Log.Info("链接:"+url);
        // Both callbacks check Showing, since the download can finish after the panel has been
        // destroyed.
        AppFacade.Instance.GetDownloadManager().GetStringWithTimeOut(url, (text, responseHeaders) => { if (Showing) GetListCallBack(text); },
          (error) => { if (Showing) GetListCallBackError(); }, 10.0f);
    }
    void GetListCallBack(string infoList)
    {
        // A response of 23 characters or fewer is handled as a failure and shows the network
        // toast.
        if (infoList.Length > 23)
        {
            BetaLog.Log.Info("===>" + infoList);
            // Caching the raw text on the parent lets the next Start skip the download.
            if (parentRankPanel)
                parentRankPanel.tempRankInfo = infoList;
            AppFacade.Instance.GetDataManager().RankData.ScoreRankData = JsonConvert.DeserializeObject<ScoreRankData>(infoList);
			 timeNow = CUtils.UnixToDateTime(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.time + string.Empty);
            SetSelfState();
            // DeleteUnUseful runs before CheckSelfRank, so that search never meets a null entry.
            DeleteUnUseful();
            // CheckSelfRank overwrites myRanking with the one-based position in server order; a
            // player at index 4 becomes rank 5.
            CheckSelfRank();
            tempInfoList = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList;
            selfRanking = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.myRanking;

            tempInfoList = tempInfoList.FindAll(x => x != null);
            // Highest score first, as the ranks count.
            tempInfoList = tempInfoList.OrderByDescending(x => int.Parse(x.score)).ToList();

            var finds = tempInfoList.Find(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);

            // If the player is absent, the sorted list goes to RankData.GetcurrentWeekList;
            // otherwise selfRanking becomes the zero-based index, so the third highest score gives
            // 2 and is displayed as 3.
            if (finds == null)
                AppFacade.Instance.GetDataManager().RankData.GetcurrentWeekList(tempInfoList);
            else
                selfRanking = tempInfoList.FindIndex(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);

            if (selfGameObject != null)
            {
                selfCanvasGroup = selfGameObject.GetComponent<CanvasGroup>();
                // Without a CanvasGroup the method returns here, so the loading indicator stays on
                // and the list, previews and countdown are not built.
                if (selfCanvasGroup == null)
                    return;
                // The pinned own card is visible and clickable only for ranks above 4; for ranks 1
                // to 4 or an unknown rank it is made transparent and ignores input.
                if (AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.myRanking != 0&&AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.myRanking>4)
                {
                    selfCanvasGroup.blocksRaycasts = true;
                    selfCanvasGroup.interactable = true;
                    selfCanvasGroup.alpha = 1;

                }
                else
                {
                    selfCanvasGroup.alpha = 0;
                    selfCanvasGroup.interactable = false;
                    selfCanvasGroup.blocksRaycasts = false;
                }
            }
            if (Loading)
                Loading.SetActive(false);
            CreatPanel();
            SetNO123Info(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.lastWeekgloInfoList);
            
            StartCoroutine(SubTime());

            // A myRanking of 0 means neither the server nor CheckSelfRank placed the player, so
            // the label shows "1000+".
            var MyRank = "1000+";
            if (AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.myRanking != 0)
                MyRank = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.myRanking.ToString();
            myRankText.text = Language.Get("Common_Text_MyRank")+": " +MyRank;
        }
        else
        {
            GetListCallBackError();
        }
    }
    /// <summary>
    /// Adds the player through RankData.InsertSelf only when no entry carries their id.
    /// </summary>
    private void InsertSelf()
    {
        var finds = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Find(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);
        if (finds == null)
        {
            AppFacade.Instance.GetDataManager().RankData.InsertSelf(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList);
        }
    }
    private void SetSelfState()
    {
        var finds = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Find(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);
        if (finds == null)
        {
            if (selfGameObject)
                selfGameObject.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Replaces both shared lists with copies that hold no null entries.
    /// </summary>
    private void DeleteUnUseful()
    {
        AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.FindAll(x => x != null);
        AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.lastWeekgloInfoList = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.lastWeekgloInfoList.FindAll(x => x != null);

    }
    /// <summary>
    /// Removes the first entry carrying the player's id from the shared current list.
    /// </summary>
    private void DeleteSelfDate()
    {
        AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Remove(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Find(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID));
    }
    private void CheckSelfRank()
    {
        var find = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Find(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);
        if (find != null)
        {
            int index = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.FindIndex(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);
            AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.myRanking = index + 1;
        }

    }
    private void GetListCallBackError()
    {
        Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3, ToastPositionEnum.low, 38);
    }
    private void CreatPanel()
    {

        // Callbacks are assigned before Init, which receives the item count of the shared current
        // list.
        warpContent.onInitializeItem = onInitializeItem;
        warpContent.onItemChange = onItemChange;
        warpContent.Init(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Count);
        CreatSelf();
    }
    private void CreatSelf()
    {

        // find is null when the player is absent; SetSelfState has already hidden the card in that
        // case.
        GloInfoCardModel find = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList.Find(x => x.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID);
        selfGameObject.Init(find, selfGameObject, selfRanking + 1);

    }
    /// <summary>
    /// Computes the remaining time once, then every second subtracts one second and writes the
    /// formatted text. The loop has no exit and runs for as long as the coroutine lives.
    /// </summary>
    private IEnumerator SubTime()
    {
        var time = GetWeekResetTime();
        TimeSpan distanceTimeSpan = time - timeNow;
        TimeSpan secondSpan = new TimeSpan(0, 0, 0, 1);
        string timestring = string.Empty;
        while (true)
        {
            yield return new WaitForSeconds(1);
            distanceTimeSpan = distanceTimeSpan.Subtract(secondSpan);
            timestring = CUtils.GetFormatTime(distanceTimeSpan);
            LastTime.text = timestring;
        }
    }

    /// <summary>
    /// Rows show dataIndex + 1 as their rank, so row 0 reads 1; index 1000 shows selfRanking + 1
    /// instead.
    /// </summary>
    void onInitializeItem(GameObject go, int dataIndex)
    {
        RankGloInfoCard card = go.GetComponent<RankGloInfoCard>();
        if (dataIndex == 1000)
        {
            if (card)
                card.Init(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList[dataIndex], selfGameObject, selfRanking + 1);
        }
        else
        {
            if (card)
                card.Init(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.gloInfoList[dataIndex], selfGameObject, dataIndex + 1);
        }

    }
    /// <summary>
    /// A recycled row only re-applies its existing state through ReInit; it is not given new data
    /// here.
    /// </summary>
    void onItemChange(GameObject go, int dataIndex)
    {
        RankGloInfoCard card = go.GetComponent<RankGloInfoCard>();
        if (card)
            card.ReInit();
    }
    //设置三个结构 领取 
    void SetNO123Info(List<GloInfoCardModel> PreviewlistItem)
    {
        // Slot i gets last week's entry i and rank i + 1; slots beyond the list length keep
        // whatever they showed before.
        for (int i = 0; i < previewItems.Length; i++)
        {
            if (PreviewlistItem.Count > i)
                previewItems[i].GetComponent<PreviewItem>().Init(PreviewlistItem[i], i + 1);
        }
    }
    public void ClickMoreInfo()
    {
        // Clones the PreViewPanel's parent, initialises its first child with last week's list and
        // parents it under this panel, keeping local layout.
        GameObject obj = Instantiate(this.PreViewPanel.transform.parent.gameObject);
       
        obj.transform.GetChild(0).GetComponent<PreViewPanel>().InitSelf(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.lastWeekgloInfoList);
        obj.transform.SetParent(this.transform, false);
        obj.SetActive(true);
        Sound.instance.PlayButton(Sound.Button.Default);
      
    }
    public void ClickPreViewRewards()
    {
        // The scroll view stays hidden while the show animation plays and is enabled 0.4 seconds
        // later by a Timer tied to this component.
        PreViewRewardScrowView.gameObject.SetActive(false);
        PreViewRewardPanel.SetActive(true);
        DialogAnimators.SetTrigger("show");
        SetPreviewRewards();
        Sound.instance.Play(Sound.Others.PanelShow);
        Timer.Schedule(this,0.4f,
            () =>
            {
                PreViewRewardScrowView.gameObject.SetActive(true);
            });
    }
    public void ClosePreviewReward()
    {
        DialogAnimators.SetTrigger("hide");
        Sound.instance.Play(Sound.Others.PanelClose);
        // Deactivation is delayed 0.3 seconds so the hide animation can play first.
        Timer.Schedule(this, 0.3f,
            () =>
            {
                PreViewRewardPanel.SetActive(false);
            });

    }
    private void SetPreviewRewards()
    {
        // Each '|' entry holds two integers separated by ':' that go to RewardUtils.GetRewardObj;
        // for example "1:100|1:50" gives slot 0 GetRewardObj(1, 100) and slot 1 GetRewardObj(1,
        // 50).
        string[] rewards = AppFacade.Instance.GetDataManager().SourceData.RankRewardCoins.Split('|');
        for (int i = 0; i < rewardGifts.Length; i++)
        {
            if (rewards.Length > i)
            {
                // Clears the slot's previous reward object so reopening the dialog does not stack
                // icons; only the first child is destroyed.
                DeleteChild(rewardGifts[i]);
                string[] reward1 = rewards[i].Split(':');
                if (reward1.Length > 1 && rewards.Length > i)
                {
                    GameObject rewardObj = RewardUtils.Instance.GetRewardObj(int.Parse(reward1[0]), int.Parse(reward1[1]));
                    rewardObj.transform.SetParent(rewardGifts[i], false);
                }
            }
        }

    }
    private void DeleteChild(Transform child)
    {
        if (child.childCount > 0)
        {
            Destroy(child.GetChild(0).gameObject);
        }
    }
    /// <summary>
    /// Adds 604800 seconds (seven days) to refersTime before converting it with
    /// CUtils.UnixToDateTime.
    /// </summary>
    private DateTime GetWeekResetTime()
    {
        return CUtils.UnixToDateTime((AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.refersTime+604800) + string.Empty);
    }

    private void OnDestroy()
    {
        Showing = false;
    }

}
