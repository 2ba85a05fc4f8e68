using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>The jobs that rest on the game's servers, started from the first scene against the server stand-in:
    /// the remote config and the player tag, the reports and crash reports, the word-list report, the downloads and their
    /// caches, the return after a long absence; and the tools on scenes of their own: the word check and the
    /// UIWarpContent list.</summary>
    public class ConfigReportsDownloadsTests : EngineTest
    {
        string RequestsLog
        {
            get
            {
                // An empty string when no request has been logged yet, so Contains is false and
                // Count is 0 until the first request.
                string file = Path.Combine(dataPath, "server", "requests.log");
                return File.Exists(file) ? File.ReadAllText(file) : "";
            }
        }

        /// <summary>
        /// Regex.Escape makes the text match literally, so dots, question marks and slashes in a
        /// path count as themselves; occurrences are counted without overlap.
        /// </summary>
        int Count(string text) => Regex.Matches(RequestsLog, Regex.Escape(text)).Count;

        void StartOnline()
        {
            // The server is started before the game so that the start's own requests reach it.
            StartServer();
            StartToHome();
        }

        /// <summary>Types a command into the developer console, as the settings panel opens it, and runs it.</summary>
        static void Console(string command)
        {
            DialogController.instance.ShowDialog(DialogType.ConsoleDialog);
            // Two frames let the dialog appear before it is looked up; thirty after the command
            // give its effects time to land.
            Engine.RunFrames(2);
            var console = Object.FindObjectOfType<ConsoleDialog>();
            console.commondText.text = command;
            console.ClickCommond();
            Engine.RunFrames(30);
        }

        public override void Dispose()
        {
            // The field is static, so a tag set through the console would outlive this test
            // instance.
            ConsoleDialog.targetTag = string.Empty;
            base.Dispose();
        }

        [Fact]
        public void TheStartAppliesTheServersConfigsAndTheConsolesTagSwitchesTheConfig()
        {
            StartOnline();
            DataManager data = AppFacade.Instance.GetDataManager();
            Assert.True(Engine.RunUntil(() => data.BusinessData.RequestTextState == RequestState.RequestSuccess, 300));
            Assert.Equal("campaign", data.BusinessData.ConfigData.GetCurrentUserConfig().ConfigName);
            Assert.Equal("2", data.BusinessData.EconomicGroupAB);
            Assert.Equal(0.8f, data.IapEncryptData.GetHard(2, 1));

            // Tag 1 switches the player tag, and with it the current config, to user_free.
            Console("Tag,1");
            Assert.Equal("user_free", data.BusinessData.PlayerTag);
            Assert.Equal("user_free", data.BusinessData.ConfigData.GetCurrentUserConfig().ConfigName);
        }

        [Fact]
        public void TheReportsAndACrashReportReachTheServer()
        {
            StartOnline();
            // The argument is not a number, so the command fails with a FormatException, whose
            // crash report is posted to insertunitylog.
            Console("AddNormalHintCount,x");
            Assert.True(Engine.RunUntil(() => RequestsLog.Contains("POST /words/insertunitylog") && RequestsLog.Contains("FormatException"), 300));
            Assert.Contains("POST / ", RequestsLog);
            Assert.Contains("POST /words/insertbq/", RequestsLog);
            Assert.Contains("POST /wordput/insert/wordGarden", RequestsLog);
        }

        [Fact]
        public void WinningTheFirstLevelReportsItsWordListWithItsLetters()
        {
            StartOnline();
            Click("Canvas/Play");
            Click("Map/Location12/Level1");
            Pan pan = Object.FindObjectOfType<ClassicGame>()._pan;
            foreach (string word in new[] { "CARE", "ACRE", "ACE", "RACE" })
            {
                pan.CheckWord(word);
                Engine.RunFrames(30);
            }
            Assert.True(Engine.RunUntil(() => RequestsLog.Contains("POST /words/insertwordlist"), 300));
            // The words are listed in the order they were found, with the level's letters as ERCA.
            Assert.Contains("\"wordN\": \"CARE,ACRE,ACE,RACE\"", RequestsLog);
            Assert.Contains("\"word\": \"ERCA\"", RequestsLog);
        }

        [Fact]
        public void TheWordCheckPostsEachAnswerOfTheShippedLibraryToThisMachine()
        {
            // Answers 200 with an empty body on any path; using disposes it at the end of the
            // test.
            using var checker = new LocalServer(path => (200, new byte[0]));
            SceneTable.RegisterAll();
            SceneManager.LoadScene("CheckWord");
            // The first level's answers, each with the level's letters, in the order the posts arrive.
            string[] posts = new[] { "RACE", "CARE", "ACRE" }
                .Select(w => "POST /word/thinkphp_5.0.11/public/index.php/test/Wordchecks/wordcheck word=" + w + "&error=False&belongs=ERCA").ToArray();
            // The lock keeps requests from being added to the list while it is searched.
            Assert.True(Engine.RunUntil(() => { lock (checker.requests) return posts.All(checker.requests.Contains); }, 300));
        }

        [Fact]
        public void TheStartDownloadsBackgroundsAndTheSkinBundleManifestAndTheNextStartReadsTheCache()
        {
            StartOnline();
            DataManager data = AppFacade.Instance.GetDataManager();
            Assert.True(Engine.RunUntil(() => data.PlayerData.Downloadbackground, 300));
            Assert.All(new[] { "1_1.png", "1_2_b.png", "2_2_b.png" }, f => Assert.True(File.Exists(Path.Combine(dataPath, f))));
            SkinSystem skins = SystemManager.Instance().FindModule<SkinSystem>();
            skins.InitConfigManifest();
            // The skin bundle's url and manifest version must be in Caching, as
            // LoadFromCacheOrDownload keeps them.
            Assert.True(Engine.RunUntil(() => skins.ResouresManifest != null && Caching.IsVersionCached("http://files.example/skin/android/skin/skin", (int)skins.ResouresManifest.Version), 300));

            gameServer.Dispose();
            gameServer = null;
            Engine.Reset();
            // Without GAME_SERVER_URL every request fails as offline, so the second start must
            // read what the first one kept.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            SceneTable.RegisterAll();
            SceneManager.LoadScene(SceneDefine.LOADIND_SCENE);
            // Offline, the purchase parameters come from the copy the first start kept (the shipped ones have no pack 2).
            Assert.True(Engine.RunUntil(() => AppFacade.Instance.GetDataManager()?.IapEncryptData.GetHard(2, 1) == 0.8f, 900));
        }

        [Fact]
        public void AShortAbsenceReportsItAndOneOverTwoHoursReloadsTheConfigs()
        {
            StartOnline();
            // Losing focus posts an out report; the config counts are taken after it, so only the
            // return can raise them.
            Engine.Broadcast("OnApplicationFocus", false);
            Assert.True(Engine.RunUntil(() => RequestsLog.Contains("\"type\":\"out\""), 300));
            int ads = Count("configName=AdsConfig"), activities = Count("configName=ActivityConfig");
            var reset = Object.FindObjectOfType<AppResetDataManager>();
            // Moves the private time of leaving back three hours, past the two-hour limit, without
            // waiting.
            typeof(AppResetDataManager).GetField("playergoHomeDateTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reset, DateTime.Now.AddHours(-3));
            FirstSceneController home = Object.FindObjectOfType<FirstSceneController>();

            Engine.Broadcast("OnApplicationFocus", true);
            Assert.True(Engine.RunUntil(() => Count("configName=AdsConfig") > ads && Count("configName=ActivityConfig") > activities, 300));
            // A different FirstSceneController instance shows that the home scene was loaded
            // again.
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<FirstSceneController>() != home, 300));
        }

        [Fact]
        public void TheTestMainListShowsItsRowsAndInsertsAndDeletesOne()
        {
            SceneTable.RegisterAll();
            SceneManager.LoadScene("TestMain");
            Engine.RunFrames(2);
            // Rows are named by a two-digit index under content.
            Text Row(int i) => GameObject.Find("TestMain/UIWarpContent/content/" + i.ToString("00") + "/Text").GetComponent<Text>();
            Assert.StartsWith("i:20_N:测试:", Row(20).text);
            // Keeps row 4's text without its index prefix, to follow that row as inserts and
            // deletes shift it.
            string fourth = Row(4).text.Substring("i:4".Length);

            Click("TestMain/UIWarpContent/content/01/Add", 1);
            // Add on row 1 inserts a row at 2 and pushes the old row 4 to 5; Sub on row 3 then
            // removes a row and brings it back to 4.
            Assert.StartsWith("i:2_N:Insert", Row(2).text);
            Assert.Equal("i:5" + fourth, Row(5).text);

            Click("TestMain/UIWarpContent/content/03/Sub", 1);
            Assert.Equal("i:4" + fourth, Row(4).text);
        }
    }
}
