using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Halloween event against the game-server stand-in: the map's event item opens the event map, whose
    /// level buttons start the event's levels, each for an event life; a won level moves the event on, the third and
    /// fifth open the turn's reward boxes, and with no lives left a level tap offers lives for coins.</summary>
    public class HalloweenTests : EngineTest
    {
        [Fact]
        public void ATurnWinsItsLevelsOpensItsRewardBoxesAndBuysLivesBackWhenTheyRunOut()
        {
            StartServer();
            DataManager data = StartToHome();
            // The butterfly tutorials (levels 1, 3 and 4) are behind this player.
            foreach (string guide in new[] { "catchbutterfly", "flyinbutterfly", "shuffleandhint" })
                UPlayerPrefs.SetBool("noviceguidance_" + guide, true);
            Click("Canvas/Play", 400);
            EventSystem.Click(GameObject.Find("MapSidebar/EventQuestWindow/eventwindow"));
            Shown<OnLineHalloweenItem>().SendMessage("PlayClick");
            HalloweenMapController map = Shown<HalloweenMapController>();
            Engine.RunFrames(90);
            map.closeBoxGuide();
            map.closeLoseGuide();

            int coins = data.CurrencyData.CurrentBalance;
            for (int level = 0; level < 5; level++)
            {
                Shown<HalloweenTaldaNorDialog>().OnPlayClick();
                Assert.Equal(4 - level, data.PlayerData.HalloweenLifeCount);
                ButterFlyGame game = Shown<ButterFlyGame>(g => g._pan.panLettersList.Count > 0 && g._pan.lineDrawer.canControl);
                foreach (string word in data.LevelData.gameLevelData.answerList)
                    Drag(game._pan, word, 60);
                Shown<ButterFlyWinDialog>(w => w.playOnButtonCanvasgroup.alpha == 1).CloseButtonClick();
                Assert.Equal(level + 1, data.BigActivitysdata.localHalloweenData.playedLevel);
                if (level == 2 || level == 4)
                {
                    HalloweenRewardDialog box = Shown<HalloweenRewardDialog>();
                    Engine.RunFrames(90);
                    box.closeReward();
                    Assert.True(data.CurrencyData.CurrentBalance > coins);
                }
            }
            Shown<HalloweenNextTurnDialog>().PlayOnButtonClick();
            Shown<HalloweenBuyLifeDialog>().BuyLife();
            Assert.Equal(GD.Config("heart_full"), data.PlayerData.HalloweenLifeCount);
            Assert.Equal(1, data.BigActivitysdata.localHalloweenData.turn);
        }
    }
}
