/*
 * Plays settings jobs end to end from the home screen, with clicks and sent messages. It covers
 * settings navigation between the level, map and login scenes, the language taken from an
 * environment variable, the rate dialog's gift and comment, the email gift and bonus codes, the
 * push prompt and a notification tap, buying and keeping a skin, and the links the panel opens.
 * Start optionally starts the game server, clears the skin system's static instance and brings the
 * app to the home screen. Dispose restores the process-wide settings some tests change. Online
 * results are checked through the server's request log, which is read from disk on each poll.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// From the start: the level scene's settings button, the language the device names, rating and commenting, the
    /// email gift and bonus codes, the push prompt and the answer a notification tap reveals, a skin bought and used,
    /// and the links the settings open. Online jobs run against the game-server stand-in.
    /// </summary>
    public class SettingsTests : EngineTest
    {
        /// <summary>
        /// The whole log file is read on each call, so a RunUntil condition sees requests as they
        /// are written.
        /// </summary>
        string ServerLog => File.ReadAllText(Path.Combine(dataPath, "server", "requests.log"));

        void Start(bool online = false)
        {
            // The server is started at most once per test instance, and only for online tests.
            if (online && gameServer == null) StartServer();
            // The skin system is made once a run, as an app start makes it.
            typeof(SystemManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            StartToHome();
            Engine.RunFrames(30);
        }

        /// <summary>
        /// Returns null when nothing of that type is active, so it serves both presence and absence
        /// checks.
        /// </summary>
        static T Shown<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

        static DataManager Data => AppFacade.Instance.GetDataManager();

        void OpenLevel1()
        {
            Click("Canvas/Play", 30);
            Engine.RunFrames(120);
            Click("Map/Location12/Level1", 30);
            // Waits up to 300 frames for the level scene to become active, then settles for 60
            // more frames.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneDefine.GAME_SCENE, 300));
            Engine.RunFrames(60);
        }

        /// <summary>
        /// Environment variables are process-wide, so the language variable, default language,
        /// notification id and push authentication are reset for the next test.
        /// </summary>
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
            Language.settings.defaultLangCode = "EN";
            IronSourceAgent.NotificationBackId = 0;
            IronSourceAgent.RequestPushAuthentication();
            base.Dispose();
        }

        [Fact]
        public void TheLevelScenesSettingsButtonOpensTheSettingsWhoseBackGoesToTheMapAndWhoseHomeThereGoesHome()
        {
            Start();
            OpenLevel1();
            // Opened from a level, the panel's bottom button reads BACK and leads to the map.
            Click("SettingButton/Skin_A_SettingButton", 30);
            SettingPanel panel = MonoSingleton<StaticUI>.Instance.settingPanel;
            Assert.True(panel.IsShowing());
            Assert.Equal("BACK", panel.bottomButtonText.text);
            panel.BottomButtonClick();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneDefine.MAP_SCENE, 300));

            Engine.RunFrames(60);
            Click("MapCanvas/Setting", 30);
            Assert.True(panel.IsShowing());
            // Opened from the map, the same button shows the home sprite and leads to the login
            // scene.
            Assert.Equal(panel.homeSprite, panel.bottomButtonImage.sprite);
            panel.BottomButtonClick();
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneDefine.LOGIN_SCENE, 300));
        }

        [Fact]
        public void AFrenchDeviceGetsTheFrenchTextsAndLevels()
        {
            // The variable is set before Start, so the language is read at startup.
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", "French");
            Start();
            OpenLevel1();
            Assert.Equal("Niveau 1", GameObject.Find("Game/levelName").GetComponent<Text>().text);
            Assert.Equal("EIMA", string.Concat(Shown<ClassicGame>()._pan.panLettersList.Select(l => l.letter)));
            // The player's language is stored as the integer value of LanguageConfig.France.
            Assert.Equal((int)LanguageConfig.France, Data.PlayerData.Player_Language);
        }

        [Fact]
        public void FiveStarsGiveTheRateGiftAndTwoStarsSendAComment()
        {
            Start(online: true);
            // The server's business config asks for the rate dialog that filters comments.
            Assert.True(Engine.RunUntil(() => Data.BusinessData.ConfigData?.ConfigRateDialog != null, 300));
            int balance = Data.CurrencyData.CurrentBalance;
            MonoSingleton<StaticUI>.Instance.settingPanel.OnClickRate();
            Engine.RunFrames(30);
            Click("rate(Clone)/Star5", 30);
            // A click on the fifth star switches all five toggles on.
            Assert.All(Shown<RateDialog>().toggles, t => Assert.True(t.isOn));
            Send("rate(Clone)", "OnClickRate");
            // Claim runs no frames, so the Close that follows arrives while the credit is still
            // pending.
            Send("RateGiftDialog(Clone)", "Claim", frames: 0);
            // A close tapped while the coins fly waits for their credit.
            Send("RateGiftDialog(Clone)", "Close");
            // The rate gift adds exactly 25 coins.
            Assert.Equal(balance + 25, Data.CurrencyData.CurrentBalance);

            MonoSingleton<StaticUI>.Instance.settingPanel.OnClickRate();
            Engine.RunFrames(30);
            Click("rate(Clone)/Star2", 30);
            // A click on the second star leaves only the first two toggles on.
            Assert.Equal(new[] { true, true, false, false, false }, Shown<RateDialog>().toggles.Select(t => t.isOn));
            Send("rate(Clone)", "OnClickRate");
            Shown<CommentDialog>().input.text = "Too many ads";
            Send("CommentText(Clone)", "OnClickComment");
            // The comment is checked in the server's log, where it appears as the rate and the
            // text together. Then the dialog must be gone.
            Assert.True(Engine.RunUntil(() => ServerLog.Contains("\"rate\": \"2\", \"comment\": \"Too many ads\""), 100));
            Assert.Null(Shown<CommentDialog>());
        }

        [Fact]
        public void TheEmailGiftAndAKnownCodeAddCoinsAndAnUnknownCodeShowsTheServersMessage()
        {
            Start(online: true);
            int balance = Data.CurrencyData.CurrentBalance;
            MonoSingleton<StaticUI>.Instance.settingPanel.EmailGiftClick();
            Engine.RunFrames(30);
            var gift = Shown<MailGiftDialog>();
            // Both editors get the same address before confirming.
            gift.Email1Editor.text = gift.Email2Editor.text = "player@example.com";
            Send("EmailGiftDialog(Clone)", "OnConfirm");
            Send("Gift(Clone)", "Claim");
            // Claiming the email gift adds 1000 coins.
            Assert.Equal(balance + 1000, Data.CurrencyData.CurrentBalance);

            MonoSingleton<StaticUI>.Instance.settingPanel.EmailGiftClick();
            Engine.RunFrames(30);
            Shown<MailCodeDialog>().CodeEditor.text = "NOSUCHCODE";
            Send("EmailCodeDialog(Clone)", "OnClaim");
            // The refusal text appears in the shared message text under the Managers object.
            Assert.Equal("This code is not valid.", GameObject.Find("Managers").transform.Find("messageText").GetComponent<Text>().text);
            Shown<MailCodeDialog>().CodeEditor.text = "wordfan500";
            Send("EmailCodeDialog(Clone)", "OnClaim");
            Send("Gift(Clone)", "Claim");
            // The known code adds another 500, giving 1500 over the starting balance.
            Assert.Equal(balance + 1500, Data.CurrencyData.CurrentBalance);
        }

        [Fact]
        public void WithNotificationsOffTheSignInEndAsksForThemAndANotificationTapRevealsAnAnswer()
        {
            // Push authentication is removed before Start, so the sign-in's end asks for
            // notifications.
            IronSourceAgent.RemovePushAuthentication();
            Start();
            // The map's daily sign-in claims the first day; its end asks for the notifications.
            Click("Canvas/Play", 30);
            Assert.True(Engine.RunUntil(() => GameObject.Find("PushDisAbleDialog(Clone)") != null, 600));
            // Claiming the first day sets the sign count to 1.
            Assert.Equal(1, CPlayerPrefs.GetInt("signCountKey"));
            Send("PushDisAbleDialog(Clone)", "OnDisableSureClick");
            Send("PushContinueDialog(Clone)", "OnContinueClick");
            // After the disable and continue steps the push state is 1 and no push dialog stays
            // open.
            Assert.Equal(1, AppFacade.Instance.GetAdManager().GetPushState());
            Assert.Null(Shown<PushDialog>());

            // The notification id is set before the level opens, so entering it shows the answer
            // dialog.
            IronSourceAgent.NotificationBackId = 1;
            Click("Map/Location12/Level1", 30);
            Assert.True(Engine.RunUntil(() => Shown<AnswerDialog>() != null, 300));
            Engine.RunFrames(5);
            Assert.Equal("CARE", Shown<AnswerDialog>().answerText.text);
        }

        [Fact]
        public void ASkinIsDownloadedBoughtWithCoinsUsedAndKeptAfterARestart()
        {
            Start(online: true);
            Click("Canvas/Theme", 30);
            Click("SkinPickDialog(Clone)/ContentTrans/SkinBuyItem(Clone)/SButton", 30);
            // The first click downloads skin "2", and a second click after the download opens the
            // buy dialog.
            Assert.True(Engine.RunUntil(() => Data.SkinData.IsSkinDownloaded("2"), 300));
            Engine.RunFrames(5);
            Click("SkinPickDialog(Clone)/ContentTrans/SkinBuyItem(Clone)/SButton", 30);
            // Crediting 500 coins makes the buy affordable, and the balance must then drop by
            // exactly 500.
            Data.CurrencyData.CreditBalance(500);
            int balance = Data.CurrencyData.CurrentBalance;
            Click("SkinVideoDialog(Clone)/BuyButton", 30);
            Assert.Equal(balance - 500, Data.CurrencyData.CurrentBalance);
            Assert.Equal("2", Data.SkinData.CurrentSkinName);
            // The dialog mask takes the chosen skin's blurred background name, and the item's
            // button is disabled.
            Assert.Equal("Skin02_BG_Tex_Blur", MonoSingleton<StaticUI>.Instance.dialogMask.name);
            Assert.False(GameObject.Find("SkinPickDialog(Clone)/ContentTrans/SkinBuyItem(Clone)/SButton").GetComponent<Button>().interactable);

            // The next start keeps the skin and reads its background from the bundles kept in the cache.
            Engine.Reset();
            Start();
            Assert.True(Engine.RunUntil(() => MonoSingleton<StaticUI>.Instance.dialogMask?.name == "Skin02_BG_Tex_Blur", 100));
            Assert.Equal("2", Data.SkinData.CurrentSkinName);
        }

        [Fact]
        public void TheSettingsOpenThePrivacyPolicyAndTheFeedbackMail()
        {
            Start();
            var opened = new System.Collections.Generic.List<string>();
            // Substring(21) removes the prefix, which is 21 characters long.
            Application.LogCallback log = (message, stack, type) => { if (message.StartsWith("Application.OpenURL: ")) opened.Add(message.Substring(21)); };
            Application.logMessageReceived += log;
            SettingPanel panel = MonoSingleton<StaticUI>.Instance.settingPanel;
            panel.OnClickEmail();
            panel.PrivacyPolicyClick();
            Engine.RunFrames(30);
            Send("PrivacyPolicyDialog(Clone)", "OnClickLink");
            // The handler is detached before the asserts, so a failing assertion does not leave it
            // attached.
            Application.logMessageReceived -= log;
            // The mail link is opened first and the privacy link second, matching the call order.
            Assert.StartsWith("mailto:", opened[0]);
            Assert.Equal("https://privacy.example/policy", opened[1]);
        }
    }
}
