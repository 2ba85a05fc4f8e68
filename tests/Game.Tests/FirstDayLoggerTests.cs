/*
 * Runs FirstDayLogger in two sessions with an engine reset between them, and checks that the saved
 * play time adds up across the sessions and passes the fifteen-minute milestone once.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FirstDayLoggerTests : EngineTest
    {
        [Fact]
        public void FifteenMinuteMilestoneCountsPlayTimeFromEarlierRuns()
        {
            // 14 minutes of frames at 30 a second, then 61 seconds more: 840 + 61 = 901 seconds,
            // just past 900.
            RunSession(14 * 60 * 30);
            Engine.Reset();
            RunSession(61 * 30);

            Assert.Equal(1, UPlayerPrefs.GetInt("SYLARIO_Log_FirstDayProgress", 0));
            Assert.InRange(UPlayerPrefs.GetFloat("SYLARIO_Log_FirstDayPlayTime", 0f), 15 * 60f, 15 * 60f + 2);
        }

        static void RunSession(int frames)
        {
            new GameObject("FirstDayLogger").AddComponent<FirstDayLogger>();
            Engine.RunFrames(frames);
            Application.Quit();
        }
    }
}
