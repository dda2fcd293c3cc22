// The run's world: a stage level building its maze tree from hazard pools, segments joined along
// their curved paths, obstacles timed to the runner, cutscenes and the game camera.
using System.Collections;
using System.Collections.Generic;
using GameCamera;
using MazeEngine;
using MazeRuntime;
using Objectives;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Curves;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    public class WorldTests : TestScene
    {
        public WorldTests()
        {
            ServiceLocator.Instance = new ServiceLocator();
        }

        private static CompoundCurve Curve(string name, params Vector3[] points)
        {
            var curve = new CompoundCurve();
            Set(curve, "_name", name);
            Set(curve, "_points", points);
            return curve;
        }

        private static Vector3[] Straight(Vector3 from, Vector3 to)
        {
            return new[] { from, Vector3.Lerp(from, to, 1f / 3f), Vector3.Lerp(from, to, 2f / 3f), to };
        }

        private static Segment MakeSegment(string name, CompoundCurve main, params SideSegmentPath[] sides)
        {
            var segment = Make<Segment>(name);
            var paths = segment.gameObject.AddComponent<SegmentPathContainer>();
            paths.mainPath = new SegmentPath(segment.transform, main, false);
            paths.sidePaths = sides;
            segment.PathContainer = paths;
            segment.ObstacleManager = segment.gameObject.AddComponent<ObstacleManager>();
            return segment;
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
        }

        private class NoObjectives : IObjectiveCollection
        {
            public IObjectiveScheduler CurrentScheduler { get { return null; } }
            public event System.Action<Objective> OnObjectiveCompleted = delegate { };
            public event System.Action<Objective> OnObjectiveClaimed = delegate { };
            public event System.Action<Objective> OnObjectiveCreated = delegate { };
            public event System.Action<Objective, float> OnObjectiveProgress = delegate { };
            public IEnumerable<Objective> CurrentObjectives { get { return new Objective[0]; } }
            public void ForceReset() { }
            public void StopTracking() { }
            public void ResumeTracking() { }
        }

        private HazardHandle MakeHazard(string name, float length)
        {
            var hazard = Hazard.Create();
            hazard.name = name;
            hazard.SerializedSegment = SerializedSegmentData.Create(MakeSegment(name + "Prefab", Curve(name, Straight(Vector3.zero, Vector3.forward * length))));
            var handle = ScriptableObject.CreateInstance<HazardHandle>();
            handle.UpdateHazardHandleStats(hazard);
            Set(handle, "_averageLength", length);
            Set(handle, "_hazard", hazard);
            return handle;
        }

        private static HazardPool Pool(params HazardHandle[] handles)
        {
            var pool = ScriptableObject.CreateInstance<HazardPool>();
            Set(pool, "_hazardHandles", handles);
            return pool;
        }

        [Fact]
        public void AStageLevelBuildsTheRunFromItsPoolsWithACheckpointAfterEachStretch()
        {
            ServiceLocator.Instance.TrySet(new CampSpawnService(new NoObjectives()));
            var level = ScriptableObject.CreateInstance<StageLevel>();
            Set(level, "startingHazards", new[] { MakeHazard("Start", 20f) });
            Set(level, "pools", new[] { Pool(MakeHazard("Corridor", 25f)) });
            Set(level, "checkpoints", Pool(MakeHazard("Checkpoint", 10f)));

            var root = level.InitializeRuntimeSegmentTree(new MazeConfiguration());
            Assert.Equal(new[] { "Start", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint" }, Names(root));

            var third = root.First().Value.First().Value;
            level.MoveInTree(third);
            Assert.Equal(new[] { "Corridor", "Corridor", "Corridor", "Checkpoint", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint" }, Names(third));
        }

        private static List<string> Names(RuntimeSegmentData node)
        {
            var names = new List<string>();
            while (node != null)
            {
                names.Add(node.HazardName);
                node = node.Any() ? node.First().Value : null;
            }
            return names;
        }

        [Fact]
        public void ASegmentJoinsTheEndOfThePathBeforeItAndFindsThePathARunnerIsOn()
        {
            float k = 5f * 0.5523f;
            var turning = MakeSegment("Turn", Curve("main", new Vector3(0, 0, 0), new Vector3(0, 0, 10f / 3f), new Vector3(0, 0, 20f / 3f), new Vector3(0, 0, 10),
                new Vector3(0, 0, 10 + k), new Vector3(5 - k, 0, 15), new Vector3(5, 0, 15)));
            var side = new SideSegmentPath(0.5f, CornerInputDirection.Left, turning.transform, Curve("left", Straight(new Vector3(0, 0, 5), new Vector3(-10, 0, 5))), false);
            var next = MakeSegment("Next", Curve("main", Straight(Vector3.zero, Vector3.forward * 10f)));
            turning.PathContainer.sidePaths = new[] { side };

            var exit = turning.PathContainer.mainPath;
            next.Position = exit.endPoint;
            next.Direction = exit.endDirection;

            AssertNear(new Vector3(5, 0, 15), next.Position);
            AssertNear(Vector3.right, next.Direction);
            AssertNear(new Vector3(15, 0, 15), next.PathContainer.mainPath.endPoint);
            AssertNear(new Vector3(10, 0, 15), next.PathContainer.mainPath.GetPosition(0.5f));
            Assert.Equal(new SegmentPath[] { side, exit }, turning.CalculateAllPaths().ToArray());
            Assert.Same(side, turning.GetClosestPath(new Vector3(-6, 0, 5.2f)));
            Assert.Same(exit, turning.GetClosestPath(new Vector3(0.2f, 0, 8)));
            Assert.InRange(exit.length, 17.8f, 17.9f);
        }

        [Fact]
        public void AnObstacleTimedToTheRunnerActsOnceInRangeAndAgainAfterTheMazeResetsIt()
        {
            var segment = MakeSegment("Segment", Curve("main", Straight(Vector3.zero, Vector3.forward * 10f)));
            var prefab = Make<CameraShakeBehaviour>("Falling rocks").gameObject;
            var placement = new SerializedObstacleData(prefab, new Vector3(0, 0, 5), Quaternion.identity, Vector3.one).Clone();
            placement.behaviourData.SetData("intensity", 3f);
            var obstacle = Object.Instantiate(prefab);
            obstacle.transform.parent = segment.transform;
            obstacle.transform.localPosition = placement.Position;
            segment.ObstacleManager.RegisterObstacle(new ObstacleData(segment, obstacle, placement));

            var shakes = new List<float>();
            ServiceLocator.Instance.Get<GlobalEvents>().Subscribe<CameraShakeEvent>(e => shakes.Add(e.intensity));
            var data = segment.ObstacleManager.obstacles.First().data;
            Assert.Equal(0.5f, segment.ObstacleManager.obstacles.First().curveTime, 2);

            data.PlayerTimeDistance = 2f;
            FrameLoop.Step();
            Assert.Empty(shakes);
            data.PlayerTimeDistance = 0.5f;
            FrameLoop.Run(3);
            Assert.Equal(new[] { 3f }, shakes);

            segment.ObstacleManager.ResetObstacles();
            FrameLoop.Step();
            Assert.Single(shakes);
            data.PlayerTimeDistance = 0.2f;
            FrameLoop.Step();
            Assert.Equal(2, shakes.Count);
        }

        private static EnvironmentTimeline.ThemeSettings Theme(string scenery, float stay, float transition)
        {
            var theme = ScriptableObject.CreateInstance<EnvironmentTheme>();
            Set(theme, "spawnables", new[] { new EnvironmentTheme.SpawnableObject { gameObject = new GameObject(scenery) } });
            var settings = new EnvironmentTimeline.ThemeSettings();
            Set(settings, "theme", theme);
            Set(settings, "minDuration", stay);
            Set(settings, "maxDuration", stay);
            Set(settings, "transitionTime", transition);
            return settings;
        }

        [Fact]
        public void TheStageEnvironmentFadesItsThemesInOneAfterTheOther()
        {
            var timeline = ScriptableObject.CreateInstance<EnvironmentTimeline>();
            Set(timeline, "themes", new[] { Theme("dunes", 1f, 0.5f), Theme("sandstorm", 1f, 0.5f) });
            var timelineSettings = new EnvironmentSettings.EnvironmentTimelineSettings();
            Set(timelineSettings, "timeline", timeline);
            Set(timelineSettings, "probability", 1);
            Set(timelineSettings, "maxOccurrences", -1);
            var environment = ScriptableObject.CreateInstance<EnvironmentSettings>();
            Set(environment, "timelines", new[] { timelineSettings });
            var level = ScriptableObject.CreateInstance<StageLevel>();
            Set(level, "startingEnviSettings", environment);

            var seen = new List<string>();
            var events = ServiceLocator.Instance.Get<GlobalEvents>();
            System.Func<ILayerBlendable, string> scenery = b => ((EnvironmentTheme.ThemeData)b.Blendable).Spawnables.First().gameObject.name;
            events.Subscribe<BlendableAddedEvent>(e => seen.Add("+" + scenery(e.layerBlendable) + " at " + Mathf.RoundToInt(Time.time * 10)));
            events.Subscribe<BlendableRemovedEvent>(e => seen.Add("-" + scenery(e.layerBlendable) + " at " + Mathf.RoundToInt(Time.time * 10)));
            var themes = ServiceLocator.Instance.Get<ThemeGraphicService>();
            themes.StartNewEnvironmentSystemFromLevel(level);
            themes.Start();

            FrameLoop.Run(213);
            Assert.Equal(new[] { "+dunes at 0", "+sandstorm at 15", "-dunes at 20", "+dunes at 30", "-sandstorm at 35" }, seen);
            themes.Stop();
            FrameLoop.Run(120);
            Assert.Equal(5, seen.Count);
        }

        public class FirstCue : IEvent
        {
        }

        public class SecondCue : IEvent
        {
        }

        private static EventCutsceneElement Cue<T>(float time)
        {
            var element = new EventCutsceneElement();
            var type = new SerializedType();
            Set(type, "typeName", typeof(T).AssemblyQualifiedName);
            Set(element, "eventType", type);
            Set(element, "invokeTime", time);
            return element;
        }

        [Fact]
        public void ACutsceneRunsItsElementsInTimeAndEnds()
        {
            var cutscene = Make<CutsceneSequence>("Cutscene_Test");
            Set(cutscene, "eventElements", new[] { Cue<SecondCue>(0.5f), Cue<FirstCue>(0.2f) });
            Set(cutscene, "outroTime", 0.25f);
            var holder = new GameObject("runner").transform;
            holder.position = new Vector3(3, 0, 7);
            var events = ServiceLocator.Instance.Get<GlobalEvents>();
            var seen = new List<string>();
            events.Subscribe<FirstCue>(e => seen.Add("first at " + Mathf.RoundToInt(Time.time * 10)));
            events.Subscribe<SecondCue>(e => seen.Add("second at " + Mathf.RoundToInt(Time.time * 10)));
            events.Subscribe<CutsceneEvent>(e => seen.Add((e.IsStarted ? "started " : "ended ") + (e.Cutscene == cutscene)));
            var runner = ServiceLocator.Instance.Get<CutsceneRunnerService>();
            var done = false;
            var waiter = Make<ObstacleManager>("waiter");
            waiter.StartCoroutine(Await(runner.RunCutscene(cutscene, holder), () => done = true));

            Assert.True(runner.IsCutsceneRunning("Cutscene_Test"));
            var instance = Object.FindObjectsOfType<CutsceneSequence>().Where(c => c != cutscene).First();
            AssertNear(holder.position, instance.transform.position);
            FrameLoop.Run(20);
            Assert.Equal(new[] { "started True", "first at 2" }, seen);
            FrameLoop.Run(20);
            Assert.Equal(new[] { "started True", "first at 2", "second at 5", "ended True" }, seen);
            Assert.True(done);
            Assert.False(runner.IsAnyCutsceneRunning());
            Assert.True(instance != null);
            FrameLoop.Run(20);
            Assert.True(instance == null);
        }

        private static IEnumerator Await(YieldInstruction instruction, System.Action then)
        {
            yield return instruction;
            then();
        }

        [Fact]
        public void ACameraLayerCrossFadesBetweenBehavioursAlongItsEasing()
        {
            var layer = Make<CameraLayer>();
            var from = Make<StaticCameraBehaviour>("from");
            var to = Make<StaticCameraBehaviour>("to");
            to.transform.position = new Vector3(0, 0, 10);
            layer.CrossFade(from, 0f, EasingFunction.easeInOut);
            var start = new CameraBehaviour.CameraPositioning(new Vector3(0, 50, 0), Quaternion.identity, 30f);
            AssertNear(Vector3.zero, layer.GetPositionAndOrientation(start).position);

            layer.CrossFade(to, 1f, EasingFunction.easeInOut);
            FrameLoop.Run(15);
            Assert.InRange(layer.GetPositionAndOrientation(start).position.z, 1f, 2f);
            FrameLoop.Run(15);
            AssertNear(new Vector3(0, 0, 5), layer.GetPositionAndOrientation(start).position);
            FrameLoop.Run(31);
            AssertNear(new Vector3(0, 0, 10), layer.GetPositionAndOrientation(start).position);

            layer.Blend(to, 0f, 0f, EasingFunction.easeInOut);
            Assert.Equal(start.position, layer.GetPositionAndOrientation(start).position);
        }
    }
}
