/*
 * Drives classic levels from the first scene through the UI, as a player would. Each test reaches
 * home with StartToHome, adjusts saved data such as coins or the unlocked level, and opens a level
 * marker on Location12 of the map. It then acts through clicks, drags, key presses and messages,
 * and reads results from DataManager, the scene objects or the server's request log. The
 * dictionary tests call StartServer before StartToHome, so GAME_SERVER_URL is set before any
 * request. Letters comes from PlayLevelTests through the static using.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game.Tests.PlayLevelTests;

namespace Game.Tests
{
    /// <summary>
    /// The jobs around a classic level, each from the start as the host plays it: the hard level that the shipped
    /// difficulty config swaps in, the bonus reward doubled by a video, the hints and what each costs, the dictionary
    /// of a found word, help and the back key, and the developer console.
    /// </summary>
    public class LevelJobsTests : EngineTest
    {
        /// <summary>
        /// Clicks Play and then the marker, with Click's default of 120 frames each, and returns
        /// whatever ClassicGame is in the scene by then, or null if none loaded.
        /// </summary>
        static ClassicGame OpenLevel(string marker)
        {
            Click("Canvas/Play");
            Click("Map/Location12/" + marker);
            return UnityEngine.Object.FindObjectOfType<ClassicGame>();
        }

        /// <summary>
        /// Only one frame follows the click, against Click's 120, so several taps can run in a loop
        /// and be checked one by one.
        /// </summary>
        static void Tap(GameObject target)
        {
            EventSystem.Click(target);
            Engine.RunFrames(1);
        }

        [Fact]
        public void APlayerWithTheConfiguredCoinsGetsTheHardLevel()
        {
            DataManager data = StartToHome();
            // Credits the difference, so the balance is exactly 1000 whatever it started at.
            data.CurrencyData.CreditBalance(1000 - data.CurrencyData.CurrentBalance);

            ClassicGame game = OpenLevel("Level1");

            // The hard level's letters are in play instead of the normal level's.
            Assert.Equal("ECRTA", Letters(game));
            Assert.True(data.LevelData.IsDynamicLevel);
            Assert.Equal(LevelData.LevelType.Hard, data.LevelData.CurrentLevelType);
        }

        [Fact]
        public void TheBonusRewardIsDoubledByAVideoAndTheHelpListsTheFoundBonusWords()
        {
            DataManager data = StartToHome();
            data.LevelData.ButterFlyUnLockedLevel = 3; // rewarded videos begin at GD.Level 4
            ClassicGame game = OpenLevel("Level1");
            // Dragging these five words opens the extra-word box checked below.
            foreach (string word in new[] { "ACE", "ARC", "ARE", "CAR", "EAR" }) Drag(game._pan, word);
            ExtraWordBox box = game._extraWord.extraWordBox;
            Engine.RunFrames(60);
            Assert.True(box.gameObject.activeSelf);
            int balance = data.CurrencyData.CurrentBalance;

            // A close tapped while the video is out does not pay the reward a second time.
            EventSystem.Click(box.watchButton.gameObject);
            box.Close();
            Engine.RunFrames(150);

            Assert.False(box.gameObject.activeSelf);
            // The balance rises by exactly twice bonus_reward: once doubled by the video, with
            // nothing more from the Close tapped during it.
            Assert.Equal(balance + 2 * GD.Config("bonus_reward"), data.CurrencyData.CurrentBalance);
            Assert.False(DialogController.instance.IsDialogShowing());
            Assert.Null(game.transform.parent);

            StaticUI.Instance.settingPanel.ClickSelectHowToPlay();
            Engine.RunFrames(30);
            UnityEngine.Object.FindObjectOfType<SelectHowToPlay>().OpenBonusWorldDialog();
            Engine.RunFrames(30);
            ExtraWordDialog list = UnityEngine.Object.FindObjectOfType<ExtraWordDialog>();
            // Only active word entries count, and their order must match the order in which the
            // words were found.
            Assert.Equal(new[] { "ACE", "ARC", "ARE", "CAR", "EAR" },
                list.WordAreaRect.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<UnityEngine.UI.Text>().text));
        }

        [Fact]
        public void EachHintIsPaidByAChargeThenByCoinsAtTheItemPriceEvenOnSaleAndShuffleIsFree()
        {
            DataManager data = StartToHome();
            // One charge of each hint, 500 coins, and level 1 unlocked so that the Level2 marker
            // opens.
            data.SkillData.AddNormalHintCount(1);
            data.SkillData.AddSpecificHintCount(1);
            data.SkillData.AddMultiHintCount(1);
            data.CurrencyData.CreditBalance(500);
            data.LevelData.UnlockedLevel = 1;
            ClassicGame game = OpenLevel("Level2");
            SkillManager skills = game._skillManager;
            int balance = data.CurrencyData.CurrentBalance;
            Func<int> shown = () => game.GetAllCells().Count(c => c.isShown);

            string letters = Letters(game);
            // A shuffle can give the same order back, so it is tapped up to five times until the
            // letters differ; the coins do not change.
            for (int i = 0; i < 5 && Letters(game) == letters; i++) Tap(GameObject.Find("Game/_ShuffleSkill/Skin_C_Shuffle"));
            Assert.NotEqual(letters, Letters(game));
            Assert.Equal(balance, data.CurrencyData.CurrentBalance);

            // The specific hint's pick is a tap on a hidden cell.
            foreach (int price in new[] { 0, 100 })
            {
                Tap(skills._specificHint.hintButton.gameObject);
                Cell hidden = game.GetAllCells().First(c => !c.isShown);
                Tap(hidden.gameObject);
                Assert.True(hidden.isShown);
                // The first pass uses the charge, at price 0; the second has no charge left and
                // costs 100 coins.
                Assert.Equal(balance -= price, data.CurrencyData.CurrentBalance);
                Engine.RunFrames(30);
            }
            Assert.Equal(0, data.SkillData.SpecificHintRemainCount);

            Tap(skills._normalHint.hintButton.gameObject);
            // The normal hint spends its charge at no coin cost.
            Assert.Equal(0, data.SkillData.NormalHintRemainCount);
            Assert.Equal(balance, data.CurrencyData.CurrentBalance);
            // With the half-price marker showing, the next normal hint still costs the full item
            // price from GD.ItemConfig.
            data.SkillData.AddHintHalfTime(1);
            Engine.RunFrames(30);
            Assert.True(skills._normalHint._hintHalfComp.hintHalfObject.activeSelf);
            int before = shown();
            Tap(skills._normalHint.hintButton.gameObject);
            Assert.Equal(balance -= GD.ItemConfig(30201).item_price, data.CurrencyData.CurrentBalance);
            // A paid normal hint reveals one more cell.
            Assert.Equal(before + 1, shown());

            foreach (int price in new[] { 0, GD.ItemConfig(30401).item_price })
            {
                // The charge is used first, then the item price from the config.
                Tap(skills._multiHint.hintButton.gameObject);
                Assert.Equal(balance -= price, data.CurrencyData.CurrentBalance);
            }
            Assert.Equal(0, data.SkillData.MultiHintRemainCount);
        }

        [Fact]
        public void ATapOnAFoundWordAsksTheServerStandInAndShowsTheDefinition()
        {
            StartServer();
            StartToHome();
            ClassicGame game = OpenLevel("Level1");
            Drag(game._pan, "CARE");
            Engine.RunFrames(60);

            // Taps the second cell of the found word CARE.
            Tap(game.GetWordList().First(w => w.answer == "CARE").cellList[1].gameObject);

            DictionaryDialog dialog = UnityEngine.Object.FindObjectOfType<DictionaryDialog>();
            Assert.Equal("CARE", dialog.titleText.text);
            UnityEngine.UI.Text definition = dialog.mainPage.content.GetChild(0).GetComponent<UnityEngine.UI.Text>();
            // Each poll steps the engine, so the frames that deliver the server's reply keep
            // running during the wait.
            Assert.True(SpinWait.SpinUntil(() => { Engine.Step(); return definition.text.Contains("1.(verb)to feel concern"); }, 5000));

            // A reply without data, as an error answers, shows the apology.
            dialog.gameObject.SendMessage("OnSuccess", "{\"Code\":500}");
            // A reply with no data replaces the definition with text that starts with a newline
            // and Sorry.
            Assert.StartsWith("\nSorry", definition.text);
        }

        [Fact]
        public void TheDictionaryRequestCarriesAWordOfNonAsciiLettersWhole()
        {
            StartServer();
            StartToHome();

            DictionaryDialog dialog = GD.ShowDialog<DictionaryDialog>("Game/DictionaryDialog");
            // Two words with index 0 first; the log check below expects both in one word
            // parameter, joined by a comma, with É unchanged.
            dialog.SetWords(new[] { "CAFÉ", "CARE" }, 0);

            string log = Path.Combine(dataPath, "server", "requests.log");
            // The server writes requests.log under the server folder in the test's data path.
            Assert.True(SpinWait.SpinUntil(() => { Engine.Step(); return File.Exists(log) && File.ReadAllText(log).Contains("searchvs"); }, 5000));
            Assert.Contains("&word=CAFÉ,CARE", File.ReadAllText(log));

            // A swipe to the left turns to the next word, whose title shows.
            Engine.RunFrames(30);
            // A drag from x 400 through 300 to 0 is a leftward swipe, which turns to page 2 of 2.
            EventSystem.Drag(dialog.mainPage.gameObject, new Vector2(400, 0), new Vector2(300, 0), new Vector2(0, 0));
            Assert.Equal("CARE", dialog.titleText.text);
            Assert.Equal("2/2", dialog.pageText.text);
        }

        [Fact]
        public void TheBackKeyClosesTheHelpDialogsOneByOneAndThenQuitsFromHome()
        {
            StartToHome();
            StaticUI.Instance.settingPanel.ClickSelectHowToPlay();
            Engine.RunFrames(30);
            UnityEngine.Object.FindObjectOfType<SelectHowToPlay>().OpenHowToPlayDialog();
            Engine.RunFrames(30);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<HowToPlayDialog>());

            // Escape closes only the top dialog, which leaves SelectHowToPlay open.
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(30);
            Assert.Null(UnityEngine.Object.FindObjectOfType<HowToPlayDialog>());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SelectHowToPlay>());
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(30);
            Assert.False(DialogController.instance.IsDialogShowing());
            // With no dialog open, the next Escape requests quit.
            Assert.False(Engine.QuitRequested);

            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(2);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ConsoleCommandsTakeEffectAndAMalformedOneLeavesTheGameRunning()
        {
            DataManager data = StartToHome();
            Func<string, ConsoleDialog> command = text =>
            {
                // Opens the console only if none is found, so later commands reuse the one already
                // open.
                if (UnityEngine.Object.FindObjectOfType<ConsoleDialog>() == null) StaticUI.Instance.settingPanel.ClickCommondButton();
                Engine.RunFrames(10);
                ConsoleDialog console = UnityEngine.Object.FindObjectOfType<ConsoleDialog>();
                console.commondText.text = text;
                console.ClickCommond();
                Engine.RunFrames(30);
                return console;
            };
            int balance = data.CurrencyData.CurrentBalance;

            command("Addcoin,100");
            command("AddNormalHintCount,2");
            // A non-number argument keeps the console open, and the balance ends only 100 above
            // its start.
            ConsoleDialog open = command("Addcoin,lots");
            // An unknown command changes no asserted value and leaves the game running.
            command("NoSuchCommand");

            Assert.Equal(balance + 100, data.CurrencyData.CurrentBalance);
            Assert.Equal(2, data.SkillData.NormalHintRemainCount);
            Assert.True(open.gameObject.activeInHierarchy);
            Assert.False(Engine.QuitRequested);
        }
    }
}
