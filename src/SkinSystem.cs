/*
 * Manages downloadable skin themes. Init reads a skin resource manifest from a saved download or
 * the bundled config, then asks the server for one and keeps it if its version is newer. Once a
 * manifest is held, it fetches the AssetBundleManifest bundle, sets the dialog mask for the
 * current skin, and either downloads that skin's bundles or resets it to the default. When that
 * work ends it raises SkinLoadFinish. The manifest supplies bundle names, sizes and versions for
 * downloads and cache checks, and static events relay per-skin load results and progress.
 * LoadMainSkinScene loads the current skin's additive scene beside the main game scene, falling
 * back to the default skin scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BetaLog;
using EventUtil;
using UnityEngine;

public class SkinSystem : ISystem
{

    private const string SkinBundleRootUrl = "http://cdn.example/skin/android/skin";

    /// <summary>
    /// Stays null until a manifest loads. DownloadAssetBundle, IsCachingSkin,
    /// LoadAssetBundleMainfest and LoadMainSkinScene check it for null; the other lookups assume it
    /// is set.
    /// </summary>
    private SkinResouresManifest m_ResourceManifest = null;
    /// <summary>
    /// Set from the downloaded manifest bundle in LoadAssetBundleMainfest and passed to each
    /// LoadAsseBundletAsync call.
    /// </summary>
    private AssetBundleManifest m_AssetBundleManifest = null;
    /// <summary>
    /// Makes LoadMainSkinScene ignore calls while a load is running. It is cleared only in the
    /// scene-load completion callbacks.
    /// </summary>
    private bool m_SceneIsLoading = false;

    public SkinSystem(ISystemManager systemManager) : base()
    {
        mPluginManager = systemManager;
    }

    public SkinData SkinData
    {
        get
        {
            return AppFacade.Instance.GetDataManager().SkinData;
        }
    }
    public SceneLoadManager SceneLoadManager {
        get {
            return AppFacade.Instance.GetSceneLoadManager();
        }
    }


    //------------------------------------------------------------------------------

    public static event Action<string,bool> OnAssetbundleLoadEvent
    {
        add
        {
            // Adding a handler that is already subscribed has no effect, so each handler runs at
            // most once per raise. Delegate equality compares target and method.
            if (null == _onAssetbundleLoadEvent || !_onAssetbundleLoadEvent.GetInvocationList().Contains(value))
            {
                _onAssetbundleLoadEvent += value;
            }
        }
        remove
        {
            // Removing a handler that was never added is ignored.
            if (null != _onAssetbundleLoadEvent && _onAssetbundleLoadEvent.GetInvocationList().Contains(value))
            {
                _onAssetbundleLoadEvent -= value;
            }
        }
    }
    /// <summary>
    /// Static, so subscriptions are shared by all SkinSystem instances and are not tied to any one
    /// of them.
    /// </summary>
    private static event Action<string,bool> _onAssetbundleLoadEvent;

    private void OnAssetbundleLoad(string skinName,bool isload)
    {
        if (null != _onAssetbundleLoadEvent)
        {
            _onAssetbundleLoadEvent(skinName,isload);
        }
    }

    //------------------------------------------------------------------------------

    public static event Action<string, float> OnAssetbundleLoadProgress
    {
        add
        {
            // Same duplicate-handler guard as the load-result event.
            if (null == _onAssetbundleLoadProgress || !_onAssetbundleLoadProgress.GetInvocationList().Contains(value))
            {
                _onAssetbundleLoadProgress += value;
            }
        }
        remove
        {
            if (null != _onAssetbundleLoadProgress && _onAssetbundleLoadProgress.GetInvocationList().Contains(value))
            {
                _onAssetbundleLoadProgress -= value;
            }
        }
    }
    private static event Action<string,float> _onAssetbundleLoadProgress;

    private void OnAssetbundleProgress(string skinName,float progress)
    {
        if (null != _onAssetbundleLoadProgress)
        {
            _onAssetbundleLoadProgress(skinName,progress);
        }
    }


    //------------------------------------------------------------------------------

    public override string GetSystemName()
    {
        return typeof(SkinSystem).ToString();
    }

    public override void Install()
    {
        
    }

    public override void Uninstall()
    {
    }

    /// <summary>
    /// LoadSkinConfig first sets up a manifest from disk, then InitConfigManifest starts the server
    /// request. Both paths can lead to LoadAssetBundleMainfest.
    /// </summary>
    public override void Init()
    {
        LoadSkinConfig();
        InitConfigManifest();
    }

    public override void AfterInit()
    {

    }

    public override void Execute()
    {
    }

    public override void BeforeShut()
    {
    }

    public override void Shut()
    {

    }

    public SkinResouresManifest ResouresManifest {
        get {
            return m_ResourceManifest;
        }
    }

    //------------------------------------------------------------------------------

    public void DownloadAssetBundle(string skinName, EventHandlerOnError errorCallback)
    {
        // Without a manifest the load is reported as failed right away, so listeners still hear
        // about this skin.
        if (null == m_ResourceManifest)
        {
            Log.Info("can't find m_ResourceManifest ");
            OnAssetbundleLoad(skinName,false);
            return;
        }
        float progress = 0;
        string[] abnames =  m_ResourceManifest.GetBundlesNameBySkinName(skinName);
        ulong totalSize = m_ResourceManifest.GetBundlesTotalSizeBySkinName(skinName);
        ulong[] sizes = m_ResourceManifest.GetBundlesSizeBySkinName(skinName);
        uint version = m_ResourceManifest.GetVersionBySkinName(skinName);
        AppFacade.Instance.GetResourceManager().DownloadAssetBundle(SkinBundleRootUrl, abnames, sizes, version, (bool b) =>
        {
            OnAssetbundleLoad(skinName,b);
            // Only the first completed theme load while this flag is set raises SkinLoadFinish.
            // Clearing the flag keeps later downloads from raising it again.
            bool firstLoad = AppFacade.Instance.GetDataManager().SkinData.IsFirstLoadSkinTheme;
            if (firstLoad)
            {
                AppFacade.Instance.GetDataManager().SkinData.IsFirstLoadSkinTheme = false;
                EventDispatcher.TriggerEvent(GlobalEvents.SkinLoadFinish);
            }
        }, (p) =>
        {
            // Progress is measured against the skin's total bundle size, e.g. 5000 of 20000 gives
            // 0.25.
            progress = (float)p / (float)totalSize;
            OnAssetbundleProgress(skinName, progress);
        }, (call) =>
        {
            // Errors are reported by skin name, not per bundle.
            errorCallback(skinName);
        });
    }

    public void loadPrefabAssetBundle(string skinName, string prebName)
    {
        // Appends the bundle extension when it is missing, so "tree" becomes "tree.unity3d".
        if (!prebName.EndsWith(".unity3d"))
        {
            prebName += ".unity3d";
        }
        uint version = m_ResourceManifest.GetVersionBySkinName(skinName);

        string url = SkinBundleRootUrl + "/" + skinName + "/prefab/" + prebName;
        string key = skinName + "/prefab/" + prebName;
    }

    public void LoadAsset<T>(string abname, string assetname, Action<T> callBack, Action<ulong> progressCallBack) where T:UnityEngine.Object
    {
        // The skin name is the first path segment of the bundle name, so "12/prefab/tree" takes
        // its version from skin "12".
        string skinName = abname.Split('/')[0];
        uint version = m_ResourceManifest.GetVersionBySkinName(skinName);
        AppFacade.Instance.GetResourceManager().LoadAsseBundletAsync(m_AssetBundleManifest, SkinBundleRootUrl, abname, assetname, version, callBack, progressCallBack);
    }

    public void LoadAssetbundle(string abname, Action<bool> callBack,Action<ulong> progressCallBack)
    {
        string skinName = abname.Split('/')[0];
        uint version = m_ResourceManifest.GetVersionBySkinName(skinName);
        AppFacade.Instance.GetResourceManager().LoadAsseBundletAsync(m_AssetBundleManifest, SkinBundleRootUrl, abname, version, callBack, progressCallBack);
    }

    public void LoadSkinPreview<T>(string assetname, Action<T> callBack, Action<ulong> progressCallBack,string extentioname =".prefab") where T : UnityEngine.Object {
        // Preview bundles sit under "preview/", and the asset name gets the extension. For
        // example, "12" loads "12.prefab" from "preview/12".
        LoadAsset<T>("preview/"+assetname,assetname+ extentioname, callBack, progressCallBack);
    }

    public void LoadAssetFromSkinPrefab<T>(string PrefabName, Action<GameObject> callBack = null)
    {
        // The bundle path is built from the skin currently selected in SkinData, not the one in
        // use. The load is typed as GameObject whatever T is.
        LoadAsset(SkinHelper.GetPrefabPath(PrefabName, this.SkinData.CurrentSelectedSkinName),
            PrefabName, (GameObject obj) =>
            {
                if (null != callBack)
                {
                    callBack(obj);
                }

            }, null);
    }

    public bool IsCachingSkin(string skinName)
    {
        if (null == m_ResourceManifest)
        {
            Log.Info("can't find m_ResourceManifest ");
            return false;
        }
        string[] bundles = m_ResourceManifest.GetBundlesNameBySkinName(skinName);
        // A skin with no bundle list counts as cached, since there is nothing to fetch.
        if (null == bundles)
        {
            return true;
        }
        // Every bundle must be cached at the manifest version; one missing bundle makes the whole
        // skin uncached.
        for(int i = 0; i < bundles.Length; i++)
        {
            if (!IsCachingAssetBundle(bundles[i]))
            {
                return false;
            }
        }
        return true;
        
    }

    public bool IsCachingAssetBundle(string abname)
    {
        // The cache is checked by full bundle URL plus version, so a cached copy of another
        // version does not count.
        string url = System.IO.Path.Combine(SkinBundleRootUrl, abname);
        string skinName = abname.Split('/')[0];
        uint version = m_ResourceManifest.GetVersionBySkinName(skinName);

        bool isVersionCached = Caching.IsVersionCached(url, (int)version);
        return isVersionCached;
    }

    //------------------------------------------------------------------------------

    public void InitConfigManifest()
    {
        AppFacade.Instance.GetDownloadManager().WebRequestGetString(SkinConfig.SkinConfigUrl(), OnManifestLoadSuccess, OnLoadError);
    }

    private void LoadSkinConfig()
    {
        string localPath = CUtils.STREAMING_LOCAL_PATH + "/local/config/ResourcesManifest.cfg";
        string downPath = AppFacade.Instance.GetDownloadManager().GetLocalPath(SkinConfig.SkinConfigUrl());
        // A previously downloaded manifest takes priority over the bundled one and is read
        // synchronously. If that read fails, the manifest stays null and LoadAssetBundleMainfest
        // returns early.
        if (System.IO.File.Exists(downPath))
        {
            Debug.Log("Download asssetbundle manifest."+"downPath");
            LoadFromLocal();
            LoadAssetBundleMainfest();
        }
        else
        {
            Debug.Log("Download asssetbundle manifest." + "localPath=" + localPath);
            SkinResouresManifest manifest = new SkinResouresManifest();
            // The bundled config is read asynchronously. LocalPathCallBack stores it and only then
            // starts the bundle manifest request.
            manifest.WwwLoad(localPath,LocalPathCallBack);
        }

    }

    private void LocalPathCallBack(SkinResouresManifest localManifest) {
        m_ResourceManifest = localManifest;
        LoadAssetBundleMainfest();
    }

    //------------------------------------------------------------------------------

    private void OnManifestLoadSuccess(string text, Dictionary<string, string> responseHeaders)
    {
        // Drops a leading byte order mark (U+FEFF) before parsing.
        if (text.Length > 0 && text[0] == 0xFEFF)
        {
            text = text.Substring(1, text.Length - 1);
        }
        UnityEngine.Debug.Log("Download asssetbundle manifest."+ "OnManifestLoadSuccess");
        SkinResouresManifest newManArr = new SkinResouresManifest();
        // Parse success is judged below by whether Data is set, not by this return value.
        if (XUtils.ReadFromString<SkinResouresManifest>(ref newManArr, text))
        {
        }
        // An empty or unparsable response falls back to the saved copy, and no bundle manifest
        // request is made here.
        if (null == newManArr.Data)
        {
            LoadFromLocal();
            return;
        }
        SkinResouresManifest oldManArr = new SkinResouresManifest();
        string filePath = AppFacade.Instance.GetDownloadManager().GetLocalPath(SkinConfig.SkinConfigUrl());
        if (null != filePath && oldManArr.Load(filePath))
        {
            // A newer remote version becomes the active manifest at once. Otherwise the saved copy
            // is reloaded and no new bundle manifest request is made.
            if (newManArr.IsNewVersion(oldManArr))
            {
                // 如果版本号不同，则更新本地资源
                newManArr.Save(filePath);
                m_ResourceManifest = newManArr;
                LoadAssetBundleMainfest();
            }
            else
            {
                LoadFromLocal();
            }
        }
        else
        {
            // With no saved copy to compare against, the remote manifest is saved first and then
            // read back from that file.
            newManArr.Save(filePath);
            LoadFromLocal();
            LoadAssetBundleMainfest();
        }
    }

    //------------------------------------------------------------------------------

    private void OnLoadError(string error )
    {
        UnityEngine.Debug.Log("Download asssetbundle manifest." + "OnLoadError");
        // A failed request falls back to the saved copy. The current manifest is kept when no
        // saved copy can be loaded.
        LoadFromLocal();
    }

    //------------------------------------------------------------------------------

    private void LoadFromLocal()
    {
        string filePath = AppFacade.Instance.GetDownloadManager().GetLocalPath(SkinConfig.SkinConfigUrl());
        SkinResouresManifest configManifest = new SkinResouresManifest();
        // A failed load leaves the current manifest in place, so this never resets it to null.
        if (configManifest.Load(filePath))
        {
            m_ResourceManifest = configManifest;
        }
    }

    //------------------------------------------------------------------------------

    private void LoadAssetBundleMainfest()
    {
        if (null == m_ResourceManifest)
        {
            return;
        }
        string url = SkinConfig.SkinBundleUrl();
        uint version = m_ResourceManifest.Version;
        // Requested with the skin manifest's version. On success the current skin's cache check
        // runs; on failure SkinLoadFinish is still raised, so anything waiting for it is released.
        AppFacade.Instance.GetDownloadManager().GetAssetBundleOrCache(url, version, assetbundle =>
        {
            m_AssetBundleManifest = assetbundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

            // 本地缓存是否存在此skin的素材没有
            CheckCurrentSkinIsCache();
        },
        error =>
        {
            EventDispatcher.TriggerEvent(GlobalEvents.SkinLoadFinish);
            Log.Error("Download asssetbundle manifest error.");
        });
        // The mask setup below runs as soon as the request starts, without waiting for its result.
        string skinName = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName;
        int themeNumber;
        // Skin "1", the default name and any non-numeric name use the original mask. Other skins
        // load a blurred background, e.g. skin "7" loads "Skin07_BG_Tex_Blur".
        if (skinName == "1" || skinName == "SkinOriginal" || !Int32.TryParse(skinName, out themeNumber))
        {
            StaticUI.Instance.dialogMask = StaticUI.Instance.originalMask;
        }
        else
        {
            string themeid = string.Format("{0:D2}", themeNumber);
            string assetFileId = "Skin" + themeid + "_BG_Tex_Blur";
            LoadAsset<Sprite>(SkinHelper.GetBlurTexturePath(assetFileId, skinName), assetFileId, texture =>
            {
                StaticUI.Instance.dialogMask = texture;
            }, null);
        }
    }

    //------------------------------------------------------------------------------

    public void CheckCurrentSkinIsCache()
    {
        string skinName = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName;
        // The default skin needs no bundles, so loading is reported as finished at once.
        if (skinName.Equals("SkinOriginal"))
        {
            EventDispatcher.TriggerEvent(GlobalEvents.SkinLoadFinish);
            return;
        }
        // A named skin whose bundles are not all cached is reset to the default instead of being
        // downloaded here. Otherwise, including an empty name, the download path runs and raises
        // SkinLoadFinish through its own callbacks.
        if (!string.IsNullOrEmpty(skinName) && !IsCachingSkin(skinName))
        {
            AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName = "SkinOriginal";
            EventDispatcher.TriggerEvent(GlobalEvents.SkinLoadFinish);
        }
        else
        {
            DownloadAssetBundle(skinName, errorCallback);
        }
    }

    private void errorCallback(string themeName)
    {
        EventDispatcher.TriggerEvent(GlobalEvents.SkinLoadFinish);
    }

    public void LoadMainSkinScene(Action loadCallback)
    {
        if (m_SceneIsLoading)
        {
            return;
        }
        // The flag is set before every branch, and each branch ends in a scene load whose callback
        // clears it.
        m_SceneIsLoading = true;
        // 优先确保原始皮肤可以加载出来
        if (AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName.Equals("SkinOriginal"))
        {
            LoadDefaultSkin(loadCallback);
            return;
        }
        SkinResouresManifest manifest = ResouresManifest;
        if (null == manifest)
        {
            LoadDefaultSkin(loadCallback);
            return;
        }
        // A current skin that is missing from the manifest falls back to the default scene.
        SkinResourcesManifestData data = manifest.GetDataBySkinName(SkinData.CurrentSkinName);
        if (null == data)
        {
            LoadDefaultSkin(loadCallback);
            return;
        }
        // The loading animation starts first, and the theme scene load runs from its completion
        // callback.
        StaticUI.Instance.loadingScript.StartAni(string.Empty,()=>
        {
            EnterSkinTheme(loadCallback);
        });
    }

    private void EnterSkinTheme(Action loadCallback)
    {
        SkinResouresManifest manifest = ResouresManifest;
        // The manifest entry is looked up again when the animation finishes.
        SkinResourcesManifestData data = manifest.GetDataBySkinName(SkinData.CurrentSkinName);
        string path = SkinHelper.GetScenePath(data.AddtiveSceneName, SkinData.CurrentSkinName);
        // If the theme's scene bundle fails to load, the default scene is loaded instead, so a
        // scene still comes up.
        LoadAssetbundle(path, (bool isLoad)=> {
            if (isLoad)
            {
                // The theme's additive scene loads with "ButterFlyGameScene" as the main scene.
                // The loading flag is cleared before the caller's callback runs.
                SceneLoadManager.LoadMainAndAddtiveSceneAsync(data.AddtiveSceneName, "ButterFlyGameScene", () =>
                {
                    m_SceneIsLoading = false;
                    if (null != loadCallback)
                    {
                        loadCallback();
                    }
                });
            }
            else
            {
                LoadDefaultSkin(loadCallback);
            }
        }, null);
    }

    private void LoadDefaultSkin(Action loadCallback)
    {
        // The default skin uses "SkinScene" as its additive scene, which needs no downloaded
        // bundle.
        SceneLoadManager.LoadMainAndAddtiveSceneAsync("SkinScene", "ButterFlyGameScene", () =>
        {
            m_SceneIsLoading = false;
            if (null != loadCallback)
            {
                loadCallback();
            }
        });
    }
}
