/*
 * Checks that a listener added to KeyEventManager is called once for an Escape press, and not on
 * idle frames or for Return.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BackKeyTests : EngineTest
    {
        [Fact]
        public void APressedBackKeyReachesTheListenerOnceAndNothingElseDoes()
        {
            var keys = new GameObject("KeyEventManager").AddComponent<KeyEventManager>();
            int presses = 0;
            keys.AddBackPressListener(KeyEventManager.Priority.normal, () => { presses++; return true; });

            Engine.RunFrames(5);
            Assert.Equal(0, presses);

            Input.PressKey(KeyCode.Return);
            Engine.RunFrames(3);
            Assert.Equal(0, presses);

            // Three frames after one Escape press, exactly one call.
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrames(3);
            Assert.Equal(1, presses);
        }
    }
}
