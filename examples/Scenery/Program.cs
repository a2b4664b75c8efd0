/*
 * Stands in for the engine to show the scenery scripts at work. It builds one object per
 * decoration script with an Animation, a trigger plate for DT_06 with a bare collider to walk into
 * it, and a water object with a named material. One 0.02 s frame runs the scripts' Start. The
 * program then prints which clip each animation plays, fires the trigger and prints the spikes
 * animation. Finally it runs frames in batches, printing three texture offsets after each batch.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Scenery.Example
{
    public static class Program
    {
        // Plays the engine's part for the map scenes' decorations (the scenery scripts): objects, their scripts, frames, a trigger.
        public static void Main(string[] args)
        {
            // Each animated decoration with the clips its Start plays, in that order.
            var animated = new (Type script, string[] clips)[]
            {
                (typeof(DT_01), new[] { "arm", "trunk" }),
                (typeof(DT_02), new[] { "stake1a", "stake1b" }),
                (typeof(DT_03), new[] { "trunk_col2", "trunk2" }),
                (typeof(DT_04), new[] { "blade_col1", "blade1" }),
                (typeof(DT_05), new[] { "blade2" }),
                (typeof(DT_07), new[] { "trunk_col3", "trunk3" }),
                (typeof(DT_08), new[] { "blade_col3" }),
            };
            // Kept parallel to animated, so the printout can pair each script with its Animation
            // by index.
            var animations = new Animation[animated.Length];
            for (int i = 0; i < animated.Length; i++)
            {
                var go = new GameObject(animated[i].script.Name);
                animations[i] = go.AddComponent<Animation>();
                go.AddComponent(animated[i].script);
            }

            // DT_06 sits on a trigger and plays "spikes" on the object tagged "spikes".
            var spikes = new GameObject("spikes") { tag = "spikes" }.AddComponent<Animation>();
            var plate = new GameObject("DT_06");
            var trigger = plate.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            plate.AddComponent<DT_06>();
            // A plain collider with no script, passed as the object entering the trigger.
            var walker = new GameObject("walker").AddComponent<BoxCollider>();

            var water = new GameObject("UVScroller_water");
            water.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "water" };
            water.AddComponent<UVScroller_water>();

            Engine.RunFrame(0.02f);
            Console.WriteLine("== After the first frame (Start)");
            // Single with IsPlaying as the predicate throws unless exactly one listed clip is
            // playing, so each line names the clip still playing after Start.
            for (int i = 0; i < animated.Length; i++)
                Console.WriteLine("{0}: Play({1}) -> playing {2}, wrapMode {3}", animated[i].script.Name,
                    string.Join(", ", animated[i].clips), animated[i].clips.Single(animations[i].IsPlaying), animations[i].wrapMode);

            Console.WriteLine("== DT_06 trigger");
            Console.WriteLine("spikes playing before: {0}", spikes.isPlaying);
            Engine.TriggerEnter(trigger, walker);
            Console.WriteLine("walker enters -> spikes playing \"spikes\": {0}, wrapMode {1}", spikes.IsPlaying("spikes"), spikes.wrapMode);

            Console.WriteLine("== Water texture offsets (scrollSpeed 0.1)");
            var material = water.GetComponent<Renderer>().material;
            // Four batches of 25 frames at 0.1 s each, with one printed line per batch.
            for (int step = 0; step < 4; step++)
            {
                for (int f = 0; f < 25; f++)
                    Engine.RunFrame(0.1f);
                Console.WriteLine("t={0,5:F2}s  {1}  {2}  {3}", Time.time,
                    Offset(material, "_MainTex"), Offset(material, "_HeightTex"), Offset(material, "_FoamTex"));
            }
        }

        /// <summary>
        /// Formats a texture's offset to three decimals: an offset of (0.25, 0) prints as _MainTex
        /// (0.250, 0.000).
        /// </summary>
        static string Offset(Material material, string texture)
        {
            var o = material.GetTextureOffset(texture);
            return string.Format("{0} ({1:F3}, {2:F3})", texture, o.x, o.y);
        }
    }
}
