// Stand-in for Unity's legacy WWW and WWWForm, on the same HTTP path as UnityWebRequest (see Networking.cs): the
// setting GAME_SERVER_URL names the server every request goes to; without it a request fails as offline. A WWW is
// waited for by yielding it or polling isDone. LoadFromCacheOrDownload keeps the bundle in Unity's cache (Caching)
// and answers from it, without the network, when that url and version were kept before.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>Form fields, sent url-encoded as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        internal byte[] data =>
            Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));

        internal Dictionary<string, string> headers =>
            new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer transfer = new WebTransfer();
        AssetBundle bundle;

        public WWW(string url) : this(url, null, new Dictionary<string, string>(), null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers, uint? cacheVersion)
        {
            Action finished = () =>
            {
                if (cacheVersion.HasValue && transfer.cachedFile == null && error == null)
                    transfer.cachedFile = Caching.Store(url, cacheVersion.Value, transfer.data);
            };
            string cached = cacheVersion.HasValue ? Caching.Cached(url, cacheVersion.Value) : null;
            if (cached != null) transfer.FromCache(cached, finished);
            else transfer.Start(postData == null ? "GET" : "POST", url, headers, postData, 0, finished);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) =>
            new WWW(url, null, new Dictionary<string, string>(), (uint)version);

        public override bool keepWaiting => !transfer.done;
        public bool isDone => transfer.done;

        /// <summary>Null on success; the transport's message offline, or the status line's code and reason for an HTTP error.</summary>
        public string error => transfer.error == null ? null : transfer.networkError ? transfer.error : transfer.error.Replace("HTTP/1.1 ", "");

        public byte[] bytes => transfer.data ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders => new Dictionary<string, string>(transfer.responseHeaders);

        /// <summary>A texture of the downloaded image's size (nothing is drawn, so its pixels stay blank).</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>The downloaded bundle, opened as AssetBundle.LoadFromFile/LoadFromMemory do; null after an error.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && transfer.done && error == null)
                    bundle = transfer.cachedFile != null ? AssetBundle.LoadFromFile(transfer.cachedFile) : AssetBundle.LoadFromMemory(bytes);
                return bundle;
            }
        }

        /// <summary>Frees the download; the stand-in holds nothing that needs freeing.</summary>
        public void Dispose() { }
    }
}
