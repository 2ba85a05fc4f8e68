using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start against the game-server stand-in (stubs/GameServer): its Halloween config, dated today, and its
    /// clock reach the game, which opens the event for a new player.</summary>
    public class GameServerTests : EngineTest
    {
        [Fact]
        public void AStartAgainstTheServerStandInOpensItsHalloweenEvent()
        {
            int port = LocalServer.FreePort();
            using var server = new GameServer.Server(GameServer.Server.DefaultDataFolder, Path.Combine(dataPath, "server"));
            server.Start(port);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
            SceneTable.RegisterAll();
            SceneManager.LoadScene(SceneDefine.LOADIND_SCENE);

            Assert.True(Engine.RunUntil(() => AppFacade.Instance.GetDataManager()?.BigActivitysdata.bigActivityOpen == true, 900));
        }
    }
}
