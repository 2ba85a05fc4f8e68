/*
 * Wraps Unity's WWW and UnityWebRequest in coroutines and hands results back through delegate
 * callbacks instead of return values. Each public entry point only starts a coroutine on this
 * component. The coroutine waits for its request, picks the success or error callback, and then
 * disposes the request. Texture, byte and keyed-string downloads keep a copy under
 * Application.persistentDataPath, named by GetLocalPath, and read it back through the
 * LoadFromLocal overloads. Asset bundles use Unity's versioned cache instead. Callbacks run inside
 * the coroutine on the main thread, so one that throws ends its coroutine before the dispose step.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Receives the response text and headers; some paths in this class pass null for the headers, such
/// as cached copies and the plain UnityWebRequest GET.
/// </summary>
public delegate void EventHandlerHTTPString(string data, Dictionary<string, string> responseHeaders);
/// <summary>
/// Same as the string handler but passes the caller's key back unchanged, so one callback can tell
/// several requests apart.
/// </summary>
public delegate void EventHandlerWebRequestString(string key, string data, Dictionary<string, string> responseHeaders);
public delegate void EventHandlerOnError(string responseCode);
public delegate void EventHandlerWebRequestOnError(string key, string responseCode);
public delegate void EventHandlerHTTPTextrue(Texture2D texture);
public delegate void EventHandlerHTTPAssetBundle(AssetBundle assetBundle);
public delegate void EventHandlerHTTPBytes(byte[] bytes);

/// <summary>
/// Coroutines started here belong to this component, so disabling its GameObject or destroying it
/// stops every pending request without calling either callback.
/// </summary>
public class DownLoadManager : MonoBehaviour
{
    /// <summary>
    /// While true, DownNext leaves the queue untouched.
    /// </summary>
    protected bool isBusy;

    protected EventHandlerHTTPString stringCallback;
    protected EventHandlerOnError errorCallback;

    /// <summary>
    /// Holds coroutines waiting to be started; each DownNext call starts at most one, the oldest.
    /// </summary>
    protected Queue<IEnumerator> transactionsQueue = new Queue<IEnumerator>();

    /// <summary>
    /// Sends the user-registration call of ValrovanAnalyticsO once, when Unity first starts this
    /// component.
    /// </summary>
    private void Start()
    {
        ValrovanAnalyticsO.SendUserRegist();
    }

    /// <summary>
    /// Returns at once; the outcome arrives later through at most one callback, and through none
    /// when the request fails and errorCallback is null.
    /// </summary>
    public void PostForm(string url, WWWForm formData, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback)
    {
        StartCoroutine(RunPostFormCoroutine(url, formData, stringCallback, errorCallback));
    }

    public void GetString(string url, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback = null)
    {
        StartCoroutine(RunGetStringCoroutine(url, stringCallback, errorCallback));
    }
    /// <summary>
    /// The key goes back unchanged to both callbacks; fileId names the cached copy that
    /// WebRequestGetStringCoroutine compares against the server's gid.
    /// </summary>
    public void WebRequestGetString(string key, string url, WWWForm form, string fileId, EventHandlerWebRequestString stringCallback, EventHandlerWebRequestOnError errorCallback)
    {
        StartCoroutine(WebRequestGetStringCoroutine(key, url, form, fileId, stringCallback, errorCallback));
    }


    /// <summary>
    /// The timeout is counted in 0.06 second steps of scaled game time. With the default of 5, the
    /// error fires after 84 waits, about 5.04 seconds, and a Time.timeScale of 0 stops the count.
    /// </summary>
    public void GetStringWithTimeOut(string url, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback, float timeout = 5.0f)
    {
        StartCoroutine(RunGetStringCoroutineWithTimeOut(url, stringCallback, errorCallback, timeout));
    }
    /// <summary>
    /// Unlike the other entry points this returns an IEnumerator, so nothing happens until the
    /// caller yields it or passes it to StartCoroutine.
    /// </summary>
    public IEnumerator GetTexture(string url, EventHandlerHTTPTextrue textureCallback, int width, int height, bool useCached = true, EventHandlerOnError errorCallback = null)
    {
        yield return StartCoroutine(RunLoadPictureCoroutine(url, textureCallback, width, height, useCached, errorCallback));
    }
    /// <summary>
    /// 加载并缓存AssetBundle
    /// </summary>
    /// <param name="url">Url.</param>
    public void GetAssetBundleOrCache(string url, int version, EventHandlerHTTPAssetBundle assetBundle, EventHandlerOnError errorCallback)
    {
        StartCoroutine(RunGetAssetCoroutine(url, version, assetBundle, errorCallback));
    }
    /// <summary>
    /// 获取HTTP返回的数据字节流。
    /// 优先从本地读。
    /// </summary>
    public void GetBytes(string url, EventHandlerHTTPBytes bytesCallback, bool useCached = true, EventHandlerOnError errorCallback = null)
    {
        StartCoroutine(RunGetBytesCoroutine(url, bytesCallback, useCached, errorCallback));
    }
    /// <summary>
    /// Starts the oldest queued coroutine unless the queue is empty or isBusy is set; one per call.
    /// </summary>
    protected void DownNext()
    {
        if (transactionsQueue.Count == 0 || isBusy)
            return;
        StartCoroutine(transactionsQueue.Dequeue());
    }

    // Coroutines
    private IEnumerator RunPostFormCoroutine(string url, WWWForm formData, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback)
    {
        // Passing a form makes WWW send a POST; the request starts as soon as it is constructed.
        WWW www = new WWW(url, formData);
        // Polls once per frame until the transfer ends, whether it succeeded or not.
        while (!www.isDone)
            yield return null;

        // Success is decided only by the absence of an error string, not by the status code.
        if (string.IsNullOrEmpty(www.error))
        {
            if (stringCallback != null)
                stringCallback(www.text, www.responseHeaders);
            else
            {
                // With no success callback the text is dropped and logged; the extra yield only
                // delays the dispose by one frame.
                BetaLog.Log.Info("<Color=#4f3c3c>no request callback method.</color>", null);
                yield return null;
            }
        }
        else
        {
            if (errorCallback != null)
                errorCallback(www.error);
        }
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }
    private IEnumerator RunGetStringCoroutine(string url, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback)
    {
        // Same flow as RunPostFormCoroutine, but a GET because no form is given.
        WWW www = new WWW(url);
        while (!www.isDone)
            yield return null;

        if (string.IsNullOrEmpty(www.error))
        {
            if (stringCallback != null)
                stringCallback(www.text, www.responseHeaders);
            else
            {
                BetaLog.Log.Info("<Color=#4f3c3c>no request callback method.</color>", null);
                yield return null;
            }
        }
        else
        {
            if (errorCallback != null)
                errorCallback(www.error);
        }
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }
    private IEnumerator RunGetStringCoroutineWithTimeOut(string url, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback, float timeout = 5.0f)
    {
        float time = 0;
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            // Each step waits 0.06 seconds before the elapsed total is checked, so the error can
            // come up to one step after the timeout.
            yield return new WaitForSeconds(0.06f);
            time += 0.06f;
            if (time >= timeout)
            {
                if (errorCallback != null)
                    errorCallback("503");
                www.Dispose();
                yield break;
            }
        }
        if (string.IsNullOrEmpty(www.error))
        {
            if (stringCallback != null)
                stringCallback(www.text, www.responseHeaders);
            else
            {
                BetaLog.Log.Info("<Color=#4f3c3c>no request callback method.</color>", null);
                yield return null;
            }
        }
        else
        {
            if (errorCallback != null)
                errorCallback(www.error);
        }
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }
    public IEnumerator RunLoadPictureCoroutine(string url, EventHandlerHTTPTextrue callback, int width, int height, bool useCached,
        EventHandlerOnError errorCallback)
    {
        // GetLocalPath returns null for a URL it cannot parse. File.Exists then reports false, so
        // the download still runs, and the later write throws, which is caught and logged.
        string localPath = GetLocalPath(url);
        bool loaded = false;
        if (useCached)
        {
            // A cache hit ends the coroutine without any network request.
            loaded = LoadFromLocal(callback, localPath, width, height);
        }
        if (!loaded)
        {
            WWW www = new WWW(url);

            // Yielding the WWW suspends the coroutine until the download finishes.
            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (callback != null)
                {
                    // The callback fires before the file is written, so a failed write only loses
                    // the cached copy, not the result.
                    callback(www.texture);
                }

                try
                {
                    File.WriteAllBytes(localPath, www.bytes);
                }
                catch (Exception ex)
                {
                    BetaLog.Log.Info(ex, null);
                }
            }
            else
            {
                // If the download fails, the code falls back to whatever copy is on disk;
                // errorCallback is called only when there is none that loads.
                if (!LoadFromLocal(callback, localPath, width, height) && errorCallback != null)
                {
                    errorCallback(www.error);
                }
            }
            if (www != null)
            {
                www.Dispose();
                www = null;
            }
        }
    }
    /// <summary>
    /// Passing 0 as the CRC skips Unity's CRC check of the bundle; failure is judged by
    /// webRequest.error alone.
    /// </summary>
    public IEnumerator RunGetAssetBundleCoroutine(string url, EventHandlerHTTPAssetBundle assetBundle, EventHandlerOnError errorCallback)
    {
        UnityWebRequest webRequest = UnityWebRequest.GetAssetBundle(url, 0, 0);
        yield return webRequest.Send();

        if (string.IsNullOrEmpty(webRequest.error))
        {
            if (assetBundle != null)
            {
                // GetAssetBundle installs a DownloadHandlerAssetBundle, which is why the cast
                // holds; the bundle stays loaded until someone unloads it.
                assetBundle(((DownloadHandlerAssetBundle)webRequest.downloadHandler).assetBundle);
            }
            else
            {
                BetaLog.Log.Info("<Color=#4f3c3c>no request callback method.</color>", null);
                yield return null;
            }
        }
        else
        {
            if (errorCallback != null)
                errorCallback(webRequest.error);
        }
        if (webRequest != null)
        {
            webRequest.Dispose();
            webRequest = null;
        }
    }
    public IEnumerator RunGetBytesCoroutine(string url, EventHandlerHTTPBytes bytesCallback,
        bool useCached, EventHandlerOnError errorCallback)
    {
        string localPath = GetLocalPath(url);

        bool loaded = false;
        if (useCached)
        {
            // Any existing file counts as a hit, whatever its contents, an empty file included.
            loaded = LoadFromLocal(bytesCallback, localPath);
        }

        if (!loaded)
        {
            WWW www = new WWW(url);

            yield return www;

            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (bytesCallback != null)
                {
                    bytesCallback.Invoke(www.bytes);
                }

                try
                {
                    File.WriteAllBytes(localPath, www.bytes);
                }
                catch (Exception ex)
                {
                    BetaLog.Log.Info(ex, null);
                }
            }
            else if (errorCallback != null)
            {
                // A failed download goes straight to errorCallback without falling back to the
                // cached file, unlike the texture path.
                errorCallback.Invoke(www.error);
            }
            www.Dispose();
            www = null;
        }
    }
    private IEnumerator RunGetAssetCoroutine(string url, int version, EventHandlerHTTPAssetBundle assetBundle, EventHandlerOnError errorCallback)
    {
        // LoadFromCacheOrDownload returns the bundle from Unity's cache when the same URL and
        // version were stored before; otherwise it downloads and stores it.
        WWW www = WWW.LoadFromCacheOrDownload(url, version);
        while (!www.isDone)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            if (assetBundle != null)
            {
                assetBundle(www.assetBundle);
            }
            else
            {
                BetaLog.Log.Info("<Color=#4f3c3c>no request callback method.</color>", null);
                yield return null;
            }
        }
        else
        {
            if (errorCallback != null)
                errorCallback(www.error);
        }
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    /// <summary>
    /// Keeps only the file name of the URL path, so the query is dropped and different folders
    /// share one cache slot. A path of /img/a/icon.png and one of /img/b/icon.png both map to
    /// persistentDataPath/icon.png. new Uri throws on relative or malformed text, which yields
    /// null.
    /// </summary>
    public string GetLocalPath(string url)
    {
        try
        {
            string fileName = Path.GetFileName(new Uri(url).LocalPath);

            string localPath = Application.persistentDataPath + "/" + fileName;
            return localPath;
        }
        catch
        {
            return null;
        }
    }

    public bool LoadFromLocal(EventHandlerHTTPTextrue callback, string localPath, int width, int height)
    {
        try
        {
            if (File.Exists(localPath))
            {
                byte[] localBytes = File.ReadAllBytes(localPath);
                // LoadImage replaces the texture's size with that of the decoded image, so width
                // and height only set the first allocation.
                Texture2D localTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
                // Bytes that are not a supported image make LoadImage return false, which counts
                // as a miss.
                if (localTexture.LoadImage(localBytes))
                {
                    if (callback != null)
                    {
                        callback.Invoke(localTexture);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            // Read or decode failures are logged and reported as a miss, never thrown.
            BetaLog.Log.Exception(ex, null);
            return false;
        }
    }
    public bool LoadFromLocal(EventHandlerHTTPBytes callback, string localPath)
    {
        try
        {
            if (File.Exists(localPath))
            {
                byte[] localBytes = File.ReadAllBytes(localPath);
                if (callback != null)
                {
                    // The callback runs inside the try, so an exception it throws is logged and
                    // turns the result into false after the callback may already have acted.
                    callback(localBytes);
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            BetaLog.Log.Exception(ex, null);
            return false;
        }
    }
    /// <summary>
    /// Removes the cached copy so the next cached load of this URL downloads again; returns false
    /// when there is nothing to delete or deletion fails.
    /// </summary>
    public bool DelLocalFile(string url)
    {
        string localPath = GetLocalPath(url);
        try
        {
            if (File.Exists(localPath))
            {
                File.Delete(localPath);
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            BetaLog.Log.Exception(ex, null);
            return false;
        }
    }

    /// <summary>
    /// 下载facebook头像
    /// </summary>
    public void LoadFBPhotoAnsy(string url, Action<byte[]> callback)
    {
        StartCoroutine(LoadFBPhoto(url, callback));
    }
    private IEnumerator LoadFBPhoto(string url, Action<byte[]> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (callback != null)
            {
                callback(www.bytes);
            }
        }
        www.Dispose();
    }
    public void WebRequestPostString(string url, string str, Action<bool> callback)
    {
        StartCoroutine(RunWebRequestPostStringCoroutine(url, str, callback));
    }
    private IEnumerator RunWebRequestPostStringCoroutine(string url, string str, Action<bool> callback)
    {
        string appId = "YOUR_APP_ID";
        string version = "1.0.5";
        string security = "YOUR_APP_SECRET";
        // The same timestamp feeds both the sign and the time header, so the receiver can rebuild
        // the MD5 from the headers and its own copy of the secret.
        long time = XUtils.GetTimeStamp();
        string sign = XUtils.GetMD5(appId + version + security + time);

        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
        request.SetRequestHeader("time", time.ToString());
        request.SetRequestHeader("ver", version);
        request.SetRequestHeader("sign", sign);
        request.SetRequestHeader("appid", appId);
        request.SetRequestHeader("User-Agent", "Android");

        // Encoding.Default depends on the runtime, unlike the explicit UTF-8 used elsewhere in
        // this class, so non-ASCII text may go out in a different encoding.
        byte[] postBytes = System.Text.Encoding.Default.GetBytes(str);
        request.uploadHandler = new UploadHandlerRaw(postBytes);
        request.downloadHandler = new DownloadHandlerBuffer();

        yield return request.Send();
        // Only transport failures count as failure; a reply with an HTTP error status still
        // reaches callback(true).
        if (request.isNetworkError) {
            BetaLog.Log.Error(request.error, null);
            if (callback != null)
            {
                callback(false);
            }
            request.Dispose();
            yield break;
        }
        BetaLog.Log.Info(request.downloadHandler.text, null);
        if (callback != null) {
            callback(true);
        }
        BetaLog.Log.Info(request.responseCode, null);
        request.Dispose();
        
    }
    private IEnumerator WebRequestGetStringCoroutine(string key, string url, WWWForm form, string fileId, EventHandlerWebRequestString stringCallback, EventHandlerWebRequestOnError errorCallback)
    {
        // The cache name appends fileId to the URL, so a URL ending in /cfg with fileId 7 gives
        // persistentDataPath/cfg7, one file per id.
        string localPath = GetLocalPath(url + fileId);
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.downloadHandler = new DownloadHandlerBuffer();
        yield return request.Send();
        // Only a 200 reply counts; any other status or a network error takes the cache fallback
        // below.
        if (!request.isNetworkError && request.responseCode == 200)
        {
            // Parse throws on a body that is not JSON, and that is reported to errorCallback.
            JObject jobj;
            try
            {
                jobj = JObject.Parse(request.downloadHandler.text);
            }
            catch (Exception ex)
            {
                BetaLog.Log.Info(ex, null);
                if (errorCallback != null)
                    errorCallback(key, request.responseCode.ToString());
                request.Dispose();
                yield break;
            }
            // The server's gid decides freshness: when it equals the caller's fileId a cached copy
            // is preferred, otherwise the reply is treated as new data.
            string id = Convert.ToString(jobj["gid"]) ;
            if (fileId == id)
            {
                // On a cache hit the caller gets the stored text decoded as UTF-8 with null
                // headers, and the freshly downloaded body is neither used nor saved.
                bool loaded = LoadFromLocal(delegate (byte[] bytes)
                {
                    if (stringCallback != null)
                    {
                        string str = System.Text.Encoding.UTF8.GetString(bytes);
                        stringCallback(key, str, null);
                       
                    }
                }
                    , localPath);
                // Without a cached copy the body is saved under the same id and passed on with its
                // headers.
                if (!loaded)
                {
                    try
                    {
                        File.WriteAllBytes(localPath, request.downloadHandler.data);
                    }
                    catch (Exception ex)
                    {
                        BetaLog.Log.Info(ex, null);
                    }

                    if (stringCallback != null)
                        stringCallback(key, request.downloadHandler.text, request.GetResponseHeaders());
                }
            }
            else
            {
                try
                {
                    // The new body is stored under the server's id, so with gid 8 a later call
                    // passing fileId 8 finds it; the file for the old id stays on disk.
                    localPath = GetLocalPath(url + id);
                    File.WriteAllBytes(localPath, request.downloadHandler.data);
                }
                catch (Exception ex)
                {
                    BetaLog.Log.Info(ex, null);
                }
                if (stringCallback != null)
                    stringCallback(key, request.downloadHandler.text, request.GetResponseHeaders());
            }
        }
        else
        {
            // When the request fails, the last copy stored for the caller's fileId is served
            // instead.
            bool loaded = LoadFromLocal(delegate (byte[] bytes)
            {
                if (stringCallback != null)
                {
                    string str = System.Text.Encoding.UTF8.GetString(bytes);
                    stringCallback(key, str, null);
                   
                }
            }
                , localPath);
            if (!loaded)
            {
                // Reaching here means the file was missing or could not be read. Deleting removes
                // an unreadable copy, and deleting a missing file does nothing.
                File.Delete(localPath);
                if (errorCallback != null)
                    errorCallback(key, request.error);
            }
        }
        if (request != null)
        {
            request.Dispose();
            request = null;
        }
    }

    /// <summary>
    /// Overload without key or caching; despite the name it sends a GET.
    /// </summary>
    public void WebRequestGetString(string url, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback)
    {
        StartCoroutine(RunWebRequestGetStringCoroutine(url, stringCallback, errorCallback));
    }
    private IEnumerator RunWebRequestGetStringCoroutine(string url, EventHandlerHTTPString stringCallback, EventHandlerOnError errorCallback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.downloadHandler = new DownloadHandlerBuffer();
        // UnityWebRequest aborts after 10 seconds and reports that as a network error.
        request.timeout = 10;
        bool isTimeout = false;
        bool isLoad = false;
        // A second timer from TimersManager reports the timeout itself. isLoad and isTimeout are
        // shared by this closure and the coroutine, so whichever side finishes second stands down.
        TimersManager.SetTimer(this, 10, delegate ()
        {
            if (!isLoad)
            {
                if (errorCallback != null)
                {
                    errorCallback("Time out！");
                }
                isTimeout = true;
                BetaLog.Log.Info("time out................................................", null);
            }
        });
        
        yield return request.Send();
        // Once the timer has fired, the result is dropped so the caller never gets both an error
        // and a success; the request is then disposed.
        if (isTimeout) {
            request.Dispose();
            yield break;
            }
        isLoad = true;
        BetaLog.Log.Info("load out................................................"+ request.isNetworkError, null);
        // HTTP error statuses are not network errors, so their body goes to stringCallback like a
        // success, with null headers.
        if (!request.isNetworkError)
        {
            if (stringCallback != null)
            {
                stringCallback(request.downloadHandler.text, null);
            }
        }
        else
        {
            if (errorCallback != null)
            {
                errorCallback(request.error);
            }
        }
        if (request != null)
        {
            request.Dispose();
            request = null;
        }
    }
    /// <summary>
    /// Casts version to int, so values above int.MaxValue wrap: 3000000000 becomes -1294967296
    /// before it reaches LoadFromCacheOrDownload.
    /// </summary>
    public void GetAssetBundleOrCache(string url, uint version, EventHandlerHTTPAssetBundle assetBundle, EventHandlerOnError errorCallback)
    {
        StartCoroutine(RunGetAssetCoroutine(url, version, assetBundle, errorCallback));
    }
    /// <summary>
    /// Same steps as the int overload.
    /// </summary>
    private IEnumerator RunGetAssetCoroutine(string url, uint version, EventHandlerHTTPAssetBundle assetBundle, EventHandlerOnError errorCallback)
    {
        WWW www = WWW.LoadFromCacheOrDownload(url, (int)version);
        while (!www.isDone)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            if (assetBundle != null)
            {
                assetBundle(www.assetBundle);
            }
            else
            {
                BetaLog.Log.Info("<Color=#4f3c3c>no request callback method.</color>", null);
                yield return null;
            }
        }
        else
        {
            if (errorCallback != null)
                errorCallback(www.error);
        }
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }
}
