/*
 * Connects the Facebook SDK session to the friend, gift and player data held on the data manager's
 * FireBaseData. Init starts the SDK if it is not running yet and then calls InitCallback.
 * InitCallback activates the app, requests data and runs the stored callback. RequestFirebaseData
 * is also run when the Firebase init event arrives and after each successful login. It only issues
 * the Facebook graph and app-request calls when FireBaseGragh.data is set and the user is logged
 * in. Friends live in the listFriend dictionary keyed by id, and the static helpers read and
 * filter it. Registered IFBListener objects are notified through TriggerOnFriendSuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Object = System.Object;

public class FaceBookManager : MonoBehaviour
{
    public FBFriendData friendData;
    /// <summary>
    /// In this file only AddFriendItem sets this flag, always to true, and nothing here clears it.
    /// </summary>
    public static bool FacebookFriendLoad = false;
    public static Dictionary<string, Texture> FriendImages = new Dictionary<string, Texture>();
    /// <summary>
    /// Static and shared by every instance; ClearData empties it before each round of data
    /// requests.
    /// </summary>
    public static List<FBFriendItem> InvitableFriends = new List<FBFriendItem>();
    public static bool FacebookFriendGiftLoad = false;
    public static Texture FBUserTexture = null;

    private System.Action FBInitCallback;

    private static List<FBFriendItem> scores;

    public static bool ScoresReady;
    private static Func<FBFriendItem, int> aim;

    /// <summary>
    /// Any assignment marks ScoresReady, including an assignment of null.
    /// </summary>
    public static List<FBFriendItem> Scores
    {
        get { return scores; }
        set
        {
            scores = value;
            ScoresReady = true;
        }
    }

    /// <summary>
    /// Start subscribes and OnDestroy unsubscribes the same handler, so a destroyed instance stops
    /// receiving the Firebase init event.
    /// </summary>
    private void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.FirebaseInitSuccess, OnFirebaseInitSuccess);
    }

    void OnDestroy() 
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.FirebaseInitSuccess, OnFirebaseInitSuccess);
    }

    void OnFirebaseInitSuccess()
    {
        RequestFirebaseData();
    }

    /// <summary>
    /// The callback is kept in a field, so a second Init call made before the SDK finishes replaces
    /// the first callback. If the SDK is already initialized, InitCallback runs synchronously
    /// inside this call.
    /// </summary>
    public void Init(System.Action FBInitCallback)
    {
        this.FBInitCallback = FBInitCallback;
        if (FB.IsInitialized)
            InitCallback();
        else
            FB.Init(InitCallback);
    }

    /// <summary>
    /// This also runs when FB.Init did not succeed. In that case RequestFirebaseData marks the
    /// player as not logged in, and the stored callback still fires.
    /// </summary>
    private void InitCallback()
    {
        if (FB.IsInitialized)
            FB.ActivateApp();
        RequestFirebaseData();
        if (FBInitCallback != null)
            FBInitCallback();
    }

    #region Function

    /// <summary>
    /// This can run from both the Firebase init event and the Facebook init path. It only proceeds
    /// once both sides are ready. When FireBaseGragh.data is null it returns without changing
    /// FbLogined.
    /// </summary>
    private void RequestFirebaseData()
    {
        if (FireBaseGragh.data == null)
        {
            return;
        }
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            BetaLog.Log.Info("Facebook request firebase data");
            // Invitable friends and gifts are cleared before the new requests, so results from an
            // earlier session are not mixed with the new ones.
            ClearData();
            FBGraph.GetPlayerInfo();
            FBGraph.GetInvitableFriends();
            FBGraph.GetFriends();
            FBRequest.GetMyAppRequest();
        }
        else
        {
            AppFacade.Instance.GetDataManager().PlayerData.FbLogined = false;
        }
    }

    public void OnLoginClick()
    {
        BetaLog.Log.Info("OnLoginClick");
        ClearData();
        // OnLoginComplete receives the result of the login prompt.
        FBLogin.PromptForLogin(OnLoginComplete);
    }

    /// <summary>
    /// On success, the order is: FbLogined is set, then the data requests are issued, then the
    /// login event fires. Listeners of FaceBookLoginSuccess therefore see FbLogined true, although
    /// the requests may not have finished.
    /// </summary>
    private void OnLoginComplete(bool success)
    {
        if (success == false)
        {
            DialogController.instance.ShowDialog(DialogType.FBLoginFail, DialogShow.OVER_CURRENT, null);
            AppFacade.Instance.GetDataManager().PlayerData.FbLogined = false;
            return;
        }
        AppFacade.Instance.GetDataManager().PlayerData.FbLogined = true;
        RequestFirebaseData();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookLoginSuccess);
    }


    #endregion

    #region 处理好友列表

    /// <summary>
    /// Adding an id that is already present leaves the first entry in place. The load flag is still
    /// set, even for a duplicate. listFriend hands out a copy, so the changed copy is stored back.
    /// </summary>
    public static void AddFriendItem(FBFriendItem item)
    {
        var friends = AppFacade.Instance.GetDataManager().FireBaseData.listFriend;
        if (!friends.ContainsKey(item.id))
        {
            friends.Add(item.id,item);
            AppFacade.Instance.GetDataManager().FireBaseData.listFriend = friends;
        }

        FacebookFriendLoad = true;

    }

    /// <summary>
    /// An id that is not present is ignored, so removing twice does nothing the second time.
    /// </summary>
    public static void RemoveFriendItem(FBFriendItem item)
    {
        if (AppFacade.Instance.GetDataManager().FireBaseData.listFriend.ContainsKey(item.id))
        {
            AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Remove(item.id);
        }
    }

    public static void RemoveFriendItem(string id)
    {
        var friends = AppFacade.Instance.GetDataManager().FireBaseData.listFriend;
        // The dictionary is written back only when Remove actually found the id.
        if (friends.Remove(id))
        {
            AppFacade.Instance.GetDataManager().FireBaseData.listFriend = friends;
        }
    }

    /// <summary>
    /// Copies every stored friend into a new list sorted by GetScore in ascending order. The result
    /// is empty when no friends are stored.
    /// </summary>
    public static List<FBFriendItem> GetFriendList()
    {
        List<FBFriendItem> tmpList = new List<FBFriendItem>();

        foreach (var key in AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Keys)
        {
            tmpList.Add(AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key]);
        }

        return tmpList.OrderBy(x => x.GetScore()).ToList();
    }

    /// <summary>
    /// Walks every entry rather than doing one key lookup, and the last match wins. The result is
    /// never null: an unknown id returns a freshly constructed FBFriendItem, whose name and
    /// photoUrl FireBaseManager then sends in gift forms.
    /// </summary>
    public static FBFriendItem GetFriendByID(string id)
    {
        FBFriendItem returnItem = new FBFriendItem();
        foreach (var key in AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Keys)
        {
            if (AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key].id == id)
            {
                returnItem = AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key];
            }
        }
        return returnItem;
    }


    /// <summary>
    /// world is stored as a string and parsed for each entry: a friend with world "3" matches world
    /// 3. Convert.ToInt32 returns 0 for a null string and throws on text that is not numeric.
    /// </summary>
    public static List<FBFriendItem> GetFriendsByWorld(int world)
    {
        List<FBFriendItem> tmpList = new List<FBFriendItem>();

        foreach (var key in AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Keys)
        {
            if (Convert.ToInt32(AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key].world) == world)
            {
                tmpList.Add(AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key]);
            }
        }
        return tmpList;
    }

    /// <summary>
    /// Both world and subWorld must match after parsing. For example, (2, 1) excludes a friend at
    /// world 2, subWorld 3.
    /// </summary>
    public static List<FBFriendItem> GetFriendsBySubworld(int world, int subWorld)
    {
        List<FBFriendItem> tmpList = new List<FBFriendItem>();

        foreach (var key in AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Keys)
        {
            if (Convert.ToInt32(AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key].world) == world && Convert.ToInt32(AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key].subWorld) == subWorld)
            {
                tmpList.Add(AppFacade.Instance.GetDataManager().FireBaseData.listFriend[key]);
            }
        }
        return tmpList;
    }

    /// <summary>
    /// Reads from CUtils.GetOrderedFriendsIncludeSelf instead of listFriend, so the result keeps
    /// that list's order. An entry matches only when world, subWorld and level all match.
    /// </summary>
    public static List<FBFriendItem> GetFriendsByLevel(int world, int subWorld, int level)
    {
        List<FBFriendItem> tmpList = new List<FBFriendItem>();
        List<FBFriendItem> orderList = CUtils.GetOrderedFriendsIncludeSelf();
     

        for (int i = 0; i < orderList.Count; i++)
        {
            if (Convert.ToInt32(orderList[i].world) == world && Convert.ToInt32(orderList[i].subWorld) == subWorld && Convert.ToInt32(orderList[i].level) == level)
            {
                tmpList.Add(orderList[i]);
            }
        }
        return tmpList;
    }
    #endregion

    #region 添加监听方法

    /// <summary>
    /// Static and shared by all instances. RegisterListener refuses duplicates, so each listener is
    /// called once per trigger.
    /// </summary>
    public static List<IFBListener> listListener = new List<IFBListener>();

    /// <summary>
    /// 添加监听方法
    /// </summary>
    /// <param name="listener"></param>
    public static void RegisterListener(IFBListener listener)
    {
        if (!listListener.Contains(listener))
        {
            listListener.Add(listener);
        }
    }

    public static void RemoveListener(IFBListener listener)
    {
        if (listListener.Contains(listener))
        {
            listListener.Remove(listener);
        }
    }

    /// <summary>
    /// Calls listeners in registration order over the live list. FireBaseManager calls this after
    /// storing the fake friends list.
    /// </summary>
    public static void TriggerOnFriendSuccess()
    {
        for (int i = 0; i < listListener.Count; i++)
        {
            listListener[i].OnFBFriendGetSuccess();
        }
    }

    #endregion

    /// <summary>
    /// A null collection is logged as an error and skipped instead of throwing, so the data
    /// requests that follow still run.
    /// </summary>
    private void ClearData()
    {
        if (InvitableFriends != null)
        {
            InvitableFriends.Clear();
        }
        else
        {
            BetaLog.Log.Error("InvitableFriends is null");
        }

        if (AppFacade.Instance.GetDataManager().FireBaseData.Gifts != null)
        {
            AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Clear();
        }
        else
        {
            BetaLog.Log.Error("AppFacade.Instance.GetDataManager().FireBaseData.Gifts is null");
        }
    }
}
