/*
 * Watches scene loads and app focus changes to report session times, re-run login-time setup and
 * fetch the monetisation URL config. When focus is lost, the departure time is recorded. On
 * return, an absence of more than two hours reloads the Login scene and server config, and one of
 * more than five minutes re-posts user activity and refreshes big activities. Each Login scene
 * load posts the business form, guarded by a five-second timeout that shares
 * BusinessData.RequestUrlState with both response handlers so a late reply is dropped. SetFocus
 * keeps login and logout UTC stamps shared between the focus callback and a startup fallback
 * timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

using System.Collections.Generic;
using Newtonsoft.Json;

using UniRx;

public class AppResetDataManager : MonoBehaviour
{
    /// <summary>
    /// Local time when focus was last lost; set in Awake so a first return before any loss measures
    /// from startup.
    /// </summary>
    private DateTime playergoHomeDateTime;
    /// <summary>
    /// Counts focus gains passed through SetFocus; the startup timer checks it for zero to see
    /// whether any focus event has arrived yet.
    /// </summary>
    private int reportTimes = 0;
    private void Awake()
    {
        playergoHomeDateTime = DateTime.Now;
    }


    void Start()
    {
		SceneManager.sceneLoaded += OnSceneWasLoaded;

        // If no focus gain has been counted within five seconds of Start, a synthetic one is sent
        // so the "in" session report still happens.
        Observable.Timer(new TimeSpan(0, 0, 5)).Subscribe(x =>
        {
            if (reportTimes == 0)
            {
                Debug.LogError("5秒没有推 主动调用");

                SetFocus(true);
            }
        });
    }
	private void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
	{
			// Reads the active scene's name rather than the scene parameter; "Map" and any
			// unlisted name do nothing.
			switch(SceneManager.GetActiveScene().name){
			case "Map":
				break;
			case "Login":
				AppFacade.Instance.GetLocalNotificationManager().SendNotificationAWord();

				// The flag is cleared before the task is reported done, so FbLoginDialogShowQueue
				// is finished once per time the flag is set.
				if (AppFacade.Instance.GetDataManager().ProcessData.DoFbLoginDialogShowQueueFinish) 
				{
					AppFacade.Instance.GetDataManager().ProcessData.DoFbLoginDialogShowQueueFinish = false;
					BetaLog.Log.Info("登录奖励 restart login scene");
					AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskDone("FbLoginDialogShowQueue");
				}

				AppFacade.Instance.GetAdManager().Init();
				DownloadNetSuperData();
				break;
			case "PlayScene":
				// Only Classic mode checks whether the app was opened from a notification.
				if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Classic)
				{
					GetAppStartFrom();
				}
				AppFacade.Instance.GetAdManager().Init();
				break;
			}
	}

	/// <summary>
	/// Both start at MinValue, which SetFocus treats as no login recorded yet.
	/// </summary>
	private DateTime loginTime = DateTime.MinValue;
	private DateTime loginOutTime = DateTime.MinValue;

    private void OnApplicationFocus(bool focus)
    {
        SetFocus(focus);


        if (focus) {
			
            // Example: leaving at 10:00 and returning at 12:30 gives 2.5 hours, so both the reset
            // and the activity branch run; returning at 10:10 runs only the activity branch.
            TimeSpan backTime = DateTime.Now.Subtract(playergoHomeDateTime);
            if (backTime.TotalHours > 2)
            {
                //不是第一次启动
                ReSetData();
            }
            if (backTime.TotalMinutes > 5) {
                BQAnalyReport.PostUserActiveNEW();

                //刷新大活动
                if (AppFacade.Instance.GetDataManager().BigActivitysdata != null) {
                    AppFacade.Instance.GetDataManager().BigActivitysdata.RefreshStates();
                }
            }

            AppFacade.Instance.GetLocalNotificationManager().SendNotificationAWord();
            
              
        }
        else
        {
            // This stamp is what the next focus gain subtracts from.
            playergoHomeDateTime = System.DateTime.Now;
        }
    }

	private void SetFocus(bool hasFocus ){

		if (hasFocus) 
		{
			// The first gain always reports "in"; later gains send a new "in" only if more than 30
			// seconds passed since the last loss, so a 10-second switch away keeps the old
			// loginTime and the next "out" spans the whole stay.
			if (loginTime == DateTime.MinValue) 
			{
				loginTime = DateTime.UtcNow;
				ValrovanAnalyticsO.Getonlinetime ("in", loginTime, DateTime.MinValue);
			} 
			else if (DateTime.UtcNow.Subtract (loginOutTime).TotalSeconds > 30)
			{
				loginTime = DateTime.UtcNow;
				ValrovanAnalyticsO.Getonlinetime ("in",  loginTime, DateTime.MinValue );
			}
			// Counted on every gain, even when no "in" is sent.
			reportTimes++;

		}
		else 
		{
			loginOutTime = DateTime.UtcNow;
			// Sent with the current session's loginTime, which may predate several short absences.
			ValrovanAnalyticsO.Getonlinetime ("out", loginTime, loginOutTime);
		}

	}


    /// <summary>
    /// Differs from ResetData only in first closing the currently shown dialog.
    /// </summary>
    private void ReSetData()
    {
        if (DialogController.instance.current)
        {
            DialogController.instance.current.Close();
        }

        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Login");

        ServerConfigLoadUtils t1 = new ServerConfigLoadUtils();
        // The callback ignores ok, so the word bank check and the per-day and per-time login setup
        // run whether or not the config request succeeded.
        t1.GetServerConfig(WWWFormUtils.GetMainForm(),delegate (bool ok)
        {
            AppFacade.Instance.GetUpdateWordBankManager().CheckWordBankNeedUpdate();
            LoginPerDay.Init();
            LoginPerTime.Init();

        });


        // Runs right after starting the async scene load and request, without waiting for either.
        ResetDataIn2Hours();
    }

    public void ResetData()
    {
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Login");

        ServerConfigLoadUtils t1 = new ServerConfigLoadUtils();
        t1.GetServerConfig(WWWFormUtils.GetMainForm(), delegate (bool ok)
        {
            AppFacade.Instance.GetUpdateWordBankManager().CheckWordBankNeedUpdate();
            LoginPerDay.Init();
            LoginPerTime.Init();
        });

        ResetDataIn2Hours();
    }

    private void ResetDataIn2Hours()
    {
        // Reloads server config on an ActivitysManager if one exists; when none is found nothing
        // happens.
        ActivitysManager aM = FindObjectOfType<ActivitysManager>();
        if (aM)
        {
            aM.LoadSerConfig();
        }
    }

    private void GetAppStartFrom()
    {
        int notifyId = IronSourceAgent.GetNotificationBackId();

        // Only notification ids 1 to 3 open the answer dialog; any other id does nothing.
        if (notifyId == 1 || notifyId == 2 || notifyId == 3)
        {
            DialogController.instance.ShowDialog(DialogType.AnswerDialog);
            return;
        }
    }

    /// <summary>
    ///请求商业化参数
    /// </summary>
    private void DownloadNetSuperData()
    {
        // Whichever of RequestSuccess, RequestFail or RequestTimeOut replaces Requesting first
        // wins: the timer changes only Requesting, and both callbacks ignore replies once TimeOut
        // is set.
        AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.Requesting;
        TimersManager.SetTimer(this, 5.0f, delegate ()
        {
            RequestState requestState = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
            if (requestState == RequestState.Requesting)
            {
                BetaLog.Log.Info("商业化url请求超时.");
                AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestTimeOut;
            }
        });
        // UseTestURL picks the sandbox endpoint instead of the live one.
        string netSuperDataUrl = ConsoleManager._instacne.UseTestURL ? "http://game.sandbox.example/api/wordMania/initConfigV4" :
            "http://game.online.example/api/wordMania/initConfigV4";
        AppFacade.Instance.GetDownloadManager().PostForm(netSuperDataUrl, WWWFormUtils.GetBusinessForm(), OnLoadNetSuperData, OnLoadNetError);
    }
    private void OnLoadNetSuperData(string text, Dictionary<string, string> responseheaders)
    {
        RequestState requestState = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
        // A reply arriving after the five-second timer has marked TimeOut is discarded entirely.
        if (requestState == RequestState.RequestTimeOut)
        {
            return;
        }
        try
        {
            NetSuperData netSuperData = JsonConvert.DeserializeObject<NetSuperData>(text);
            // NetData is stored before the records are processed, so a later exception leaves it
            // set while the state becomes RequestFail.
            AppFacade.Instance.GetDataManager().NetData = netSuperData;
            AppFacade.Instance.GetDataManager().NetData.data.DESEncryptBusiness();


            AppFacade.Instance.GetDataManager().ShopData.GroupId = netSuperData.data.groupId;
            List<NetBusinessLevel> nbls = AppFacade.Instance.GetDataManager().NetData.data.records;
            bool notifyNomalLoaded = false;
            // Each record whose initUrl differs from the stored URL for its userLevel is written
            // back; e.g. two records with one changed URL update one entry and set the notify
            // flag.
            for (int i = 0; i < nbls.Count; i++)
            {
                NetBusinessLevel nbl = nbls[i];
                string localUrl = AppFacade.Instance.GetDataManager().BusinessData.GetBussinessUrl(nbl.userLevel);
                if (!localUrl.Equals(nbl.initUrl))
                {
                    notifyNomalLoaded = true;
                    AppFacade.Instance.GetDataManager().BusinessData.SetBussinessUrl(nbl.userLevel, nbl.initUrl);
                    BetaLog.Log.Info(nbl.userLevel + " 正在更新: " + nbl.initUrl);
                }
            }
            // Success is marked before the event fires, so listeners already see RequestSuccess.
            AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestSuccess;
            if (notifyNomalLoaded)
            {
                // Raised only when at least one URL changed; an unchanged config finishes
                // silently.
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.NetDataLoadSuccess);
            }
            BetaLog.Log.Info("加密配置加载成功!");
        }
        catch (Exception e)
        {
            // URLs written before an exception inside the loop stay written even though the state
            // ends as RequestFail.
            AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestFail;
            BetaLog.Log.Info(e);
            BetaLog.Log.Error("加密配置解析异常!");
        }
    }
    private void OnLoadNetError(string error)
    {
        // Transport errors get the same TimeOut guard as the success path.
        RequestState requestState = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
        if (requestState == RequestState.RequestTimeOut)
        {
            return;
        }
        BetaLog.Log.Error("加密配置加载error = " + error);
        AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestFail;
    }
}
