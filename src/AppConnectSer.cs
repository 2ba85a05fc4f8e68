/*
 * Drives the app's startup loading and reports when it is ready. StartLoad begins several
 * independent loads: asset bundles and word banks, bundled local data, local then server config,
 * business and economy settings, and background images. Most results are written into the shared
 * data manager, or are announced through EventDispatcher events. Three flags are set by the
 * bundle, server-config and Facebook callbacks. GotoNestState checks them after each change and
 * calls the caller's completion callback once all three are set. The business and economy requests
 * each start a timer; a timeout blocks any later response from overwriting the fallback state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EventUtil;
using System.Collections;
using Newtonsoft.Json;
using AssetBundlePacker = zcode.AssetBundlePacker;

public class AppConnectSer : MonoBehaviour
{
    /// <summary>
    /// Set once the server config callback runs; one of the three conditions GotoNestState waits
    /// on.
    /// </summary>
    bool DownloadconfigFinished;
    /// <summary>
    /// Set when a word bank has loaded, either from the downloaded bundles or from the Resources
    /// fallback.
    /// </summary>
    bool ABWordBankLoadFinished;
    bool _FBFinished;
    bool _DataFinished;
    /// <summary>
    /// Set from outside through the Facebook init callback; setting it re-checks readiness straight
    /// away.
    /// </summary>
    public bool FBFinished
    {
        get { return _FBFinished; }
        set
        {
            _FBFinished = value;
            GotoNestState();
        }
    }

    /// <summary>
    /// Setting this also calls GotoNestState, but the readiness check there does not read this
    /// flag.
    /// </summary>
    public bool DataFinished
    {
        get { return _DataFinished; }
        set
        {
            _DataFinished = value;
            GotoNestState();
        }
    }

    /// <summary>
    /// Both callbacks must be stored before any load starts, because LoadLocalConfigFinished and
    /// GotoNestState invoke them from asynchronous completions.
    /// </summary>
    public void StartLoad(Action loadServerFinfished, Action loadLocalConfigFinished)
    {
        this.loadServerFinfished = loadServerFinfished;
        this.loadLocalConfigFinished = loadLocalConfigFinished;

        //加载ab资源
        InitAB();

        //本地加载
        LoadBonusData();
        // Local loads run first and do not block; bonus words and background effects finish
        // parsing on a worker thread.
        LoadBgEffect();
        InitRankScore();

        //本地与线上配置, 商业化数据
        DownloadAdsData();
        DownloadNetSuperData();
        DownloadEcnomicData();
        // Background list download; only a success starts the texture downloads, and errors are
        // ignored.
        AppFacade.Instance.GetDownloadManager().GetString(Const.OnLinBGURL, OnLoadBgLoadSucess, OnLoadBgLoadError);
    }


    /// <summary>
    /// 网络请求超时
    /// </summary>
    void DownloadNetSuperData()
    {
        // The state is set to Requesting before the timer and the post, so both the timer and the
        // callbacks can compare against it.
        AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.Requesting;
        // If neither callback has replaced Requesting by the time the timer fires, the request is
        // marked as timed out and failure is broadcast. The callbacks then see RequestTimeOut and
        // return without changing anything.
        TimersManager.SetTimer(this, 10, delegate ()
        {
            RequestState state = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
            if (state == RequestState.Requesting)
            {
                BetaLog.Log.Info("商业化url请求超时.");
                AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestTimeOut;
                EventDispatcher.TriggerEvent(GlobalEvents.NetDataLoadFail);
            }
        });

        // The sandbox or live endpoint is chosen by the console's UseTestURL flag.
        AppFacade.Instance.GetDownloadManager().PostForm(ConsoleManager._instacne.UseTestURL ? "http://sandbox.api.example/api/wordMania/initConfigV4" : "http://online.api.example/api/wordMania/initConfigV4",
                    WWWFormUtils.GetBusinessForm(), OnLoadNetSuperData, OnLoadNetError);

        //请求Iap加密接口
        AppFacade.Instance.GetDownloadManager().PostForm(ConsoleManager._instacne.UseTestURL ? "http://sandbox.api.example/api/wordMania/parameterInit" : "http://online.api.example/api/wordMania/parameterInit",
                    WWWFormUtils.GetIapForm(), OnLoadIapEncryptData, OnLoadIapEncryptError);
    }

    void OnLoadNetSuperData(string text, Dictionary<string, string> responseheaders)
    {
        //如果请求已经超时,则不再更新 状态以及商业数据
        RequestState oldState = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
        if (oldState == RequestState.RequestTimeOut)
            return;

        // Any exception in parsing, decryption or the record loop turns the whole response into a
        // failure (RequestFail plus the fail event).
        try
        {
            NetSuperData netSuperData = JsonConvert.DeserializeObject<NetSuperData>(text);
            AppFacade.Instance.GetDataManager().NetData = netSuperData;
            // The business payload is decrypted in place on the stored object, so every later
            // reader of NetData sees decrypted values.
            AppFacade.Instance.GetDataManager().NetData.data.DESEncryptBusiness();

            //玩家分群变动,上报
            if (AppFacade.Instance.GetDataManager().ShopData.GroupId != netSuperData.data.groupId)
            {
                BQAnalyReport.PlayerTagChange();
            }
            //商城分群数值
            AppFacade.Instance.GetDataManager().ShopData.GroupId = netSuperData.data.groupId;


            List<NetBusinessLevel> busLevels = netSuperData.data.records;
            // Each record maps a user level to its init URL; if a level repeats, the outcome
            // depends on how SetBussinessUrl stores it.
            for (int i = 0; i < busLevels.Count; i++)
            {
                NetBusinessLevel level = busLevels[i];
                AppFacade.Instance.GetDataManager().BusinessData.SetBussinessUrl(level.userLevel, level.initUrl);
                BetaLog.Log.Info(level.initUrl);
            }

            AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestSuccess;
            EventDispatcher.TriggerEvent(GlobalEvents.NetDataLoadSuccess);
            BetaLog.Log.Info("加密配置加载成功!");
        }
        catch (Exception ex)
        {
            AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestFail;
            EventDispatcher.TriggerEvent(GlobalEvents.NetDataLoadFail);
            BetaLog.Log.Info(ex);
            BetaLog.Log.Error("加密配置解析异常!");
        }
    }

    void OnLoadNetError(string error)
    {
        //如果请求已经超时,则不再更新 状态以及商业数据
        RequestState oldState = AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState;
        if (oldState == RequestState.RequestTimeOut)
            return;

        BetaLog.Log.Error("加密配置加载error = " + error);
        AppFacade.Instance.GetDataManager().BusinessData.RequestUrlState = RequestState.RequestFail;
        EventDispatcher.TriggerEvent(GlobalEvents.NetDataLoadFail);
    }

    /// <summary>
    /// The IAP response is stored first and then has its initUrl replaced with the DES-ECB
    /// decrypted value. A decryption exception still leaves the raw object in IapData but raises
    /// the fail event.
    /// </summary>
    void OnLoadIapEncryptData(string text, Dictionary<string, string> responseheaders)
    {
        try
        {
            NetIapData iapData = JsonConvert.DeserializeObject<NetIapData>(text);
            AppFacade.Instance.GetDataManager().IapData = iapData;
            string initUrl = DESEncrypt.DesDecryptECB(iapData.data.initUrl);
            AppFacade.Instance.GetDataManager().IapData.data.initUrl = initUrl;
            EventDispatcher.TriggerEvent(GlobalEvents.IapNetDataLoadSuccess);
            BetaLog.Log.Info("iap加密配置加载成功!" + AppFacade.Instance.GetDataManager().IapData.data.initUrl);
        }
        catch (Exception ex)
        {
            EventDispatcher.TriggerEvent(GlobalEvents.IapNetDataLoadFail);
            BetaLog.Log.Info(ex);
            BetaLog.Log.Error("iap加密配置解析异常!");
        }
    }

    void OnLoadIapEncryptError(string error)
    {
        EventDispatcher.TriggerEvent(GlobalEvents.IapNetDataLoadFail);
        BetaLog.Log.Error("iap加密配置加载error = " + error);
    }
    
    /// <summary>
    /// Requests the "AdsConfig" local config. Its completion handler chains to the server config,
    /// so the server request always follows the local load.
    /// </summary>
    void DownloadAdsData()
    {
        //加载本地配置
        ServerConfigLoadUtils serverLoad = new ServerConfigLoadUtils();
        serverLoad.GetLocalServerConfig("AdsConfig", LoadLocalConfigFinished);
    }



    /// <summary>
    ///  加载线上配置
    /// </summary>
    /// <param name="isFinished"></param>
    void LoadLocalConfigFinished(bool isFinished)
    {
        // The isFinished flag is ignored; this runs the caller's local-config callback and
        // broadcasts LoadLocalJson before any server request is made.
        BetaLog.Log.Info("本地配置加载成功");
        if (loadLocalConfigFinished != null)
            loadLocalConfigFinished();
        EventDispatcher.TriggerEvent(GlobalEvents.LoadLocalJson);
        //加载服务器
        ServerConfigLoadUtils serverLoad = new ServerConfigLoadUtils();
        serverLoad.GetServerConfig(
            WWWFormUtils.GetMainForm(),
            LoadServerConfigFinished
            );
        //词库审核
        ServerConfigLoadUtils wordLoad = new ServerConfigLoadUtils();
        wordLoad.GetReportWordConfig(LoadReportWordListConfigFinished);
    }
    /// <summary>
    ///  加载线上配置
    /// </summary>
    /// <param name="isFinished"></param>
    void LoadServerConfigFinished(bool isFinished)
    {
        // The ready flag and the readiness check come before the event. This lets the completion
        // callback fire even if a LoadServerJson listener throws, since that exception is
        // swallowed.
        BetaLog.Log.Info("线上配置加载成功");
        DownloadconfigFinished = true;
        GotoNestState();
        try
        {
            EventDispatcher.TriggerEvent(GlobalEvents.LoadServerJson);
        }
        catch (Exception ex)
        {
        }
        
        // The rank refresh-time request only starts after the server config has arrived.
        LoadRankRefreshTime();
    }

    void LoadReportWordListConfigFinished(bool isFinished)
    {

    }
    void OnLoadBgLoadSucess(string text, Dictionary<string, string> responseHeaders)
    {
        BetaLog.Log.Info("背景图片:" + text);
        // Stores the parsed list first; the coroutine below reads it from the data manager.
        AppFacade.Instance.GetDataManager().ListBackgroundData = JsonConvert.DeserializeObject<OnlineBackgroundList>(text);
        StartCoroutine(DownLoadbackGround());
    }

    public IEnumerator DownLoadbackGround()
    {

        //  网络判断
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            yield break;
        }

        //  字典判断
        if (AppFacade.Instance.GetDataManager().PlayerData.Downloadbackground)
        {
            yield break;
        }
        //  空对象判断
        if (AppFacade.Instance.GetDataManager().ListBackgroundData == null)
        {
            yield break;
        }
        for (int i = 0; i < AppFacade.Instance.GetDataManager().ListBackgroundData.data.Count; i++)
        {
            OnlineBackgroundData data = AppFacade.Instance.GetDataManager().ListBackgroundData.data[i];
            // Only entries whose name contains "_b" or starts with "1_" are fetched. For example
            // "1_a" and "x_b" are downloaded, while "2_a" is skipped.
            if (data.name.Contains("_b") || data.name.StartsWith("1_"))
            {
                // Downloads run one after another at 1280x720; the texture callback is null, so
                // this loop relies on the download manager's own handling of the result.
                yield return AppFacade.Instance.GetDownloadManager().GetTexture(data.url, null, 1280, 720, false, null);
            }
        }

        AppFacade.Instance.GetDataManager().PlayerData.Downloadbackground = true;
    }

    void OnLoadBgLoadError(string error)
    {
    }

    /// <summary>
    /// 加载关卡背景特效数据
    /// </summary>
    void LoadBgEffect()
    {
        // Builds the resource path "config/bgeffect".
        string resPack = string.Format("{0}/{1}", "config", "bgeffect");
        TextAsset textAsset = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(resPack, "bgeffect");

        // The asset is read on the main thread because Unity assets must be accessed there. Only
        // the JSON text is passed to the worker.
        string tempstr = textAsset.text;
        try
        {
            LocalBackgroundEffectList ListBackgroundEffectData = null;
            Loom.RunAsync(() =>
            {
                ListBackgroundEffectData = JsonConvert.DeserializeObject<LocalBackgroundEffectList>(tempstr);
                // Parsing happens on a worker thread, and the result is handed back to the main
                // thread before it is assigned to the data manager.
                Loom.QueueOnMainThread(() =>
                {
                    AppFacade.Instance.GetDataManager().ListBackgroundEffectData = ListBackgroundEffectData;
                });
            });
        }
        catch (Exception ex)
        {
        }
    }

    void InitAB()
    {
        //之前所有的AB资源都存在Initial中,现在越来越多,占用空间很大
        //现在改为每次先删除Initial的资源,再用下载的资源覆盖
        try
        {
            // Deletes the whole INITIAL_PATH tree so downloaded bundles replace it; a failed
            // delete is ignored and startup continues.
            if (System.IO.Directory.Exists(AssetBundlePacker.Common.INITIAL_PATH))
                System.IO.Directory.Delete(AssetBundlePacker.Common.INITIAL_PATH, true);
        }
        catch (Exception ex)
        {
        }

        //准备开始加载到本地，直接启动资源AssetBundlePacker即可
        MonoSingleton<AssetBundlePacker.AssetBundleManager>.Instance.LanchFinished += LoadABFinish;
        // Both handlers are attached before Launch so neither completion nor error can fire
        // unobserved.
        MonoSingleton<AssetBundlePacker.AssetBundleManager>.Instance.ErrorCodeAction += LoadABError;

        MonoSingleton<AssetBundlePacker.AssetBundleManager>.Instance.Launch();


        //初始化为直接读取设置
        AssetBundlePacker.ResourcesManager.LoadPattern = new AssetBundlePacker.AssetBundleLoadPattern();
        AssetBundlePacker.SceneResourcesManager.LoadPattern = new AssetBundlePacker.AssetBundleLoadPattern();
    }

    void LoadABFinish(bool ok)
    {
        Debug.LogError("加载Bundle下的词库" + ok);

        if (ok)
        {
            // The finish handler is detached only on success; a false result leaves it attached
            // and does not mark the word bank as loaded.
            MonoSingleton<AssetBundlePacker.AssetBundleManager>.Instance.LanchFinished -= LoadABFinish;

            //初始化词库
            WordStockUtils.LoadWordLib();
            ABWordBankLoadFinished = true;
            GotoNestState();
        }
        // Records the bundle outcome whether or not it succeeded.
        AppFacade.Instance.GetDataManager().ProcessData.ABBundleInitFinished = ok;
    }

    /// <summary>
    /// Load ab error
    /// </summary>
    /// <param name="errorcode"></param>
    void LoadABError(string errorcode)
    {
        BetaLog.Log.Error("加载resources文件夹下的词库");
        // The error path falls back to the word bank in Resources and still counts as loaded, so
        // startup can complete without bundles.
        MonoSingleton<AssetBundlePacker.AssetBundleManager>.Instance.ErrorCodeAction -= LoadABError;

        //初始化词库
        WordStockUtils.LoadResourceWordLib();
        ABWordBankLoadFinished = true;
        GotoNestState();
    }

    private Action loadServerFinfished;
    
    private Action loadLocalConfigFinished;
    /// <summary>
    /// Calls the completion callback whenever all three flags are true at the moment of the call.
    /// Any later call with all three still set calls it again.
    /// </summary>
    void GotoNestState()
    {
        if (DownloadconfigFinished && ABWordBankLoadFinished && FBFinished)
        {
            loadServerFinfished();
        }
    }
    //获取新版排行排行榜时间相关情况
    void LoadRankRefreshTime()
    {
        string url = string.Format("http://rank.online.example/words/score/getListV2?deviceId={0}", AppFacade.Instance.GetDataManager().RankData.IdfaID);
        // This endpoint is chosen by AppIsRelease, unlike the other requests, which use
        // UseTestURL.
        if (!ConsoleManager._instacne.AppIsRelease)
        {
            url= string.Format("http://rank.sandbox.example/words/score/getListV2?deviceId={0}", AppFacade.Instance.GetDataManager().RankData.IdfaID);
        }
        BetaLog.Log.Info("链接:" + url);
        // Uses a timeout of 15 (in the download manager's units); on failure nothing is stored,
        // and the time is fetched again on a later run.
        AppFacade.Instance.GetDownloadManager().GetStringWithTimeOut(url, (text, responseHeaders) =>
         {
             Loom.RunAsync(() =>
             {
                 // The JSON is parsed on a worker thread. The rank data is then updated on the
                 // main thread: rewards are checked first, and then the refresh time is stored as
                 // a string.
                 ScoreRankData temp = JsonConvert.DeserializeObject<ScoreRankData>(text);
                 Loom.QueueOnMainThread(() =>
                 {
                     BetaLog.Log.Info("=====>"+ text);
                     AppFacade.Instance.GetDataManager().RankData.NeedGetRewards(temp);
                     AppFacade.Instance.GetDataManager().RankData.RefreshTime = temp.data.refersTime.ToString();
                 });
             });
         }, (error) =>
         {
             //下次再获取时间
         }, 15);
    }
    /// <summary>
    /// 初始化排行数据
    /// </summary>
    void InitRankScore()
    {
        // On the first run, the player's current total score is saved as the baseline
        // PreviousScore. Either way, a new-player or returning-player tag is appended to
        // rankUploadInfo.
        if (!AppFacade.Instance.GetDataManager().RankData.InitedScore)
        {
            AppFacade.Instance.GetDataManager().RankData.PreviousScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString();
            AppFacade.Instance.GetDataManager().RankData.InitedScore = true;
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += "新玩家登陆,";
        }
        else
        {
            AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo += "老玩家登陆,";
        }
    }



    /// <summary>
    /// 读取字典库
    /// </summary>
    void LoadBonusData()
    {
        // Files are numbered 3 through fileCount, so 7 gives five files ("3" to "7"), and the
        // array has fileCount - 2 = 5 slots.
        int fileCount = 7;

        string[] wordString = new string[fileCount - 2];

        // The assets are read on the main thread. File i goes to slot i - 3: file "3" fills slot 0
        // and file "7" fills slot 4.
        for (int i = 3; i <= fileCount; i++)
        {
            string resPack = string.Format("{0}/{1}", "extraword", i.ToString());
            TextAsset textAsset = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(resPack, i.ToString());
            wordString[i - 3] = textAsset.text;
        }
        // Each slot's JSON string list is built into its own ternary search tree on a worker
        // thread. The tree is registered under the slot index, so file "3" is registered as 0.
        Loom.RunAsync(() =>
        {
            for (int i = 0; i < wordString.Length; i++)
            {
                List<string> list = JsonConvert.DeserializeObject<List<string>>(wordString[i]);
                TSTNode bonusWordTst = new TSTNode();
                for (int j = 0; j < list.Count; j++)
                {
                    bonusWordTst.Put(list[j]);
                }
                AppFacade.Instance.GetDataManager().BonusData.AddToWordList((byte)(i), bonusWordTst);
            }
        });
    }

    //请求服务器
    public void DownloadEcnomicData()
    {
        //当处于折扣期的时候,不继续判断
        bool isDiscountState = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
        // No request is made during the discount state, or when economy values are already in
        // place (EconomicIsAready). In either case no timer is started.
        if (isDiscountState)
        {
            return;
        }

        bool isAready = AppFacade.Instance.GetDataManager().BusinessData.EconomicIsAready;
        if (isAready)
        {
            return;
        }
        // If the state is still Requesting when the timer fires, it becomes RequestTimeOut and the
        // defaults are applied.
        TimersManager.SetTimer(this, 10, delegate ()
        {
            RequestState state = AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState;
            if (state == RequestState.Requesting)
            {
                BetaLog.Log.Info("2x配置请求超时.");
                AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState = RequestState.RequestTimeOut;
                SetDefaultEconomicData();
            }
        });

        if (ConsoleManager._instacne.UseTestURL)
        {
            AppFacade.Instance.GetDownloadManager().PostForm("http://sandbox.api.example/api/wordMania/wordsConfigNs", WWWFormUtils.GetEcnomicForm(), OnEconomicSuccess, OnEconomicError);
        }
        else
        {
            AppFacade.Instance.GetDownloadManager().PostForm("http://online.api.example/api/wordMania/wordsConfigNs", WWWFormUtils.GetEcnomicForm(), OnEconomicSuccess, OnEconomicError);
        }
        // Requesting is set after the post is issued, so the timer and the callbacks compare
        // against this state.
        AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState = RequestState.Requesting;
    }

    void OnEconomicSuccess(string text, Dictionary<string, string> responseHeaders)
    {
        //如果请求已经超时,则不再更新 状态以及商业数据
        RequestState oldState = AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState;
        if (oldState == RequestState.RequestTimeOut)
            return;

        BetaLog.Log.Info("Economic " + text + " load success.");

        try
        {
            EconomicServerEntities serverEconomic = JsonConvert.DeserializeObject<EconomicServerEntities>(text);
            // If either deserialized object is null, the state is left at Requesting. The timeout
            // timer then applies the defaults.
            if (serverEconomic != null)
            {
                string gid = serverEconomic.gid;
                string serverJson = DESEncrypt.DesDecryptECB(serverEconomic.data);
                serverEconomic.data = serverJson;
                // Saves the whole response, with its data field already decrypted, as JSON in
                // player data.
                AppFacade.Instance.GetDataManager().PlayerData.EconomicConfigData = JsonConvert.SerializeObject(serverEconomic);
                BetaLog.Log.Info("Economic " + serverJson + " desDecrypt success.");
                AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB = gid;

                EconomicData economicData = JsonConvert.DeserializeObject<EconomicData>(serverJson);
                if (economicData != null)
                {
                    // A value from the server is used only when its local preference key is
                    // absent, so values already stored on the device take precedence.
                    if (!UPlayerPrefs.HasKey("EconomicRewardVideoRatio_V1"))
                    {
                        AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio = economicData.RewardVideoRatio;
                    }

                    if (!UPlayerPrefs.HasKey("EconomicProductHintIndex_V1"))
                    {
                        AppFacade.Instance.GetDataManager().BusinessData.EcnomicProductHintIndex = economicData.ProductHintIndex;
                    }

                    if (!UPlayerPrefs.HasKey("EconomicNormalHint_V1"))
                    {
                        AppFacade.Instance.GetDataManager().SkillData.EcnomicNormlHint = economicData.NormalHint;
                    }

                    if (!UPlayerPrefs.HasKey("EconomicSpecificHint_V1"))
                    {
                        AppFacade.Instance.GetDataManager().SkillData.EcnomicSpecificHint = economicData.SpecificHint;
                    }
                    bool isSubscription = AppFacade.Instance.GetDataManager().PlayerData.IsSubscription;

                    // Subscribers always receive the server MultiHint halved by a right shift,
                    // even if a preference key exists: 280 becomes 140, and an odd 281 also
                    // becomes 140.
                    if (isSubscription)
                    {
                        AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint = economicData.MultiHint;
                        AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint = AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint >> 1;
                    }
                    else
                    {
                        if (!UPlayerPrefs.HasKey("EconomicMultiHint_V1"))
                        {
                            AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint = economicData.MultiHint;
                        }

                    }

                    if (!UPlayerPrefs.HasKey("EconomicButterflyMoveCoin_V1"))
                    {
                        AppFacade.Instance.GetDataManager().BusinessData.EconomicButterflyMoveCoin = economicData.ButterflyMoveCoin;
                    }

                    if (!UPlayerPrefs.HasKey("EconomicHalloweenMoveCoin_V1"))
                    {
                        AppFacade.Instance.GetDataManager().BusinessData.EconomicHalloweenMoveCoin = economicData.HalloweenMoveCoin;
                    }

                    // EconomicIsAready is set only after a fully parsed response, and it stops
                    // later DownloadEcnomicData calls from requesting again.
                    AppFacade.Instance.GetDataManager().BusinessData.EconomicIsAready = true;
                    AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState = RequestState.RequestSuccess;
                }
            }
        }
        catch (Exception ex)
        {
            // A parse or decryption failure applies the defaults and marks the request as failed.
            SetDefaultEconomicData();
            BetaLog.Log.Info(ex.Message);
            AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState = RequestState.RequestFail;
        }
    }

    void OnEconomicError(string error)
    {
        BetaLog.Log.Info("Economic " + error + " load error.");

        //如果请求已经超时,则不再更新 状态以及商业数据
        RequestState oldState = AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState;
        if (oldState == RequestState.RequestTimeOut)
            return;

        SetDefaultEconomicData();
        AppFacade.Instance.GetDataManager().BusinessData.RequestEconomicState = RequestState.RequestFail;
    }

    /// <summary>
    /// 获取下2X配置失败的时候,设置默认值
    /// </summary>
    void SetDefaultEconomicData()
    {
        if (!UPlayerPrefs.HasKey("EconomicRewardVideoRatio_V1"))
        {
            AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio = 1.0f;
        }

        if (!UPlayerPrefs.HasKey("EconomicProductHintIndex_V1"))
        {
            AppFacade.Instance.GetDataManager().BusinessData.EcnomicProductHintIndex = 0;
        }

        if (!UPlayerPrefs.HasKey("EconomicNormalHint_V1"))
        {
            AppFacade.Instance.GetDataManager().SkillData.EcnomicNormlHint = 50;
        }

        if (!UPlayerPrefs.HasKey("EconomicSpecificHint_V1"))
        {
            AppFacade.Instance.GetDataManager().SkillData.EcnomicSpecificHint = 100;
        }

        if (!UPlayerPrefs.HasKey("EconomicMultiHint_V1"))
        {
            AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint = 280;
        }

        if (!UPlayerPrefs.HasKey("EconomicButterflyMoveCoin_V1"))
        {
            AppFacade.Instance.GetDataManager().BusinessData.EconomicButterflyMoveCoin = 280;
        }

        AppFacade.Instance.GetDataManager().BusinessData.EconomicIsAready = true;
    }
}
