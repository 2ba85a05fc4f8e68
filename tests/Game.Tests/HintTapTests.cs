/*
 * Checks that a WrongTime3VideoGuid hint hides itself when a pointer press comes before its three
 * seconds have run out.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HintTapTests : EngineTest
    {
        [Fact]
        public void ATapHidesTheWrongWordHintBeforeItsThreeSeconds()
        {
            var hint = new GameObject("WrongTime3VideoGuid").AddComponent<WrongTime3VideoGuid>();

            Engine.RunFrames(60);
            Assert.True(hint.gameObject.activeSelf);

            // The press takes effect on the next frame. The release afterwards puts the pointer
            // back up, as later tests expect.
            Input.SetPointer(true, new Vector3(540, 960));
            Engine.RunFrames(1);
            Assert.False(hint.gameObject.activeSelf);
            Input.SetPointer(false, new Vector3(540, 960));
            Engine.RunFrames(1);
        }
    }
}
