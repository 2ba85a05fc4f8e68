using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop and the ads as a player meets them from the start: the shop's rows and what a purchase answers (the billing
    /// stand-in answers unpaid), the piggy bank filled by won levels, the promotions, rewarded videos, the interstitial and
    /// the banner. The device counts as online (a local server answers every request with 404). Levels are reached with
    /// the developer console's commands and won by dragging their words, as a player does.
    /// </summary>
    public class ShopTests : EngineTest
    {
        readonly List<string> log = new List<string>();
        readonly LocalServer server;
        readonly DataManager data;

        public ShopTests()
        {
            server = new LocalServer(_ => (404, new byte[0]));
            Application.logMessageReceived += OnLog;
            data = StartToHome();
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            server.Dispose();
            base.Dispose();
        }

        void OnLog(string message, string stackTrace, LogType type) { log.Add(message); }

        static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();

        static void Click(GameObject target, int frames = 60)
        {
            EventSystem.Click(target);
            Engine.RunFrames(frames);
        }

        static string ToastText => Find<Text>("Managers/messageText").text;

        /// <summary>A command typed into the developer console, which the settings panel opens.</summary>
        static void Console(string command)
        {
            StaticUI.Instance.settingPanel.ClickCommondButton();
            Engine.RunFrames(30);
            var console = Object.FindObjectOfType<ConsoleDialog>();
            console.commondText.text = command;
            console.ClickCommond();
            Engine.RunFrames(30);
        }

        /// <summary>Opens the classic map and the level at path (or stays in the level loaded), then drags each word over
        /// the wheel's letters.</summary>
        static ClassicGame Win(string level, params string[] words)
        {
            if (GameObject.Find("Canvas/Play") != null) Click(GameObject.Find("Canvas/Play"), 120);
            if (level != null) Click(GameObject.Find(level), 120);
            var game = Object.FindObjectOfType<ClassicGame>();
            foreach (string word in words) Drag(game._pan, word, 30);
            Engine.RunFrames(150);
            Assert.True(game.IsGameFinish());
            return game;
        }

        StoreDialog OpenShop()
        {
            StaticUI.Instance.settingPanel.OnClickShop();
            Engine.RunFrames(60);
            return Object.FindObjectOfType<StoreDialog>();
        }

        static GameObject Row(StoreDialog store, string name) => store.listPoolObj.First(r => r.name == name + "(Clone)");

        [Fact]
        public void TheShopListsItsPricedRowsAndACoinPackBoughtUnpaidAddsNothing()
        {
            Assert.Equal("USD", data.BusinessData.CountryCode);
            StoreDialog store = OpenShop();
            var rows = store.listPoolObj.Select(r => r.GetComponent<ShopBaseItem>()).Where(i => i != null).ToList();
            Assert.Equal(new[] { "coins_500", "coins_1500", "starter_pack", "vip_weekly" }, rows.Select(i => i.iapItem.productId));
            Assert.Equal(new[] { "$1.99", "$4.99", "$2.99", "$4.99/week" }, rows.Select(i => i.textPrice.text));
            int balance = data.CurrencyData.CurrentBalance;

            Click(rows[0].gameObject, 30);
            Assert.Equal(Language.Get("Purchase_Failed_Des7"), ToastText);
            Assert.Equal(balance, data.CurrencyData.CurrentBalance);
            Assert.True(store.closeButton.interactable);
        }

        [Fact]
        public void RemoveAdsIsBoughtUnpaidAndRestoreIsRefusedOnAndroid()
        {
            Click(Row(OpenShop(), "NoAdsItem"), 30);
            Assert.Equal(Language.Get("Purchase_Failed_Des7"), ToastText);
            Assert.False(data.PlayerData.IsRemoveAd);

            StaticUI.Instance.settingPanel.RestoreButtonClick();
            Engine.RunFrames(30);
            Assert.Contains(log, l => l.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android"));
            Assert.False(data.PlayerData.IsRemoveAd);
        }

        [Fact]
        public void TheSubscriptionRowOpensItsDialogWhoseBuyAnswersUnpaid()
        {
            Click(Row(OpenShop(), "SubscriptionItem"));
            var dialog = Object.FindObjectOfType<SubscriptionDialog>();
            Assert.Equal("3", dialog.TextSpecificHint.text);
            Click(dialog.promotionItem.gameObject, 30);
            Assert.Equal(Language.Get("Purchase_Failed_Des7"), ToastText);
            Assert.False(data.PlayerData.IsSubscription);
            Assert.True(dialog.closeButton.interactable);
        }

        [Fact]
        public void ThePiggyBankOpensFromItsBeginLevelAndFillsAsLevelsAreWon()
        {
            Console("Unlocksubworld,1");
            Console("Unlocklevel,7");
            ClassicGame game = Win("Map/Location18/Level8", "TOPIC", "POT", "COT", "PIT");
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PiggyBankAccountDialog>() != null, 300));
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PiggyBankAccountDialog>() == null, 600));
            int first = data.PiggyBankData.CurrencyBalance;
            Assert.True(data.PiggyBankData.IsActive);
            Assert.Equal(10 * data.PiggyBankData.FlowerScore, first);

            game.winDialog.SendMessage("NextClick");
            Engine.RunFrames(120);
            Win(null, "SIGHT", "THIS", "HIS", "ITS");
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PiggyBankAccountDialog>() != null, 300));
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PiggyBankAccountDialog>() == null, 600));
            int balance = data.PiggyBankData.CurrencyBalance;
            Assert.Equal(first + 10 * data.PiggyBankData.FlowerScore, balance);

            // Past the bank's adjust line it offers itself for sale; the buy answers unpaid and the bank keeps its coins.
            Engine.RunFrames(60);
            var bank = Object.FindObjectOfType<PiggyBankDialog>();
            Assert.Equal(balance.ToString(), bank.TextCurrency.text);
            Click(bank.promotionItemList[0].gameObject, 30);
            Assert.Equal(Language.Get("Purchase_Failed_Des7"), ToastText);
            Assert.Equal(balance, data.PiggyBankData.CurrencyBalance);
        }

        [Fact]
        public void PromotionsShowWhenTheirConditionsHold()
        {
            // A gift package whose dates hold: the event panel's item opens the one marked active.
            new GameObject("GiftPackageItem").AddComponent<GiftPackagePanelItem>().ClickGo();
            Engine.RunFrames(60);
            var gift = Object.FindObjectOfType<GiftPackageActivity>();
            Assert.Equal("gift_pack_2", gift.promotionItem.iapItem.productId);
            Assert.Equal("$4.99", gift.priceText.text);
            gift.CloseButton();
            Engine.RunFrames(60);

            // The limited sale starts with the first scene loaded after it; the map's button opens it.
            Click(GameObject.Find("Canvas/Play"), 120);
            Click(GameObject.Find("LimitSale/button"));
            var sale = Object.FindObjectOfType<LimitSaleDialog>();
            Assert.Equal("welcome_offer", sale.promotionItem.iapItem.productId);
            Assert.Equal("$1.99", sale.promotionItem.textPrice.text);
            sale.CloseButton();
            Engine.RunFrames(60);

            // A free player (a tag the game's server gives) past the offers' begin level, short of coins for a hint, is
            // offered the first offer of the store's order.
            data.BusinessData.PlayerTag = PlayerTagEnum.user_free.ToString();
            Console("Unlocklevel,8");
            Console("Addcoin,-190");
            Click(GameObject.Find("Map/Location12/Level6"), 120);
            Object.FindObjectOfType<ClassicGame>()._skillManager._normalHint.HintClick();
            Engine.RunFrames(60);
            var promote = Object.FindObjectsOfType<PromoteDialog>().Single(d => d.dialogType == DialogType.PromotionNormal);
            Assert.Equal("coins_500", promote.promotionItem.iapItem.productId);
            Assert.Equal(1, data.ShopData.PromotePopupTimes);
        }

        [Fact]
        public void TheShopsVideoAndTheSubworldsVideoGiveTheirCoins()
        {
            Console("Unlocklevel,11");
            int balance = data.CurrencyData.CurrentBalance;
            OpenShop().CloseButtonClick();
            Engine.RunFrames(60);
            Object.FindObjectOfType<RewardVideoDialog>().PlayBtnClick();
            Engine.RunFrames(60);
            GiftDialog gift = Object.FindObjectOfType<GiftDialog>();
            gift.Claim();
            // A close tapped while the coins fly waits for their credit.
            gift.Close();
            Engine.RunFrames(60);
            Assert.Equal(balance + 25, data.CurrencyData.CurrentBalance);

            ClassicGame game = Win("Map/Location12/Level12", "TOUR", "OUT", "ROT");
            balance = data.CurrencyData.CurrentBalance;
            game.winDialog.VideoButtonClick();
            Engine.RunFrames(60);
            Object.FindObjectOfType<WinVideoRewardDialog>().ClaimButtonClick();
            Engine.RunFrames(90);
            Assert.Equal(balance + 25, data.CurrencyData.CurrentBalance);
        }

        [Fact]
        public void AnInterstitialFollowsTheConfiguredLevelAndTheBannerShowsPastItsLevel()
        {
            Console("Unlocklevel,5");
            ClassicGame game = Win("Map/Location12/Level6", "REAL", "ALE", "EAR");
            Assert.Contains(log, l => l.Contains("banner invalid - not reach level 6/10"));
            game.winDialog.SendMessage("NextClick");
            Engine.RunFrames(60);
            Assert.Contains(log, l => l == "IronSource.showInterstitial complete: shown and closed");
            Assert.DoesNotContain(log, l => l.StartsWith("IronSource.loadBanner"));

            Console("Unlocklevel,9");
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.MAP_SCENE);
            Engine.RunFrames(120);
            Assert.Contains(log, l => l.StartsWith("IronSource.loadBanner"));
        }

        [Fact]
        public void TheThirdWrongWordOfAPlayerShortOfCoinsOffersTheWrongWordVideoWhoseRewardLands()
        {
            Console("Unlocklevel,4");
            // The butterfly catch guide, which a wrong word opens until it is done, is behind this player.
            CPlayerPrefs.SetBool("noviceguidance_catchbutterfly", true);
            Click(GameObject.Find("Canvas/Play"), 120);
            Click(GameObject.Find("Map/Location12/Level5"), 120);
            data.CurrencyData.DebitBalance(data.CurrencyData.CurrentBalance - 100);
            var game = Object.FindObjectOfType<ClassicGame>();
            string letters = string.Concat(game._pan.panLettersList.Select(l => l.letter));
            foreach (string wrong in new[] { letters.Substring(0, 2), letters.Substring(1, 2), letters.Substring(2, 2) })
            {
                Assert.Null(Object.FindObjectOfType<WrongWordRewardVideoDialog>());
                Drag(game._pan, wrong, 30);
            }
            var offer = Object.FindObjectOfType<WrongWordRewardVideoDialog>();
            Assert.NotNull(offer);

            int balance = data.CurrencyData.CurrentBalance;
            offer.PlayBtnClick();
            Engine.RunFrames(60);
            Object.FindObjectOfType<GiftDialog>()?.Claim();
            Engine.RunFrames(60);
            Assert.Equal(balance + 25, data.CurrencyData.CurrentBalance);
        }
    }
}
