using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Tests share the engine's static state, so they run one at a time, each on a fresh engine and data folder.</summary>
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    [Collection("engine")]
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Engine.Reset();
            // Each test is a new run of the player: the store that PurchaserManager keeps in static fields starts unset,
            // and the event bus holds no listener of an earlier run.
            foreach (var field in typeof(PurchaserManager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                if (!field.IsLiteral) field.SetValue(null, null);
            ((System.Collections.IDictionary)typeof(EventUtil.EventDispatcher).GetField("listeners", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .GetValue(null)).Clear();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
