/*
 * Facebook login and logout. PromptForLogin asks for the read permissions the game needs and
 * answers whether the player is logged in afterwards, raising FBEvents and, on success,
 * FaceBookLoginedSuccessful. FBLogout logs out and forgets the player's Facebook profile.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

public static class FBLogin
{
    private static readonly List<string> ReadPermissions = new List<string> { "public_profile", "email", "user_friends" };

    public static void PromptForLogin(Action<bool> callback)
    {
        FB.LogInWithReadPermissions(ReadPermissions, result =>
        {
            bool success = FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
            if (success)
            {
                if (FBEvents.onLoginSucceed != null) FBEvents.onLoginSucceed();
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookLoginedSuccessful);
            }
            else if (FBEvents.onLoginFaild != null)
            {
                FBEvents.onLoginFaild(result.Cancelled ? "cancelled" : result.Error);
            }
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    public static void FBLogout()
    {
        FB.LogOut();
        FireBaseData fireBaseData = AppFacade.Instance.GetDataManager().FireBaseData;
        fireBaseData.FBUserID = string.Empty;
        fireBaseData.FBUsername = string.Empty;
        fireBaseData.FBUserEmail = string.Empty;
        fireBaseData.FaceBookImageUrl = string.Empty;
    }
}
