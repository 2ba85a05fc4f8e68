using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Halloween event against the game-server stand-in: the map's event item opens the event map, whose
    /// level buttons start the event's levels, each for an event life; a won level moves the event on, the third and
    /// fifth open the turn's reward boxes, with no lives left a level tap offers lives for coins, and a given-up level
    /// goes back to the event map, which starts the turn again.</summary>
    public class HalloweenTests : EngineTest
    {
        DataManager data;

        /// <summary>From the start to the event map, its first-time guide closed; the butterfly tutorials (levels 1, 3
        /// and 4) are behind this player.</summary>
        void StartToEventMap()
        {
            StartServer();
            data = StartToHome();
            foreach (string guide in new[] { "catchbutterfly", "flyinbutterfly", "shuffleandhint" })
                UPlayerPrefs.SetBool("noviceguidance_" + guide, true);
            Click("Canvas/Play", 400);
            EventSystem.Click(GameObject.Find("MapSidebar/EventQuestWindow/eventwindow"));
            Shown<OnLineHalloweenItem>().SendMessage("PlayClick");
            HalloweenMapController map = Shown<HalloweenMapController>();
            Engine.RunFrames(90);
            map.closeBoxGuide();
            map.closeLoseGuide();
        }

        /// <summary>Plays the event's next level from its start dialog.</summary>
        ButterFlyGame PlayLevel()
        {
            Shown<HalloweenStartDialog>().OnPlayClick();
            return Shown<ButterFlyGame>(g => g._pan.panLettersList.Count > 0 && g._pan.lineDrawer.canControl);
        }

        void WinLevel()
        {
            ButterFlyGame game = PlayLevel();
            foreach (string word in data.LevelData.gameLevelData.answerList)
                Drag(game._pan, word, 60);
            Shown<ButterFlyWinDialog>(w => w.playOnButtonCanvasgroup.alpha == 1).CloseButtonClick();
        }

        [Fact]
        public void ATurnWinsItsLevelsOpensItsRewardBoxesAndBuysLivesBackWhenTheyRunOut()
        {
            StartToEventMap();
            int coins = data.CurrencyData.CurrentBalance;
            for (int level = 0; level < 5; level++)
            {
                WinLevel();
                Assert.Equal(4 - level, data.PlayerData.HalloweenLifeCount);
                Assert.Equal(level + 1, data.BigActivitysdata.localHalloweenData.playedLevel);
                if (level == 2 || level == 4)
                {
                    HalloweenRewardDialog box = Shown<HalloweenRewardDialog>();
                    Engine.RunFrames(90);
                    box.closeReward();
                    // A second close while the box hides pays nothing more.
                    int paid = data.CurrencyData.CurrentBalance;
                    box.closeReward();
                    Assert.Equal(paid, data.CurrencyData.CurrentBalance);
                    Assert.True(paid > coins);
                }
            }
            Shown<HalloweenNextTurnDialog>().PlayOnButtonClick();
            Shown<HalloweenBuyLifeDialog>().BuyLife();
            Assert.Equal(GD.Config("heart_full"), data.PlayerData.HalloweenLifeCount);
            Assert.Equal(1, data.BigActivitysdata.localHalloweenData.turn);
        }

        [Fact]
        public void GivingUpAnEventLevelGoesBackToTheEventMapWhichStartsTheTurnAgain()
        {
            StartToEventMap();
            WinLevel();
            Assert.Equal(1, data.BigActivitysdata.localHalloweenData.playedLevel);

            PlayLevel();
            Click("Game/Back", 30);
            Send("Game/GiveUpDialog", "YesButtonClick", null, 300);
            Shown<HalloweenMapController>();
            Engine.RunFrames(200);

            Assert.Equal(PreloadDefine.COMMON_HALLOWEEN_MAP, SceneManager.GetActiveScene().name);
            Assert.Equal(0, data.BigActivitysdata.localHalloweenData.playedLevel);
            Assert.Equal(LevelData.ButterflyModeQuitType.None, data.BigActivitysdata.halloweenType);
        }
    }
}
