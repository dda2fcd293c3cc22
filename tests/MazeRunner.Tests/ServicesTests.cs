// The framework services: the global event bus, layer channels, services built once by the locator,
// coroutines grouped by context, and timers under the time modifiers.
using System.Collections;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    public class ServicesTests : TestScene
    {
        /// <summary>
        /// Counts calls to OnFinishLine across the triggers fired in a test.
        /// </summary>
        private int finishLines;

        public ServicesTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own locator and its
            // own services.
            ServiceLocator.Instance = new ServiceLocator();
        }

        private void OnFinishLine(TutorialFinishLineEvent evt)
        {
            finishLines++;
        }

        [Fact]
        public void GlobalEventsReachSubscribersUntilTheyUnsubscribe()
        {
            var events = ServiceLocator.Instance.Get<GlobalEvents>();
            var once = 0;
            // The delegate is declared first so its body can refer to itself and unsubscribe
            // during its first delivery.
            System.Action<TutorialFinishLineEvent> leaveAfterFirst = null;
            leaveAfterFirst = evt =>
            {
                once++;
                events.Unsubscribe(leaveAfterFirst);
            };
            events.Subscribe(leaveAfterFirst);
            events.Subscribe<TutorialFinishLineEvent>(OnFinishLine, false);
            var trigger = Make<TutorialEndTrigger>();
            var runner = Make<BoxCollider>("runner");
            runner.tag = "Runner";

            // RequireReceiver makes the call fail if TutorialEndTrigger has no OnTriggerEnter. The
            // collider passed in carries the "Runner" tag.
            trigger.SendMessage("OnTriggerEnter", runner, SendMessageOptions.RequireReceiver);
            trigger.SendMessage("OnTriggerEnter", runner, SendMessageOptions.RequireReceiver);
            // The self-removing handler saw only the first trigger, while the method handler saw
            // both.
            Assert.Equal(1, once);
            Assert.Equal(2, finishLines);

            events.Unsubscribe<TutorialFinishLineEvent>(OnFinishLine);
            // After OnFinishLine is unsubscribed, a third trigger leaves the count at 2.
            trigger.SendMessage("OnTriggerEnter", runner, SendMessageOptions.RequireReceiver);
            Assert.Equal(2, finishLines);
        }

        [Fact]
        public void ALayerChannelDeliversAnEventRaisedByItsType()
        {
            var channel = new EventDispatcher("dispatcher: BaseLayer");
            Lose lost = null;
            var loseLinks = 0;
            var seen = 0;
            channel.Subscribe<Lose>(evt => lost = evt);
            channel.SubscribeToType(typeof(Lose), () => loseLinks++);
            channel.SubscribeToAll(evt => seen++);

            var raised = new Lose();
            // Raising the event with its type given explicitly must reach the typed subscriber
            // with the same object.
            channel.Invoke(typeof(Lose), raised);
            channel.Invoke(new Win());
            Assert.Same(raised, lost);
            // The type subscription fires only for Lose and takes no event argument. The catch-all
            // subscription counts both Lose and Win, giving 2.
            Assert.Equal(1, loseLinks);
            Assert.Equal(2, seen);
        }

        [Fact]
        public void ServicesAreBuiltOnceThroughTheirFactories()
        {
            var locator = ServiceLocator.Instance;
            var flurry = locator.Get<FlurryAnalyticsService>();
            // A second Get returns the cached service, and only one scene object of each kind
            // exists, so the factory ran once.
            Assert.Same(flurry, locator.Get<FlurryAnalyticsService>());
            Assert.Single(Object.FindObjectsOfType<FlurryWrapper>());

            var coroutines = locator.Get<CoroutineService>();
            Assert.Same(coroutines, locator.Get<CoroutineService>());
            Assert.Single(Object.FindObjectsOfType<CoroutineService>());
        }

        [Fact]
        public void StoppingAContextStopsOnlyItsCoroutines()
        {
            var camera = Make<Camera>("MainCamera");
            var culled = Make<DisableAtDistance>();
            var stopped = Make<DisableAtDistance>();
            // Two frames let both components start their coroutines in the service.
            FrameLoop.Run(2);

            var coroutines = ServiceLocator.Instance.Get<CoroutineService>();
            // Only the coroutines started with "stopped" as their context end. Moving the camera
            // 100 units away then disables just the one whose coroutine still runs.
            coroutines.StopContext(stopped);
            camera.transform.position = new Vector3(100f, 0f, 0f);
            FrameLoop.Run(2);
            Assert.False(culled.gameObject.activeSelf);
            Assert.True(stopped.gameObject.activeSelf);
            Assert.True(coroutines.HasContext(culled));
            Assert.False(coroutines.HasContext(stopped));
        }

        [Fact]
        public void TimersCountGameTimeUnderTheModifiersUnlessTheyCountRealTime()
        {
            var time = ServiceLocator.Instance.Get<TimeManagerService>();
            object death = new object(), pause = new object();
            // Each modifier is keyed by its own object so that it can be removed alone later.
            time.AddTimeModifier(death, 0.5f);
            var wait = new TutorialWait5Seconds();
            wait.Initalize(null);
            // At half speed, the 540 frames do not yet complete the wait.
            FrameLoop.Run(540);
            Assert.False(wait.IsValid);

            time.AddTimeModifier(pause, 0f);
            var faded = false;
            // The fade runs while the pause modifier holds game time at zero. It still finishes,
            // so it counts real time, and the wait stays incomplete because paused frames add no
            // game time.
            ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(Await(CameraFader.Fade(CameraFader.Type.GUI, 1f, 0.5f, this), () => faded = true));
            FrameLoop.Run(60);
            Assert.True(faded);
            Assert.False(wait.IsValid);

            time.RemoveTimeModifier(pause);
            // Removing the pause leaves only the 0.5 modifier in force.
            Assert.Equal(0.5f, Time.timeScale);
            // Another 90 frames at half speed complete the wait.
            FrameLoop.Run(90);
            Assert.True(wait.IsValid);
        }

        /// <summary>
        /// Wraps a YieldInstruction in a coroutine so the test can see when it completes.
        /// </summary>
        private static IEnumerator Await(YieldInstruction instruction, System.Action then)
        {
            yield return instruction;
            then();
        }
    }
}
