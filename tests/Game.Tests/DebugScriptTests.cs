/*
 * Tests two debug components through the frame loop. One writes "b" to the console on its first
 * frame. The other draws a random value from 0 to 1 only on a frame when A is pressed. Parallel
 * test runs are turned off for the whole assembly because these tests swap the process-wide
 * Console.Out and reset shared world state.
 */
using System;
using System.IO;
using SydaTia.Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class DebugScriptTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a freshly reset
        /// world.
        /// </summary>
        public DebugScriptTests()
        {
            TestWorld.Reset();
        }

        [Fact]
        public void TestReferenceLogsBAtStart()
        {
            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try
            {
                new GameObject("ref").AddComponent<TestReference>();
                // Adding the component logs nothing by itself; output appears only once a frame
                // runs.
                Assert.Equal("", output.ToString());
                EngineLoop.RunFrame();
            }
            finally
            {
                Console.SetOut(old);
            }
            Assert.Equal("b", output.ToString().Trim());
        }

        [Fact]
        public void TestRandomDrawsOnlyOnAFrameWithKeyA()
        {
            var random = new GameObject("random").AddComponent<TestRandom>();
            // The -1 sentinel lies outside the 0 to 1 range a draw produces, so any draw would
            // show.
            random.value = -1;
            EngineLoop.PressKey(KeyCode.Q);
            EngineLoop.RunFrames(3);
            Assert.Equal(-1, random.value);
            EngineLoop.PressKey(KeyCode.A);
            EngineLoop.RunFrame();
            Assert.InRange(random.value, 0f, 1f);
            float drawn = random.value;
            EngineLoop.RunFrames(3);
            Assert.Equal(drawn, random.value);
        }
    }
}
