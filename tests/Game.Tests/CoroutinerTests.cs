/*
 * Checks that Coroutiner runs a routine on a GameObject named Coroutiner, resumes it after a
 * WaitForSeconds on simulated time, and then destroys that object.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoroutinerTests : EngineTest
    {
        [Fact]
        public void RunsTheRoutineOverSimulatedTimeThenDestroysItsObject()
        {
            var steps = new System.Collections.Generic.List<float>();
            IEnumerator Routine()
            {
                steps.Add(Time.time);
                yield return new WaitForSeconds(2f);
                steps.Add(Time.time);
            }

            Coroutiner.StartCoroutine(Routine());
            Assert.NotNull(GameObject.Find("Coroutiner"));

            // Thirty frames fall short of the two-second wait; 62 frames in all reach it, with
            // Time.time between 2 and 2.1.
            Engine.RunFrames(30);
            Assert.Single(steps);
            Engine.RunFrames(32);
            Assert.Equal(2, steps.Count);
            Assert.InRange(steps[1], 2f, 2.1f);
            // The object is gone one frame after the routine's last step.
            Engine.RunFrames(1);
            Assert.Null(GameObject.Find("Coroutiner"));
        }
    }
}
