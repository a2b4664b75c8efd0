/*
 * Checks two scenery behaviours by running them through the engine's frame loop. DT_01 must leave
 * its Animation playing in ping-pong mode after one frame. UVScroller_water must move three
 * texture offsets on its material in step with elapsed time.
 */
using UnityEngine;
using Xunit;

namespace ThePit.Tests
{
    // The engine stand-in keeps time and objects in statics: no parallel runs with other engine tests.
    [Collection("Engine")]
    public class SceneryTests
    {
        [Fact]
        public void Dt01StartLeavesItsAnimationPlayingPingPong()
        {
            var go = new GameObject("DT_01");
            var animation = go.AddComponent<Animation>();
            go.AddComponent<DT_01>();
            // A single short frame must be enough for DT_01 to set up and start its animation
            // before the state is read.
            Engine.RunFrame(0.02f);

            Assert.True(animation.isPlaying);
            Assert.True(animation.IsPlaying("trunk")); // the later Play replaced "arm"
            Assert.Equal(WrapMode.PingPong, animation.wrapMode);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void WaterOffsetsFollowTimeTimesScrollSpeed()
        {
            var go = new GameObject("water");
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            var scroller = go.AddComponent<UVScroller_water>();
            scroller.scrollSpeed = 0.25f;
            // The material is fetched once, before any frame runs, so every check relies on the
            // scroller writing to this same instance.
            var material = go.GetComponent<Renderer>().material;

            for (int frame = 0; frame < 3; frame++)
            {
                Engine.RunFrame(0.5f);
                // The expected value comes from Time.time, not from the frame count, because the
                // clock lives in statics and may not start at zero. With 0.5 s frames from zero
                // and speed 0.25, the offsets would be 0.125, 0.25 and 0.375.
                float offset = Time.time * scroller.scrollSpeed;
                // Each y offset takes the full value, the _MainTex and _HeightTex x offsets take
                // half, and the _FoamTex x offset takes a quarter. The precision argument 5
                // compares to five decimal places.
                Assert.Equal(offset / 2f, material.GetTextureOffset("_MainTex").x, 5);
                Assert.Equal(offset, material.GetTextureOffset("_MainTex").y, 5);
                Assert.Equal(offset / 2f, material.GetTextureOffset("_HeightTex").x, 5);
                Assert.Equal(offset, material.GetTextureOffset("_HeightTex").y, 5);
                Assert.Equal(offset / 4f, material.GetTextureOffset("_FoamTex").x, 5);
                Assert.Equal(offset, material.GetTextureOffset("_FoamTex").y, 5);
            }
            Object.DestroyImmediate(go);
        }
    }
}
