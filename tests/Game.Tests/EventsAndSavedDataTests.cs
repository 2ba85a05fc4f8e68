/*
 * Covers the static event bus, and prefs values and files within a run and across a simulated
 * restart. Restart points GAME_DATA_PATH at a fresh empty folder and touches PlayerPrefs. It then
 * points the variable back and resets the engine, so the test's own folder is read again on next
 * use. The prefs tests write through one of CPlayerPrefs, UPlayerPrefs and CryptoPlayerPrefsX and
 * read back through another, showing the three share one store. The last test checks that DES text
 * round-trips only under the right key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using EventUtil;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The event bus, the saved values that outlive a run, and the DES encoding of level data and sync.</summary>
    public class EventsAndSavedDataTests : EngineTest
    {
        /// <summary>Reads the prefs file again, as a new run of the game on the same data folder does.</summary>
        void Restart()
        {
            // A unique temp folder, so the prefs loaded from it hold none of the test's keys.
            string other = Path.Combine(Path.GetTempPath(), "game-tests-other-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", other);
            // Any prefs access will do; its result is unused, and only the switch to the other
            // folder matters.
            PlayerPrefs.HasKey("any");
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            // The reset comes after the path is restored, so the next prefs access reads the
            // test's folder from disk.
            Engine.Reset();
            // A failed delete of the temp folder is ignored.
            try { Directory.Delete(other, true); } catch (IOException) { }
        }

        [Fact]
        public void AnEventReachesTheListenersOfItsFormUntilTheyAreRemoved()
        {
            int plain = 0;
            bool? shown = null;
            Action onPlain = () => plain++;
            Action<bool> onShown = v => shown = v;
            EventDispatcher.AddEventListener(GlobalEvents.RedDot, onPlain);
            // Both listeners are on RedDot, one with no argument and one taking a bool; the bus
            // keeps them apart by that form.
            EventDispatcher.AddEventListener<bool>(GlobalEvents.RedDot, onShown);

            // A trigger carrying a bool reaches only the bool listener, so plain stays 0.
            EventDispatcher.TriggerEvent(GlobalEvents.RedDot, true);
            Assert.Equal(0, plain);
            Assert.True(shown);
            EventDispatcher.TriggerEvent(GlobalEvents.RedDot);
            Assert.Equal(1, plain);
            // A different event reaches neither listener.
            EventDispatcher.TriggerEvent(GlobalEvents.ReflashTips);
            Assert.Equal(1, plain);

            EventDispatcher.RemoveEventListener(GlobalEvents.RedDot, onPlain);
            EventDispatcher.RemoveEventListener<bool>(GlobalEvents.RedDot, onShown);
            EventDispatcher.TriggerEvent(GlobalEvents.RedDot);
            // After removal neither listener fires: plain stays 1 and shown keeps true even though
            // false was sent.
            EventDispatcher.TriggerEvent(GlobalEvents.RedDot, false);
            Assert.Equal(1, plain);
            Assert.True(shown);
        }

        [Fact]
        public void SavedValuesSurviveARestartEncryptedOrNot()
        {
            // useRijndael sets encryption for the writes that follow. plain_count is stored
            // unencrypted and the later values encrypted.
            CPlayerPrefs.useRijndael(false);
            CPlayerPrefs.SetInt("plain_count", 7);
            CPlayerPrefs.useRijndael(true);
            CPlayerPrefs.SetInt("normalhint_remain_count", 12);
            CPlayerPrefs.SetLong("refreshDailyQuestTime", 638000000000000000L);
            CryptoPlayerPrefsX.SetStringArray("level_progress", new[] { "110", "2" });
            UPlayerPrefs.SetDate("SYLARIO_UserLayer_FirstTime", new DateTime(2020, 5, 6, 7, 8, 9));
            UPlayerPrefs.SetObject("prop", new System.Collections.Generic.Dictionary<string, int> { { "hint", 3 } });
            CPlayerPrefs.Save();
            // The saved file must not show 110 in clear, which shows the array was written
            // encrypted.
            string file = File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.json"));
            Assert.DoesNotContain("110", file);

            Restart();
            // Encryption is off for these reads, yet the values written encrypted still come back.
            CPlayerPrefs.useRijndael(false);
            Assert.Equal(7, CPlayerPrefs.GetInt("plain_count", 0));
            Assert.Equal(12, UPlayerPrefs.GetInt("normalhint_remain_count", 0));
            Assert.Equal(638000000000000000L, CPlayerPrefs.GetLong("refreshDailyQuestTime"));
            Assert.Equal(new[] { "110", "2" }, CryptoPlayerPrefsX.GetStringArray("level_progress"));
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), UPlayerPrefs.GetDate("SYLARIO_UserLayer_FirstTime", DateTime.MinValue));
            Assert.Equal(3, UPlayerPrefs.GetObject("prop", new System.Collections.Generic.Dictionary<string, int>())["hint"]);

            // One store under three names: a key deleted through UPlayerPrefs is gone for the others.
            UPlayerPrefs.DeleteKey("level_progress");
            // A deleted array reads back as empty, not null.
            Assert.Empty(CryptoPlayerPrefsX.GetStringArray("level_progress"));
            // An unset bool returns the default passed in.
            Assert.False(CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false));
            CPlayerPrefs.SetBool("noviceguidance_catchbutterfly", true);
            Assert.True(UPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false));
        }

        [Fact]
        public void AFileSavedInTheBackgroundIsLoadedInTheNextRun()
        {
            // The call returns before the write is done, so SpinWait polls HasFile for up to 5000
            // ms.
            UPlayerPrefs.SaveStringInFileAnsy("{\"data\":\"butterfly config\"}", "butterflyconfig.json");
            Assert.True(SpinWait.SpinUntil(() => UPlayerPrefs.HasFile("butterflyconfig.json"), 5000));

            Restart();
            string content = "unset";
            var loaded = new ManualResetEventSlim();
            // The callback may run on another thread, so a ManualResetEventSlim signals that it
            // has run.
            UPlayerPrefs.LoadFileAnsy("butterflyconfig.json", c => { content = c; loaded.Set(); });
            Assert.True(loaded.Wait(5000));
            Assert.Equal("{\"data\":\"butterfly config\"}", content);

            loaded.Reset();
            // A missing file calls back with null, which replaces content's earlier value.
            UPlayerPrefs.LoadFileAnsy("missing.json", c => { content = c; loaded.Set(); });
            Assert.True(loaded.Wait(5000));
            Assert.Null(content);
        }

        [Fact]
        public void DesTextRoundTripsAndAWrongKeyFails()
        {
            string level = "SWORD|WORDS|ROW";
            // Encrypts with the class's own Key. The next two asserts show that DesDecrypt without
            // a key uses that same key.
            string cipher = DESEncrypt.DesEncrypt(DESEncrypt.Key, level);
            Assert.NotEqual(level, cipher);
            Assert.Equal(level, DESEncrypt.DesDecrypt(cipher));
            Assert.Equal(level, DESEncrypt.DesDecrypt(DESEncrypt.Key, cipher));
            // A five-character key gives null instead of cipher text.
            Assert.Null(DESEncrypt.DesEncrypt("short", level));
            string wrong = null;
            // A wrong key may throw or return other text; either way the plain text must not come
            // back.
            try { wrong = DESEncrypt.DesDecrypt("OtherKey", cipher); } catch (CryptographicException) { }
            Assert.NotEqual(level, wrong);
        }
    }
}
