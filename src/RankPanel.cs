/*
 * Opens the friend leaderboard. On Start it reads the player's score, refreshes the six-hour gift
 * window and sends the invite reward once per Firebase manager flag. When friend data is ready, or
 * once it arrives (it listens to FaceBookManager while open), it starts loadData. loadData makes
 * sure the player is in the list, sorts by score and spawns one
 * RankInfoCard per entry, passing the ids already gifted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Networking;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

public class RankPanel : BasePanel, IFBListener
{
    //infoCard预设体

    public GameObject infoCardPrefab;

    //scrolling scene
    public RectTransform friendsInfoTrans;

    List<FBFriendItem> Friends;
    int playerScore;
    int playerRankNum;

    string sendIds;

    private void Start()
    {
        base.Start();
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
    private void OnDestroy()
    {
        FaceBookManager.RemoveListener(this);
    }
    MapSidebar mapSidebar;
    public override void SetNecessaryElement(MapSidebar mapsidebar)
    {
        mapSidebar = mapsidebar;
    }
    void ShowPanelFriends()
    {
        if (AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished)
        {

            StartCoroutine(loadData());
        }
        else if (AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Count > AppFacade.Instance.GetDataManager().FireBaseData.FakeFriends.Count + 1)
        {
            StartCoroutine(loadData());
        }


    }

    void InitTimes()
    {
        sendIds = CUtils.GetSendFriend();

        string[] timeAndIds = sendIds.Split('!');
        string sendtime = timeAndIds[0].ToString();
        DateTime.TryParse(sendtime, out olDateTime);
        DateTime newDateTime = DateTime.Now.AddHours(-6);
        // If the stored time is older than six hours ago, the window resets: the store is
        // rewritten with the current time and no ids count as sent. Otherwise the part after '!'
        // lists the gifted ids.
        if (olDateTime.CompareTo(newDateTime) < 0)
        {
            CUtils.SetClearFriend(DateTime.Now.ToString());
            sendIds = string.Empty;
        }
        else
        {
            sendIds = timeAndIds[1];
        }
    }


    IEnumerator loadData()
    {
        loading.SetActive(false);

        Friends = CUtils.GetOrderedFriendsIncludeSelf();

        var fbfriendlists = Friends.FindAll(x => x.id == AppFacade.Instance.GetDataManager().FireBaseData.FBUserID);

        if (fbfriendlists.Count == 0)
        {
            AppFacade.Instance.GetFireBaseManager().AddMyItem2FriendList();
            Friends = CUtils.GetOrderedFriendsIncludeSelf();
        }
        // Each card takes 200 units, so 12 friends give a content area 2400 high.
        friendsInfoTrans.sizeDelta = new Vector2(friendsInfoTrans.sizeDelta.x, Friends.Count * 200);

        SortList();

        for (int i = 0; i < Friends.Count; i++)
        {
            GameObject go = Instantiate(infoCardPrefab, friendsInfoTrans);

            // Yielding a GameObject waits one frame, so the cards appear one per frame.
            yield return go;

            RankInfoCard rankInfoCard = go.GetComponent<RankInfoCard>();
            int friendFinalRank = i;

            rankInfoCard.SetCardInfo(Friends[i].photoUrl, friendFinalRank, Friends[i].name, Friends[i].score.ToString(), false, Friends[i].id, sendIds, null);
        }

    }

    void SortList()
    {
        try
        {
            Friends.Sort((FBFriendItem info1, FBFriendItem info2) =>
            {
                // Sorts descending by integer score. An unparsable score throws, the catch
                // swallows it, and the list keeps the order it had at that point.
                return int.Parse(info2.score).CompareTo(int.Parse(info1.score));
            });
        }
        catch (Exception)
        {
        }
    }


    public void OnFBFriendGetSuccess()

    {

        StartCoroutine(loadData());
    }

    public void OnFBFriendGetFailer()
    {

    }

    bool sendinviteGift = false;
    public GameObject loading;
    TimeSpan distanceDateTime;
    DateTime olDateTime;

    public void InviteFriend()
    {
        // Requires both a Facebook login and a Firebase login; otherwise only a connection toast
        // appears.
        if (FB.IsLoggedIn && AppFacade.Instance.GetFireBaseManager().isLogIn)
        {
            mapSidebar.HidePanel();
        }
        else
        {
            Toast.instance.ShowMessage(Language.Get("CHECK_CONNECTION"), 1.5f, ToastPositionEnum.low, 35);
        }
    }

}
