/*
 * Keeps the player's weekly leaderboard state in CPlayerPrefs and uses it to pay last week's rank
 * reward and to upload the score gained since a stored baseline. NeedGetRewards first calls
 * SubWeeks to count leaderboard refreshes. It then records the refresh in GetedRewardTime and
 * hands the rank to GiveGifts, which turns it into a Gift saved on FireBaseData. UpLoadInfos posts
 * the difference between All_PlayerScore and PreviousScore, and moves PreviousScore forward only
 * when the post succeeds; ScoreData.SyncScore also rewrites that baseline. Init fills in the
 * device ID and temporary name that uploads and cards send, when they are still empty.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankData
{
    #region Variable
    string getedRewardTime = string.Empty;
    string m_refreshTime = string.Empty;
    string idfaID = string.Empty;
    int currentweek;
    bool initedScore;
    string defaultImage;
    string rewardTime;
    string previousScore;
    int previouslevel;
    string tempName;
    #endregion
    #region else
    public ScoreRankData ScoreRankData;
    public List<GloInfoCardModel> lastWeekList;
    #endregion

    /// <summary>
    /// Reads every cached value from CPlayerPrefs except Previouslevel, which comes from
    /// UPlayerPrefs under its own key.
    /// </summary>
    public RankData()
    {
        idfaID = CPlayerPrefs.GetString("PlayerIDFAID", string.Empty);
        defaultImage = CPlayerPrefs.GetString("PlayerDefaultImage", string.Empty);
        previousScore = CPlayerPrefs.GetString("PlayerPreviousScore", "0");
        tempName = CPlayerPrefs.GetString("PlayerTempName", string.Empty);

        getedRewardTime = CPlayerPrefs.GetString("PlayerGetedRewardTimes");
        m_refreshTime = CPlayerPrefs.GetString("PlayerRefreshRewardTimes", string.Empty);
        initedScore = CPlayerPrefs.GetBool("PlayerInitRankScore", false);
        currentweek = CPlayerPrefs.GetInt("PlayerGetedRewardWeeks", 0);
        previouslevel = UPlayerPrefs.GetInt("PPLevel", 0);


    }

    /// <summary>
    /// Each property below writes its new value to the same preference key the constructor read.
    /// The field and the stored copy stay equal as long as every write goes through the property.
    /// </summary>
    public string GetedRewardTime
    {
        get { return getedRewardTime; }
        set
        {
            getedRewardTime = value;
            CPlayerPrefs.SetString("PlayerGetedRewardTimes", value);
        }
    }

    public int Currentweek
    {
        get { return currentweek; }
        set
        {
            currentweek = value;
            CPlayerPrefs.SetInt("PlayerGetedRewardWeeks", value);
        }
    }

    public string RefreshTime
    {
        get { return m_refreshTime; }
        set
        {
            m_refreshTime = value;
            CPlayerPrefs.SetString("PlayerRefreshRewardTimes", value);
        }
    }

    public string IdfaID
    {
        get { return idfaID; }
        set
        {
            idfaID = value;
            CPlayerPrefs.SetString("PlayerIDFAID", value);
        }
    }

    public bool InitedScore
    {
        get { return initedScore; }
        set
        {
            initedScore = value;
            CPlayerPrefs.SetBool("PlayerInitRankScore", value);
        }
    }

    public string DefaultImage
    {
        get { return defaultImage; }
        set
        {
            defaultImage = value;
            CPlayerPrefs.SetString("PlayerDefaultImage", value);
        }
    }

    public void Init()
    {
        // The ID is fetched only once; after the setter persists it, later calls keep the stored
        // value.
        if (string.IsNullOrEmpty(idfaID))
        {
            IdfaID = IronSourceAgent.GetIDFA();
        }
        if (string.IsNullOrEmpty(defaultImage))
        {
            // This assigns the field rather than DefaultImage, so the stored value stays empty and
            // this default is applied again on every Init.
            defaultImage = "default";
        }
        if (string.IsNullOrEmpty(tempName))
        {
            // A long ID is cut to its first 8 characters: for a 36-character ID the name is "ID"
            // plus those 8. An ID of 10 characters or fewer is used whole.
            if (idfaID.Length > 10)
                TempName = "ID" + idfaID.Substring(0, 8);
            else
                TempName = "ID" + idfaID;
        }
    }

    /// <summary>
    /// 赠送上周排名奖励
    /// </summary>
    public void NeedGetRewards(ScoreRankData scoreRankData = null)
    {

        ScoreRankData rankData;
        // Data already held on this object wins over the argument. The argument is used only when
        // nothing is held, and with neither there is nothing to reward.
        if (this.ScoreRankData == null && scoreRankData != null)
        {
            rankData = scoreRankData;
            SubWeeks(scoreRankData);
        }
        else if (this.ScoreRankData != null)
        {
            rankData = this.ScoreRankData;
            SubWeeks();
        }
        else
        {
            return;
        }

        // SubWeeks above has just updated Currentweek, so 0 or 1 here means no earlier refresh has
        // been seen that could be rewarded.
        if (Currentweek == 1 || Currentweek == 0)//第一周，不用发奖励
            return;

        // Contains is a plain substring test, so any occurrence of the character 1 anywhere in the
        // reward string lets the method go on.
        if(!AppFacade.Instance.GetDataManager().SourceData.RankRewardCoins.Contains("1"))
        {
            return;
        }
        // The year is written into the key, but the check matches only the refersTime part, so the
        // same refersTime read in a different calendar year is still found.
        if (GetedRewardTime.Contains(string.Format("_{0}|", rankData.data.refersTime))==false)
        {
            BetaLog.Log.Info("需要给上周的奖励");
            // The week is marked as handled before the login check, so a week in which the player
            // did not log in is recorded and is not looked at again. With refersTime 123, the
            // entry appended is the current year, "_123" and a bar.
            GetedRewardTime = GetedRewardTime + string.Format("{0}_{1}", DateTime.Today.Year, rankData.data.refersTime) + "|";
            // refersTime is read as a Unix time, and the reward goes out only if Localinfo has a
            // login on record for that week.
            if (AppFacade.Instance.GetDataManager().Localinfo.GetTimeWeekHasLogin(CUtils.UnixToDateTime(rankData.data.refersTime + string.Empty)))
            {
                GiveGifts(rankData.data.lastWeekRanking);
                
            }

        }

    }
    /// <summary>
    /// Maps a rank to one entry of the bar-separated RankRewardCoins list. Ranks 1, 2 and 3 get
    /// entries 0 to 2, ranks 4 to 10 get entry 3, 11 to 100 entry 4, 101 to 500 entry 5 and 501 to
    /// 1000 entry 6. Any other value, including 0 or a negative rank, gets entry 7. For rank 57 the
    /// fifth entry is used.
    /// </summary>
    public void GiveGifts(int index)
    {
        string giftstr = string.Empty;
        string[] array = AppFacade.Instance.GetDataManager().SourceData.RankRewardCoins.Split('|');
        if (index == 1)
        {
            giftstr = array[0];
        }
        else if (index == 2)
        {
            giftstr = array[1];
        }
        else if (index == 3)
        {
            giftstr = array[2];
        }
        else if (index >= 4 && index <= 10)
        {
            giftstr = array[3];
        }
        else if (index >= 11 && index <= 100)
        {
            giftstr = array[4];
        }
        else if (index >= 101 && index <= 500)
        {
            giftstr = array[5];
        }
        else if (index >= 501 && index <= 1000)
        {
            giftstr = array[6];
        }
        else//大于1000
        {
            giftstr = array[7];
        }

        // An entry that fails CanReward is dropped, and no gift is created.
        if (!(CanReward(giftstr)))
        {
            Debug.Log("异常数据上报");
            return;
        }
        // The reward is not credited here. It is queued as a Gift on FireBaseData's giftList, and
        // that list is saved straight away.
        Gift gift = new Gift();
        gift.RankRewardGifts = giftstr;
        gift.type = "RewardCoinsInRank";
        AppFacade.Instance.GetDataManager().FireBaseData.giftList.Add(gift);
        AppFacade.Instance.GetDataManager().FireBaseData.SaveGiftList();
    }
    /// <summary>
    /// Accepts a reward string whose part after the first colon is an integer of at least 1.
    /// "coin:200" passes, while "coin:0", "coin:x" or text with no colon fail; any parts after the
    /// second are ignored.
    /// </summary>
    private bool CanReward(string reward)
    {
        string[] array = reward.Split(':');
        int value = 0;
        if (array.Length < 2)
        {
            return false;
        }
        if (int.TryParse(array[1], out value))
        {
            if (value < 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    public string RewardTime
    {
        get { return rewardTime; }
        set
        {
            rewardTime = value;
            CPlayerPrefs.SetString("PlayerPresRewardDataTime", value);
        }
    }

    public string PreviousScore
    {
        get { return previousScore; }
        set
        {
            previousScore = value;
            CPlayerPrefs.SetString("PlayerPreviousScore", previousScore);
        }
    }

    public int Previouslevel
    {
        get { return previouslevel; }
        set
        {
            previouslevel = value;
            UPlayerPrefs.SetInt("PPLevel", previouslevel);
        }
    }

    public string TempName
    {
        get { return tempName; }
        set
        {
            tempName = value;
            CPlayerPrefs.SetString("PlayerTempName", tempName);
        }
    }
    /// <summary>
    /// 上传到排行榜
    /// </summary>
    /// <param name="forceUpload">是否强制上传</param>
    public void UpLoadInfos(bool forceUpload)
    {
        // Without force, nothing is sent while the stored baseline text equals the current total,
        // which happens when no score was gained since the last successful upload or sync.
        if (!forceUpload && PreviousScore == AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore + string.Empty)
        {
            return;
        }
        int previousScore = 0;

        // The check against Previouslevel * 700 runs on every upload. When the stored baseline is
        // unparsable, the local previousScore is 0 and the whole total counts as gained.
        if (!int.TryParse(PreviousScore, out previousScore))
        {
            PreviousScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString();
        }
        // With Previouslevel 3 the allowed gain is 2100. A gain of 2500 appends a note with the
        // level and the gain to rankUploadInfo, and resetting the local baseline to the total
        // makes the uploaded weekly gain 0.
        if (AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore - previousScore > Previouslevel * 700 )
        {
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += string.Format("关卡{0}-分数{1}存在作弊",Previouslevel,AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore-previousScore);
            previousScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore;
        }
        // The payload is one JSON string in the form field "row". lastScore carries the stored
        // baseline text, and score carries GetCurrentWeekScore of the gain left after the check
        // above.
        JObject strRow = new JObject(
               new JProperty("deviceId", IdfaID),
               new JProperty("fbId", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID),
               new JProperty("headUrl", AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl),
               new JProperty("fbName", AppFacade.Instance.GetDataManager().FireBaseData.FBUsername),
               new JProperty("tempName", TempName),
               new JProperty("lastScore", PreviousScore),
               new JProperty("score", CUtils.GetCurrentWeekScore(AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore - previousScore) + string.Empty)
               );
        BetaLog.Log.Info("上传的分数是:" + (AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore - previousScore))                ;
        WWWForm form = new WWWForm();
        form.AddField("row", strRow.ToString());


        string uploadserveraddress = "https://scores.example/uploadScore";
        // Non-release builds post to the sandbox endpoint instead.
        if (!ConsoleManager._instacne.AppIsRelease)
        {
            uploadserveraddress = "https://scores.example/uploadScoreSandbox";
        }
        AppFacade.Instance.GetDownloadManager().PostForm(uploadserveraddress, form, (string text, Dictionary<string, string> responseHeaders) =>
        {
            // Only a successful post moves the baseline to the current total and clears
            // Previouslevel. The next upload then counts from here, with a 0 allowance until
            // Previouslevel is set again. On failure both values stay, so the next call sends the
            // same gain again.
            PreviousScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore + string.Empty;
            Previouslevel = 0;
            BetaLog.Log.Info("上传分数成功:" + text);
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += "upOK,";
        }, (string error) =>
        {
            BetaLog.Log.Error("上传分数失败:" + error)                ;
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += "upFail,";
        });
    }

    /// <summary>
    /// Appends the player's own card with the current total score. InsertSelf builds the same card
    /// but with score "0".
    /// </summary>
    public void GetcurrentWeekList(List<GloInfoCardModel> tempInfoList)
    {
        GloInfoCardModel card = new GloInfoCardModel();
        card.fbName = AppFacade.Instance.GetDataManager().FireBaseData.FBUsername;
        card.headUrl = AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl;
        card.score = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore + string.Empty;
        card.deviceId = IdfaID;
        card.fbId = AppFacade.Instance.GetDataManager().FireBaseData.FBUserID;
        card.tempName = TempName;
        tempInfoList.Add(card);
    }

    public void InsertSelf(List<GloInfoCardModel> tempInfoList)
    {
        GloInfoCardModel card = new GloInfoCardModel();
        card.fbName = AppFacade.Instance.GetDataManager().FireBaseData.FBUsername;
        card.headUrl = AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl;
        card.score = "0";
        card.deviceId = IdfaID;
        card.fbId = AppFacade.Instance.GetDataManager().FireBaseData.FBUserID;
        card.tempName = TempName;
        tempInfoList.Add(card);
    }

    /// <summary>
    /// 看距离初始化的排行榜周数
    /// </summary>
    public void SubWeeks(ScoreRankData scoreRankData = null)
    {
        ScoreRankData rankData;
        if (scoreRankData != null)
        {
            rankData = scoreRankData;
        }
        else
        {
            rankData = this.ScoreRankData;
        }
        // The first refresh seen becomes week 1 and sets the upload baseline to the current total,
        // so score earned before joining the board is not uploaded.
        if (string.IsNullOrEmpty(RefreshTime))
        {
            RefreshTime = rankData.data.refersTime+"";
            Currentweek = 1;
            AppFacade.Instance.GetDataManager().RankData.PreviousScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore + string.Empty;
        }
        else if (RefreshTime != rankData.data.refersTime + "")
        {
            Currentweek++;
            RefreshTime = rankData.data.refersTime + "";
        }

    }

}
