// SLinq's own operators: through the game's components that use them, and the rules the
// level generator, pickups and objective feedback rest on.
using System.Collections.Generic;
using GalvaVik;
using SLinq;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    public class SLinqTests : TestScene
    {
        /// <summary>
        /// The runner has two child renderers, and the one tagged IgnoreMaterialManager must come
        /// through every call without a material.
        /// </summary>
        [Fact]
        public void MaterialManagerAddsAndRemovesMaterialsOnItsRenderersButTheIgnoredOnes()
        {
            var runner = new GameObject("runner");
            var renderer = new GameObject("body").AddComponent<Renderer>();
            renderer.transform.SetParent(runner.transform);
            var ignored = new GameObject("shadow").AddComponent<Renderer>();
            ignored.gameObject.tag = "IgnoreMaterialManager";
            ignored.transform.SetParent(runner.transform);
            var skin = new Material((Shader)null);
            renderer.sharedMaterials = new[] { skin };
            var manager = runner.AddComponent<MaterialManager>();

            var first = new Material((Shader)null);
            var last = new Material((Shader)null);
            manager.AddMaterialToBegining(first);
            manager.AddMaterialToEnd(last);
            // AddMaterialToBegining puts its material before the renderer's existing skin, and
            // AddMaterialToEnd puts its material after it, so the order is first, skin, last.
            Assert.Equal(new[] { first, skin, last }, renderer.sharedMaterials);
            // The ignored renderer was never given materials, so an empty array shows the manager
            // added none to it.
            Assert.Empty(ignored.sharedMaterials);

            // Removing one material leaves the other two in their order.
            manager.RemoveMaterial(first);
            Assert.Equal(new[] { skin, last }, renderer.sharedMaterials);
        }

        [Fact]
        public void DestroyObjectsOnLowEndDestroysDescendantsOnTheMaskedLayersAtAnyDepth()
        {
            int processors = SystemInfo.processorCount;
            // One processor makes the device count as low end. The real count is saved first and
            // restored in the finally block, so later tests see the true value.
            SystemInfo.processorCount = 1;
            try
            {
                var destroyer = Make<DestroyObjectsOnLowEnd>();
                // The mask 1 << 9 selects layer 9 and no other.
                Set(destroyer, "toDestroy", (LayerMask)(1 << 9));
                var masked = new GameObject("masked") { layer = 9 };
                masked.transform.SetParent(destroyer.transform);
                new GameObject("under masked").transform.SetParent(masked.transform);
                var kept = new GameObject("kept");
                kept.transform.SetParent(destroyer.transform);
                // "deep" is on the masked layer but sits under an unmasked parent, so it is
                // removed only if the search goes below direct children.
                var deep = new GameObject("deep") { layer = 9 };
                deep.transform.SetParent(kept.transform);

                // One frame lets the component run and Unity carry out the destruction.
                FrameLoop.Step();

                // Unity's overloaded == reports a destroyed object as null, which is how these
                // asserts detect removal.
                Assert.True(masked == null);
                Assert.True(deep == null);
                Assert.True(kept != null);
                Assert.True(destroyer != null);
            }
            finally
            {
                SystemInfo.processorCount = processors;
            }
        }

        [Fact]
        public void WeightedRandomPicksByWeightAndNeverAZeroWeight()
        {
            var weights = new Dictionary<string, float> { { "none", 0f }, { "one", 1f }, { "three", 3f } };
            var counts = new Dictionary<string, int> { { "none", 0 }, { "one", 0 }, { "three", 0 } };
            // A fixed seed makes the 4000 draws repeatable.
            var random = new System.Random(7);
            for (int i = 0; i < 4000; i++)
            {
                counts[weights.Keys.WeightedRandom(k => weights[k], random)]++;
            }
            Assert.Equal(0, counts["none"]);
            // With weights 1 and 3, the expected counts are about 1000 and 3000, a ratio of 3. The
            // range 2.6 to 3.4 allows for sampling noise.
            Assert.InRange(counts["three"] / (float)counts["one"], 2.6f, 3.4f);
            // When every weight is zero, no element can be picked, and the result is the default,
            // null.
            Assert.Null(new[] { "none" }.WeightedRandom(k => 0f));
        }

        [Fact]
        public void BestIsTheElementThatSortsFirstAndDefaultWhenEmpty()
        {
            var occurrences = new Dictionary<string, int> { { "desert", 2 }, { "jungle", 5 }, { "ice", 3 } };
            // The comparer y against x sorts the counts in descending order, so the element that
            // sorts first is "jungle" with 5.
            Assert.Equal(5, occurrences.Best((x, y) => y.Value.CompareTo(x.Value)).Value);
            Assert.Null(new string[0].Best((a, b) => a.CompareTo(b)));
        }

        [Fact]
        public void FallbacksWhenNothingMatches()
        {
            var distances = new[] { 100, 250 };
            int found;
            // First with an out parameter returns whether any element matched. 250 is the first
            // distance above 150, while nothing is above 300.
            Assert.True(distances.First(d => d > 150, out found));
            Assert.Equal(250, found);
            Assert.False(distances.First(d => d > 300, out found));

            // FirstOrThis falls back to its argument only on an empty sequence. Otherwise it
            // returns the first element, 100.
            Assert.Equal(7, new int[0].FirstOrThis(7));
            Assert.Equal(100, distances.FirstOrThis(7));
            Assert.Null(new string[0].Random(new System.Random(1)));
        }
    }
}
