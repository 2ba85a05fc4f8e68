/*
 * Checks three jobs that depend on outside services, each set up by adding the game's managers
 * through AppFacade and advancing the engine frame by frame. A rewarded video raises the
 * watched-video count, a Facebook login follows the FB_USER_ID environment variable, and a
 * Firebase upload leaves a record under UserData for the player's id. The finally blocks undo what
 * outlives a test: plug-in events, the log handler, the environment and the login.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The jobs that rest on the ad, social-login and database services, through the game's own classes.</summary>
    public class PluginServicesTests : EngineTest
    {
        [Fact]
        public void ARewardedVideoCompletesAtOnceAndCountsTheWatchedVideo()
        {
            GD.Start();
            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            AdManager ads = AppFacade.Instance.AddManager<AdManager>("AdManager");
            // Gives the newly added managers their first frame before Init runs.
            Engine.RunFrames(1);
            try
            {
                ads.Init();
                // Read before the show so that only this video is measured; five frames then
                // follow for it to complete and be counted.
                int watched = data.PlayerData.VideoTotalShowTimes;

                ads.ShowRewardVideo(AdManager.REWARD_PiggyBank);
                Engine.RunFrames(5);

                Assert.Equal(watched + 1, data.PlayerData.VideoTotalShowTimes);
            }
            finally
            {
                // Its OnDestroy leaves the plug-in's static events, which outlive this test.
                UnityEngine.Object.DestroyImmediate(ads);
            }
        }

        [Fact]
        public void AFacebookLoginIsCancelledUnlessTheSettingNamesAUser()
        {
            var log = new List<string>();
            // Records each log line's text so the login's outcome can be checked from what is
            // logged.
            Application.LogCallback record = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += record;
            try
            {
                // Cleared first so the opening click runs with no user named and must end as a
                // cancelled login.
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                new GameObject("Managers").AddComponent<Sound>();
                var button = new GameObject("FBLogin", typeof(UnityEngine.UI.Button)).AddComponent<ButtonFBLogin>();
                Engine.RunFrames(1);

                button.OnButtonClick();
                Engine.RunFrames(1);
                Assert.False(FB.IsLoggedIn);
                Assert.Contains(log, line => line.Contains("FB User cancelled login"));

                // With a user id named, the same button now logs in, and the id shows up in the
                // log.
                Environment.SetEnvironmentVariable("FB_USER_ID", "1001");
                button.OnButtonClick();
                Engine.RunFrames(1);
                Assert.True(FB.IsLoggedIn);
                Assert.Contains(log, line => line.Contains("1001"));
            }
            finally
            {
                Application.logMessageReceived -= record;
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                // Logs out so FB.IsLoggedIn is false again for the tests that follow.
                FB.LogOut();
            }
        }

        [Fact]
        public void WatchingAnEmptyUserTableCreatesThePlayersRecord()
        {
            AppFacade.Instance.AddManager<DownLoadManager>("DownloadManager");
            AppFacade.Instance.AddManager<ResourceManager>("ResourceManager").Initialize();
            AppFacade.Instance.AddManager<DataManager>("DataManager");
            WordStockUtils.LoadResourceWordLib();
            SynchroScript.Init();
            // Firebase's dependency check answers through a task continuation, which FireBaseGragh hands back to the frame loop.
            Assert.True(SpinWait.SpinUntil(() => { Engine.Step(); return FireBaseGragh.data != null; }, 5000));

            // Runs only after the wait above has set FireBaseGragh.data; the two frames give the
            // upload time to go through.
            ReportScript.UpLoadData();
            Engine.RunFrames(2);

            string userId = AppFacade.Instance.GetDataManager().LevelData.UserId;
            // Blocks on Result for the value stored at this player's path; Exists holds only if a
            // value was written there.
            DataSnapshot stored = FireBaseGragh.data.GetReference("UserData/" + userId).GetValueAsync().Result;
            Assert.True(stored.Exists);
        }
    }
}
