// Game components that compute in Update or in coroutines, driven through the stand-in's frame loop.
using System.Collections;
using MazeRunner;
using Sticky.Utils.CoroutineSequence;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    public class FrameLoopComponentTests : TestScene
    {
        [Fact]
        public void RotateGOTurnsByItsRatePerSecond()
        {
            var rotate = Make<RotateGO>();
            rotate.Y_Rot = 90f;
            // At 90 degrees per second, 45 degrees after 30 frames means each default step
            // advances 1/60 s, so 30 frames are half a second; the last argument is the precision
            // in decimal places.
            FrameLoop.Run(30);
            Assert.Equal(45f, rotate.transform.localEulerAngles.y, 1);
        }

        [Fact]
        public void DestroyWhenChildlessDestroysOnlyWhenTheTargetHasNoChildren()
        {
            var empty = new GameObject("empty").transform;
            var doomed = new GameObject("doomed");
            var watcher = Make<DestroyWhenChildless>();
            Set(watcher, "target", empty);
            Set(watcher, "objectsToDestroy", new[] { doomed });

            var parent = new GameObject("parent").transform;
            new GameObject("child").transform.SetParent(parent);
            var kept = new GameObject("kept");
            var other = Make<DestroyWhenChildless>();
            Set(other, "target", parent);
            Set(other, "objectsToDestroy", new[] { kept });

            // One step runs Update and the end-of-frame destroys. The watcher on the childless
            // target destroys its list and itself, while the other watcher is also gone but leaves
            // kept alone.
            FrameLoop.Step();
            Assert.True(doomed == null);
            Assert.True(watcher == null);
            Assert.True(kept != null);
            Assert.True(other == null);
        }

        /// <summary>
        /// An element that waits the given seconds and records the time it finished; -1 marks that
        /// it has not finished yet.
        /// </summary>
        private class Wait : CoroutineSequenceElement
        {
            public float seconds;
            public float finishedAt = -1f;

            public override IEnumerator RunImpl()
            {
                yield return new WaitForSeconds(seconds);
                finishedAt = Time.time;
            }
        }

        [Fact]
        public void CoroutineSequenceRunsItsElementsOneAfterTheOther()
        {
            var sequence = Make<CoroutineSequence>();
            var first = sequence.gameObject.AddComponent<Wait>();
            var second = sequence.gameObject.AddComponent<Wait>();
            first.seconds = 0.5f;
            second.seconds = 0.5f;
            Set(sequence, "sequence", new CoroutineSequenceElement[] { first, second });
            sequence.Run();
            // Three quarter-second frames reach 0.75 s. The first element ends at 0.5 s and starts
            // the second, which then needs until 1.0 s.
            FrameLoop.Run(3, 0.25f);
            Assert.Equal(0.5f, first.finishedAt);
            Assert.Equal(-1f, second.finishedAt);
            // The second starts in the frame the first ends.
            FrameLoop.Run(1, 0.25f);
            Assert.Equal(1f, second.finishedAt);
        }

        [Fact]
        public void CoroutineParallelSequenceWaitsForAllOrGivesUpAtItsMaximum()
        {
            var parallel = Make<CoroutineParallelSequence>();
            var shortWait = parallel.gameObject.AddComponent<Wait>();
            var longWait = parallel.gameObject.AddComponent<Wait>();
            shortWait.seconds = 0.25f;
            longWait.seconds = 1f;
            Set(parallel, "sequence", new CoroutineSequenceElement[] { shortWait, longWait });
            var done = false;
            // Run returns a YieldInstruction, so Await wraps it in a coroutine that sets done once
            // the whole parallel run finishes.
            parallel.StartCoroutine(Await(parallel.Run(), () => done = true));
            // 30 frames are 0.5 s, so the 0.25 s wait is over but the 1 s one is not; 35 more
            // frames reach about 1.08 s, past both.
            FrameLoop.Run(30);
            Assert.True(shortWait.finishedAt > 0f);
            Assert.False(done);
            FrameLoop.Run(35);
            Assert.True(done);

            // With maxWaitTime at 0.1 s, the run ends within 20 frames (about 0.33 s) even though
            // the wait is 10 s.
            Set(parallel, "maxWaitTime", 0.1f);
            longWait.seconds = 10f;
            done = false;
            parallel.StartCoroutine(Await(parallel.Run(), () => done = true));
            FrameLoop.Run(20);
            Assert.True(done);
        }

        [Fact]
        public void AnAnimationPrefabPlayerPlaysItsInstantiatedPrefabsClipToTheEndThenRemovesIt()
        {
            // The prefab sits on the Shelf. The player instantiates it as its own child, plays the
            // 1 s clip and removes the instance at the end: at 30 frames (0.5 s) the clip still
            // plays, and at 65 frames (about 1.08 s) no child is left.
            var prefab = Child<Animation>(Shelf, "Flash");
            prefab.clip = new AnimationClip { name = "flash", length = 1f };
            var player = Make<CoroutineAnimationPrefabPlayer>();
            Set(player, "prefab", prefab.gameObject);
            player.Run();
            FrameLoop.Run(30);
            Assert.True(player.GetComponentInChildren<Animation>(true).IsPlaying("flash"));
            FrameLoop.Run(35);
            Assert.Equal(0, player.transform.childCount);
        }

        /// <summary>
        /// Yields the instruction from inside a coroutine and then runs the callback, turning
        /// completion into a flag the test can check.
        /// </summary>
        private static IEnumerator Await(YieldInstruction instruction, System.Action then)
        {
            yield return instruction;
            then();
        }
    }
}
