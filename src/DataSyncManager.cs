/*
 * Keeps the player's local save in step with a remote sync service and lets the player choose
 * between local and online progress. Each sync serializes the local save to JSON, encrypts it,
 * posts it, then decrypts and parses the reply; the reply's online save is kept only when it is
 * further ahead than the local one. App start, Facebook login, level completion and daily sign
 * claims start syncs. App start and login also show a wait dialog raced against a five-second
 * timeout, and whichever finishes second sees a timeout flag or the cleared wait field and does
 * nothing. An online save found at start is cached in CacheWebData and offered again on scene
 * changes or through ShowCacheWebDataChoose.
 */
using BetaLog;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataSyncManager : MonoBehaviour {

    /// <summary>
    /// Seconds that both the app-start wait and the post-login wait allow before giving up.
    /// </summary>
    readonly float MaxTime = 5.0f;

    void Start () {
        // The user-info listener is not added here; OnFBLogined adds it later, and OnDestroy
        // removes it along with these three.
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.FaceBookLoginedSuccessful, OnFBLogined);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PurchaseRecordChanged, OnPurchaseRecordChanged);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.SceneChanged, OnSceneChanged);
    }

    void OnDestroy() {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookLoginedSuccessful, OnFBLogined);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseRecordChanged, OnPurchaseRecordChanged);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.SceneChanged, OnSceneChanged);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookUserInfoLoaded, OnFacebookLogin);
    }

    string DataPath;

    #region 本地存储信息

    public bool UserDevSyncChooseOver
    {
        // Read and written straight through CPlayerPrefs on every access with no in-memory copy,
        // defaulting to false.
        get { return CPlayerPrefs.GetBool("UserDevSyncChooseOver", false); }
        set { CPlayerPrefs.SetBool("UserDevSyncChooseOver", value); }
    }

    #endregion

    #region 虚构ID

    static string _deviceId = null;
    public static string DeviceId
    {
        get {
            // Lazily resolved: the first read takes the stored id, or fetches a new one from the
            // agent and stores it so later launches reuse the same id.
            if (_deviceId == null) {
                if (UPlayerPrefs.HasKey("DeviceId")) {
                    _deviceId = UPlayerPrefs.GetString("DeviceId");
                }
                else {
                    _deviceId = IronSourceAgent.GetDeviceId();
                    UPlayerPrefs.SetString("DeviceId", _deviceId);
                }
            }
            return _deviceId;
        }
        set {
            // Setting replaces both the cached value and the stored one.
            _deviceId = value;
            UPlayerPrefs.SetString("DeviceId", _deviceId);
        }
    }

    #endregion

    #region Fb相关

    public static string FBUserID { get { return AppFacade.Instance.GetDataManager().FireBaseData.FBUserID; } }

    /// <summary>
    /// Example: with FBUserID "123" this gives "SyncDataAndroid/FB_123"; the guest path uses
    /// "Device_" plus DeviceId instead.
    /// </summary>
    string FbUserSyncDataPath { get { return string.Format("{0}/FB_{1}", "SyncDataAndroid", FBUserID); } }
    string GuestUserSyncDataPath { get { return string.Format("{0}/Device_{1}", "SyncDataAndroid", DeviceId); } }


    /// <summary>
    /// -1 means the stored value hasn't been read yet; after the first get it holds 0 or 1, so
    /// later reads skip storage.
    /// </summary>
    int _SyncFbFullTipShown = -1;
    bool SyncFbFullTipShown {
        get {
            if(_SyncFbFullTipShown < 0) {
                _SyncFbFullTipShown = UPlayerPrefs.GetInt("SyncFbFullTipShown", 0);
            }
            return _SyncFbFullTipShown > 0;
        }
        set {
            _SyncFbFullTipShown = value ? 1 : 0;
            UPlayerPrefs.SetInt("SyncFbFullTipShown", _SyncFbFullTipShown);
        }
    }

    public bool IsFbLoggedIn() {
        // Counts as logged in when the shared data manager holds a non-empty user id.
        return AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length > 0;
    }
    public bool IsFbFirstLogin { get; private set; }


    /// <summary>
    /// Set when FbWaitTimeOut fires first; the login sync callbacks then return early, so the
    /// dialog queue receives only this failure.
    /// </summary>
    bool isFbLoginWaitTimeOut;
    IEnumerator FbWaitTimeOut() {
        isFbLoginWaitTimeOut = false;
        yield return new WaitForSeconds(MaxTime);
        // The wait ends either here or in a sync callback through EndWait; if the sync already
        // cleared the wait, nothing happens here.
        if (!IsWaitEnd()) {
            isFbLoginWaitTimeOut = true;
            EndWait();
            BetaLog.Log.Error("##DataSync##after fb login get web sync data time out");
            Log.Info("登录奖励 sync time out, will show");
            // Reporting failure lets the login dialog queue go on without sync data.
            AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskFail("FbLoginDialogShowQueue", 0);
        }
    }

    /// <summary>
    /// fb登录完成  要显示fb登录领奖板
    /// </summary>
    void OnFBLogined() {
        Log.Info("##DataSync##OnFBLogined and wait get user info");
        // When the user id is already present, no wait, timeout or user-info listener is started
        // here.
        if (AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length == 0) {
            //收到通知后并不能立刻获得玩家信息  需要等玩家信息获得后才可以同步
            ShowWait();
            StartCoroutine(FbWaitTimeOut());
            Log.Info("##DataSync##OnFBLogined add event listener");
            EventUtil.EventDispatcher.AddEventListener(GlobalEvents.FaceBookUserInfoLoaded, OnFacebookLogin);
        }
    }
