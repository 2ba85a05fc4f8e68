using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The chapter map from its own start: the loading screen (AsyncLoadScene) opens SelectWorld, where MapUI lays
    /// out a ChapterPanel per chapter of Data/map; its shop (ShopUI) and, past level 5, the sale that a won level's
    /// Play On offers (SaleUI) sell the goods of Data/shop, each purchase answered unpaid; a level tap spends a heart and
    /// loads the skin's scene with the butterfly level.</summary>
    public class ChapterMapTests : EngineTest
    {
        static void Click(Component target)
        {
            EventSystem.Click(target.gameObject);
            Engine.RunFrames(30);
        }

        static void BuyDeclined(Component dialog)
        {
            int coins = GD.Coin;
            Click(GD.Seek<Button>(dialog, "BuyButton"));
            Dialog declined = null;
            Assert.True(Engine.RunUntil(() => (declined = Object.FindObjectsOfType<Dialog>().FirstOrDefault(d => d.name.StartsWith("PurchaseBadNetworkUI"))) != null, 300));
            Assert.Equal("The payment was declined.", GD.Seek<Text>(declined, "InfoText").text);
            Assert.Equal(coins, GD.Coin);
            declined.Close();
        }

        [Fact]
        public void TheChaptersOpenTheShopAndALevelWhoseWinOffersASaleAndPurchasesAnswerUnpaid()
        {
            SceneTable.RegisterAll();
            SceneManager.LoadScene("AsyncLoadScene");
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<AsyncLoadScene>() != null, 900));
            // A player who has unlocked level 6: the sales start there.
            AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel = 5;
            ChapterPanel[] chapters = null;
            Assert.True(Engine.RunUntil(() => (chapters = Object.FindObjectsOfType<ChapterPanel>()).Length == 2, 900));
            Assert.Equal(new[] { "CHAPTER 1", "CHAPTER 2" }, chapters.Select(c => c.transform.Find("UIGroup/ChapterText").GetComponent<Text>().text));

            Click(chapters[0]);
            Assert.True(chapters[0].Open);
            Click(GameObject.Find("MapUI/ShopButton").transform);
            BuyDeclined(Shown<ShopUI>().transform.Find("Content/Scroll/Items").GetChild(0));

            int hearts = GD.Heart;
            Click(chapters[0].transform.Find("Viewport/LevelGroup").GetChild(1).GetComponent<Button>());
            Assert.Equal(hearts - 1, GD.Heart);
            ButterFlyGame game = Shown<ButterFlyGame>(g => g._pan.panLettersList.Count > 0 && g._pan.lineDrawer.canControl);
            Assert.Equal("SkinScene", SceneManager.GetActiveScene().name);
            foreach (string word in AppFacade.Instance.GetDataManager().LevelData.gameLevelData.answerList)
                Drag(game._pan, word, 60);
            Shown<ButterFlyWinDialog>(w => w.playOnButtonCanvasgroup.alpha == 1).PlayOnButtonClick();
            BuyDeclined(Shown<SaleUI>());
        }
    }
}
