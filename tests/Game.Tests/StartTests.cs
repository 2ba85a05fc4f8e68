using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start as the host runs it: Init's launcher adds the managers and loads the data offline, the home
    /// scene follows, and its play button opens the classic map with the shipped library's world and levels.</summary>
    public class StartTests : EngineTest
    {
        [Fact]
        public void TheGameStartsOfflineAndItsMapShowsTheLibrarysWorldAndLevels()
        {
            StartToHome();
            Assert.NotNull(AppFacade.Instance.GetManager<KeyEventManager>("KeyEventManager"));
            Assert.Equal(5, AppFacade.Instance.GetDataManager().WordData.wordLib.GetSubWorldCount());

            Click("Canvas/Play");

            Assert.Equal(SceneDefine.MAP_SCENE, SceneManager.GetActiveScene().name);
            Assert.Equal("Meadow", GameObject.Find("MapCanvas/WorldName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("1", GameObject.Find("Map/Location12/Level1/numberText").GetComponent<TextMesh>().text);
            Assert.Equal("13", GameObject.Find("Map/Location18/Level1/numberText").GetComponent<TextMesh>().text);
        }
    }
}
