using System.Linq;
using Com.BDFramework.BeatyEliminate;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The map's side bar as the host joins it: its case buttons open the panels of MapSidebar.PanelPrefabList, the
    /// daily sign-in opens by itself on a new day, and the quests and event quests count what is played and pay out.
    /// </summary>
    public class MapPanelsTests : EngineTest
    {
        DataManager data;

        /// <summary>From the start to the map, where the day's sign-in opens by itself, claims day 1 and closes.</summary>
        void StartToMap()
        {
            data = StartToHome();
            Click("Canvas/Play", 90);
            Engine.RunFrames(300);
        }

        static T Row<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

        /// <summary>Plays the level on the pan, a word at a time, until it is won.</summary>
        static void WinLevel()
        {
            ClassicGame game = Object.FindObjectOfType<ClassicGame>();
            foreach (string word in game.GetWordList().Select(w => w.answer).ToList()) Drag(game._pan, word);
            Engine.RunFrames(150);
            Assert.True(game.IsGameFinish());
        }

        void BackToMap()
        {
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.MAP_SCENE);
            Engine.RunFrames(200);
        }

        [Fact]
        public void TheWorldsListShowsACardPerWorldWithItsProgress()
        {
            StartToMap();
            Click("MapSidebar/Case0", 90);
            WorldsInfoCard[] cards = Object.FindObjectsOfType<WorldsInfoCard>();
            Assert.Equal(data.WordData.wordLib.GetWorldCount(), cards.Length);
            Assert.Equal("Meadow", cards[0].worldNameText.text);
            // Level 1 of the world's 84.
            Assert.Equal("1%", cards[0].progressText.text);
        }

        [Fact]
        public void TheDailySignInClaimsDayOneOnceADay()
        {
            StartToMap();
            Assert.Equal(1, data.PlayerData.DailySignClaimCount);
            Assert.Equal(200 + 20, data.CurrencyData.CurrentBalance);
            Assert.Null(GameObject.Find("MapSidebar/SlideCase/DailySign(Clone)"));

            // Opened again the same day: day 2 waits, and a claim of it is refused.
            Click("MapSidebar/Case6", 90);
            DailySignItem day2 = Object.FindObjectsOfType<DailySignItem>().Single(d => d.dayIndex == 1);
            Assert.Equal(SignItemState.wait_claim, day2.itemState);
            // It counts down to midnight.
            System.TimeSpan left = DailySignController.GetDailySignAvalibleStartDateTime() - System.DateTime.Now;
            Assert.InRange((left - System.TimeSpan.Parse(day2.Countdown.text)).TotalSeconds, -2, 2);
            Object.FindObjectOfType<DailySignController>().OnClaimClicked(day2);
            Assert.Equal(1, data.PlayerData.DailySignClaimCount);
            Assert.Equal(220, data.CurrencyData.CurrentBalance);
        }

        [Fact]
        public void TheSeventhDayUnlocksTheMultiHintAndSpinsTheWheel()
        {
            StartToMap();
            // Six days claimed, the last one yesterday, as the console's RollBackSignDateDays leaves it.
            data.PlayerData.DailySignClaimCount = 6;
            data.PlayerData.LastDailySignClaimDate = System.DateTime.Now.AddDays(-1);
            int coins = data.CurrencyData.CurrentBalance;
            Click("MapSidebar/Case6", 90);
            Engine.RunFrames(120);
            Assert.Equal(7, data.PlayerData.DailySignClaimCount);
            Assert.Equal(coins + 140, data.CurrencyData.CurrentBalance);
            Assert.True(data.SkillData.MultiHintUnlock);

            // The multi-hint dialog closes by itself and the wheel turns; stopped, it lands on one of its awards.
            Engine.RunFrames(60);
            SkillData skills = data.SkillData;
            string Awards() => string.Join(",", data.CurrencyData.CurrentBalance, skills.SpecificHintRemainCount, skills.MultiHintRemainCount,
                skills.IsHintHalfTime(), skills.IsSpecificHintHalfTime());
            string before = Awards();
            Click("DailyGiftWheel(Clone)/BtnStop", 90);
            var wheel = Object.FindObjectOfType<DailySignGiftWheelDialog>();
            Assert.True(Engine.RunUntil(() => wheel.BtnClose.gameObject.activeSelf, 1800));
            Assert.NotEqual(before, Awards());
        }

        [Fact]
        public void AWonLevelFinishesTheDailyQuestAndTheAchievementWhichPayWhenClaimed()
        {
            StartToMap();
            Click("Map/Location12/Level1", 90);
            WinLevel();
            BackToMap();
            Click("MapSidebar/EventQuestWindow/questWindow", 90);
            int coins = data.CurrencyData.CurrentBalance;

            const string daily = "MapSidebar/SlideCase/QuestPanel(Clone)/Content/EventItem(Clone)";
            Assert.Equal("1/1", Text(daily + "/ProgressText"));
            Row<QuestPanelItem>(daily).GoClick();
            Engine.RunFrames(60);
            Assert.Equal(coins + 30, data.CurrencyData.CurrentBalance);
            Object.FindObjectOfType<ActivitysRewardDialog>().ClickClose();
            Engine.RunFrames(30);

            const string achievement = "MapSidebar/SlideCase/QuestPanel(Clone)/Content/AchivementItem(Clone)";
            Assert.Equal("1/1", Text(achievement + "/ProgressText"));
            Row<AchievementPanelItem>(achievement).GoClick();
            Engine.RunFrames(60);
            Assert.Equal(coins + 80, data.CurrencyData.CurrentBalance);
            // The chain's next achievement starts from the levels already won.
            Assert.Contains("1/20", Object.FindObjectsOfType<AchievementPanelItem>().Select(a => a.ProgressText.text));
        }

        [Fact]
        public void FoundBonusWordsCountForTheDailyQuestAndTheAchievement()
        {
            StartToMap();
            Click("Map/Location12/Level1", 90);
            ClassicGame game = Object.FindObjectOfType<ClassicGame>();
            foreach (string word in new[] { "ACE", "ARC", "ARE", "CAR", "EAR" }) Drag(game._pan, word);
            BackToMap();
            Click("MapSidebar/EventQuestWindow/questWindow", 90);

            Assert.Contains("5/5", Object.FindObjectsOfType<QuestPanelItem>().Select(q => q.ProgressText.text));
            Assert.Contains("5/10", Object.FindObjectsOfType<AchievementPanelItem>().Select(a => a.ProgressText.text));
        }

        [Fact]
        public void ATimedEventQuestIsPlayedFromItsGoButtonAndPaysWhenClaimed()
        {
            StartToMap();
            // The console unlocks level 16, from which the event quests are given out.
            var settings = MonoSingleton<StaticUI>.Instance.settingPanel;
            foreach (string command in new[] { "Unlocksubworld,1", "Unlocklevel,3" })
            {
                settings.ClickCommondButton();
                Engine.RunFrames(10);
                var console = Object.FindObjectOfType<ConsoleDialog>();
                console.commondText.text = command;
                console.ClickCommond();
                Engine.RunFrames(30);
            }
            Click("MapSidebar/EventQuestWindow/eventwindow", 1);
            // The window's parts slide aside together: the first is still on its way.
            Transform window = GameObject.Find("MapSidebar/EventQuestWindow").transform;
            Assert.InRange(window.GetChild(0).localPosition.x, 1f, 29f);
            Engine.RunFrames(89);
            const string level = "MapSidebar/SlideCase/EventPanel(Clone)/Content/EventItem(Clone)";
            Assert.Equal("0/1", Text(level + "/ProgressText"));
            // Given for a day (its CD, in minutes), counted down on the clock.
            Assert.InRange(System.TimeSpan.Parse(Text(level + "/TimeText")).TotalHours, 23.9, 24);

            Row<EventPanelItem>(level).ClickGo();
            Engine.RunFrames(150);
            Assert.Equal(16, data.LevelData.CurrentAbsLevel);
            WinLevel();
            BackToMap();
            Click("MapSidebar/EventQuestWindow/eventwindow", 90);
            Assert.Equal("1/1", Text(level + "/ProgressText"));
            int coins = data.CurrencyData.CurrentBalance;
            Row<EventPanelItem>(level).GetReward();
            Engine.RunFrames(60);
            Assert.Equal(coins + 100, data.CurrencyData.CurrentBalance);
            Assert.DoesNotContain(AppFacade.Instance.GetEventQuestManager().GetCurrentItem().Values, i => i.itemID == "event_level_1");
        }

        [Fact]
        public void FiveWonLevelsReachTheServerLevelEventsFirstTierWhosePanelPaysItOnTheMap()
        {
            StartServer();
            StartToMap();
            Click("Map/Location12/Level1", 90);
            for (int level = 1; level <= 5; level++)
            {
                WinLevel();
                Object.FindObjectOfType<WinDialog>().NextClick();
                Engine.RunFrames(120);
            }
            int coins = data.CurrencyData.CurrentBalance, hints = data.SkillData.SpecificHintRemainCount;
            BackToMap();
            Engine.RunFrames(300);

            // The tier of 5 levels: 50 coins and a hint, shown on the event's panel and its reward dialog.
            var panel = Object.FindObjectOfType<LevelPanel>();
            Assert.Equal("5LV", panel.currentProgressText.text);
            Assert.Equal(coins + 50, data.CurrencyData.CurrentBalance);
            Assert.Equal(hints + 1, data.SkillData.SpecificHintRemainCount);
            Assert.NotNull(Object.FindObjectOfType<ActivitysRewardDialog>());
        }
    }
}
