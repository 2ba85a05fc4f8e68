/*
 * Drives the game's Facebook features end to end, frame by frame, against a per-test Firebase JSON
 * file that both the server and the game read. The constructor starts the server on that file and
 * sets environment variables for the database path and a fixed player and friend id; Dispose
 * clears them. Each test seeds the file before StartToHome, then logs in and moves through the UI
 * by GameObject paths and SendMessage. It then asserts on both the shown text and what the file
 * holds afterwards. The last test resets the engine and swaps GAME_DATA_PATH to act as a second
 * install of the same user.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Facebook side from the start, against the game-server stand-in and a Firebase database file shared as one
    /// Firebase project is: the login and its gifts, the friends rank, coin gifts and the inbox, sharing, the weekly
    /// global rank and the save sync between two devices of one Facebook user.
    /// </summary>
    public class SocialTests : EngineTest
    {
        /// <summary>
        /// The friend list variable holds only Friend, so every friends rank in these tests has
        /// exactly two rows: the friend and the player.
        /// </summary>
        const string Me = "1001", Friend = "1002";
        readonly string firebase;

        public SocialTests()
        {
            // dataPath comes from EngineTest, so each test gets its own file under its own data
            // folder.
            firebase = Path.Combine(dataPath, "firebase.json");
            StartServer(firebase);
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE", firebase);
            Environment.SetEnvironmentVariable("FB_USER_ID", Me);
            Environment.SetEnvironmentVariable("FB_FRIEND_IDS", Friend);
        }

        public override void Dispose()
        {
            // Setting a variable to null removes it from the process, so a later test does not
            // start already pointed at this file or these ids.
            base.Dispose();
            foreach (string setting in new[] { "FIREBASE_DATABASE", "FB_USER_ID", "FB_FRIEND_IDS" })
                Environment.SetEnvironmentVariable(setting, null);
        }

        /// <summary>
        /// A property rather than a field, so it resolves the current DataManager again after
        /// Engine.Reset swaps the app.
        /// </summary>
        static DataManager Data => AppFacade.Instance.GetDataManager();

        /// <summary>The settings panel's Facebook button, until the player's profile is read.</summary>
        static void Login()
        {
            GameObject.Find("StaticUI/settingPanel").SendMessage("OnClickFaceBook");
            // RunUntil returns false if the profile id never arrives within its budget of 300,
            // which fails the test here rather than later.
            Assert.True(Engine.RunUntil(() => Data.FireBaseData.FBUserID == Me, 300));
            // The extra frames let the dialogs that follow login appear; the first test looks up
            // FBLoginGift straight after this call.
            Engine.RunFrames(60);
        }

        /// <summary>The next message the game toasts.</summary>
        static string Toasted()
        {
            // Waits only for the toast object to exist, then reads its text at once.
            Assert.True(Engine.RunUntil(() => GameObject.Find("Managers/messageText") != null, 60));
            return Text("Managers/messageText");
        }

        static void ToMap()
        {
            // The day's sign-in opens by itself and closes once it is claimed.
            Click("Canvas/Play", 400);
        }

        const string Ranks = "MapActivityCanvas/GlobalRankPanel(Clone)";
        /// <summary>
        /// The trailing slash lets a row index and child name be appended directly, as in Friends +
        /// "00/_name".
        /// </summary>
        const string Friends = Ranks + "/LocalFriendsPanel(Clone)/warpContent/content/";

        /// <summary>The weekly rank panel of the map, on its friends tab (GlobalRankPanel.ClickGlobleRank).</summary>
        static void OpenFriendsRank()
        {
            ToMap();
            Send("MapActivityCanvas", "ShowRankPanel");
            // Both the tab click and the direct ClickGlobleRank call are sent.
            EventSystem.Click(GameObject.Find(Ranks + "/Friends"));
            Send(Ranks, "ClickGlobleRank", true);
        }

        /// <summary>A friend's progress as his device keeps it in the shared Firebase data.</summary>
        void FriendPlayed(int score) =>
            File.WriteAllText(firebase, new JObject { ["androidUserInfo"] = new JObject { [Friend] = new JObject { ["score"] = score.ToString() } } }.ToString());

        /// <summary>The first level won with its words (see PlayLevelTests) and its Next (which syncs the save), then home.</summary>
        static void WinFirstLevel()
        {
            ToMap();
            Click("Map/Location12/Level1");
            // The pan is taken from the game as first found; the game is looked up again after the
            // drags to check its finished state.
            Pan pan = UnityEngine.Object.FindObjectOfType<ClassicGame>()._pan;
            foreach (string word in new[] { "CARE", "ACRE", "RACE" }) Drag(pan, word);
            Engine.RunFrames(150);
            ClassicGame game = UnityEngine.Object.FindObjectOfType<ClassicGame>();
            Assert.True(game.IsGameFinish());
            // NextClick is what syncs the save; the frames after it give the sync time before the
            // login scene is loaded directly.
            game.winDialog.SendMessage("NextClick");
            Engine.RunFrames(120);
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.LOGIN_SCENE);
            Engine.RunFrames(120);
        }

        [Fact]
        public void TheFirstFacebookLoginGivesItsCoinsAndTheLoginGiftDialogOnce()
        {
            StartToHome();
            int balance = Data.CurrencyData.CurrentBalance;
            Login();
            GiftDialog gift = GameObject.Find("FBLoginGift(Clone)").GetComponent<GiftDialog>();
            // Two separate grants: fb_coin is added on login itself, and the dialog's own coin
            // only when it is claimed.
            Assert.Equal(Data.SourceData.FacebookLoginCoin, gift.dialogData.coin);
            Assert.Equal(balance + GD.Config("fb_coin"), Data.CurrencyData.CurrentBalance);
            gift.Claim();
            Engine.RunFrames(60);
            // For example, a balance of 100 with fb_coin 50 and a login coin of 30 must read 180
            // here.
            Assert.Equal(balance + GD.Config("fb_coin") + Data.SourceData.FacebookLoginCoin, Data.CurrencyData.CurrentBalance);

            // Out and in again: neither gift comes twice.
            GameObject.Find("StaticUI/settingPanel").SendMessage("OnClickFaceBook");
            // The message just above logs out; this call logs in again.
            Login();
            Assert.Null(GameObject.Find("FBLoginGift(Clone)"));
            Assert.Equal(balance + GD.Config("fb_coin") + Data.SourceData.FacebookLoginCoin, Data.CurrencyData.CurrentBalance);
        }

        [Fact]
        public void TheFriendsRankListsTheFacebookFriendsWithTheScoresTheyKeepInFirebase()
        {
            // Written before StartToHome so the friend's score is in the file from the start.
            FriendPlayed(40);
            StartToHome();
            Login();
            OpenFriendsRank();
            // Rows run by score, highest first: the friend's 40 ranks 1 and the player's 0 ranks
            // 2, each named "User " plus the id.
            Assert.Equal(new[] { "1", "User " + Friend, "40", "2", "User " + Me, "0" },
                new[] { "00/_rankNum", "00/_name", "00/_score", "01/_rankNum", "01/_name", "01/_score" }.Select(p => Text(Friends + p)));
        }

        [Fact]
        public void TheSideBarsFriendsRankListsEveryFriendAndThePlayer()
        {
            FriendPlayed(40);
            StartToHome();
            Login();
            ToMap();
            Click("MapSidebar/Case1");
            // The sidebar cards follow the same order as the rank panel, friend first.
            Assert.Equal(new[] { "User " + Friend, "User " + Me }, GameObject.Find("MapSidebar/SlideCase/RankPanel(Clone)/friendsInfoTrans").transform
                .Cast<Transform>().Select(card => card.GetComponent<RankInfoCard>()._name.text));
        }

        [Fact]
        public void ACoinGiftSentToAFriendLandsInHisGiftsInFirebase()
        {
            FriendPlayed(40);
            StartToHome();
            Login();
            OpenFriendsRank();
            Assert.Equal("User " + Friend, Text(Friends + "00/_name"));
            // Row 00 is the friend, as the line above checks, so the coin goes to him rather than
            // to the player.
            Send(Friends + "00", "SendCoin", null, 1);
            Assert.Equal("Send Successful", Toasted());
            // The first gift to a friend is stored under androidGift, his id, then key "0".
            JToken gift = JObject.Parse(File.ReadAllText(firebase))["androidGift"][Friend]["0"];
            Assert.Equal(new[] { Me, "User " + Me, "1" }, new[] { "fromfbid", "fromfbName", "type" }.Select(k => (string)gift[k]));
        }

        [Fact]
        public void AFriendsGiftClaimedFromTheInboxAddsItsCoins()
        {
            // One coin gift of type "1" from the friend, already waiting for the player before the
            // game starts.
            File.WriteAllText(firebase, new JObject { ["androidGift"] = new JObject { [Me] = new JObject { ["0"] = new JObject
                { ["id"] = "g1", ["title"] = "gift", ["type"] = "1", ["fromfbid"] = Friend, ["fromfbName"] = "User " + Friend } } } }.ToString());
            StartToHome();
            Login();
            ToMap();
            // Panel 2 of the sidebar is the inbox, which lists the seeded gift as a GiftItem row.
            Send("MapSidebar", "ShowPanel", 2);
            const string row = "MapSidebar/SlideCase/InboxPanel(Clone)/ContenTransform/GiftItem(Clone)";
            Assert.Equal("User " + Friend, Text(row + "/NameText"));
            int balance = Data.CurrencyData.CurrentBalance;
            Send(row, "ClickClaim");
            // The row's claim opens a Gift dialog; the coins are added only by that dialog's
            // Claim.
            Send("Gift(Clone)", "Claim");
            Assert.Equal(balance + int.Parse(Data.SourceData.FileInit.FaceBookSendCoin), Data.CurrencyData.CurrentBalance);
            // The claimed gift was the player's only one, so the whole androidGift node is gone
            // from the file.
            Assert.Null(JObject.Parse(File.ReadAllText(firebase))["androidGift"]);
        }

        [Fact]
        public void ThePlayersRowOfTheFriendsRankSharesHisRankOnFacebook()
        {
            FriendPlayed(40);
            StartToHome();
            Login();
            OpenFriendsRank();
            // Row 01 is the player's own row, where the same SendCoin handler opens the share
            // dialog instead of sending coins.
            Send(Friends + "01", "SendCoin");
            Assert.Equal("2", Text("ShareRankDialog(Clone)/rankText"));
            Send("ShareRankDialog(Clone)", "ShareRank", null, 1);
            Assert.Equal("Share Success", Toasted());
            // Sharing uploads exactly one PNG into the firebase-storage folder under the test's
            // data folder.
            Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "firebase-storage"), "*.png", SearchOption.AllDirectories));
        }

        [Fact]
        public void TheWeeklyGlobalRankAfterALevelWinListsTheScoreThePlayerUploaded()
        {
            // No login here, so the global rank holds only the player, ranked 1 with the temporary
            // name and the total score.
            StartToHome();
            WinFirstLevel();
            ToMap();
            Send("MapActivityCanvas", "ShowRankPanel");
            const string row = Ranks + "/GloFriendsPanel(Clone)/warpContent/content/00/";
            Assert.Equal(new[] { "1", Data.RankData.TempName, Data.ScoreData.All_PlayerScore.ToString() },
                new[] { "RankText", "name", "score" }.Select(p => Text(row + p)));
            Assert.Equal(Language.Get("Common_Text_MyRank") + ": 1", Text(Ranks + "/GloFriendsPanel(Clone)/myRankText"));
        }

        [Fact]
        public void ASecondDeviceOfTheFacebookUserIsOfferedTheCloudSaveAndPlaysOnFromItsLevel()
        {
            StartToHome();
            Login();
            WinFirstLevel();
            // The level's sync found its own earlier save, not a further one: no choice offered.
            Assert.Null(GameObject.Find("TipSyncDataChooseDialog(Clone)"));

            // The second device: a new data folder, the same Facebook user.
            Engine.Reset();
            // A sibling folder of the first device's data, deleted in the finally block whatever
            // the outcome.
            string device2 = dataPath + "-2";
            Directory.CreateDirectory(device2);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", device2);
            DataSyncManager.DeviceId = IronSourceAgent.GetDeviceId(); // the id this process keeps is the first device's
            try
            {
                StartToHome();
                Login();
                // After the first device won level 1 its cloud save is at level 2, while the fresh
                // install is still at level 1.
                Assert.Equal(new[] { "2", "1" }, new[] { "WebLevel", "LocalLevel" }.Select(t => Text("ChooseSyncDataDialog(Clone)/" + t)));
                Send("ChooseSyncDataDialog(Clone)", "OnChooseOnlineData");
                Send("ChooseSyncDataTipDialog(Clone)", "OnConfirm");
                ToMap();
                // Level 2 opens only because the cloud save was chosen and confirmed.
                Click("Map/Location12/Level2");
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<ClassicGame>());
                Assert.Equal(1, Data.LevelData.CurrentLevel);
            }
            finally
            {
                // A reset before deleting the folder, so the next test does not start on the
                // second device's state.
                Engine.Reset();
                Directory.Delete(device2, true);
            }
        }
    }
}
