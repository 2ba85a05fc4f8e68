/*
 * Checks that FlyFlowerPool hands out the objects in its flyFlowerList first, removing each one,
 * and then makes a new clone of its prefab on every further call.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FlyFlowerPoolTests : EngineTest
    {
        [Fact]
        public void HandsOutListedFlowersFirstThenCopiesOfTheWiredPrefab()
        {
            var pool = new GameObject("FlyFlowerPool").AddComponent<FlyFlowerPool>();
            var listed = new GameObject("flower");
            pool.flyFlowerList.Add(listed);

            Assert.Same(listed, pool.GetFlyFlower());
            Assert.Empty(pool.flyFlowerList);
            // The list is empty now, so the pool clones; Unity names the copy after its source
            // with (Clone) added.
            GameObject made = pool.GetFlyFlower();
            Assert.Equal("flyFlowerListPrefab(Clone)", made.name);
            Assert.NotSame(made, pool.GetFlyFlower());
        }
    }
}
