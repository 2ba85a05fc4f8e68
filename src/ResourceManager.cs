/*
 * Keeps two caches that the rest of the game shares: asset bundles keyed by name with a ".unity3d"
 * suffix, and downloaded textures keyed by URL. Local bundles load synchronously through the
 * manifest read in Initialize, each one after its manifest dependencies. Remote bundles come
 * through UnityWebRequest coroutines that report byte progress, and the batch path also counts
 * timeouts. Update trims the texture cache on the Map scene, the release methods unload what is
 * cached, and a background prefetch requests the next world's map images ahead of time.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BetaLog;

public class ResourceManager : SafeCoroutineBehaviour {
    ///<summary>
    ///Defines which variants to use in remapping variant bundles.
    ///</summary>
    private string[] m_Variants = {};
    ///<summary>
    ///Cached loaded AssetBundles.
    ///</summary>
    private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Set only by Initialize. LoadDependencies logs an error and skips dependencies while it is
    /// null.
    /// </summary>
    private AssetBundleManifest localManifest;
    private string localBundleFolder;
    private string onlineBundleUrl;


    /// <summary>
    /// Texture cache keyed by the exact URL string. Release destroys these textures before
    /// clearing; Update only drops the references.
    /// </summary>
    private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Seconds spent on the Map scene since the texture cache was last cleared; see Update.
    /// </summary>
    private float timer = 0f;

    /// <summary>
    /// Must run before LoadLocalAsset, which relies on the folder and manifest set here. The
    /// manifest bundle itself is not added to the bundle cache.
    /// </summary>
    public void Initialize() {
        localBundleFolder = CUtils.GetLocalBundleFolder();
        AssetBundle localBundle = AssetBundle.LoadFromFile(Path.Combine(localBundleFolder, "local"));
        localManifest = localBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
    }

    /// <summary>
    /// Lower-cases the bundle name so it matches the manifest's names, then loads the bundle and
    /// its dependencies synchronously. Example: ("UI/Main", "Button") looks up "ui/main.unity3d".
    /// Returns null when the bundle could not be loaded.
    /// </summary>
    public T LoadLocalAsset<T>(string abname, string assetname) where T : UnityEngine.Object {
        abname = abname.ToLower();
        AssetBundle assetBundle = LoadAssetBundle(localManifest, localBundleFolder, abname);
        if (assetBundle != null) {
            return assetBundle.LoadAsset<T>(assetname);
        }
        return default(T);
    }
    /// <summary>
    /// Serves a cached texture at once; otherwise it starts XUtils.LoadPicture and caches the
    /// result before calling back. In both paths the callback gets the URL and the texture, and any
    /// exception it throws is logged rather than passed back into the loader.
    /// </summary>
    public void LoadTexture(string url, Action <string, Texture2D> callback, int width, int height, bool useCached = true) {
        Texture2D rslt = null;
        if (!textures.ContainsKey(url)) {
            
            StartCoroutine(XUtils.LoadPicture(url, delegate(Texture2D tex) {
                // Two requests for the same URL made before the first finishes both start a load.
                // This check keeps the second result from throwing on a duplicate key, and the
                // first texture stays cached.
                if (!textures.ContainsKey(url))
                    textures.Add(url, tex);
                try {
                    if (callback != null)
                        callback(url, tex);
                } catch (Exception e) {
                    Log.Exception(e);
                }
            }, width, height, useCached));
        } else {

            textures.TryGetValue(url, out rslt);
            try {
                if (callback != null)
                    callback(url, rslt);
            } catch (Exception e) {
                Log.Exception(e);
            }
        }
    }

    /// <summary>
    /// Destroys every cached texture immediately and empties the cache, so any object still holding
    /// one of these textures is left with a destroyed reference. SceneLoadManager calls this after
    /// each scene load.
    /// </summary>
    public void Release() {
        foreach (string key in textures.Keys) {
            Texture2D tex = textures[key];
            if (tex != null) {
                DestroyImmediate(tex);
                tex = null;
            }
        }
        textures.Clear();
        CUtils.ClearMemory();
    }

    /// <summary>
    /// Unload(false) frees the bundles but keeps assets already loaded from them alive. Keys are
    /// only read inside the loop, and the dictionary is cleared afterwards, so the enumeration is
    /// not disturbed.
    /// </summary>
    public void ReleaseBundles() {
        foreach (string key in bundles.Keys) {
            AssetBundle ab = bundles[key];
            if (ab != null) {
                ab.Unload(false);
            }
        }
        bundles.Clear();
        CUtils.ClearMemory();
    }

    /// <summary>
    /// Unloads bundles that belong to skins other than the current one. The first path segment of a
    /// key is taken as the skin name, so "autumn/prefab/tree.unity3d" belongs to "autumn". It is
    /// unloaded only if that name differs from the current skin and the skin manifest lists it.
    /// </summary>
    public void ReleaseUnloadBundles() {
        SystemManager sm = SystemManager.Instance();
        SkinSystem skinSystem = sm.FindModule<SkinSystem>();
        SkinResouresManifest manifest = skinSystem.ResouresManifest;
        List<string> unloadBundleList = new List<string>();
        foreach (var key in bundles.Keys) {
            string s = key.Split('/')[0];
            bool isSameSkin = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName.Equals(s);
            if (!isSameSkin && manifest.CheckSkinListWithName(s)) {
                AssetBundle ab = bundles[key];
                if (ab != null) {
                    ab.Unload (false);
                    unloadBundleList.Add (key);
                }
            }
        }
        // Keys are removed after the loop because changing a Dictionary while enumerating its keys
        // throws an InvalidOperationException.
        for (int i = 0; i < unloadBundleList.Count; i++) {
            var key = unloadBundleList [i];
            bundles[key] = null;
            bundles.Remove (key);
        }
    }

    /// <summary>
    /// Synchronous, cache-first load. On a cache miss it loads every manifest dependency
    /// recursively, then loads the bundle itself from url/abname. The result is cached even when
    /// LoadFromFile returned null, so a failed name is not retried until the cache is released.
    /// </summary>
    public AssetBundle LoadAssetBundle(AssetBundleManifest manifest, string url, string abname) {

        if (!abname.EndsWith(".unity3d")) {
            abname += ".unity3d";
        }

        AssetBundle assetBundle = null;
        if (!bundles.ContainsKey(abname)) {
            string path = Path.Combine(url, abname);
            // Dependencies are loaded before the bundle so that its cross-bundle references
            // resolve when assets are loaded from it.
            LoadDependencies(manifest, url, abname);
            assetBundle = AssetBundle.LoadFromFile(path);
            bundles.Add(abname, assetBundle);
        } else {
            bundles.TryGetValue(abname, out assetBundle);
        }
        return assetBundle;
    }

    private void LoadDependencies(AssetBundleManifest manifest, string url, string name) {

        // Get dependecies from the AssetBundleManifest object..
        if (manifest == null) {
            Log.Error("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
            return;
        }
        // GetAllDependencies returns the transitive set. Each dependency's own recursive call
        // finds bundles that are already cached and stops there.
        string[] dependencies = manifest.GetAllDependencies(name);
        if (dependencies.Length == 0)
            return;

        for (int i = 0; i < dependencies.Length; i++)
            dependencies[i] = RemapVariantName(manifest, dependencies[i]);

        // Record and load all dependencies.
        for (int i = 0; i < dependencies.Length; i++)
            LoadAssetBundle(manifest, url, dependencies[i]);
    }

    // Remaps the asset bundle name to the best fitting asset bundle variant.
    private string RemapVariantName(AssetBundleManifest manifest, string assetBundleName) {
        // Names in this list have the form base.variant and are split on '.'. Only a bundle whose
        // name appears here is remapped.
        string[] bundlesWithVariant = manifest.GetAllAssetBundlesWithVariant();

        // If the asset bundle doesn't have variant, simply return.
        if (System.Array.IndexOf(bundlesWithVariant, assetBundleName) < 0)
            return assetBundleName;

        string[] split = assetBundleName.Split('.');

        int bestFit = int.MaxValue;
        int bestFitIndex = -1;
        // Loop all the assetBundles with variant to find the best fit variant assetBundle.
        for (int i = 0; i < bundlesWithVariant.Length; i++) {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            if (curSplit[0] != split[0])
                continue;

            // The score is the variant's position in m_Variants, and the lowest score wins.
            // Example: with m_Variants {"hd","sd"} and bundles "ui.sd" and "ui.hd", "ui.hd" scores
            // 0 and is chosen over "ui.sd", which scores 1. A variant missing from the array is
            // skipped.
            int found = System.Array.IndexOf(m_Variants, curSplit[1]);

            if (found != -1 && found < bestFit) {
                bestFit = found;
                bestFitIndex = i;
            }
        }

        if (bestFitIndex != -1) {
            return bundlesWithVariant[bestFitIndex];
        } else {
            return assetBundleName;
        }
    }

    /// <summary>
    /// Wrapper that runs the batch download as a coroutine on this behaviour and returns at once.
    /// </summary>
    public void DownloadAssetBundle(string url,
        string[] abname,
        ulong[] sizeArray,
        uint version,
        System.Action<bool> callBack,
        System.Action<ulong> progressCallBack,
        System.Action<bool> errorCallback) {
        StartCoroutine(CacheAssetBundleAsync(url, abname,sizeArray,version, callBack, progressCallBack,errorCallback));
    }

    /// <summary>
    /// Downloads the listed bundles one at a time into Unity's version-keyed cache. sizeArray needs
    /// an entry for each name in abname. Progress is reported as a running byte total across the
    /// whole batch. Three timeouts end the batch early, and callBack then receives whether every
    /// download succeeded; a timed-out one counts as failed.
    /// </summary>
    public IEnumerator CacheAssetBundleAsync(string url, 
        string[] abname, 
        ulong[] sizeArray, 
        uint version,
        System.Action<bool> callBack,
        System.Action<ulong> progressCallBack,
        System.Action<bool> errorCallback) {
        ulong fileSize = 0;
        ulong preProgress = 0;

        int errorNum = 0;

        bool isDone = true;

        for(int i = 0;i<abname.Length;i++)
        {
            // A copy of the index for the lambdas. A C# for-loop variable is shared across
            // iterations, so the lambdas would otherwise read a moved index.
            int n = i;
            yield return (StartCoroutine(CacheAssetBundleAsync(url,abname[n],sizeArray[n],version,
                isLoad =>
                {
                    if(isLoad)
                    {
                        preProgress = 0;
                        Log.Info(url + "/" + abname[n] + " load success.");
                    }
                    else
                    {
                        preProgress = 0;
                        Log.Error(url + "/" + abname[n] + " load error.");
                        isDone = false;
                    }
                }, progress => 
                {
                    // Adds only the growth since the last report, turning per-file byte counts
                    // into a batch total. Example: reports of 100 and then 250 bytes add 100 and
                    // then 150. preProgress returns to 0 when a file finishes, so the next file
                    // counts from zero.
                    fileSize +=progress-preProgress;
                    preProgress = progress;
                    if (progressCallBack != null) {
                        progressCallBack (fileSize);
                    }
                },
                 callBackNum =>
                {
                    errorNum++;
                })));
            // Only timeouts raise errorNum. A request error clears isDone and the batch continues,
            // while a timed-out bundle never calls the completion callback and so leaves isDone
            // unchanged; it is counted as failed through errorNum at the end.
            if(errorNum >= 3)
            {
                if (errorCallback != null)
                    errorCallback(false);
                break;
            }
        }
        if(isDone == false && errorCallback != null)
        {
            errorCallback(false);
        }
        if(callBack != null)
        {
            callBack(isDone && errorNum == 0);
        }
        
    }
    /// <summary>
    /// Downloads one bundle under two limits: the request's own 10-second timeout, and a 10-second
    /// timer that reports "Time out" and marks the download abandoned if it fires first. On success
    /// it reports the declared size as final progress, runs callBack(true), and caches the bundle
    /// unless that name is already present.
    /// </summary>
    private IEnumerator CacheAssetBundleAsync(string url,
        string abname, 
        ulong size, 
        uint version,
        System.Action<bool> callBack,
        System.Action<ulong> progressCallBack,
        System.Action<string> errorCallBackNum) {
        if (!abname.EndsWith(".unity3d")) {
            abname += ".unity3d";
        }
        string uri = url + "/" + abname;
        uri = uri.Replace("\\", "/");
        uri = uri.Replace("\\", "/");
        // Passing a version lets Unity reuse a copy it already stored under the same version. A
        // CRC of 0 skips the checksum check.
        UnityWebRequest request = UnityWebRequest.GetAssetBundle(uri, version, 0);
        request.timeout = 10;
        bool isTimeOut = false;
        bool isLoad = false ;
        TimersManager.SetTimer(this, 10f, () => {
            if (isLoad == false)
            {
                if(errorCallBackNum != null)
                {
                    errorCallBackNum("Time out");
                }
                isTimeOut = true;
                Log.Info("time out................................................");
            }
        });
        AsyncOperation async = request.Send();
        while (async.isDone == false)
        {
            if(progressCallBack != null)
            {
                progressCallBack(request.downloadedBytes);
            }
            yield return null;
        }
        // An abandoned download returns here without calling callBack; the timeout report was
        // already sent.
        if(isTimeOut == true)
        {
            request.Dispose();
            yield break;
        }
        isLoad = true;
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log(request.error);
            if (callBack != null)
            {
                callBack (false);
            }
        }
        else
        {
            if(progressCallBack != null)
            {
                progressCallBack(size);
            }
            if (callBack != null) {
                // The callback runs before the bundle is cached, so code inside it cannot find
                // this bundle in the cache yet.
                callBack(true);
            }
                if (!bundles.ContainsKey (abname)) {
                    var assetBundle = DownloadHandlerAssetBundle.GetContent (request);
                    bundles.Add(abname, assetBundle);
                }
        }

        request.Dispose();
        request = null;
    }

    /// <summary>
    /// Downloads a bundle with its dependencies, then loads one asset from it and passes that asset
    /// to callBack, or null if the download failed. The bundle name is lower-cased first.
    /// progressCallBack receives downloadProgress, which sums every report from the bundle and its
    /// dependencies.
    /// </summary>
    public void LoadAsseBundletAsync<T>(AssetBundleManifest manifest, string url, string abname, string assetname, uint version, System.Action<T> callBack,  System.Action<ulong> progressCallBack) where T : UnityEngine.Object {

        abname = abname.ToLower();
        ulong downloadProgress = 0;

        this.StartCoroutine<int>(LoadAssetBundleAsync(manifest, url, abname,version, assetBundle => {
            if (assetBundle != null) {
                T t = assetBundle.LoadAsset<T>(assetname);
                if (callBack != null) {
                    callBack(t);
                }
            } else {
                if(callBack != null) {
                    callBack (null);
                }
            }
        },  progress => {
            downloadProgress += progress;
            if (progressCallBack != null) {
                progressCallBack (downloadProgress);
            }
        }), typeof(ResourceManager).Name, 1000f);
    }
    /// <summary>
    /// Uses the same download path as the generic overload but reports only whether the bundle
    /// ended up available.
    /// </summary>
    public void LoadAsseBundletAsync(AssetBundleManifest manifest, string url, string abname, uint version,
        System.Action<bool> callBack, System.Action<ulong> progressCallBack) {

        abname = abname.ToLower();
        ulong downloadProgress = 0;

        this.StartCoroutine<int>(LoadAssetBundleAsync(manifest, url, abname,version, assetBundle => {
            if (assetBundle != null) {
                if(callBack != null) {
                    callBack (true);
                }
            } else {
                if(callBack != null) {
                    callBack (false);
                }
            }
        }, progress => {
            downloadProgress +=progress;
            if(progressCallBack != null){
                progressCallBack (downloadProgress);
            }
        }), typeof(ResourceManager).Name, 1000f);
    }

    void HackFixShader( AssetBundle bundle)
    {


    }

    /// <summary>
    /// Cache-first async load. On a miss it first waits for every dependency, then downloads the
    /// bundle and caches it; on a hit it reports 0 progress and returns the cached bundle. url and
    /// the name are joined with a "/", as the download path joins them.
    /// </summary>
    IEnumerator LoadAssetBundleAsync(AssetBundleManifest manifest, string url, string abname, uint version, System.Action<AssetBundle> callBack, System.Action<ulong> progressCallBack) {

        if (!abname.EndsWith(".unity3d")) {
            abname += ".unity3d";
        }
        AssetBundle assetBundle = null;

        if (!bundles.ContainsKey(abname)) {
            string uri = url + "/" + abname;

            // Dependencies finish before the main request starts, so they are already cached when
            // assets are loaded from this bundle.
            yield return StartCoroutine(LoadDependenciesAsync(manifest, url, abname, version, progressCallBack));

            UnityWebRequest request = UnityWebRequest.GetAssetBundle (uri, version, 0);
            request.disposeDownloadHandlerOnDispose = true;
            AsyncOperation async = request.Send ();
            // Each report is the bytes received since the previous one, so the reports add up.
            ulong reported = 0;
            while (async.isDone == false) {
                if(progressCallBack != null) {
                    ulong downloaded = request.downloadedBytes;
                    progressCallBack (downloaded - reported);
                    reported = downloaded;
                }
                yield return null;
            }

            if (request.error != null) {
                if (callBack != null) {
                    callBack (null);
                }
            } else {
                assetBundle = DownloadHandlerAssetBundle.GetContent (request);
                    // Skips the add if the same name was cached by another coroutine while this
                    // request was running.
                    if (!bundles.ContainsKey (abname)) {
                        bundles.Add (abname, assetBundle);
                }
                string[] assetNames = assetBundle.GetAllAssetNames();
                foreach(string item in assetNames)
                {
                    Log.Info("aname---- "+item);
                }
                if (progressCallBack != null) {
                    progressCallBack (request.downloadedBytes - reported);
                }
                if (callBack != null) {
                    callBack (assetBundle);
                }

            }

            request.Dispose ();

            request = null;
        } else {
            bundles.TryGetValue(abname, out assetBundle);
            if (progressCallBack != null) {
                progressCallBack (0);
            }
            if (callBack != null) {
                callBack (assetBundle);
            }
        }
    }

    /// <summary>
    /// Reads only from the cache, so the bundle "skinName/prefab/PrefabName.unity3d" must already
    /// be loaded. The prefab is looked up by PrefabName inside that bundle.
    /// </summary>
    public void getPrefabAssetBundle<T>( string skinName, string PrefabName, System.Action<GameObject> callBack =null)
    {


        string abname = skinName + "/" + "prefab" + "/" + PrefabName;

        if (!abname.EndsWith(".unity3d")) {
            abname += ".unity3d";
        }

        AssetBundle assetBundle = null;

        bundles.TryGetValue (abname, out assetBundle);
       
        GameObject c =  assetBundle.LoadAsset<GameObject>(PrefabName);
        if(callBack != null)
        {
            callBack (c);
        }
    }


        

    /// <summary>
    /// Async counterpart of LoadDependencies. It remaps variants, then loads each dependency in
    /// turn through LoadAssetBundleAsync with no completion callback, passing on the caller's
    /// progress callback.
    /// </summary>
    IEnumerator LoadDependenciesAsync(AssetBundleManifest manifest, string url, string name, uint version, System.Action<ulong> progressCallBack) {

        // Get dependecies from the AssetBundleManifest object..
        if (manifest == null) {
            Log.Info("Please initialize AssetBundleManifest");
            yield break;
        }
        string[] dependencies = manifest.GetAllDependencies(name);
        if (dependencies.Length == 0) {
            yield break;
        }

        for (int i = 0; i < dependencies.Length; i++) {
            dependencies[i] = RemapVariantName(manifest, dependencies[i]);
        }

        for (int i = 0; i < dependencies.Length; i++) {
            yield return StartCoroutine(LoadAssetBundleAsync(manifest, url, dependencies[i], version, null, progressCallBack));
        }
    }

    /// <summary>
    /// Runs only on the Map scene. It drops the texture cache once more than 60 seconds have passed
    /// since the last clear or the cache holds over 30 textures, then calls CUtils.ClearMemory. On
    /// other scenes the timer pauses rather than resets.
    /// </summary>
    void Update() {
        if (SceneManager.GetActiveScene ().name != "Map") {
            return;
        }
        if (timer > 60f || textures.Count > 30) {
            textures.Clear();
            CUtils.ClearMemory();
            timer = 0;
        }
        timer += Time.deltaTime;
    }


    void OnDestroy() {
        if (localManifest != null) {
            localManifest = null;
        }
    }

    public void LoadNextBackGroundTexutre()
    {
        StartCoroutine(LoadNextBackGroundCoroutine());
    }

    /// <summary>
    /// Prefetches backgrounds for the next world once the player has unlocked sub-world 3 of the
    /// current one. Example: with UnlockedWorld 4, every background whose name contains "5_" is
    /// requested at 1280x720, one after another. The returned textures are not kept here.
    /// </summary>
    IEnumerator LoadNextBackGroundCoroutine()
    {
        if( AppFacade.Instance.GetDataManager().ListBackgroundData ==null)
        {
            yield break;
        }


        int unlockWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld;
        int unlockedSubWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld;
     
        if(unlockedSubWorld == 3)
        {

            for(int i =0;i< AppFacade.Instance.GetDataManager().ListBackgroundData.data.Count;i++)
            {
                OnlineBackgroundData tmpdata = AppFacade.Instance.GetDataManager().ListBackgroundData.data[i];
                if(!string.IsNullOrEmpty(tmpdata.name) && tmpdata.name.Contains((unlockWorld+1)+"_"))
                {
                    yield return AppFacade.Instance.GetDownloadManager().GetTexture(tmpdata.url, null, 1280, 720, false, null);
                }
            }

            
        }

    }

}
