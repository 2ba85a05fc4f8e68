/*
 * Loads the encrypted business user-tier configuration and the IAP encrypted data, first from
 * bundled local assets and then from network URLs, and writes the results into the shared data
 * manager. Initilize seeds everything from local assets. The handlers registered in Start then
 * react to network, IAP and player-tag events. Business config requests share one RequestTextState
 * on BusinessData: RequestBusinessData sets it to Requesting and arms a timeout, and the response
 * and error handlers check it so that replies arriving after a timeout are dropped. Outcomes are
 * announced through the BusinessConfigDataRequestSuccess and BusinessConfigDataRequestFail events.
 */
using BetaLog;
using EventUtil;
using LitJson;
using Newtonsoft.Json;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;

public class BusinessConfigManager : MonoBehaviour
{
    readonly string m_LogTag = "BusinessConfigManager";
    private string readFileOverEventName = null;

    void Start()
    {
        // Each listener added here has a matching removal in OnDestroy; keep the two lists in step
        // so no handler stays registered after this component is destroyed.
        EventDispatcher.AddEventListener(GlobalEvents.NetDataLoadSuccess, OnLoadNetDataSuccess);
        EventDispatcher.AddEventListener(GlobalEvents.NetDataLoadFail, OnLoadNetDataFail);

        EventDispatcher.AddEventListener(GlobalEvents.IapNetDataLoadSuccess, OnLoadIapNetDataSuccess);
        EventDispatcher.AddEventListener(GlobalEvents.IapNetDataLoadFail, OnLoadIapNetDataFail);
        EventDispatcher.AddEventListener(GlobalEvents.PlayTagChange, OnPlayerTagChanged);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener(GlobalEvents.NetDataLoadSuccess, OnLoadNetDataSuccess);
        EventDispatcher.RemoveEventListener(GlobalEvents.NetDataLoadFail, OnLoadNetDataFail);

        EventDispatcher.RemoveEventListener(GlobalEvents.IapNetDataLoadSuccess, OnLoadIapNetDataSuccess);
        EventDispatcher.RemoveEventListener(GlobalEvents.IapNetDataLoadFail, OnLoadIapNetDataFail);
        EventDispatcher.RemoveEventListener(GlobalEvents.PlayTagChange, OnPlayerTagChanged);
    }

