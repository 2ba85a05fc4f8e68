// Stand-in for the game's own HTTP servers (the maker's config, time, rank, save-sync, code, dictionary, file and
// report servers), one HttpListener on 127.0.0.1 speaking HTTP/1.1 with keep-alive. It answers only the paths the
// game asks (see src/, where each request is made): configs and files from its data folder (ServerData, shipped
// beside it), saves, scores and claimed codes kept in its state folder, and every POST appended to the log file
// requests.log there.
// Plain: it stores and gives back, ranks scores, checks codes and tells the time; it holds no other game rule.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>An answer: status, body and its content type.</summary>
    readonly record struct Answer(int Status, byte[] Body, string Type)
    {
        public static Answer Json(JToken json) => Text(200, json.ToString(Formatting.None), "application/json");
        public static Answer Text(int status, string text, string type = "text/plain") => new Answer(status, Encoding.UTF8.GetBytes(text), type + "; charset=utf-8");
        public static readonly Answer NotFound = Text(404, "not found");
    }

    public sealed class Server : IDisposable
    {
        /// <summary>The shipped data: ServerData beside the program (copied to its output).</summary>
        public static string DefaultDataFolder => Path.Combine(AppContext.BaseDirectory, "ServerData");

        readonly HttpListener listener = new HttpListener();
        readonly string data, log;
        readonly object logGate = new object();
        readonly Configs configs;
        readonly SaveSync saves;
        readonly Rank rank;
        readonly Lookups lookups;
        readonly Gifts gifts;

        /// <summary>firebaseDatabase: the Firebase database file of the games (FIREBASE_DATABASE), where /sendGift puts gifts.</summary>
        public Server(string dataFolder, string stateFolder, string firebaseDatabase = null)
        {
            data = dataFolder;
            Directory.CreateDirectory(stateFolder);
            log = Path.Combine(stateFolder, "requests.log");
            configs = new Configs(dataFolder);
            saves = new SaveSync(Path.Combine(stateFolder, "saves.json"));
            rank = new Rank(Path.Combine(stateFolder, "rank.json"));
            lookups = new Lookups(dataFolder, Path.Combine(stateFolder, "claims.json"));
            gifts = new Gifts(firebaseDatabase);
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Dispose() { listener.Close(); }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Answer answer;
            try { answer = Route(request, body); }
            catch (Exception e) when (e is JsonException || e is FormatException || e is ArgumentException || e is System.Security.Cryptography.CryptographicException)
            {
                answer = Answer.Text(400, e.Message);
            }
            string line = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + " " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + answer.Status;
            Console.WriteLine(line);
            if (request.HttpMethod == "POST")
                lock (logGate) File.AppendAllText(log, line + " " + Regex.Replace(WebUtility.UrlDecode(body), @"\s*\n\s*", " ") + "\n");
            context.Response.StatusCode = answer.Status;
            context.Response.ContentType = answer.Type;
            context.Response.ContentLength64 = answer.Body.Length;
            context.Response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
            context.Response.Close();
        }

        Answer Route(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath;
            string baseUrl = "http://" + request.Url.Authority;
            if (request.HttpMethod == "GET")
            {
                switch (path)
                {
                    case "/api/wordMania/checkCurTime":
                    case "/api/game/checkCurTime":
                        return Answer.Json(Configs.Time());
                    case "/words/score/getListV2":
                        return Answer.Json(rank.List(request.QueryString["deviceId"]));
                }
                if (path.StartsWith("/encrypted/")) return configs.EncryptedFile(path.Substring("/encrypted/".Length), baseUrl);
                if (path.StartsWith("/api/wordMania/")) return configs.Config(path.Substring("/api/wordMania/".Length), baseUrl);
                return FileAnswer(path);
            }
            if (request.HttpMethod != "POST") return Answer.NotFound;
            NameValueCollection form = Form(body);
            switch (path)
            {
                case "/api/wordMania/initConfig":
                    return configs.Config(form["configName"], baseUrl);
                case "/updateAndroidSyncData":
                case "/writeAndroidSyncData":
                    return Answer.Text(200, saves.Receive(form["msg"], path == "/updateAndroidSyncData"));
                case "/uploadScore":
                case "/uploadScoreSandbox":
                    return Answer.Json(rank.Upload(form["row"]));
                case "/words/insert/checkCode":
                    return Answer.Json(lookups.CheckCode(form["row"]));
                case "/api/dictionary/searchvs":
                    return Answer.Json(lookups.Define(form["word"]));
                case "/sendGift":
                    return Answer.Json(gifts.Send(form));
            }
            if (path.StartsWith("/api/wordMania/")) return configs.Config(path.Substring("/api/wordMania/".Length), baseUrl);
            if (IsReport(path)) return Answer.Json(new JObject { ["code"] = 200, ["message"] = "ok" });
            return Answer.NotFound;
        }

        /// <summary>The reports and posts the game sends and does not read back: analytics (POST /), BigQuery tables,
        /// logs, email, comments, the word check, the Facebook friends check.</summary>
        static bool IsReport(string path) =>
            path == "/" || path.StartsWith("/words/insert") || path.StartsWith("/wordput/insert/") ||
            path == "/checkFriends" || path == "/word/thinkphp_5.0.11/public/index.php/test/Wordchecks/wordcheck";

        /// <summary>A url-encoded form body; the dictionary's body starts with "&amp;".</summary>
        static NameValueCollection Form(string body)
        {
            var form = new NameValueCollection();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        /// <summary>A file of ServerData/files at the path; a folder there is an asset bundle, sent as a zip of the
        /// folder as the engine stand-in reads bundles; a missing image (a share background, an avatar) is blank.</summary>
        Answer FileAnswer(string path)
        {
            string root = Path.GetFullPath(Path.Combine(data, "files"));
            string local = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
            if (!local.StartsWith(root)) return Answer.NotFound;
            if (Directory.Exists(local) && local != root)
            {
                var zip = new MemoryStream();
                ZipFile.CreateFromDirectory(local, zip);
                return new Answer(200, zip.ToArray(), "application/octet-stream");
            }
            if (File.Exists(local)) return new Answer(200, File.ReadAllBytes(local), "application/octet-stream");
            string ext = Path.GetExtension(local).ToLowerInvariant();
            if (ext == ".png" || ext == ".jpg" || path.EndsWith("/picture"))
                return new Answer(200, File.ReadAllBytes(Path.Combine(data, "blank.png")), "image/png");
            return Answer.NotFound;
        }

        /// <summary>A JSON object kept in the state folder, or a new one.</summary>
        internal static JObject Load(string file) => File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();

        internal static void Save(string file, JObject json) => File.WriteAllText(file, json.ToString(Formatting.Indented));
    }
}
