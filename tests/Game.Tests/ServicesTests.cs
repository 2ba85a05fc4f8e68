/*
 * Tests the app services that other jobs build on, each driven by Engine.RunFrames. The AppFacade
 * registry hands out managers by name, returns the same instance when a name is added again, and
 * keeps it across a scene load. TimersManager and Timer.Schedule fire after game time, and they
 * are cleared by delegate or dropped when their owner is destroyed. KeyEventManager passes the
 * back key down by priority until a listener consumes it. BusinessData raises an event when the
 * player tag changes and saves the tag, and RewardVideoStateManager puts a location into cooldown
 * after its reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The app's own services that the jobs rest on: the manager registry, timers, the back key and ad cooldowns.</summary>
    public class ServicesTests : EngineTest
    {
        [Fact]
        public void AManagerIsFoundByItsNameAndOutlivesASceneLoad()
        {
            // Registering the scene gives LoadScene a target whose build only creates a root
            // object.
            Scenes.Register("Next", () => new GameObject("SceneRoot"));
            Assert.Null(AppFacade.Instance.GetManager<KeyEventManager>("KeyEventManager"));

            KeyEventManager added = AppFacade.Instance.AddManager<KeyEventManager>("KeyEventManager");
            Assert.Same(added, AppFacade.Instance.GetKeyEventManager());
            // Adding under a name already registered returns the existing manager, not a second
            // one.
            Assert.Same(added, AppFacade.Instance.AddManager<KeyEventManager>("KeyEventManager"));

            SceneManager.LoadScene("Next");
            Engine.RunFrames(2);
            // Unity's overloaded != also counts a destroyed object as null, which a plain
            // reference check would miss.
            Assert.True(AppFacade.Instance.GetKeyEventManager() != null);
            Assert.Same(added, AppFacade.Instance.GetKeyEventManager());
        }

        [Fact]
        public void TimersFireAfterTheirGameTimeAndLoopUntilCleared()
        {
            var owner = new GameObject("Owner").AddComponent<GlobalGameValue>();
            int once = 0, ticks = 0;
            // The delegate is kept in a variable so ClearTimer receives the very instance that was
            // scheduled.
            System.Action tick = () => ticks++;
            TimersManager.SetTimer(owner, 2f, () => once++);
            TimersManager.SetLoopableTimer(owner, 1f, tick);

            // The counts imply 30 frames per game second. After 55 frames the 1-second loop has
            // fired once (at 30) and the 2-second timer not yet (at 60). After 65 frames both have
            // passed 60.
            Engine.RunFrames(55);
            Assert.Equal(0, once);
            Assert.Equal(1, ticks);

            Engine.RunFrames(10);
            Assert.Equal(1, once);
            Assert.Equal(2, ticks);

            // The 90 frames that follow span three loop periods, and the tick count must not move.
            TimersManager.ClearTimer(tick);
            Engine.RunFrames(90);
            Assert.Equal(1, once);
            Assert.Equal(2, ticks);
        }

        [Fact]
        public void ATimerOfADestroyedOwnerNeverFires()
        {
            var owner = new GameObject("Owner").AddComponent<GlobalGameValue>();
            int timerCalls = 0, scheduleCalls = 0;
            TimersManager.SetTimer(owner, 1f, () => timerCalls++);
            Timer.Schedule(owner, 1f, () => scheduleCalls++);

            // The owner is destroyed before 1 second has passed, and 60 frames reach that point,
            // yet neither call runs.
            Object.Destroy(owner.gameObject);
            Engine.RunFrames(60);

            Assert.Equal(0, timerCalls);
            Assert.Equal(0, scheduleCalls);
        }

        [Fact]
        public void TheBackKeyGoesToTheHighestPriorityFirstAndStopsWhenConsumed()
        {
            var keys = AppFacade.Instance.AddManager<KeyEventManager>("KeyEventManager");
            var heard = new List<string>();
            // The order is hppp, then higher, then normal. A listener returning true stops the
            // key, and one returning false passes it on.
            keys.AddBackPressListener(KeyEventManager.Priority.normal, () => { heard.Add("map"); return true; });
            System.Func<bool> dialog = () => { heard.Add("dialog"); return true; };
            keys.AddBackPressListener(KeyEventManager.Priority.hppp, dialog);
            keys.AddBackPressListener(KeyEventManager.Priority.higher, () => { heard.Add("hint"); return false; });

            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Assert.Equal(new[] { "dialog" }, heard);

            // Once the consuming listener is removed, the hint listener returns false and the key
            // reaches the map listener. The list keeps the first press's entry.
            keys.RemoveBackPressListener(KeyEventManager.Priority.hppp, dialog);
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Assert.Equal(new[] { "dialog", "hint", "map" }, heard);
        }

        [Fact]
        public void AChangedPlayerTagIsAnnouncedOnceAndKeptForTheNextLaunch()
        {
            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            var heard = new List<string>();
            // The event is static, so the same delegate must be unsubscribed in finally or it
            // outlives the test.
            System.Action<string> onChange = heard.Add;
            BusinessData.PlayerTagChangedEvent += onChange;
            try
            {
                Assert.Equal("campaign", data.BusinessData.PlayerTag);
                data.BusinessData.PlayerTag = "user_free";
                // Setting the same tag again raises no second event.
                data.BusinessData.PlayerTag = "user_free";
                Assert.Equal(new[] { "user_free" }, heard);

                // A fresh BusinessData reads the tag back after Initilize, so the change was saved
                // beyond the first object.
                var nextLaunch = new BusinessData();
                nextLaunch.Initilize();
                Assert.Equal("user_free", nextLaunch.PlayerTag);
            }
            finally
            {
                BusinessData.PlayerTagChangedEvent -= onChange;
            }
        }

        [Fact]
        public void ARewardedVideoNamesItsLocationAndPutsItIntoCooldown()
        {
            var videos = new RewardVideoStateManager();
            string rewardedFor = null;
            videos.OnRewardedVideoAdRewardedEvent += (name, placement) => rewardedFor = name;
            videos.OnStart();
            try
            {
                IronSourceAgent.InitRewardVideo();
                Assert.True(videos.IsLocationAvalible("shop", 30));

                // ShowRewardVideo records the location, and the agent's show then produces the
                // reward event naming it.
                videos.ShowRewardVideo("shop");
                IronSourceAgent.ShowRewardBasedVideo();
                Engine.RunFrames(2);

                Assert.Equal("shop", rewardedFor);
                // The cooldown is per location: "game" stays available while "shop" waits.
                Assert.False(videos.IsLocationAvalible("shop", 30));
                Assert.True(videos.IsLocationAvalible("game", 30));
                // 31 × 30 frames is 31 seconds at 30 per second, just past the 30-second window.
                Engine.RunFrames(31 * 30);
                Assert.True(videos.IsLocationAvalible("shop", 30));
            }
            finally
            {
                videos.OnDestroy();
            }
        }
    }
}
