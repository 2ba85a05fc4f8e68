/*
 * Runs game components over the engine's simulated frames and checks what they show at set frame
 * counts: a panel's fade-in and when it starts taking input, a coin whose flight is cut short by
 * destroying it, and the map butterfly's landing at the end of its fly animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Game steps that wait for a tween or a skeleton animation to end, on the simulated clock.</summary>
    public class AnimationTimingTests : EngineTest
    {
        [Fact]
        public void AShownPanelTakesInputOnlyOnceItsFadeInHasEnded()
        {
            var panel = new GameObject("Panel", typeof(CanvasGroup)).AddComponent<MyCanvas>();
            // One frame lets the panel start before Hide, and ten more let it settle hidden, so
            // Show below fades in from hidden.
            Engine.RunFrames(1);
            panel.Hide();
            Engine.RunFrames(10);

            panel.Show();
            Engine.RunFrames(4);
            // Four frames into the fade, alpha is strictly between 0 and 1 and the group still
            // refuses input; by ten frames in all it is exactly 1 and takes input.
            Assert.InRange(panel.canvasGroup.alpha, 0.01f, 0.99f);
            Assert.False(panel.canvasGroup.interactable);

            Engine.RunFrames(6);
            Assert.Equal(1f, panel.canvasGroup.alpha);
            Assert.True(panel.canvasGroup.interactable);
            Assert.True(panel.canvasGroup.blocksRaycasts);
        }

        [Fact]
        public void ACoinDestroyedInFlightNeitherArrivesNorLogs()
        {
            var coin = new GameObject("Coin").AddComponent<CoinItem>();
            var target = new GameObject("Target");
            target.transform.position = new Vector3(300, 0, 0);
            int arrived = 0, logged = 0;
            // Counts each log message of any type; the finally removes the handler even if an
            // assert fails.
            Application.LogCallback count = (message, stack, type) => logged++;
            Application.logMessageReceived += count;
            try
            {
                coin.StartMove(target.transform, () => arrived++);
                Engine.RunFrames(5);
                // Five frames in, x lies strictly between the start and the target at 300, so the
                // coin is destroyed mid-flight.
                Assert.InRange(coin.transform.position.x, 1f, 299f);
                Object.Destroy(coin.gameObject);
                Engine.RunFrames(30);
            }
            finally { Application.logMessageReceived -= count; }
            Assert.Equal(0, arrived);
            Assert.Equal(0, logged);
        }

        [Fact]
        public void TheMapButterflyLandsWhenItsFlyAnimationEnds()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("Location").AddComponent<ButterflyLocation>();
            var loading = new GameObject("Loading").AddComponent<ButterflyMapLoading>();
            Transform butterfly = loading.ButterflyGameObject.transform;

            loading.ButterflyOut();
            // Fifteen frames in, the butterfly still has full scale; by 31 frames it has landed,
            // with scale 0 and z at -100.
            Engine.RunFrames(15);
            Assert.Equal(1f, butterfly.localScale.x);

            Engine.RunFrames(16);
            Assert.Equal(0f, butterfly.localScale.x);
            Assert.Equal(-100f, butterfly.localPosition.z);
        }
    }
}
