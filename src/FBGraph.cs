/*
 * Facebook Graph calls of the game. GetPlayerInfo stores the player's Facebook profile, which
 * logs the player in to the game's Firebase data (FireBaseManager.isLogIn), and raises
 * FaceBookUserInfoLoaded and FaceBookLoginedAndInfoLoadedSuccessful; GetInvitableFriends fills
 * FaceBookManager.InvitableFriends; GetFriends puts each friend, with the progress the friend
 * stored in Firebase (a score of 0 when none), in the friend list and, once all are read, marks
 * the download finished and tells FaceBookManager's listeners. Invitations and gift messages go
 * out as app requests.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class FBGraph
{
    private const string FriendFields = "?fields=id,name,picture.type(large)";

    public static void GetPlayerInfo()
    {
        FB.API("me?fields=id,name,email,picture.type(large)", HttpMethod.GET, result =>
        {
            JObject me = Parse(result);
            if (me == null)
            {
                return;
            }
            FireBaseData fireBaseData = AppFacade.Instance.GetDataManager().FireBaseData;
            fireBaseData.FBUserID = (string)me["id"];
            fireBaseData.FBUsername = (string)me["name"] ?? string.Empty;
            fireBaseData.FBUserEmail = (string)me["email"] ?? string.Empty;
            fireBaseData.FaceBookImageUrl = PhotoUrl(me);
            AppFacade.Instance.GetFireBaseManager().isLogIn = true;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookUserInfoLoaded);
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookLoginedAndInfoLoadedSuccessful);
        });
    }

    public static void GetInvitableFriends()
    {
        FB.API("me/invitable_friends" + FriendFields, HttpMethod.GET, result =>
        {
            JObject answer = Parse(result);
            if (answer == null)
            {
                return;
            }
            foreach (JObject friend in Data(answer))
            {
                FaceBookManager.InvitableFriends.Add(new FBFriendItem
                {
                    id = (string)friend["id"], name = (string)friend["name"], photoUrl = PhotoUrl(friend)
                });
            }
        });
    }

    public static void GetFriends()
    {
        FB.API("me/friends" + FriendFields, HttpMethod.GET, result =>
        {
            JObject answer = Parse(result);
            if (answer == null)
            {
                foreach (IFBListener listener in FaceBookManager.listListener.ToArray()) listener.OnFBFriendGetFailer();
                return;
            }
            List<JObject> friends = Data(answer);
            int left = friends.Count;
            if (left == 0)
            {
                FriendsLoaded();
            }
            foreach (JObject friend in friends)
            {
                var item = new FBFriendItem { id = (string)friend["id"], name = (string)friend["name"], photoUrl = PhotoUrl(friend), score = "0" };
                AppFacade.Instance.GetFireBaseManager().GetFriendsItem(item.id, json =>
                {
                    FBFriendItem stored = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<FBFriendItem>(json);
                    if (stored != null)
                    {
                        item.score = stored.score ?? item.score;
                        item.world = stored.world;
                        item.subWorld = stored.subWorld;
                        item.level = stored.level;
                    }
                    FaceBookManager.RemoveFriendItem(item.id);
                    FaceBookManager.AddFriendItem(item);
                    if (--left == 0)
                    {
                        FriendsLoaded();
                    }
                });
            }
        });
    }

    private static void FriendsLoaded()
    {
        AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished = true;
        FaceBookManager.TriggerOnFriendSuccess();
    }

    /// <summary>
    /// Invites the players with these ids to the game, or, with isGift, tells them of a gift.
    /// </summary>
    public static void InvitaFriendWithIDs(List<string> ids, bool isGift)
    {
        FB.AppRequest(isGift ? "I sent you a gift!" : "Come and play with me!", ids, null, null, null,
            isGift ? "gift" : "invite", isGift ? "Gift" : "Invite", result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    BetaLog.Log.Error("FB app request failed: " + result.Error);
                }
            });
    }

    public static void SendGiftMessage(string fbId)
    {
        InvitaFriendWithIDs(new List<string> { fbId }, true);
    }

    /// <summary>
    /// The answer as JSON, or null (logged) when the call failed or was cancelled.
    /// </summary>
    internal static JObject Parse(IResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || string.IsNullOrEmpty(result.RawResult))
        {
            BetaLog.Log.Error("FB Graph failed: " + (result.Error ?? "cancelled"));
            return null;
        }
        return JObject.Parse(result.RawResult);
    }

    internal static List<JObject> Data(JObject answer)
    {
        var list = new List<JObject>();
        JArray data = answer["data"] as JArray;
        if (data != null)
        {
            foreach (JToken entry in data)
            {
                if (entry is JObject) list.Add((JObject)entry);
            }
        }
        return list;
    }

    /// <summary>
    /// The picture the answer carries, else the Graph picture address of the id.
    /// </summary>
    private static string PhotoUrl(JObject user)
    {
        string url = (string)user.SelectToken("picture.data.url");
        return !string.IsNullOrEmpty(url) ? url : "https://graph.facebook.com/" + (string)user["id"] + "/picture?type=large";
    }
}
