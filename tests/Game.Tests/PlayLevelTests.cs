using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first classic level played as the host plays it: the game starts, the home screen opens the map, a tap on the
    /// first level marker loads PlayScene from the host's scene table, and drags over the pan's letters go through
    /// Input, LineDrawer and Pan to ClassicGame; the win dialog's Next loads the next level, which the saved progress
    /// keeps for the next run.
    /// </summary>
    public class PlayLevelTests : EngineTest
    {
        internal static string Letters(ClassicGame game) => string.Concat(game._pan.panLettersList.Select(l => l.letter));

        [Fact]
        public void PlayingTheFirstLevelFillsTheGridCountsTheBonusWordRefusesAWrongOneAndLoadsTheNextLevel()
        {
            DataManager data = StartToHome();
            Click("Canvas/Play");
            Click("Map/Location12/Level1");
            // The map's daily sign-in has paid its coins by now.
            int balance = data.CurrencyData.CurrentBalance;
            ClassicGame game = Object.FindObjectOfType<ClassicGame>();
            Assert.Equal("ERCA", Letters(game));

            Drag(game._pan, "CARE");
            Drag(game._pan, "ACRE");
            Drag(game._pan, "ACE");
            Drag(game._pan, "AEC");
            Engine.RunFrames(30);
            Assert.Equal(new[] { "CARE", "ACRE" }, game.GetWordList().Where(w => w.hasFind).Select(w => w.answer));
            Assert.All(game.GetWordList().Where(w => w.hasFind).SelectMany(w => w.cellList), c => Assert.Equal(c.letter, c.letterText.text));
            Assert.Equal(1, game.bonusWordCount);
            Assert.Equal(1, data.PlayerData.WordWrongTimes);

            Drag(game._pan, "RACE");
            Engine.RunFrames(150);
            Assert.True(game.IsGameFinish());
            Assert.True(game.winDialog.gameObject.activeSelf);
            // The first level's last word is its coin word: a coin for each of its cells; its words go to the score.
            Assert.Equal(balance + game.GetWordList().Last().cellList.Count, data.CurrencyData.CurrentBalance);
            Assert.Equal(data.ScoreData.All_PlayerScore.ToString(), game.winDialog.TotalText.text);

            game.winDialog.SendMessage("NextClick");
            Engine.RunFrames(60);
            ClassicGame next = Object.FindObjectOfType<ClassicGame>();
            Assert.NotSame(game, next);
            Assert.Equal("EMLT", Letters(next));

            // A new run reads the saved progress.
            Engine.Reset();
            LevelData levelData = AppFacade.Instance.AddManager<DataManager>("DataManager").LevelData;
            Assert.Equal(new[] { 0, 0, 1 }, new[] { levelData.CurrentWorld, levelData.CurrentSubWorld, levelData.CurrentLevel });
            Assert.Equal(1, levelData.UnlockedLevel);
        }

        [Fact]
        public void TheLastLevelOfASubWorldPaysItsCoinsFromTheWinDialogAndGoesBackToTheMap()
        {
            DataManager data = StartToHome();
            data.LevelData.UnlockedLevel = 11;
            Click("Canvas/Play");
            Engine.RunFrames(300);
            Click("Map/Location12/Level12");
            ClassicGame game = Object.FindObjectOfType<ClassicGame>();
            foreach (string word in new[] { "TOUR", "OUT", "ROT" }) Drag(game._pan, word);
            Engine.RunFrames(150);
            Assert.True(game.IsGameFinish());
            int balance = data.CurrencyData.CurrentBalance;

            game.winDialog.SendMessage("NextClick");
            Engine.RunFrames(120);
            Assert.Equal(balance + 25, data.CurrencyData.CurrentBalance);
            Assert.Equal(SceneDefine.MAP_SCENE, SceneManager.GetActiveScene().name);
            Assert.Equal(1, data.LevelData.UnlockedSubWorld);
        }
    }
}
