/*
 * Button that requests Facebook read permissions on click and logs the outcome. From Start until
 * OnDestroy it also listens to FBEvents, and a login-success event starts a friends fetch through
 * FBGraph.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class ButtonFBLogin : MyButton
{
    protected override void Start()
    {
        base.Start();
        FBEvents.onLoginSucceed += FBLoginSuccess;
        FBEvents.onLoginFaild += FBLoginFailed;
    }

    public override void OnButtonClick()
    {
        base.OnButtonClick();
        List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };

        FB.LogInWithReadPermissions(permissions, AuthCallback);
    }

    void AuthCallback(ILoginResult result)
    {
        // Success is judged by FB.IsLoggedIn, not by the result object, so every outcome that
        // leaves the user logged out is logged as a cancellation; on success the user id and each
        // granted permission are logged.
        if (FB.IsLoggedIn)
        {
            BetaLog.Log.Info("FB login success");
            AccessToken aToken = AccessToken.CurrentAccessToken;
            BetaLog.Log.Info(aToken.UserId);
            foreach (string perm in aToken.Permissions)
            {
                BetaLog.Log.Info(perm);
            }
        }
        else
        {
            BetaLog.Log.Info("FB User cancelled login");
        }
    }

    void FBLoginSuccess()
    {
        BetaLog.Log.Info("FB login success");
        FBGraph.GetFriends();
    }

    void FBLoginFailed(string error)
    {
        BetaLog.Log.Info("FB login fail");
    }

    private void OnDestroy()
    {
        FBEvents.onLoginSucceed -= FBLoginSuccess;
        FBEvents.onLoginFaild -= FBLoginFailed;
    }
}