#endregion

    /// <summary>
    /// Newer online save waiting for the player to choose, or null; every sync clears it first and
    /// its callers decide whether to set it again.
    /// </summary>
    public SyncData CacheWebData {
        get;
        private set;
    }

    #region FW登录完成  获得玩家信息后
    private void OnFacebookLogin() {
        Log.Info("##DataSync##OnFacebookLogin and user info ready");
        StartCoroutine(SyncData((webData, fbFirstBind, fbBindFull) => {
            // A reply arriving after the timeout is dropped so the queue is not finished twice.
            if (isFbLoginWaitTimeOut) return;
            // Login offers the online save at once, so it is not kept for the scene-change prompt.
            CacheWebData = null;
            EndWait();
            if (webData != null) {
                ShowUserChooseDialog(webData);
                // With newer online data and an account bound before, an unclaimed gift is marked
                // claimed and the queue finishes with 1; a first bind with online data makes no
                // queue call here.
                if(!fbFirstBind && !AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed) {
                    Log.Info("登录奖励 not first time, no gift later");
                    AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed = true;
                    AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskDone("FbLoginDialogShowQueue", 1);
                }
            }
            else if (fbFirstBind) {
                Log.Info("登录奖励 first time login facebook");
                AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskDone("FbLoginDialogShowQueue", 0);
            }
            else if (!AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed) {
                Log.Info("登录奖励 not first time, no gift");
                AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed = true;
                AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskDone("FbLoginDialogShowQueue", 1);
            }
        }, (errCode, error) => {
            if (isFbLoginWaitTimeOut) return;
            EndWait();
            Log.Info("登录奖励 sync error " + error);
            AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskFail("FbLoginDialogShowQueue", 0);
        }));
    }
    #endregion

    #region 启动游戏经常安装 游戏中记录的数据
    void OnPurchaseRecordChanged() {
        Log.Info("##DataSync##OnPurchaseRecordChanged");
    }
    #endregion

    /// <summary>
    /// Set once the start sync or its timeout has called OnEndWait.
    /// </summary>
    bool StartSyncOver;
    /// <summary>
    /// Whichever of the sync callbacks or WaitTimeOut ends the wait first calls OnEndWait; the
    /// later one sees the timeout flag or the cleared wait and skips it.
    /// </summary>
    public void OnAppStart(Action OnEndWait) {
        BetaLog.Log.Info("##DataSync##OnAppStart");
        ShowWait();
        StartCoroutine(WaitTimeOut(OnEndWait));
        StartCoroutine(SyncData((webData, fbFirstBind, fbBindFull) => {
            if (isAppStartWaitTimeOut) return;
            // Unlike the login path, the online save is only cached here and offered later when a
            // scene changes.
            CacheWebData = webData;
            EndWait();
            if (OnEndWait != null)
                OnEndWait();
            StartSyncOver = true;
        }, (errCode, error) => {
            if (isAppStartWaitTimeOut) return;
            EndWait();
            if (OnEndWait != null)
                OnEndWait();
            StartSyncOver = true;
        }));

    }
    bool isAppStartWaitTimeOut;
    IEnumerator WaitTimeOut(Action OnEndWait) {
        // Reset at the start of each run so an earlier timeout doesn't block a new start sync.
        isAppStartWaitTimeOut = false;
        yield return new WaitForSeconds(MaxTime);
        if (!IsWaitEnd()) {
            isAppStartWaitTimeOut = true;
            EndWait();
            if (OnEndWait != null)
                OnEndWait();
            BetaLog.Log.Error("##DataSync##get web sync data time out");
            StartSyncOver = true;
        }
    }

    #region 游戏内玩家变化时  同步存档
    public void OnCompleteLevel() {
        BetaLog.Log.Info("##DataSync##OnCompleteLevel");
        // In-game syncs run with no wait dialog and no timeout.
        StartCoroutine(SyncData(InGameSyncDataResult, InGameSyncDataError));
    }

    public void OnDailySignClaimed() {
        BetaLog.Log.Info("##DataSync##OnDailySignClaimed");
        StartCoroutine(SyncData(InGameSyncDataResult, InGameSyncDataError));
    }

    void InGameSyncDataResult(SyncData webData, bool fbFirstBind, bool fbBindFull) {
        // A null webData, meaning the online save isn't ahead, clears any earlier cached choice.
        CacheWebData = webData;

        BetaLog.Log.Info(string.Format("##DataSync##游戏内同步完成 线上记录更高={0} FB绑定超限制={1}", webData != null, fbBindFull));
    }
    void InGameSyncDataError(int errCode, string error) {
        BetaLog.Log.Info(string.Format("##DataSync##游戏内同步失败 code={0} 内容：{1}", errCode, error));
    }
    #endregion
    
    void OnSceneChanged() {
        BetaLog.Log.Info("##DataSync##OnSceneChanged");
        // While an online save is cached, every scene change shows the tip dialog again;
        // ShowCacheWebDataChoose clears the cache.
        if (CacheWebData != null) {
            BetaLog.Log.Info("##DataSync##ShowUserChooseDialog after scene changed");
            DialogController.instance.ShowDialog(DialogType.TipSyncDataChooseDialog);
        }
    }

    public void ShowCacheWebDataChoose() {
        // Replaces the current dialog with the local/online choice, then drops the cache so the
        // scene-change tip stops appearing.
        DialogController.instance.ShowDialog(DialogType.ChooseSyncDataDialog, DialogShow.REPLACE_CURRENT, new DialogParams().putExtraObject("onlineData", CacheWebData).putExtraObject("localData", GetLocalSyncData()));
        CacheWebData = null;
    }

    /// <summary>
    /// useCloud only picks the analytics tag sent with the upload.
    /// </summary>
    public void UploadLocal(bool useCloud, Action<bool, string> resultCallback) {
        StartCoroutine(UpdateData(useCloud, resultCallback));
    }

    const string secretKey = "YOUR_KEY";
    /// <summary>
    /// Posts the whole local save to the write endpoint; unlike SyncData the reply holds only a
    /// code and a message, and success means code 200.
    /// </summary>
    IEnumerator UpdateData(bool useCloud, Action<bool, string> resultCallback) {
        CacheWebData = null;
        SyncData data = GetLocalSyncData();
        string json = JsonConvert.SerializeObject(data);
        string encryptJson = DESEncrypt.DesEncrypt(secretKey, json);
        // Encryption failure ends the coroutine before resultCallback is reached.
        if (encryptJson == null) {
            Log.Info("##DataSync##上传数据 加密失败");
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("msg", encryptJson);
        form.AddField("platform", "android");
        WWW getData = new WWW("https://sync.example/writeAndroidSyncData", form);
        Log.Info("##DataSync##上传数据 " + json);
        yield return getData;
        // Reported once the request completes, whether or not it succeeded.
        BQAnalyReport.DataSyncRecord(data, useCloud ? "use_cloud" : "use_local");
        string msg = string.Empty;
        bool bSuccess = false;
        if (getData.error != null) {
            Log.Info("##DataSync##上传数据连接失败" + getData.error);
            msg = getData.error;
            SyncFailToast();
        }
        else {
            string rs = string.Empty;
            // A decryption or parse failure is caught and turned into a failure carrying the
            // exception message.
            try {
                rs = DESEncrypt.DesDecrypt(secretKey, getData.text);
                UploadResponse result = JsonConvert.DeserializeObject<UploadResponse>(rs);
                int code = result.code;
                bSuccess = code == 200;
                msg = result.message;
            }
            catch (Exception ex) {
                bSuccess = false;
                msg = ex.Message;
                Log.Info("##DataSync##上传数据数据结果解析异常 " + msg);
            }
            if (bSuccess) {
                Log.Info("##DataSync##上传数据数据成功" + rs);
            } else {
                Log.Info("##DataSync##上传数据数据失败" + rs);
            }
        }
        if (bSuccess) {
            LastSyncData = data;
        }
        if (resultCallback != null) {
            resultCallback(bSuccess, msg);
        }
    }

    /// <summary>
    /// Posts the local save to the update endpoint and reads back status, Facebook bind flags and
    /// the server's save; on code 200 resultCallback runs, otherwise errorCallback, each only when
    /// non-null.
    /// </summary>
    IEnumerator SyncData(Action<SyncData, bool, bool> resultCallback, Action<int, string> errorCallback) {
        CacheWebData = null;
        SyncData data = GetLocalSyncData();
        string json = JsonConvert.SerializeObject(data);
        var start = DateTime.Now;
        string encryptJson = DESEncrypt.DesEncrypt(secretKey, json);
        var end = DateTime.Now;
        Log.Info("##DataSync##同步数据 加密耗时毫秒 " + end.Subtract(start).TotalMilliseconds);
        if (encryptJson == null) {
            Log.Info("##DataSync##同步数据 加密失败");
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("msg", encryptJson);
        form.AddField("platform", "android");
        WWW getData = new WWW("https://sync.example/updateAndroidSyncData", form);
        Log.Info("##DataSync##同步数据 " + json);
        yield return getData;
        BQAnalyReport.DataSyncRecord(data, "normal_sync");
        // Stays 1 when the request itself fails, so errorCallback gets 1 with the network error
        // text.
        int code = 1;
        string msg = string.Empty;
        bool bSuccess = false;
        SyncData webData = null;
        // isFbBindFull starts true but only matters on success, where the reply overwrites it.
        bool isFirstFbBind = false, isFbBindFull = true;
        if (getData.error != null) {
            Log.Info("##DataSync##同步数据失败" + getData.error);
            msg = getData.error;
            SyncFailToast();
        }
        else {
            try {
                string result = DESEncrypt.DesDecrypt(secretKey, getData.text);
                Log.Info("##DataSync##同步数据结果" + result);
                SyncResponse sr = JsonConvert.DeserializeObject<SyncResponse>(result);
                code = sr.code;
                bSuccess = code == 200;
                msg = sr.message;
                isFirstFbBind = sr.is_first_fb_bind > 0;
                isFbBindFull = sr.is_fb_bind_full > 0;
                // The online save is passed on only when the local save is behind it; an equal or
                // older online save becomes null.
                webData = sr.web_data != null && LocalLevelCompairToWeb(data, sr.web_data) < 0 ? sr.web_data : null;
            }
            catch(Exception ex) {
                bSuccess = false;
                msg = ex.Message;
                Log.Info("##DataSync##同步数据结果解析异常 " + msg);
            }
        }
        if (bSuccess) {
            LastSyncData = data;
        }
        if (bSuccess && resultCallback != null) {
            Log.Info("##DataSync##同步数据成功" + (webData == null ? "null" : JsonConvert.SerializeObject(webData)));
            resultCallback(webData, isFirstFbBind, isFbBindFull);
        }
        else if (!bSuccess && errorCallback != null) {
            Log.Info("##DataSync##同步数据失败 " + code + msg);
            errorCallback(code, msg);
        }

        // The bind-limit tip shows only once, since the shown flag is stored and survives
        // restarts.
        if (bSuccess && isFbBindFull && !SyncFbFullTipShown) {
            DialogController.instance.ShowDialog(DialogType.SyncFbFullTipDialog);
            SyncFbFullTipShown = true;
        }
    }

    void SyncFailToast() {
        Toast.instance.ShowMessage(FbMessageConfig.DefaultErrorFeedback + Language.Get("Sync_Data_Conn_Fail"), 1.5f, ToastPositionEnum.low, 35);
    }

    SyncData LastSyncData;

    /// <summary>
    /// Returns -1, 0 or 1; classic levels decide first and the butterfly count only breaks ties.
    /// Example: classic 10 vs 12 gives -2, so -1; classic 8 vs 8 with butterfly 5 vs 3 gives 1.
    /// </summary>
    int LocalLevelCompairToWeb(SyncData localData, SyncData webData) {
        int compair = 0;
        int classicLevelCompair = localData.ClassicAbsUnlockedLevel() - webData.ClassicAbsUnlockedLevel();
        if (classicLevelCompair == 0) {
            int butterfuicLevelCompare = localData.ButterflyAllUnlockLevelCount() - webData.ButterflyAllUnlockLevelCount();
            if (butterfuicLevelCompare != 0) {
                compair = butterfuicLevelCompare > 0 ? 1 : -1;
            }
        }
        else {
            compair = classicLevelCompair > 0 ? 1 : -1;
        }
        return compair;
    }

    public void ApplyOnlineSyncData(SyncData onlineData) {
        // Applying first means the upload that follows sends the online values back as the local
        // save, tagged use_cloud.
        onlineData.Apply();
        UploadLocal(true, null);
    }

    void ShowUserChooseDialog(SyncData onlineData) {
        DialogController.instance.ShowDialog(DialogType.ChooseSyncDataDialog, new DialogParams().putExtraObject("onlineData", onlineData)
            .putExtraObject("localData", GetLocalSyncData()));
    }

    #region 获得本地存档
    /// <summary>
    /// Built fresh from the current local state on every call.
    /// </summary>
    SyncData GetLocalSyncData() {
        SyncData data = new SyncData();
        data.InitByLocal();
        return data;
    }
    #endregion

    #region 显示等待窗口
    /// <summary>
    /// Shared by the app-start and login flows; null means no wait is showing, which IsWaitEnd
    /// relies on.
    /// </summary>
    WaitDialog wait;

    void ShowWait() {
        if (wait == null) {
            // If the dialog can't be obtained, wait stays null and IsWaitEnd already reports done,
            // so neither timeout acts.
            wait = (WaitDialog)DialogController.instance.GetDialog(DialogType.WaitDialog);
        }
        if (wait != null)
            wait.StartWait(Language.Get("Fb_Wait_Sync_Des"));
    }
    void EndWait() {
        if (wait != null) {
            wait.EndWait();
            // Cleared so the other path sees the wait as over and the next ShowWait fetches the
            // dialog again.
            wait = null;
        }
    }
    bool IsWaitEnd() { return wait == null; }
    #endregion
}
