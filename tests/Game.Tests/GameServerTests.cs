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
            StartServer();
            SceneTable.RegisterAll();
            SceneManager.LoadScene(SceneDefine.LOADIND_SCENE);

            Assert.True(Engine.RunUntil(() => AppFacade.Instance.GetDataManager()?.BigActivitysdata.bigActivityOpen == true, 900));
        }
    }
}
