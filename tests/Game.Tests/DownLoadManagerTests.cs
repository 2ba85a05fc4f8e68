/*
 * Checks where DownLoadManager's requests go, given the GAME_SERVER_URL that EngineTest clears
 * before each test. With it unset, a request fails at once with a host-resolution error. With a
 * LocalServer running, the request reaches it with its path and query kept. Each test makes a
 * fresh manager, starts one request with a success and an error callback, and runs engine frames
 * until one of them has fired. A bundle fetched through GetAssetBundleOrCache must load again
 * after its server is disposed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's downloads (DownLoadManager) on the stand-in's web path: offline without GAME_SERVER_URL,
    /// else sent to that server with the code's path and query; bundles kept in Unity's cache.</summary>
    public class DownLoadManagerTests : EngineTest
    {
        /// <summary>
        /// A new GameObject on each call, so no manager is shared between requests or tests.
        /// </summary>
        DownLoadManager Manager() => new GameObject("DownLoadManager").AddComponent<DownLoadManager>();

        [Fact]
        public void WithoutAServerAPostFailsAtOnceAsOffline()
        {
            string error = null, text = null;
            Manager().PostForm("http://api.example/api/wordMania/initConfig", new WWWForm(), (t, h) => text = t, e => error = e);

            // RunUntil returns false unless the error arrives within a limit of 5, far shorter
            // than the 300 used where a server answers.
            Assert.True(Engine.RunUntil(() => error != null, 5));
            Assert.Equal("Cannot resolve destination host", error);
            Assert.Null(text);
        }

        [Fact]
        public void APostReachesTheConfiguredServerWithItsPathQueryAndFields()
        {
            using var server = new LocalServer(path => (200, Encoding.UTF8.GetBytes("{\"ok\":1}")));
            var form = new WWWForm();
            // JSON with quotes, a colon, braces and a space. The expected body below has these
            // percent-encoded and the space turned into a plus.
            form.AddField("row", "{\"a\":\"b c\"}");
            form.AddField("type", 1);
            string text = null, error = null;
            // The URL's host is not the server's; only the path and query are checked to arrive
            // unchanged.
            Manager().PostForm("https://api.example/api/wordMania/initConfig?v=2", form, (t, h) => text = t, e => error = e);

            Assert.True(Engine.RunUntil(() => text != null || error != null, 300));
            Assert.Null(error);
            Assert.Equal("{\"ok\":1}", text);
            // The server's list is locked while read here. Each entry is the method, the path with
            // its query, then the body, with fields in the order they were added.
            lock (server.requests) Assert.Contains("POST /api/wordMania/initConfig?v=2 row=%7B%22a%22%3A%22b+c%22%7D&type=1", server.requests);
        }

        [Fact]
        public void AServerErrorGoesToTheErrorCallback()
        {
            // Every path answers status 500 with the body boom.
            using var server = new LocalServer(path => (500, Encoding.UTF8.GetBytes("boom")));
            string text = null, error = null;
            Manager().GetString("http://api.example/rank/list", (t, h) => text = t, e => error = e);

            Assert.True(Engine.RunUntil(() => text != null || error != null, 300));
            Assert.Null(text);
            // The error text begins with the status code, and the success callback is not called.
            Assert.StartsWith("500", error);
        }

        [Fact]
        public void ABundleKeptInTheCacheLoadsWhenTheServerIsGone()
        {
            const string url = "http://gamefiles.example/skins/autumn.unity3d";
            // A zip built in memory with one entry, theme.json, is served as the bundle's bytes;
            // the test later loads it as the TextAsset theme.
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var entry = new StreamWriter(archive.CreateEntry("theme.json").Open())) entry.Write("{\"name\":\"autumn\"}");
            AssetBundle first = null, second = null;
            string error = null;
            using (var server = new LocalServer(path => (200, zip.ToArray())))
            {
                Manager().GetAssetBundleOrCache(url, 3, b => first = b, e => error = e);
                // This wait is inside the using block, so the server is still up for the first
                // fetch.
                Assert.True(Engine.RunUntil(() => first != null || error != null, 300));
            }
            Assert.Null(error);
            Assert.Equal("{\"name\":\"autumn\"}", first.LoadAsset<TextAsset>("theme").text);

            // The server is disposed by now. This second call, with the same URL and the same 3,
            // can succeed only from what the first fetch kept in the cache.
            Manager().GetAssetBundleOrCache(url, 3, b => second = b, e => error = e);
            Assert.True(Engine.RunUntil(() => second != null || error != null, 300));
            Assert.Null(error);
            Assert.Equal("{\"name\":\"autumn\"}", second.LoadAsset<TextAsset>("theme").text);
        }
    }
}
