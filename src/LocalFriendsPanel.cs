/*
 * Shows the friend ranking in a pooled scroll view, or a login prompt when there is no Facebook
 * session, no saved login flag and no finished friend download. With data available, Start reads
 * the player's total score and restores the sendIds list. It sends the invite reward email only
 * while the manager's sendInviteGift flag is false, registers for friend-list callbacks and loads
 * the list. loadData makes sure the player is in the list, sorts it by score and hands the count
 * to UIWarpContent, whose onInitializeItem callback fills each card from Friends by index.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

public class LocalFriendsPanel : MonoBehaviour, IFBListener
{

    //超链
    public GameObject infoCardPrefab;
    //好友列表
    public RectTransform friendsInfoTrans;
    private List<FBFriendItem> Friends;
    private int playerScore;
    private int playerRankNum;
    //已赠送id
    private string sendIds;
    //奖励
    private bool sendinviteGift;
    private TimeSpan distanceDateTime;
    private DateTime olDateTime;

    //地图侧边栏
    MapSidebar mapSidebar;

    public GameObject loading;
    [SerializeField]
    private UIWarpContent warpContent;
    [SerializeField]
    private Transform selfItem;

    [SerializeField]
    private GameObject FBLoginPanel;
    /// <summary>
    /// 开始获取数据
    /// </summary>

    // Use this for initialization
    void Start ()
    {
        //未登录显示提示登录窗口
        if (!NeedShowFBLoginPanel())
        {

            playerScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore;

            InitTimes();

            if (!AppFacade.Instance.GetFireBaseManager().sendInviteGift)
            {
                AppFacade.Instance.GetFireBaseManager().SendInviteRewardEmail();
                AppFacade.Instance.GetFireBaseManager().sendInviteGift = true;
            }

            FaceBookManager.RegisterListener(this);
            ShowPanelFriends();
        }


    }

    void OnDestroy()
    {
        FaceBookManager.RemoveListener(this);
    }

    /// <summary>
    /// The prompt shows only when all three checks fail; any one of them skips it.
    /// </summary>
    bool NeedShowFBLoginPanel()
    {
        //没有登录 或者 没有登录标记 或者 本地文件缺失
        if (!Facebook.Unity.FB.IsLoggedIn && !AppFacade.Instance.GetDataManager().PlayerData.FbLogined && !AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished)
        {
            FBLoginPanel.SetActive(true);
            return true;
        }

        return false;
    }

    public void SetNecessary(MapSidebar mapSidebar)
    {
        this.mapSidebar = mapSidebar;
    }

    void ShowPanelFriends()
    {

        if (AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished)
        {
            StartCoroutine(loadData());
        }
        else
        {
            // Without a finished download, the list loads only if it has more entries than the
            // fake friends plus one.
            int count = AppFacade.Instance.GetDataManager().FireBaseData.FakeFriends.Count;
            if (AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Count > count + 1)
            {
                StartCoroutine(loadData());
            }
        }
    }

    void InitTimes()
    {
        sendIds = CUtils.GetSendFriend();
        // The stored value is split on '!', with part 0 parsed as a time and part 1 holding the
        // ids.
        string[] time_id = sendIds.Split(new char[2] { '!', '!' });
        string Time = time_id[0].ToString();

        olDateTime = DateTime.Parse(Time);

        DateTime curDateTime = DateTime.Now.AddHours(-6);
        // If that time is more than six hours before now, storage is reset with the current time
        // and the ids are cleared.
        if (olDateTime.CompareTo(curDateTime) < 0)
        {
            CUtils.SetClearFriend(DateTime.Now.ToString());
            sendIds = string.Empty;
        }
        else
        {
            sendIds = time_id[1];
        }
    }

    IEnumerator loadData()
    {
        if (loading)
        {
            loading.SetActive(false);
        }

        Friends = CUtils.GetOrderedFriendsIncludeSelf();

        // If the player's own id is missing, the entry is added and the ordered list is fetched
        // again.
        var fbfriendlists = Friends.FindAll(x => x.id == AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);
        if (fbfriendlists.Count == 0)
        {
            AppFacade.Instance.GetFireBaseManager().AddMyItem2FriendList();

            Friends = CUtils.GetOrderedFriendsIncludeSelf();
        }

        // Content height is 200 per friend.
        friendsInfoTrans.sizeDelta = new Vector2(friendsInfoTrans.sizeDelta.x, Friends.Count * 200);


        SortList();

		BetaLog.Log.Info (Newtonsoft.Json.JsonConvert.SerializeObject (Friends));
        yield return null;
        warpContent.onInitializeItem = onInitializeItem;
        warpContent.Init(Friends.Count);
    }
    private void onInitializeItem(GameObject go, int dataIndex)
    {
        var item = go.GetComponent<RankInfoCard>();
        item.SetCardInfo(Friends[dataIndex].photoUrl, dataIndex, Friends[dataIndex].name, Friends[dataIndex].score.ToString(), false, Friends[dataIndex].id, sendIds, selfItem);
    }


    /// <summary>
    /// 按分数从高到低排序
    /// </summary>
    void SortList()
    {
        try
        {
            // Scores are strings parsed on every comparison; a parse failure is swallowed, so
            // loading still continues.
            Friends.Sort((FBFriendItem info1, FBFriendItem info2) =>
            {
                return (int.Parse(info2.score)).CompareTo(int.Parse(info1.score));
            });
        }
        catch (Exception)
        {

        }
    }

    public void OnFBFriendGetSuccess()
    {
        // A successful friend fetch rebuilds the whole list.
        StartCoroutine(loadData());
    }
    //获取数据失败调用方法
    public void OnFBFriendGetFailer()
    {

    }

    public void InviteFriend()
    {

        // Needs both a Facebook session and the FireBase login; otherwise it only shows a
        // connection toast.
        if (Facebook.Unity.FB.IsLoggedIn && AppFacade.Instance.GetFireBaseManager().isLogIn)
        {
            mapSidebar.HidePanel();
        }
        else
        {
            Toast.instance.ShowMessage(Language.Get("CHECK_CONNECTION"), 1.5f, scale: 35);
        }

    }
    /// <summary>
    /// 替换的
    /// </summary>
    public void ClickLoginFB()
    {
        // Hides the sidebar, starts the Facebook login and closes any open global rank panel.
        if (mapSidebar)
        {
            mapSidebar.HidePanel();
        }

        AppFacade.Instance.GetFaceBookManager().OnLoginClick();

        GlobalRankPanel globalRankPanel = FindObjectOfType<GlobalRankPanel>();

        if (globalRankPanel)
        {
            globalRankPanel.Close();
        }
    }
}