    /// <summary>
    /// 在第一场景初始化用户分层的本地缓存数据
    /// </summary>
    public void Initilize()
    {
        //iap本地数据初始化
        string localPath = string.Format("{0}/{1}", "config", "iap_android");
        // The bundled IAP product list at config/iap_android is deserialized as plain JSON, unlike
        // the DES-encrypted assets read through GetEncryptData.
        var localProductListAsset = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(localPath, "iap_android");
        IapServerProductList serverProductList = JsonConvert.DeserializeObject<IapServerProductList>(localProductListAsset.text);
        AppFacade.Instance.GetDataManager().ShopData.ServerProductList = serverProductList.ConvertToDictionary();

        //用户分层数据读取
        string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        // The bundled user config is picked by the current player tag, which is also the asset
        // name under config/.
        UserConfig config = GetEncryptData<UserConfig>(playerTag);

        bool isHasHintDoubleKey = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
        int levelDifficultyGroupIndex = 0;

        // This group index choice is repeated in OnPlayerTagChanged and OnRequestConfigResponse.
        // When the hint-double key exists, HintDouble is one-based, so HintDouble 2 gives index 1;
        // otherwise EcnomicProductHintIndex is used as it stands.
        if (isHasHintDoubleKey)
        {
            levelDifficultyGroupIndex = AppFacade.Instance.GetDataManager().BusinessData.HintDouble - 1;
        }
        else
        {
            levelDifficultyGroupIndex = AppFacade.Instance.GetDataManager().BusinessData.EcnomicProductHintIndex;
        }

        AppFacade.Instance.GetDataManager().BusinessData.ConfigData.SetUserConfigData(config, levelDifficultyGroupIndex);
        // The local IAP encrypted data is a baseline; OnRequestIapConfigResponse replaces it only
        // when a downloaded copy parses.
        AppFacade.Instance.GetDataManager().IapEncryptData = GetEncryptData<IapEncryptData>("iapencrypt");
        // Fired after both the user config and the IAP data are in place, so listeners can read
        // them.
        EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataLocalInit);
        DebugInfo("读取本地商业化文件成功.");
        //预判代码清除
        int buildid = 0;
        // If the build id fails to parse, buildid stays 0 and the cache clear below is skipped
        // unless VersionId is negative.
        System.Int32.TryParse(IronSourceAgent.GetBuildId(), out buildid);
        // On a newer build, for example buildid 120 against a stored VersionId of 115, the cached
        // business URL for the current tag is emptied and 120 is stored, so each build clears the
        // URL only once.
        if (buildid > AppFacade.Instance.GetDataManager().BusinessData.VersionId)
        {
            DebugInfo("清理缓存：" + buildid);
            AppFacade.Instance.GetDataManager().BusinessData.SetBussinessUrl(playerTag, string.Empty);
            AppFacade.Instance.GetDataManager().BusinessData.VersionId = buildid;
        }

    }

    /// <summary>
    /// 用户分组信息改变的处理
    /// </summary>
    void OnPlayerTagChanged()
    {
        // Applies the bundled config for the new tag at once. LoadLocalDataByPlayerTag then
        // overlays any cached download for that tag. No network request is made here.
        string nowTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        UserConfig config = GetEncryptData<UserConfig>(nowTag);

        bool isHasHintDoubleKey = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
        int levelDifficultyGroupIndex = 0;

        if (isHasHintDoubleKey)
        {
            levelDifficultyGroupIndex = AppFacade.Instance.GetDataManager().BusinessData.HintDouble - 1;
        }
        else
        {
            levelDifficultyGroupIndex = AppFacade.Instance.GetDataManager().BusinessData.EcnomicProductHintIndex;
        }

        AppFacade.Instance.GetDataManager().BusinessData.ConfigData.SetUserConfigData(config, levelDifficultyGroupIndex);

        LoadLocalDataByPlayerTag(nowTag);
    }

    /// <summary>
    /// 加载对应的用户分层线上配置
    /// </summary>
    /// <param name="tag"></param>
    void LoadOnineDataByPlayerTag(string tag)
    {
        //不管需不需要切换url，标签都已经改变了，所以需要请求当前的在线数据
        DebugInfo(string.Format("开始请求线上当前用户分层配置[{0}]", tag));
        // With no URL stored for this tag, nothing is requested and RequestTextState is left
        // unchanged.
        string targetUrl = AppFacade.Instance.GetDataManager().BusinessData.GetBussinessUrl(tag);
        if (!string.IsNullOrEmpty(targetUrl))
        {
            RequestBusinessData(targetUrl);
        }
    }

    /// <summary>
    /// 加载对应用户分层的本地缓存，没有缓存不动作
    /// </summary>
    /// <param name="tag"></param>
    void LoadLocalDataByPlayerTag(string tag)
    {
        string playerTagUrl = AppFacade.Instance.GetDataManager().BusinessData.GetBussinessUrl(tag);
        string localPath = AppFacade.Instance.GetDownloadManager().GetLocalPath(playerTagUrl);
        // An empty local path means no cached copy exists, so the bundled config already applied
        // by the caller stays in use.
        if (!string.IsNullOrEmpty(localPath))
        {
            DebugInfo(string.Format("用户分层发生变化，开始切换分层到[{0}]", tag));
            // Marked Requesting so that OnRequestConfigResponse, reused here as the callback, does
            // not treat the reply as a late one. Unlike RequestBusinessData, this path arms no
            // timeout timer.
            AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.Requesting;
            AppFacade.Instance.GetDownloadManager().LoadFromLocal(OnRequestConfigResponse, localPath);
        }
    }

    /// <summary>
    /// 缓存其他用户分层,避免切换时没网的情况
    /// </summary>
    /// <param name="tag"></param>
    void LoadLocalDataForOtherTag(string tag)
    {
        var listBussiness = AppFacade.Instance.GetDataManager().BusinessData.ListBusinessUrl;
        // Pre-fetches the config for every other tag with no callback, so a later tag switch can
        // be served from the cache by LoadLocalDataByPlayerTag. The current tag is skipped because
        // LoadOnineDataByPlayerTag already requests it.
        foreach (var key in listBussiness.Keys)
        {
            if (key.Equals(tag))
            {
                continue;
            }
            // Each download is queued onto the main thread through Loom; the foreach variable key
            // is captured fresh on each iteration.
            Loom.QueueOnMainThread(() => {
                DebugInfo($"正在检查其他分层的缓存文件.[{key}]");
                AppFacade.Instance.GetDownloadManager().GetBytes(listBussiness[key], null, true, null);
            });
            
        }
    }

    void OnLoadNetDataSuccess()
    {
        string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;

        LoadOnineDataByPlayerTag(playerTag);

        LoadLocalDataForOtherTag(playerTag);
    }
    void OnLoadNetDataFail()
    {
        string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        // When the online URL data fails to load, the URL kept from an earlier session is tried;
        // if there is none, failure is reported at once.
        string targetUrl = AppFacade.Instance.GetDataManager().BusinessData.GetBussinessUrl(playerTag);
        if (!string.IsNullOrEmpty(targetUrl))
        {
            DebugInfo(string.Format("用户分层的url数据请求失败，使用最后一次缓存的url[{0}],当前tag[{1}]", targetUrl, playerTag));
            RequestBusinessData(targetUrl);
        }
        else
        {
            DebugInfo("用户分层的url数据请求失败，没有缓存");
            AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.RequestFail;
            EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataRequestFail);
        }
    }

    void OnLoadIapNetDataSuccess()
    {
        string url = AppFacade.Instance.GetDataManager().IapData.data.initUrl;
        // Stored so that OnLoadIapNetDataFail can retry the same URL when a later IAP lookup
        // fails.
        AppFacade.Instance.GetDataManager().PlayerData.IapNetUrl = url;
        AppFacade.Instance.GetDownloadManager().GetBytes(url, OnRequestIapConfigResponse, true, null);
    }

    void OnLoadIapNetDataFail()
    {
        string iapNetUrl = AppFacade.Instance.GetDataManager().PlayerData.IapNetUrl;
        if (!string.IsNullOrEmpty(iapNetUrl))
        {
            AppFacade.Instance.GetDownloadManager().GetBytes(iapNetUrl, OnRequestIapConfigResponse, true, null);
        }
    }

    /// <summary>
    /// 加载特定url文件
    /// </summary>
    /// <param name="url"></param>
    void RequestBusinessData(string url)
    {
        // The timer is armed before the request starts. If RequestTextState is still Requesting
        // when it fires after 10f, the request is marked RequestTimeOut and failure is announced;
        // the response and error handlers then ignore the late reply.
        TimersManager.SetTimer(this, 10f, delegate ()
        {
            RequestState state = AppFacade.Instance.GetDataManager().BusinessData.RequestTextState;
            if (state == RequestState.Requesting)
            {
                DebugInfo("商业化请求超时.");
                AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.RequestTimeOut;
                EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataRequestFail);
            }
        });
        // Set before GetBytes so that the handlers and the timer see the in-flight state.
        AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.Requesting;
        AppFacade.Instance.GetDownloadManager().GetBytes(url, OnRequestConfigResponse, true, OnRequestConfigError);
    }

    void OnRequestConfigResponse(byte[] bytes)
    {
        RequestState state = AppFacade.Instance.GetDataManager().BusinessData.RequestTextState;
        // A reply arriving after the timeout is dropped, so failure is not announced twice and a
        // late config does not overwrite the current state.
        if (state == RequestState.RequestTimeOut)
        {
            return;
        }

        // Null bytes are treated as a failed download.
        if (bytes == null)
        {
            DebugInfo("business config request error : bytes is null");
            AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.RequestFail;
            EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataRequestFail);
            return;
        }

        UserConfig config = null;

        try
        {
            // The bytes are read as UTF-8 text holding DES-ECB ciphertext, which is then decrypted
            // to JSON.
            string decryptValue = DESEncrypt.DesDecryptECB(Encoding.UTF8.GetString(bytes));
            config = JsonConvert.DeserializeObject<UserConfig>(decryptValue);
            if (config != null)
            {
                DebugInfo(string.Format("成功加载到配置. Tag[{0}]", config.ConfigName));
            }
        }
        catch (Exception e)
        {
            // On a decrypt or parse error, the cached file for the current tag's URL is deleted on
            // the main thread so the next attempt downloads it afresh. config stays null, so the
            // failure branch below runs.
            Loom.QueueOnMainThread(() => {
                string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
                string targetUrl = AppFacade.Instance.GetDataManager().BusinessData.GetBussinessUrl(playerTag);
                AppFacade.Instance.GetDownloadManager().DelLocalFile(targetUrl);
                Debug.LogException(e);
                DebugInfo("解析失败，如果有本地文件，先删除本地文件");
            });
        }


        // A null config, whether from an exception or from JSON that deserializes to null, ends as
        // RequestFail with the failure event.
        if (config != null)
        {
            bool isHasHintDoubleKey = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
            int levelDifficultyGroupIndex = 0;

            if (isHasHintDoubleKey)
            {
                levelDifficultyGroupIndex = AppFacade.Instance.GetDataManager().BusinessData.HintDouble - 1;
            }
            else
            {
                levelDifficultyGroupIndex = AppFacade.Instance.GetDataManager().BusinessData.EcnomicProductHintIndex;
            }
            
            AppFacade.Instance.GetDataManager().BusinessData.ConfigData.SetUserConfigData(config, levelDifficultyGroupIndex);
            AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.RequestSuccess;
            DebugInfo("商业化配置加载成功");
        }
        else
        {
            AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.RequestFail;
            DebugInfo("商业化配置加载失败");
            EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataRequestFail);
            return;
        }

        // Reached only on success, because the failure branch returns early.
        EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataRequestSuccess);
    }

    void OnRequestConfigError(string error)
    {
        // Uses the same timeout guard as OnRequestConfigResponse, so a transport error after a
        // timeout does not fire a second failure event.
        RequestState state = AppFacade.Instance.GetDataManager().BusinessData.RequestTextState;
        if (state == RequestState.RequestTimeOut)
        {
            return;
        }

        DebugInfo("business config request error : " + error);
        AppFacade.Instance.GetDataManager().BusinessData.RequestTextState = RequestState.RequestFail;
        EventDispatcher.TriggerEvent(GlobalEvents.BusinessConfigDataRequestFail);
    }

    private T GetEncryptData<T>(string assetName)
    {
        // Reads config/<assetName> as a TextAsset, DES-ECB decrypts its text and deserializes the
        // JSON into T. It is used both for per-tag user configs and for the iapencrypt asset.
        string localPath = string.Format("{0}/{1}", "config", assetName);

        var localUserConfigAsset = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(localPath, assetName);
        T t = JsonConvert.DeserializeObject<T>(DESEncrypt.DesDecryptECB(localUserConfigAsset.text));

        return t;
    }

    /// <summary>
    /// 加载iap加密文件
    /// </summary>
    /// <param name="bytes"></param>
    void OnRequestIapConfigResponse(byte[] bytes)
    {

        // Null bytes are ignored silently, and the IAP data already in place is kept.
        if (bytes == null)
        {
            return;
        }

        IapEncryptData iapEncryptData = null;

        try
        {
            string decryptValue = DESEncrypt.DesDecryptECB(Encoding.UTF8.GetString(bytes));
            iapEncryptData = JsonConvert.DeserializeObject<IapEncryptData>(decryptValue);
            DebugInfo("iap加密文件加载成功");
        }
        catch (Exception e)
        {
            DebugInfo("解析失败，如果有本地文件，先删除本地文件");
            // The cached copy for initUrl is deleted so a corrupt file is not reused on the next
            // request.
            string url = AppFacade.Instance.GetDataManager().IapData.data.initUrl;
            AppFacade.Instance.GetDownloadManager().DelLocalFile(url);
            Debug.LogException(e);
        }


        // Only a successful parse replaces IapEncryptData; otherwise the copy loaded by Initilize
        // stays.
        if (iapEncryptData != null)
        {
            DebugInfo("iap加密配置加载成功");
            AppFacade.Instance.GetDataManager().IapEncryptData = iapEncryptData;
        }
        else
        {
            DebugInfo("iap加密配置加载失败");
        }
    }

    void DebugInfo(string str)
    {
        // Wraps each message in a green rich-text colour tag, prefixed with m_LogTag.
        Log.InfoFormat("<color=#008000ff>{0}: {1}</color>", m_LogTag, str);
    }
}
