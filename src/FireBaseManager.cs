/*
 * Sends and reads the current player's records in Firebase through FireBaseGragh. Player records
 * sit under "androidUserInfo/{FBUserID}" and gifts under "androidGift/{FBUserID}". Every path is
 * built from the data manager's FBUserID, so these calls expect that id to be set. Gifts and the
 * fake-friend check are posted as forms to HTTP functions in coroutines using WWW, and the outcome
 * is reported through optional callbacks. Invite tracking marks each invited id "sendSuccess" and
 * later reads those marks back to count rewards. The fake-friend check, once it succeeds, loads
 * the "playerAi" list into FakeFriends and notifies FaceBookManager's listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Storage;
using LitJson;
using Newtonsoft.Json;


public class FireBaseManager : MonoBehaviour
{
    private bool fireBaseLogin;

    /// <summary>
    /// Adds up across calls to InvitedSuccessCount and is not reset in this class.
    /// </summary>
    public int invitedSuccessCount = 0;
    [HideInInspector] public List<string> inviteReward = new List<string>();
    [HideInInspector] public bool sendInviteGift;
    private void Start()
    {
        FireBaseGragh.Init();
    }

    /// <summary>
    /// Reports false unless the flag is set, at least one invitable or stored friend exists, and
    /// the network is reachable. For example, a flagged login with both friend lists empty reads as
    /// false.
    /// </summary>
    public bool isLogIn
    {
        get
        {
            if (!fireBaseLogin || (FaceBookManager.InvitableFriends.Count == 0 && AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Count == 0) || !IronSourceAgent.GetNetReachAble())
            {
                return false;
            }
            return fireBaseLogin;
        }

        set { fireBaseLogin = value; }
    }

    /// <summary>
    /// 从FIrebase云服务器下载
    /// </summary>
    /// <param name="uploadName"></param>
    public void DownloadFromFirebaseStorage(String uploadName, string pathToSave)
    {
        FireBaseGragh.DownloadFromFirebaseStorage(uploadName, pathToSave);
    }
    /// <summary>
    /// 上传文件到云结点
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="uploadName"></param>
    public void UploadFileFirebaseStorage(string filePath,string uploadName,Action<string> downloadUrl = null)
    {
        FireBaseGragh.UploadFileFirebaseStorage(filePath, uploadName, downloadUrl);
    }

    /// <summary>
    /// 上传分数
    /// </summary>
    /// <param name="data"></param>
    public void UploadScore(string data)
    {
        //上传分数
        FireBaseGragh.UploadValueToFirebaseData(string.Format("{0}/{1}/{2}", "androidUserInfo", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, "score"), data);

        //上传世界
        FireBaseGragh.UploadValueToFirebaseData(string.Format("{0}/{1}/{2}", "androidUserInfo", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, "world"), AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld.ToString());

        //上传子世界
        FireBaseGragh.UploadValueToFirebaseData(string.Format("{0}/{1}/{2}", "androidUserInfo", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, "subWorld"), AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld.ToString());

        //上传关卡
        FireBaseGragh.UploadValueToFirebaseData(string.Format("{0}/{1}/{2}", "androidUserInfo", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, "level"), AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel.ToString());
    }

    /// <summary>
    /// 上传Json值到指定Firebase节点
    /// </summary>
    public void UploadJsonToFirebaseData(string dataPath, string json, Action<bool> action = null)
    {
        FireBaseGragh.UploadJsonToFirebaseData(dataPath, json, action);
    }

    public void UploadValueToFirebaseData(string dataPath, string value)
    {
        FireBaseGragh.UploadValueToFirebaseData(dataPath, value);
    }

    /// <summary>
    /// 获取好友详细
    /// </summary>
    public void GetFriendsItem(string userID, Action<string> result)
    {
        BetaLog.Log.Info("userID " + userID);
        FireBaseGragh.GetJsonFormFirebaseData(string.Format("{0}/{1}", "androidUserInfo", userID), result);
    }

    /// <summary>
    /// 上传我的数据
    /// </summary>
    public void UploadMyData(Action<bool> action = null)
    {
        if (!(AppFacade.Instance.GetDataManager() && AppFacade.Instance.GetDataManager().LevelData != null))
        {
            return;
        }
        Dictionary<string, object> dataDic = new Dictionary<string, object>()
        {
            {"id", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID},
            {"name", AppFacade.Instance.GetDataManager().FireBaseData.FBUsername},
            {"photoUrl", AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl},
            {"score", AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString()},
            {"world", AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld.ToString()},
            {"subWorld", AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld.ToString()},
            {"level", AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel.ToString()},
        };

        FireBaseGragh.UpdateChildrenAsyncToFirebaseData(
            string.Format("{0}/{1}", "androidUserInfo",
                AppFacade.Instance.GetDataManager().FireBaseData.FBUserID), dataDic, action);
    }

    /// <summary>
    /// 上传邀请榜单以及成功数量
    /// </summary>
    /// <param name="friends"></param>
    /// <param name="action"></param>
    public void UploadInviteFriend(List<string> friends, Action<bool> action = null)
    {
        Dictionary<string, object> sendInvite = new Dictionary<string, object>();

        for (int i = 0; i <friends.Count; i++)
        {
            if (!sendInvite.ContainsKey(friends[i]))
            {
                sendInvite.Add(friends[i],"sendSuccess");
            }
        }

        string jdata2 = Newtonsoft.Json.JsonConvert.SerializeObject(sendInvite);
        BetaLog.Log.Info("sentInvited:"+jdata2);
        FireBaseGragh.UpdateChildrenAsyncToFirebaseData(
            string.Format("{0}/{1}/{2}", "androidUserInfo",
                AppFacade.Instance.GetDataManager().FireBaseData.FBUserID,"sentInvited"), sendInvite, action);
    }

    /// <summary>
    /// 检测邀请次数
    /// </summary>
    /// <param name="friendsId"></param>
    public void InvitedSuccessCount(List<string> friendsId)
    {
        Action<string> action = (result) =>
        {
            // Null or empty JSON is treated as an empty dictionary.
            var invitedFrineds = JsonConvert.DeserializeObject<Dictionary<string, string>>(result ?? string.Empty) ?? new Dictionary<string, string>();
            for (int i = 0; i < friendsId.Count; i++)
            {
                if (invitedFrineds.ContainsKey(friendsId[i]))
                {
                    if (invitedFrineds[friendsId[i]].Equals("sendSuccess"))
                    {
                        inviteReward.Add(friendsId[i]);
                        invitedSuccessCount++;
                    }
                    else if (invitedFrineds[friendsId[i]].Equals("setReward"))
                    {
                        invitedSuccessCount++;
                    }
                }
               
            }
        };
        string dataPath = string.Format("{0}/{1}/{2}", "androidUserInfo",
            AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, "sentInvited");
        FireBaseGragh.GetJsonFormFirebaseData(dataPath, action);
    }

    public void SendInviteRewardEmail()
    {
    }

    //获取礼物信息
    public void GetGiftData(Action<string> result)
    {
        FireBaseGragh.GetJsonFormFirebaseData(string.Format("{0}/{1}", "androidGift", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID), result);
    }

    /// <summary>
    /// Serializes the whole Gifts collection and writes it as JSON to the player's gift node.
    /// </summary>
    public void UpdateGifts(Action<bool> reqAction = null)
    {
       string json =  Newtonsoft.Json.JsonConvert.SerializeObject(AppFacade.Instance.GetDataManager().FireBaseData.Gifts);
        UploadJsonToFirebaseData(string.Format("{0}/{1}", "androidGift", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID), json, reqAction);
    }

    public string GetGiftPath()
    {
        return string.Format("{0}/{1}", "androidGift", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
    }

    /// <summary>
    /// With the default empty argument this returns the player's node; otherwise the argument is
    /// appended as a child, so "score" gives androidUserInfo/{FBUserID}/score.
    /// </summary>
    public string GetUserInfoPath(string data = "")
    {
        if (data == String.Empty)
        {
            return string.Format("{0}/{1}", "androidUserInfo", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
        }
        else
        {
            return string.Format("{0}/{1}/{2}", "androidUserInfo", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID,data);
        }
    }

    /// <summary>
    /// Here id is the current player and friend is fromFBid. name and photoUrl come from the local
    /// friend entry, so an id missing from listFriend sends the defaults of a new FBFriendItem.
    /// </summary>
    public void SendInvitedGift(string fromFBid, string type,Action<bool,int> rquAction = null )
    {
        FBFriendItem reqFriend = new FBFriendItem();
        reqFriend = FaceBookManager.GetFriendByID(fromFBid);

        string url = "https://functions.example/sendGift?";
        WWWForm formData = new WWWForm();
        formData.AddField("id", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
        formData.AddField("friend",fromFBid);
        formData.AddField("name", reqFriend.name);
        formData.AddField("title","gift");
        formData.AddField("type",type);
        formData.AddField("des", "normal");
        formData.AddField("time", XUtils.GetTimeStamp().ToString());
        formData.AddField("photoUrl", reqFriend.photoUrl);
        StartCoroutine(SendGet(url, formData, rquAction));
    }

    /// <summary>
    /// Here id is the recipient toFBid and friend is the current player, the reverse of
    /// SendInvitedGift. The url string is only used in the log line at the end.
    /// </summary>
    public void SendNormalGift(string toFBid ,string type ,Action<bool ,int> rquAction = null)
    {
        string url = string.Format("id={0}&friend={1}&name={2}&title=gift&type={3}&des=normal&time={4}&photoUrl={5}",
            toFBid, AppFacade.Instance.GetDataManager().FireBaseData.FBUserID,  AppFacade.Instance.GetDataManager().FireBaseData.FBUsername,type, XUtils.GetTimeStamp(), AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl);

        string url2 = "https://functions.example/sendGift?";
        WWWForm formData = new WWWForm();
        formData.AddField("id", toFBid);
        formData.AddField("friend", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
        formData.AddField("name", AppFacade.Instance.GetDataManager().FireBaseData.FBUsername);
        formData.AddField("title", "gift");
        formData.AddField("type", type);
        formData.AddField("des", "normal");
        formData.AddField("time", XUtils.GetTimeStamp().ToString());
        formData.AddField("photoUrl", AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl);
        StartCoroutine(SendGet(url2, formData, rquAction));

        BetaLog.Log.Error(url2+url);
    }

    /// <summary>
    /// Builds the same form as SendInvitedGift but fixes type to 1 and passes no callback, so the
    /// result is only logged.
    /// </summary>
    public void SendNormalGift_OtherToMe(string fromFBid)
    {
        string url = string.Format("id={0}&friend={1}&name={2}&title=gift&type={3}&des=normal&time={4}&photoUrl={5}",
            AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, fromFBid,
            AppFacade.Instance.GetDataManager().FireBaseData.FBUsername,1, XUtils.GetTimeStamp(),
            AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl);

        string url2 = "https://functions.example/sendGift?";
        WWWForm formData = new WWWForm();
        formData.AddField("id", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
        formData.AddField("friend", fromFBid);
        FBFriendItem fromFriend = FaceBookManager.GetFriendByID(fromFBid);
        formData.AddField("name", fromFriend.name);
        formData.AddField("title", "gift");
        formData.AddField("type", 1);
        formData.AddField("des", "normal");
        formData.AddField("time", XUtils.GetTimeStamp().ToString());
        formData.AddField("photoUrl", fromFriend.photoUrl);
        StartCoroutine(SendGet(url2, formData));
    }
    /// <summary>
    /// Polls every 0.06 s and gives up after 5 s, reporting code 503 and disposing the request. A transport error reports 404 and success reports 100.
    /// </summary>
    IEnumerator SendGet(string _url, WWWForm formData, Action<bool,int> rquAction= null)
    {
        // The form makes WWW send a POST. Time is added in 0.06 s steps, so the 5 s limit is
        // reached after about 84 polls. The timeout path returns before the error and success
        // checks, so the callback fires only once.
        WWW getData = new WWW(_url, formData);
        float time = 0f;
        int timeout = 5;

        BetaLog.Log.Info(_url);
        while (!getData.isDone)
        {
            yield return new WaitForSeconds(0.06f);
            time += 0.06f;
            if (time >= timeout)
            {
                if (rquAction != null)
                {
                    rquAction(false,503);
                }
                getData.Dispose();
                yield break;
            }
        }

        // Any transport error is reported as 404, whatever the real cause.
        if (getData.error != null)
        {
            BetaLog.Log.Info("发送失败" + getData.error);
            if (rquAction != null)
            {
                rquAction(false,404);
            }
        }
        else
        {
            BetaLog.Log.Info("发送成功" + getData.text);
            if (rquAction != null)
            {
                rquAction(true,100);
            }
        }
        getData.Dispose();
    }

    public void CheckFakeFriends(string json)
    {
        BetaLog.Log.Info("CheckFakeFriends");
        StartCoroutine(SendCheck(json));
    }

    /// <summary>
    /// Unlike SendGet there is no timeout; it waits for the WWW to finish. A successful post starts
    /// GetFakeFriends before the callback runs.
    /// </summary>
    IEnumerator SendCheck(string json, Action<bool> rquAction = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("msg", json);
        WWW getData = new WWW("https://functions.example/checkFriends", form);
        yield return getData;
        if (getData.error != null)
        {
            BetaLog.Log.Info("发送失败" + getData.error);
            if (rquAction != null)
            {
                rquAction(false);
            }

        }
        else
        {
            BetaLog.Log.Info("发送成功" + getData.text);
            GetFakeFriends();
            if (rquAction != null)
            {
                rquAction(true);
            }
        }
    }

    private void GetFakeFriends()
    {
        string dataPath =
            string.Format("{0}/{1}/{2}", "androidUserInfo",
                AppFacade.Instance.GetDataManager().FireBaseData.FBUserID, "playerAi");
        FireBaseGragh.GetJsonFormFirebaseData(dataPath, PlayAICallback);
        BetaLog.Log.Info(dataPath);
    }

    /// <summary>
    /// A null result becomes an empty list. Null entries are skipped, and for a repeated id the
    /// first entry is kept. FakeFriends is replaced as a whole, and listeners are notified even
    /// when the list is empty.
    /// </summary>
    private void PlayAICallback(string result)
    {
        List<FBFriendItem> aiFriendsList = JsonConvert.DeserializeObject<List<FBFriendItem>>(result ?? string.Empty) ?? new List<FBFriendItem>();

        Dictionary<string ,FBFriendItem> keyValuePairs = new Dictionary<string, FBFriendItem>();

        for (int i = 0; i <aiFriendsList.Count; i++)
        {
            if (aiFriendsList[i] != null)
            {
                if (!keyValuePairs.ContainsKey(aiFriendsList[i].id))
                {
                    keyValuePairs.Add(aiFriendsList[i].id,aiFriendsList[i]);
                }
            }
        }

        AppFacade.Instance.GetDataManager().FireBaseData.FakeFriends = keyValuePairs;
        FaceBookManager.TriggerOnFriendSuccess();
    }

    /// <summary>
    /// Builds the player's own entry, with progress and score stored as strings so the parsers in
    /// FaceBookManager can read it. AddFriendItem keeps an entry that already exists, so calling
    /// this again does not update a stored copy of the player.
    /// </summary>
    public void AddMyItem2FriendList()
    {
        FBFriendItem fBFriendItem = new FBFriendItem
        {
            id = AppFacade.Instance.GetDataManager().FireBaseData.FBUserID,
            name = AppFacade.Instance.GetDataManager().FireBaseData.FBUsername,
            photoUrl = AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl,
            world = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld.ToString(),
            subWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld.ToString(),
            level = AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel.ToString(),
            score = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString()
        };
        FaceBookManager.AddFriendItem(fBFriendItem);
    }

    /// <summary>
    /// Polls every 0.1 s. nTime grows after each check, so it gives up at the 22nd check, about 2.2
    /// s. On success it yields the ping time as the coroutine's value.
    /// </summary>
    IEnumerator PingConnect()
    {
        Ping ping = new Ping("www.google.com");
        int nTime = 0;
        while (!ping.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            if (nTime > 20)
            {
                nTime = 0;
                BetaLog.Log.Info("连接失败 : " + ping.time);
                yield break;
            }

            nTime++;
        }

        if (ping.isDone)
        {
            yield return ping.time;
            BetaLog.Log.Info("连接成功");
        }
    }
}
