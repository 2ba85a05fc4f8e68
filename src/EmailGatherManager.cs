/*
 * Collects a player email, either typed in and kept in CPlayerPrefs or taken from FB user data. It
 * posts that email, with the device id from IronSourceAgent and the total spend, to fixed URLs
 * through the download manager's PostForm. Start registers for the FaceBookUserInfoLoaded event
 * and reports a start row when an email is known; OnDestroy removes the listener. GetCodeGift
 * redeems a bonus code for coins, keeping a wait dialog open until either callback returns. Remote
 * config in SourceData.EmailCode turns the feature on and lists the levels at which the gift
 * dialog opens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using EventUtil;
using Newtonsoft.Json;

public class EmailGatherManager : MonoBehaviour
{
    /// <summary>
    /// Cached WaitDialog; EndWait clears it, so each ShowWait fetches the dialog again.
    /// </summary>
    private WaitDialog wait;
    /// <summary>
    /// Lazy cache of the stored email; null means either not read yet or never set, and the getter
    /// rereads the pref in both cases.
    /// </summary>
    private String _userEmail;

    private void Start()
    {
        EventDispatcher.AddEventListener(GlobalEvents.FaceBookUserInfoLoaded, OnFacebookUserInfoLoaded);
        ReportStart();
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookUserInfoLoaded, OnFacebookUserInfoLoaded);
    }

    private void OnFacebookUserInfoLoaded()
    {
        String fbUserEmai = GetFbUserEmail();
        // The FB email is uploaded only while no typed email is stored, and it is not saved, so
        // this upload repeats each time the event fires.
        if (UserEmail == null && fbUserEmai != null)
        {
            UploadUserEmail(fbUserEmai);
        }
    }

    /// <summary>
    /// Missing config or missing EmailCode means disabled.
    /// </summary>
    public bool IsEnable()
    {
        IronSourceData data = AppFacade.Instance.GetDataManager().SourceData;
        if (data != null&& data.EmailCode != null)
        {
            return data.EmailCode.Enable;

        }
        return false;
    }

    private String UserEmail {
        get {
            if (_userEmail == null)
            {
                _userEmail = CPlayerPrefs.GetString("user_input_email", null);
            }
            return _userEmail;
        }
        set {
            _userEmail = value;
            CPlayerPrefs.SetString("user_input_email", _userEmail);
        }
    }

    private String GetFbUserEmail()
    {
        FireBaseData data = AppFacade.Instance.GetDataManager().FireBaseData;
        if (data != null&& data.FBUserEmail!=null)
        {
            return data.FBUserEmail;

        }
        return null;
    }

    /// <summary>
    /// A typed email takes priority over the one from FB user data.
    /// </summary>
    public String GetEmail()
    {
        String email = UserEmail;
        if (email == null)
        {
            email = GetFbUserEmail();
        }
        return email;
    }

    /// <summary>
    /// Stores the email even when it equals the FB one, but uploads only when it differs; true only
    /// when an upload was started.
    /// </summary>
    public bool SetUserEmail(String email)
    {
        if (email == null)
            return false;
        UserEmail = email;
        string fbEmail = GetFbUserEmail();
        if (fbEmail != null && fbEmail.Equals(email))
            return false;
        UploadUserEmail(email);
        return true;
    }

    private void UploadUserEmail(String email)
    {
        if (email != null)
        {
            String deviceId = GetDeviceId();
            float totalPayCoins = AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums;
            WWWForm formData = new WWWForm();
            // Invariant culture keeps the spend written with a dot, so 12.5 is sent as 12.5 rather
            // than 12,5 under a comma locale; the doubled braces produce the literal JSON braces.
            string row = string.Format(CultureInfo.InvariantCulture, "{{\"email\":\"{0}\",\"deviceid\":\"{1}\",\"money\":{2}}}", email, deviceId, totalPayCoins);
            formData.AddField("row", row);
            AppFacade.Instance.GetDownloadManager().PostForm(Const.GATHER_EMAIL_URL, formData, delegate (string responseJson, Dictionary<string, string> responseHeaders)
            {
                BetaLog.Log.Info("##EmailGather## upload email success " + responseJson, null);
            }, delegate (string error)
            {
                BetaLog.Log.Error("##EmailGather## upload email error : " + error, null);
            });
        }
    }

    public void ReportStart()
    {
        String email = GetEmail();
        if (email != null)
        {
            String deviceId = GetDeviceId();
            float totalPayCoins = AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums;
            WWWForm formData = new WWWForm();
            string row = string.Format(CultureInfo.InvariantCulture, "{{\"email\":\"{0}\",\"deviceid\":\"{1}\",\"money\":{2}}}", email, deviceId, totalPayCoins);
            formData.AddField("row", row);
            AppFacade.Instance.GetDownloadManager().PostForm(Const.REPORT_START_URL, formData, delegate (string responseJson, Dictionary<string, string> responseHeaders)
            {
                BetaLog.Log.Info("##EmailGather##report start over : " + responseJson, null);
            }, delegate (string error)
            {
                BetaLog.Log.Error("##EmailGather##report start error : " + error, null);
            });
        }
    }

    public void GetCodeGift(String code, System.Action<CodeType, int> doCaim, System.Action<String> onError)
    {
        // With no known email the method returns without calling either callback and without
        // showing the wait dialog.
        String email = GetEmail();
        if (email == null)
            return;
        if (code == null || code.Length == 0)
        {
            if (onError != null)
            {
                onError("code is empty");
            }
            return;
        }
        // The wait dialog is closed in both the success and the error callback.
        ShowWait();
        WWWForm formData = new WWWForm();
        string row = string.Format("{{\"email\":\"{0}\",\"deviceid\":\"{1}\",\"bonuscode\":\"{2}\"}}", email, GetDeviceId(), code);
        formData.AddField("row", row);
        AppFacade.Instance.GetDownloadManager().PostForm(Const.CODE_CLAIM_GIFT_URL, formData, delegate (string responseJson, Dictionary<string, string> responseHeaders)
        {
            BetaLog.Log.Info("##EmailGather##check code response:" + responseJson, null);
            EndWait();
            // A reply of 10 characters or fewer is handled like an empty one.
            if (responseJson != null && responseJson.Length > 10)
            {
                try
                {
                    CodeClaimGiftResponse response = JsonConvert.DeserializeObject<CodeClaimGiftResponse>(responseJson);
                    if (response != null)
                    {
                        if (response.code == 200)
                        {
                            if (response.data != null)
                            {
                                if (doCaim != null)
                                {
                                    // A successful claim always reports CodeType.coins with the
                                    // amount from data.number.
                                    doCaim(CodeType.coins, response.data.number);
                                }
                            }else if (onError != null)
                            {
                                onError("respone data is null");
                            }
                        }else if (onError != null)
                        {
                            onError(response.message);
                        }
                    }
                    else if (onError != null)
                    {
                        onError("respone is null");
                    }
                }catch(System.Exception e)
                {
                    BetaLog.Log.Exception(e, null);
                    if (onError != null)
                    {
                        onError(e.Message);
                    }
                }
            }
            else if (onError != null)
            {
                onError("respone is null");
            }
        }, delegate (string error)
        {
            BetaLog.Log.Error("##EmailGather##check code error : " + error, null);
            EndWait();
            if (onError != null)
            {
                onError(error);
            }
        });
    }

    public void ShowPanel()
    {
        if (UserEmail == null)
        {
            DialogController.instance.ShowDialog(DialogType.EmailGiftDialog, null);
        }
        else
        {
            DialogController.instance.ShowDialog(DialogType.EmailCodeDialog, null);
        }
    }

    public void CheckToShowPanel()
    {
        if (IsEnable() && UserEmail == null)
        {
            int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;//已解锁最大级数
            // SourceData and EmailCode are present here because IsEnable returned true.
            String levels = AppFacade.Instance.GetDataManager().SourceData.EmailCode.Levels;
            BetaLog.Log.Info("##EmailGather## check show panel codition:"+levels, null);
            if (levels != null)
            {
                // Wrapping with commas makes the match exact. For "5,15,30" the text becomes
                // ",5,15,30,", so level 15 matches ",15," while level 1 does not.
                levels = "," + levels+",";
                if (levels.Contains("," + level + ","))
                {
                    DialogController.instance.ShowDialog(DialogType.EmailGiftDialog, null);
                }
            }
        }
    }

    private void ShowWait()
    {
        if (wait == null)
        {
            wait = (WaitDialog)DialogController.instance.GetDialog(DialogType.WaitDialog);
        }
        if (wait != null)
        {
            wait.StartWait(null);
        }
    }

    private void EndWait()
    {
        if (wait != null)
        {
            wait.EndWait();
            wait = null;
        }
    }
    private bool IsWaitEnd()
    {
        return wait == null;
    }
    private String GetDeviceId()
    {
        return IronSourceAgent.GetIDFA();
    }

    /// <summary>
    /// Falls back to 50 when the feature is disabled or the configured reward is 0.
    /// </summary>
    public int GetRewardCoins()
    {
        int num = 0;
        if (IsEnable())
        {
            num = AppFacade.Instance.GetDataManager().SourceData.EmailCode.RewardCoins;
        }
        if (num == 0)
        {
            return 50;
        }
        return num;
    }

}

/// <summary>
/// Json.NET fills these fields by name; a missing code stays 0, which GetCodeGift treats as failure
/// and reports message.
/// </summary>
class CodeClaimGiftResponse
{
    public int code;
    public String message;
    public CodeClaimGiftResponseData data;
}

class CodeClaimGiftResponseData{
    public String type;
    public String bonusCode;
    public int number;
}
