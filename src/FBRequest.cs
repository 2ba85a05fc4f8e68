/*
 * The app requests sent to the player (gifts and invitations from friends): GetMyAppRequest reads
 * them into FireBaseData.Gifts and raises FaceBookNeedRefreshGift.
 */
using Facebook.Unity;
using Newtonsoft.Json.Linq;

/// <summary>
/// Asks the Graph API for the player's app requests and appends each one, as a Gift, to the gifts
/// already in FireBaseData before raising the refresh event.
/// </summary>
public static class FBRequest
{
    public static void GetMyAppRequest()
    {
        FB.API("me/apprequests?fields=id,from,message,data,created_time", HttpMethod.GET, result =>
        {
            JObject answer = FBGraph.Parse(result);
            // A failed or cancelled call, already logged by Parse, leaves Gifts unchanged and
            // raises no event.
            if (answer == null)
            {
                return;
            }
            FireBaseData fireBaseData = AppFacade.Instance.GetDataManager().FireBaseData;
            foreach (JObject request in FBGraph.Data(answer))
            {
                // A field the request lacks reads as null; sender id and name come from the nested
                // "from" object.
                fireBaseData.Gifts.Add(new Gift
                {
                    id = (string)request["id"],
                    title = (string)request["message"],
                    type = (string)request["data"],
                    time = (string)request["created_time"],
                    fromfbid = (string)request.SelectToken("from.id"),
                    fromfbName = (string)request.SelectToken("from.name"),
                });
            }
            // Raised even when no requests came back.
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookNeedRefreshGift);
        });
    }
}
