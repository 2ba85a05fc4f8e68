/*
 * Sets up the platform services at launch and keeps them running across scenes. Awake starts GD,
 * Facebook, AppsFlyer, the FTD SDK and Firebase messaging. Start begins the FTD session, starts
 * native ads and runs a loop that checks once each day. Pause events go to Facebook and FTD.
 * Attribution data from ReceiveConversionData is passed to FTD and the user layer. It is then
 * reported through GDLog.BQAppInstall and retried every five seconds until that succeeds. A stored
 * flag stops later launches from sending it again.
 */
using UnityEngine;
using System;

public class GDPlatform : MonoBehaviour
{
    public bool UseDebugConversionData;
    public string DebugConversionData = string.Empty;
    public GameObject DebugUI;

    /// <summary>
    /// shouldBQSend stays true until an install report has succeeded. isBQSending marks a report
    /// whose result has not arrived yet, so only one is waiting at a time.
    /// </summary>
    private bool shouldBQSend = false;
    private bool isBQSending = false;

    private void Awake()
    {
        // The object survives scene loads, so the day loop, pause forwarding and the retry
        // coroutine keep running after a scene change.
        DontDestroyOnLoad(this);
        GD.Start();
        ActiviteFacebook();

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        FTDSdk.init("YOUR_FTD_APP_ID", "YOUR_FTD_APP_SECRET", "avst");

        // Errors while subscribing to Firebase are caught and only logged as a warning, so the
        // rest of Awake still completes.
        try
        {
            Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
            Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
        }
        catch (Exception e)
        {
            GDDebug.PrintWarning(e.Message);
        }
    }

    private void Start()
    {
        // The SDK instance may not exist; every use is checked for it.
        if (FTDSdk.getInstance())
        {
            // The FTD session is set up only when the SDK instance exists. Online-time parameters
            // come from GDLog, and then a start and an unpaused state are reported.
            FTDSdk.getInstance().setOnlineTimeParams(GDLog.GetBiLogDataOnStart());
            FTDSdk.getInstance().OnFTStart();
            FTDSdk.getInstance().OnFTApplicationPause(false);
        }

        GDAd.NativeInitAd();
        SetDayChangedCallback();

        // The flag is stored only after a successful install report, so later launches do not send
        // the report again.
        if (UPlayerPrefs.GetBool("SYLARIO_Log_IsBQInstall", false))
        {
            shouldBQSend = false;
        }
        else
        {
            shouldBQSend = true;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // On resume (pause is false), the app activation event is sent to Facebook again.
        if (!pause)
        {
            ActiviteFacebook();
        }

        if (FTDSdk.getInstance())
        {
            // SDK Event Operator
            FTDSdk.getInstance().OnFTApplicationPause(pause);
        }
    }

    private void ActiviteFacebook()
    {
        // If Facebook is not yet initialised, ActivateApp runs inside the Init completion callback
        // rather than straight away.
        if (Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Facebook.Unity.FB.Init(() =>
            {
                // Signal an app activation App Event
                Facebook.Unity.FB.ActivateApp();
            });
        }
    }

    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        GDDebug.Print("Firebase Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
        GDDebug.Print("Firebase Message From: " + e.Message.From);
    }

    public void ReceiveConversionData(string conversionData)
    {
        if (FTDSdk.getInstance())
        {
            // The attribution data is forwarded to FTD under the source name appflyer and also
            // stored on the user layer.
            FTDSdk.getInstance().sendAttributeData("appflyer", conversionData);
        }
        GD.UserLayer.SetConversionData(conversionData);

        // A retry coroutine starts only while the report is still needed and no earlier send is
        // waiting for its result.
        if (shouldBQSend && !isBQSending)
        {
            StartCoroutine(TryBQLog(conversionData));
        }
    }

    System.Collections.IEnumerator TryBQLog(string conversionData)
    {
        // Polls every 5 seconds and sends only once GD loading has finished and no send is
        // pending. A failed result clears isBQSending, so the next tick retries. Success clears
        // shouldBQSend, which ends the loop.
        while (shouldBQSend)
        {
            if (GD.IsLoadingFinish && !isBQSending)
            {
                GDDebug.Print("FBPB BQ Send");
                isBQSending = true;
                GDLog.BQAppInstall(conversionData, (result =>
                {
                    if (result)
                    {
                        shouldBQSend = false;
                        UPlayerPrefs.SetBool("SYLARIO_Log_IsBQInstall", true);
                        GDDebug.Print("FBPB BQ Install");
                    }

                    isBQSending = false;
                }));
            }

            yield return new WaitForSeconds(5);
        }
    }

    private void SetDayChangedCallback()
    {
        // Runs the day check now, then schedules the next check for the coming local midnight. For
        // example, at 23:59:50 the wait is 10 seconds.
        GD.CheckDayChanged();

        DateTime now = DateTime.Now;
        DateTime nextTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
        nextTime = nextTime.AddDays(1);

        StartCoroutine(CheckTime(nextTime));
        CheckFirstDay();
    }

    void CheckFirstDay()
    {
        // Keeps a FirstDayLogger child only while InstallDay is 1. It is added if absent and
        // destroyed on later days, and this is rechecked at each day change.
        Transform tf = transform.Find("FirstDayLogger");
        if (GD.UserLayer.InstallDay == 1)
        {
            if (tf == null)
            {
                GameObject go = new GameObject("FirstDayLogger");
                go.transform.SetParent(transform, false);
                go.AddComponent<FirstDayLogger>();
            }
        }
        else
        {
            if (tf != null)
            {
                Destroy(tf.gameObject);
            }
        }
    }

    System.Collections.IEnumerator CheckTime(DateTime nextTime)
    {
        GDDebug.Print("Next Time: " + nextTime);

        while (DateTime.Now < nextTime)
        {
            // Waits in real time for at most 10 seconds per step, so a clock change is noticed
            // within 10 seconds. Time scale does not slow this wait.
            yield return new WaitForSecondsRealtime(Mathf.Min(10, (float)(nextTime - DateTime.Now).TotalSeconds));
        }

        GDDebug.Print("Time Over: " + nextTime);
        // Calling this again runs the day check and starts a new coroutine that waits for the
        // following midnight.
        SetDayChangedCallback();
    }
}
