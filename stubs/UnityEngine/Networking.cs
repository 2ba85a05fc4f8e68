// Stand-in for UnityEngine.Networking (UnityWebRequest, its download and upload handlers) and the HTTP path it
// shares with the legacy WWW: real HTTP through HttpClient on a worker thread. The setting GAME_SERVER_URL (e.g.
// http://127.0.0.1:8090) replaces scheme, host and port of every request, keeping path and query, so no run reaches
// an address that the code names; without it, or with no server there, a request fails at once as offline. The
// result is handed to the frame loop (Engine.QueueOnMainThread), where the request completes; while one is out,
// each frame waits up to its own length in real time, so simulated time does not run ahead of the network.
// Asset bundles with a version are kept in Unity's cache (Caching) and read back from it without the network.
// Requests that the code makes with .NET's own System.Net.WebRequest go to GAME_SERVER_URL the same way (ServerRoute).
// A file path or file:// url (the streaming assets, as a player reads them) is read from the disk.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>One HTTP exchange and its outcome, shared by UnityWebRequest and WWW (not a Unity type).</summary>
    internal sealed class WebTransfer
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(3) })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };
        static readonly object gate = new object();
        static int inFlight;

#pragma warning disable CA2255 // the stand-in hooks into the frame loop when the engine assembly loads
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.FrameEnded += PaceFrame;
            System.Net.WebRequest.RegisterPrefix("http://", new ServerRoute());
            System.Net.WebRequest.RegisterPrefix("https://", new ServerRoute());
        }

        /// <summary>Makes a System.Net.WebRequest for the code's url on GAME_SERVER_URL, or fails as offline.</summary>
        sealed class ServerRoute : System.Net.IWebRequestCreate
        {
            public System.Net.WebRequest Create(Uri uri) => System.Net.WebRequest.CreateHttp(Target(uri.ToString())
                ?? throw new System.Net.WebException("Cannot resolve destination host", System.Net.WebExceptionStatus.NameResolutionFailure));
        }
