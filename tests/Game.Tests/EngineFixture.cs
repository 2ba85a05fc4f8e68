using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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
        protected GameServer.Server gameServer;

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
            gameServer?.Dispose();
            Engine.Reset();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        /// <summary>The game-server stand-in, with its state in the test's data folder, where GAME_SERVER_URL points;
        /// the test's end stops it.</summary>
        protected void StartServer(string firebase = null)
        {
            int port = LocalServer.FreePort();
            gameServer = new GameServer.Server(GameServer.Server.DefaultDataFolder, Path.Combine(dataPath, "server"), firebase);
            gameServer.Start(port);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        }

        /// <summary>From the first scene to the home screen, as the host starts the game; returns the data it loaded.</summary>
        protected static DataManager StartToHome()
        {
            SceneTable.RegisterAll();
            SceneManager.LoadScene(SceneDefine.LOADIND_SCENE);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == SceneDefine.LOGIN_SCENE, 900));
            return AppFacade.Instance.GetDataManager();
        }

        /// <summary>Mouse down on the first letter, over the others, up on the last, a frame each, as play's drag.</summary>
        protected static void Drag(Pan pan, string word, int framesAfter = 2)
        {
            Vector3[] points = word.Select(c => pan.panLettersList.Find(l => l.letter == c.ToString()).transform.position).ToArray();
            foreach (Vector3 point in points)
            {
                Input.SetPointer(true, point);
                Engine.RunFrames(1);
            }
            Input.SetPointer(false, points[points.Length - 1]);
            Engine.RunFrames(framesAfter);
        }

        protected static void Click(string path, int frames = 120)
        {
            EventSystem.Click(GameObject.Find(path));
            Engine.RunFrames(frames);
        }

        protected static void Send(string path, string method, object arg = null, int frames = 60)
        {
            GameObject.Find(path).SendMessage(method, arg);
            Engine.RunFrames(frames);
        }

        protected static string Text(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>Runs frames until a T is there (and ready), and returns it.</summary>
        protected static T Shown<T>(Func<T, bool> ready = null) where T : Component
        {
            T found = null;
            Assert.True(Engine.RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null && (ready == null || ready(found)), 900), typeof(T).Name);
            return found;
        }
    }
}
