using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first daily puzzle, from the map's daily item at level 31: its guide names the butterfly's word and leaves the
    /// pan open, a wrong word is refused, the last word wins; the win dialog gives what it shows, the day's stars are
    /// saved and shown on the map, and on the next day the daily panel's play opens the next daily level.
    /// </summary>
    public class DailyTests : EngineTest
    {
        static string Letters() => string.Concat(UnityEngine.Object.FindObjectOfType<DailyGame>()._pan.panLettersList.Select(l => l.letter));

        [Fact]
        public void WinningTheFirstDailyPuzzleGivesTheRewardSavesTheDayStarsAndMovesToTheNextDailyLevel()
        {
            DataManager data = StartToHome();
            data.LevelData.UnlockedSubWorld = 2;
            Assert.Equal(Const.DailyUnlockLevel, data.LevelData.CurrentAbsUnlockLevel);
            Click("Canvas/Play");
            GameObject.Find("MapActivityCanvas").SendMessage("Go");
            Engine.RunFrames(120);
            DailyGame game = UnityEngine.Object.FindObjectOfType<DailyGame>();
            Assert.Equal("RPDOU", Letters());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<DailyWordGuide>());
            Assert.True(game._pan.lineDrawer.canControl);

            Drag(game._pan, "PROUD", 30);
            Assert.True(CPlayerPrefs.GetBool("noviceguidance_dailyword", false));
            Drag(game._pan, "RUD", 30);
            Assert.Equal(1, data.PlayerData.WordWrongTimes);
            foreach (string word in new[] { "DROP", "POUR", "PRO" }) Drag(game._pan, word, 30);
            Assert.True(game.IsGameFinish());
            Engine.RunFrames(200);

            var win = UnityEngine.Object.FindObjectOfType<DailyRewardWinDialog>();
            int balance = data.CurrencyData.CurrentBalance, hints = data.SkillData.NormalHintRemainCount;
            int count = int.Parse(win.signCountText.text.TrimStart('×'));
            bool coins = win.signCountImage.sprite == win.Sprites[0];
            EventSystem.Click(win.ButtonOk.gameObject);
            // A second tap while the dialog closes gives nothing more.
            EventSystem.Click(win.ButtonOk.gameObject);
            Assert.Equal(balance + (coins ? count : 0), data.CurrencyData.CurrentBalance);
            Assert.Equal(hints + (coins ? 0 : count), data.SkillData.NormalHintRemainCount);

            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneDefine.MAP_SCENE, 300));
            Engine.RunFrames(30);
            DateTime today = DateTime.Now;
            Assert.False(CUtils.GetTodayisnotPlayed(today.Year, today.Month, today.Day));
            Assert.Equal(3, CUtils.DailyChallengeStarts);
            Assert.All(DailySelectController.instance.todayStars.stars, star => Assert.True(star.activeSelf));
            Assert.Equal(1, data.LevelData.DailyLevelIndex);

            // Played today: the daily item opens the panel, whose play leaves it there.
            GameObject.Find("MapActivityCanvas").SendMessage("Go");
            Engine.RunFrames(60);
            Click("MapActivityCanvas/content/Play");
            Assert.Equal(SceneDefine.MAP_SCENE, SceneManager.GetActiveScene().name);
            // The next day (no stars won on it yet), the panel's play opens the next daily level, started anew.
            CPlayerPrefs.SetInt("DailyStars_" + today.Year + "_" + today.Month + "_" + today.Day, 0);
            Click("MapActivityCanvas/content/Play", 0);
            Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<DailyGame>() != null, 300));
            Engine.RunFrames(5);
            Assert.Equal("ROWNC", Letters());
            Assert.DoesNotContain(UnityEngine.Object.FindObjectOfType<DailyGame>().GetAllCells(), c => c.isShown);
        }
    }
}