#pragma warning restore CA2255

        static void PaceFrame()
        {
            lock (gate) if (inFlight > 0) Monitor.Wait(gate, TimeSpan.FromSeconds(Engine.FrameTime));
        }

        public bool done, networkError;
        public long responseCode;
        public byte[] data;
        public string error;
        public string cachedFile;
        public readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        long received;

        public ulong receivedBytes => (ulong)Interlocked.Read(ref received);

        /// <summary>The address a request really goes to: the code's url on the server named by GAME_SERVER_URL, or null (offline).</summary>
        static Uri Target(string url)
        {
            string server = Application.Setting("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(server, UriKind.Absolute, out Uri serverUri)) return null;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return null;
            return new UriBuilder(uri) { Scheme = serverUri.Scheme, Host = serverUri.Host, Port = serverUri.Port }.Uri;
        }

        /// <summary>Starts the exchange; finished runs on the frame loop's thread once the outcome is in.</summary>
        public void Start(string method, string url, IDictionary<string, string> headers, byte[] body, int timeoutSeconds, Action finished)
        {
            if (System.IO.Path.IsPathRooted(url) || url.StartsWith("file://"))
            {
                string file = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                if (System.IO.File.Exists(file)) FromCache(file, finished);
                else Engine.QueueOnMainThread(() => { Fail("Cannot open " + file); finished(); });
                return;
            }
            Uri target = Target(url);
            if (target == null)
            {
                Engine.QueueOnMainThread(() => { Fail("Cannot resolve destination host"); finished(); });
                return;
            }
            lock (gate) inFlight++;
            Task.Run(async () =>
            {
                Action outcome;
                try { outcome = await Exchange(method, target, headers, body, timeoutSeconds); }
                catch (Exception e) { outcome = () => Fail(e.Message); }
                Engine.QueueOnMainThread(() => { outcome(); finished(); });
                lock (gate) { inFlight--; Monitor.PulseAll(gate); }
            });
        }

        async Task<Action> Exchange(string method, Uri target, IDictionary<string, string> headers, byte[] body, int timeoutSeconds)
        {
            using var cancel = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource();
            using var message = new HttpRequestMessage(new HttpMethod(method), target);
            if (body != null) message.Content = new ByteArrayContent(body);
            foreach (var h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    message.Content ??= new ByteArrayContent(new byte[0]);
                    message.Content.Headers.Remove("Content-Type");
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                }
                else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            try
            {
                using HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                var buffer = new System.IO.MemoryStream();
                using (var stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                {
                    byte[] chunk = new byte[16384];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        Interlocked.Add(ref received, n);
                    }
                }
                var headersIn = response.Headers.Concat(response.Content.Headers).ToDictionary(p => p.Key, p => string.Join(", ", p.Value));
                int code = (int)response.StatusCode;
                string reason = response.ReasonPhrase;
                byte[] bytes = buffer.ToArray();
                return () =>
                {
                    responseCode = code;
                    data = bytes;
                    foreach (var p in headersIn) responseHeaders[p.Key] = p.Value;
                    if (code >= 400) error = "HTTP/1.1 " + code + " " + reason;
                    done = true;
                };
            }
            catch (OperationCanceledException) { return () => Fail("Request timeout"); }
            catch (HttpRequestException e) when (e.InnerException is System.Net.Sockets.SocketException s && s.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
            {
                return () => Fail("Cannot resolve destination host");
            }
            catch (HttpRequestException) { return () => Fail("Cannot connect to destination host"); }
        }

        /// <summary>Answers from a file already kept (a cached asset bundle), without the network.</summary>
        public void FromCache(string file, Action finished)
        {
            Engine.QueueOnMainThread(() =>
            {
                cachedFile = file;
                data = System.IO.File.ReadAllBytes(file);
                responseCode = 200;
                done = true;
                finished();
            });
        }

        void Fail(string message)
        {
            networkError = true;
            error = message;
            data = new byte[0];
            done = true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        internal readonly WebTransfer transfer = new WebTransfer();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly string url, method;
        uint cacheVersion;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST")
            {
                downloadHandler = new DownloadHandlerBuffer(),
                uploadHandler = new UploadHandlerRaw(formData.data)
            };
            foreach (var h in formData.headers) request.SetRequestHeader(h.Key, h.Value);
            return request;
        }

        /// <summary>A bundle download; with a version other than 0, a bundle kept for that url and version is used instead.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(), cacheVersion = version };

        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        public Dictionary<string, string> GetResponseHeaders() => transfer.done ? new Dictionary<string, string>(transfer.responseHeaders) : null;

        public UnityWebRequestAsyncOperation Send()
        {
            var op = new UnityWebRequestAsyncOperation();
            Action finished = () =>
            {
                if (transfer.cachedFile == null && cacheVersion != 0 && transfer.error == null)
                    transfer.cachedFile = Caching.Store(url, cacheVersion, transfer.data);
                downloadHandler?.Received(transfer);
                op.Finish();
            };
            string cached = cacheVersion != 0 ? Caching.Cached(url, cacheVersion) : null;
            if (cached != null) transfer.FromCache(cached, finished);
            else transfer.Start(method, url, headers, uploadHandler?.data, timeout, finished);
            return op;
        }

        public bool isNetworkError => transfer.networkError;
        public string error => transfer.error;
        public long responseCode => transfer.responseCode;
        public ulong downloadedBytes => transfer.done ? (ulong)(transfer.data?.Length ?? 0) : transfer.receivedBytes;

        /// <summary>Frees the request; the stand-in holds nothing that needs freeing.</summary>
        public void Dispose() { }
    }

    public abstract class DownloadHandler
    {
        byte[] received;

        internal virtual void Received(WebTransfer transfer) { received = transfer.data; }

        public byte[] data => received;
        public string text => received == null ? null : Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Receives an asset bundle: a zip of the bundle's folder, opened as AssetBundle.LoadFromFile/LoadFromMemory do.</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle bundle;
        WebTransfer from;

        internal override void Received(WebTransfer transfer)
        {
            base.Received(transfer);
            from = transfer;
        }

        /// <summary>The request's bundle (the same one on every call), or null when it failed.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (from == null || from.error != null) return null;
                if (bundle == null)
                    bundle = from.cachedFile != null ? AssetBundle.LoadFromFile(from.cachedFile) : AssetBundle.LoadFromMemory(from.data);
                return bundle;
            }
        }

        /// <summary>The request's bundle, or null when it failed or is not a bundle download.</summary>
        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public abstract class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
