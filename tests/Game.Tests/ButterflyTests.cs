using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The butterfly mode as the host plays it, for a player who has reached classic level 31 (two butterfly
    /// sub-worlds open): the classic map's entry opens the butterfly map, whose level buttons start the butterfly
    /// levels; wins advance the map and open its gift boxes, losses sell moves and lead back to the map's retry;
    /// the lives are spent, regenerated and bought.
    /// </summary>
    public class ButterflyTests : EngineTest
    {
        DataManager data;

        static void Drag(string word, int frames) => Drag(UnityEngine.Object.FindObjectOfType<ButterFlyGame>()._pan, word, frames);

        /// <summary>Starts the game at classic level 31, as the start computes the open butterfly sub-worlds from the
        /// classic progress, and enters the butterfly map through the classic map's unlock guide and entry, with the
        /// butterfly progress that saved sets.</summary>
        void EnterButterflyMap(Action<LevelData> saved = null)
        {
            data = StartToHome();
            data.LevelData.UnlockedSubWorld = 2;
            data.ButterflyData.CheckToUnlockSubworld();
            saved?.Invoke(data.LevelData);
            Click("Canvas/Play", 120);
            Click("MapCanvas/ButterflyUnlockGuide/OK", 60);
            Click("MapCanvas/ButterflyEnterBtn/Button", 300);
            Assert.Equal(PreloadDefine.MAP_BUTTERFLY_SCENE, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheEntryShowsTheOpenSubworldsAndTheMapPagesThemUpToTheComingSoonTip()
        {
            EnterButterflyMap();
            Assert.Equal(2, UnityEngine.Object.FindObjectOfType<ButterflyMapNewController>().pageView.PageCount);
            Assert.Equal("1 /2", Text("ButterflyMap/subworldText"));
            // Level 1 unlocks as the butterfly lands, and its start dialog opens.
            Assert.Equal(Language.Get("Common_Text_Level") + " 1-1", Text("ButterflyMap/taldaNorDialog/title"));

            Send("ButterflyMap/taldaNorDialog", "CloseButton", null, 30);
            Click("ButterflyMap/nextBtn", 30);
            Assert.Equal("2 /2", Text("ButterflyMap/subworldText"));
            Click("ButterflyMap/nextBtn", 30);
            Assert.NotNull(GameObject.Find("ButterflyMap/ButterflyWaitNewLevelsDialog"));
        }

        [Fact]
        public void WinningTheLastLevelOfASubworldOpensItsGiftBoxOnTheMapWhichThenTurnsToTheNextPage()
        {
            // A player who has won the first two levels: the map opens on the third, the level of the fly-in guide.
            EnterButterflyMap(levels =>
            {
                levels.ButterflyCurrentLevel = 1;
                levels.UnlockButterflyNewLevel();
                levels.ButterFlyUnLockedLevel = 2;
            });
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            Drag("REACH", 200);
            // Its butterflies caught, new ones fly in and the guide tells of them; play goes on after its "got it".
            Send("LevelMaster/CatchGuide(Clone)", "FlyInGuideGotItFunc", null, 1);
            Drag("RACE", 200);
            Drag("HARE", 200);
            Drag("ACRE", 450);
            Assert.True(UnityEngine.Object.FindObjectOfType<ButterFlyGame>().winDialog.activeSelf);
            Assert.Equal(3, data.LevelData.GetButterflyUnlockLevel(0));

            Send("Game/winDialog", "CloseButtonClick", null, 150);
            Click("Canvas/Play", 150);
            Click("MapCanvas/ButterflyEnterBtn/Button", 300);
            Assert.Equal("50", Text("ButterflyMap/giftBoxDialog/GiftContainerTwo1/IconNum(Clone)/countText"));
            int coins = data.CurrencyData.CurrentBalance;
            // A second tap while the dialog closes pays nothing more.
            Click("ButterflyMap/giftBoxDialog/Claim", 0);
            Click("ButterflyMap/giftBoxDialog/Claim", 200);
            Assert.Equal(coins + 50, data.CurrencyData.CurrentBalance);
            Assert.Equal(0, data.LevelData.GetButterflyClaimBox(0));
            Assert.Equal("2 /2", Text("ButterflyMap/subworldText"));

            // Winning the level again does not open the claimed box again, and the map still pages on.
            Click("ButterflyMap/prevBtn", 30);
            Click("ButterflyMap/pageView/content/SubWorld3(Clone)/Level3", 60);
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            foreach (string word in new[] { "REACH", "RACE", "HARE", "ACRE" }) Drag(word, 200);
            Send("Game/winDialog", "CloseButtonClick", null, 150);
            // The day's sign-in, held back by the butterfly guide before, opens on the map and claims itself.
            Click("Canvas/Play", 450);
            Click("MapCanvas/ButterflyEnterBtn/Button", 300);
            Assert.Null(GameObject.Find("ButterflyMap/giftBoxDialog"));
            Assert.NotNull(GameObject.Find("ButterflyMap/nextBtn"));
        }

        [Fact]
        public void PlayOnAfterAWinPlaysTheNextLevelByItsOwnWordsAndItsWinOpensTheOneAfter()
        {
            // A player who has won the first level: the map opens on the second.
            EnterButterflyMap(levels =>
            {
                levels.UnlockButterflyNewLevel();
                levels.ButterFlyUnLockedLevel = 1;
            });
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            foreach (string word in data.LevelData.gameLevelData.answerList) Drag(word, 60);
            Shown<ButterFlyWinDialog>(w => w.playOnButtonCanvasgroup.alpha == 1).PlayOnButtonClick();
            ButterFlyGame game = Shown<ButterFlyGame>(g => !g.winDialog.activeSelf && g._pan.lineDrawer.canControl);
            Engine.RunFrames(300);

            // Level 1-3, on cells the last level showed: its first word alone does not win it.
            Drag("REACH", 200);
            Send("LevelMaster/CatchGuide(Clone)", "FlyInGuideGotItFunc", null, 1);
            Assert.False(game.winDialog.activeSelf);
            foreach (string word in new[] { "RACE", "HARE", "ACRE" }) Drag(word, 200);
            Engine.RunFrames(250);
            Assert.True(game.winDialog.activeSelf);
            Assert.Equal(3, data.LevelData.GetButterflyUnlockLevel(0));
        }

        [Fact]
        public void TheFirstLevelsGuidedWordsCatchItsButterfliesToTheTargetAndTheWinUnlocksTheNextLevel()
        {
            EnterButterflyMap();
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            ButterFlyGame game = UnityEngine.Object.FindObjectOfType<ButterFlyGame>();
            Drag("FLAME", 200);
            Assert.Equal(5, game.catchedCount);
            // The guide's next word is the second answer: the first one counts as found once its butterflies are caught.
            Send("LevelMaster/CatchGuide(Clone)", "GotItFunc", null, 1);
            Assert.Equal("MALE", game._pan.GetFixedAnswer());
            Drag("MALE", 450);

            Assert.Equal(8, game.catchedCount);
            Assert.True(game.winDialog.activeSelf);
            Assert.Equal(LevelData.ButterflyModeQuitType.Win, data.LevelData.butterflyModeQuitType);
            Assert.Equal(1, data.LevelData.GetButterflyUnlockLevel(0));
        }

        [Fact]
        public void ALevelOutOfMovesSellsMovesForCoinsAndGivingUpLeadsToTheMapsRetry()
        {
            // A player who has won the first sub-world and two levels of the second: the map opens on its third.
            EnterButterflyMap(levels =>
            {
                levels.SetButterflyUnlockLevel(0, 3);
                levels.SetButterflyUnlockLevel(1, 2);
                levels.ButterFlyUnLockedLevel = 5;
            });
            Assert.Equal(Language.Get("Common_Text_Level") + " 2-3", Text("ButterflyMap/taldaNorDialog/title"));
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            // Past the guides' levels, the level opens with the shop's offer.
            Send("PromotionNormal(Clone)", "ClickClose", null, 30);
            ButterFlyGame game = UnityEngine.Object.FindObjectOfType<ButterFlyGame>();
            // Three moves: the last word, after the one that catches the level's butterflies, leaves none.
            Drag("SEAT", 200);
            Drag("STEAM", 200);
            Drag("EAST", 200);
            Assert.True(game.failDialog.gameObject.activeSelf);
            Assert.Equal(LevelData.ButterflyModeQuitType.Lose, data.LevelData.butterflyModeQuitType);

            int coins = data.CurrencyData.CurrentBalance;
            Send("Game/failDialog", "GoOnButtonClick", null, 200);
            Assert.Equal(coins - GD.Config("buy_move"), data.CurrencyData.CurrentBalance);
            Assert.Equal(GD.Config("add_move"), game.moves);

            Click("Game/Back", 30);
            Send("Game/GiveUpDialog", "YesButtonClick", null, 300);
            Assert.Equal(PreloadDefine.MAP_BUTTERFLY_SCENE, SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("ButterflyMap/gameRetryDialog/PartGiveUp"));
        }

        [Fact]
        public void LivesAreSpentOnALevelRegeneratedOnceTheirTimeHasPassedAndBoughtWithCoins()
        {
            EnterButterflyMap();
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            Assert.Equal(4, data.PlayerData.LifeCount);
            Assert.Equal("4", Text("Life/lifeCountText"));

            // Back on the map and playing again below full hearts keeps the running heart timer.
            DateTime spent = DateTime.Now - TimeSpan.FromMinutes(1);
            data.PlayerData.RecoveryLifeStartTime = spent;
            Send("StaticUI/settingPanel", "BottomButtonClick", null, 400);
            Click("ButterflyMap/pageView/content/SubWorld3(Clone)/Level1", 60);
            Click("ButterflyMap/taldaNorDialog/Play", 300);
            Assert.Equal(3, data.PlayerData.LifeCount);
            Assert.InRange(data.PlayerData.RecoveryLifeStartTime, spent, spent.AddSeconds(1));

            // A heart takes heart_time minutes: the device clock read as that long after the life was spent.
            data.PlayerData.RecoveryLifeStartTime = DateTime.Now - TimeSpan.FromMinutes(2 * GD.Config("heart_time"));
            Engine.RunFrames(31);
            Assert.Equal(5, data.PlayerData.LifeCount);
            Assert.Equal("MAX", Text("Life/timeDisplay"));

            data.PlayerData.LifeCount = 0;
            Click("Life/BuyLifeButton", 30);
            int coins = data.CurrencyData.CurrentBalance;
            Send("LifeBuyDialog(Clone)", "BuyLife", null, 60);
            Assert.Equal(5, data.PlayerData.LifeCount);
            Assert.Equal(coins - GD.Config("buy_heart"), data.CurrencyData.CurrentBalance);
        }
    }
}
