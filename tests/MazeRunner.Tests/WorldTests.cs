// The run's world: a stage level building its maze from hazard pools, segments joined along their
// curved paths, obstacles timed to the runner, environment themes, cutscenes and the game camera.
// Segment, hazard and camera prefabs are made in the test and shipped to Resources as the editor would.
using System.Collections;
using System.Collections.Generic;
using GameCamera;
using MazeEngine;
using MazeRuntime;
using Objectives;
using Player;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Curves;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Builds a small world from objects made in code and checks how the runtime assembles and runs
    /// it. A stage has a 20-unit start, 25-unit corridors and 10-unit checkpoints. The stage turns
    /// its pools into a tree of segment data, the game places segments end to end along their
    /// curves, and it fires obstacles by the runner's time distance. Other tests cover paths and
    /// side paths, environment themes blending in and out over time, cutscenes firing timed events,
    /// and camera layers handing the lens between the runner and cutscene shots. Each test gets its
    /// own ServiceLocator through the constructor, and every later service lookup depends on it.
    /// </summary>
    public class WorldTests : TestScene
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from an empty locator
        /// that is also the global instance.
        /// </summary>
        private readonly ServiceLocator locator;

        public WorldTests()
        {
            ServiceLocator.Instance = locator = new ServiceLocator();
        }

        /// <summary>
        /// Fills a CompoundCurve's private name and control points through reflection.
        /// </summary>
        private static CompoundCurve Curve(string name, params Vector3[] points)
        {
            var curve = new CompoundCurve();
            Set(curve, "_name", name);
            Set(curve, "_points", points);
            return curve;
        }

        private static Vector3[] Straight(Vector3 from, Vector3 to)
        {
            // Four control points evenly spaced on one line make a cubic piece that runs straight,
            // from its start to its end.
            return new[] { from, Vector3.Lerp(from, to, 1f / 3f), Vector3.Lerp(from, to, 2f / 3f), to };
        }

        /// <summary>
        /// Gives the segment a path container with the given main curve and side paths, plus an
        /// obstacle manager. The segment then works with no prefab.
        /// </summary>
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
            // A tolerance of 0.01 absorbs the float error of evaluating curves and transforms.
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " got " + actual);
        }

        /// <summary>
        /// An objective collection with nothing in it, so CampSpawnService can be built for a run
        /// that tracks no objectives.
        /// </summary>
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

        /// <summary>
        /// Ships a hazard of the given length and adds each obstacle to its serialized segment
        /// before the handle reads its stats. The order matters because the handle reflects the
        /// hazard as it is at that moment.
        /// </summary>
        private HazardHandle MakeHazard(string name, float length, params SerializedObstacleData[] obstacles)
        {
            var hazard = ShipHazard(name, length);
            foreach (var obstacle in obstacles)
            {
                hazard.SerializedSegment.AddObstacle(obstacle);
            }
            var handle = ScriptableObject.CreateInstance<HazardHandle>();
            handle.UpdateHazardHandleStats(hazard);
            return handle;
        }

        private static HazardPool Pool(params HazardHandle[] handles)
        {
            var pool = ScriptableObject.CreateInstance<HazardPool>();
            Set(pool, "_hazardHandles", handles);
            return pool;
        }

        /// <summary>
        /// A stage starts with a 20-unit hazard. It has one pool of 25-unit corridors, each with a
        /// camera-shaking rock at z 12.5, the middle of the corridor, and a 10-unit checkpoint
        /// pool. Its environment has no timelines.
        /// </summary>
        private StageLevel Stage()
        {
            // TrySet registers the spawn service only where none is present yet.
            locator.TrySet(new CampSpawnService(new NoObjectives()));
            var rocks = Prefab("Rocks");
            rocks.AddComponent<CameraShakeBehaviour>();
            var level = ScriptableObject.CreateInstance<StageLevel>();
            Set(level, "startingHazards", new[] { MakeHazard("Start", 20f) });
            Set(level, "pools", new[] { Pool(MakeHazard("Corridor", 25f, new SerializedObstacleData(rocks, new Vector3(0, 0, 12.5f), Quaternion.identity, Vector3.one))) });
            Set(level, "checkpoints", Pool(MakeHazard("Checkpoint", 10f)));
            var environment = ScriptableObject.CreateInstance<EnvironmentSettings>();
            Set(environment, "timelines", new EnvironmentSettings.EnvironmentTimelineSettings[0]);
            Set(level, "startingEnviSettings", environment);
            return level;
        }

        [Fact]
        public void AStageLevelBuildsTheRunFromItsPoolsWithACheckpointAfterEachStretch()
        {
            var level = Stage();

            var root = level.InitializeRuntimeSegmentTree(new MazeConfiguration());
            // The tree holds the start, then two stretches of four corridors, each closed by a
            // checkpoint.
            Assert.Equal(new[] { "Start", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint" }, Names(root));

            // third is the second corridor, two steps down the first-child chain from the start.
            var third = root.First().Value.First().Value;
            level.MoveInTree(third);
            // Moving to that node grows the tree by one more stretch of four corridors and a
            // checkpoint, so three corridors still lie ahead of it before the first checkpoint.
            Assert.Equal(new[] { "Corridor", "Corridor", "Corridor", "Checkpoint", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint" }, Names(third));
        }

        /// <summary>
        /// Walks the first child of each node until a node has no children, which gives the names
        /// along one branch.
        /// </summary>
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

        private PlayerService player;

        /// <summary>
        /// Starts the level through the shared harness and keeps the PlayerService it registered,
        /// for use by later checks.
        /// </summary>
        private GameService RunStage(ILevel level, GameObject cameraRig)
        {
            var game = RunLevel(level, cameraRig, new EventDispatcher("game"), Party("thomas"));
            player = locator.Get<PlayerService>();
            return game;
        }

        [Fact]
        public void ARunBuildsItsMazeFromTheStageAndTimesItsObstaclesToTheRunner()
        {
            var shakes = new List<float>();
            // Records where the runner is along z each time a camera shake fires.
            locator.Get<GlobalEvents>().Subscribe<CameraShakeEvent>(e => shakes.Add(player.PlayerGameObject.transform.position.z));
            var game = RunStage(Stage(), Prefab("Camera"));

            var segments = new List<Segment>();
            // Follows each segment's first exit until there is no connected segment.
            for (var segment = game.mazeCreator.RootSegment; segment != null; segment = segment.Exits.First().connectedSegment)
            {
                segments.Add(segment);
            }
            Assert.Equal(new[] { "Start", "Corridor", "Corridor", "Corridor", "Corridor", "Checkpoint" }, segments.Select(s => s.RuntimeHazardIdentifier).ToArray());
            // Positions add up the lengths: 0, then 0+20, then 20+25=45, then 70 and 95, and the
            // checkpoint at 95+25=120.
            Assert.Equal(new[] { 0f, 20f, 45f, 70f, 95f, 120f }, segments.Select(s => (float)Mathf.RoundToInt(s.Position.z)).ToArray());
            var rocks = segments[1].GetComponentInChildren<CameraShakeBehaviour>();
            // The rock in the first corridor sits at its 20-unit start plus 12.5, which is z 32.5.
            AssertNear(new Vector3(0, 0, 32.5f), rocks.transform.position);
            Assert.Equal(segments[1].RuntimeID, rocks.GetComponent<RuntimeObstacleData>().SegmentRuntimeID);
            // 12.5 along a 25-unit corridor gives curve time 0.5.
            Assert.Equal(0.5f, segments[1].ObstacleManager.obstacles.First().curveTime, 2);

            float speed = player.PlayerConfiguration.RunningAndSprintSpeed;
            // Runs enough frames, at sixty per second, for the runner to reach z 32.5 at its
            // running speed.
            FrameLoop.Run(Mathf.CeilToInt(32.5f / speed * 60f));
            Assert.Single(shakes);
            // The shake fires while the runner is about one second of running short of the rock,
            // within a five percent margin of that distance.
            Assert.InRange(shakes[0], 32.5f - speed * 1.05f, 32.5f - speed * 0.95f);
        }

        /// <summary>
        /// Builds a camera rig with a controller and a Lens camera. Its game layer follows the
        /// player by default and has an additive field-of-view behaviour on top. A cutscene layer
        /// is included for cutscene shots.
        /// </summary>
        private GameObject CameraRig()
        {
            var rig = Prefab("Camera");
            rig.AddComponent<CameraController>();
            Child<Camera>(rig, "Lens");
            var follow = Child<CameraFollowPlayer>(rig, "Follow");
            var gameLayer = Child<GameCameraLayer>(rig, "GameLayer");
            Set(gameLayer, "defaultBehaviour", follow);
            Set(gameLayer, "additiveBehaviour", Child<TargettedFovCameraBehaviour>(rig, "Additive"));
            Child<CutsceneCameraLayer>(rig, "CutsceneLayer");
            return rig;
        }

        [Fact]
        public void TheGameCameraFollowsTheRunner()
        {
            RunStage(Stage(), CameraRig());
            var camera = locator.Get<CameraService>().CameraInstance.GetComponentInChildren<CameraController>().currentCamera;

            FrameLoop.Run(60);
            var runner = player.PlayerGameObject.transform.position;
            var lens = camera.transform;
            // After a second of running, the lens trails 3 to 6 units behind the runner, sits over
            // 2 units above it and looks mainly forward, with an 80-degree field of view.
            Assert.True(runner.z > 5f);
            Assert.InRange(lens.position.z, runner.z - 6f, runner.z - 3f);
            Assert.True(lens.position.y > runner.y + 2f);
            Assert.True(lens.forward.z > 0.5f);
            Assert.Equal(80f, camera.fieldOfView, 1);
        }

        [Fact]
        public void ASegmentJoinsTheEndOfThePathBeforeItAndFindsThePathARunnerIsOn()
        {
            // k is the usual cubic handle length for a quarter circle of radius 5. After 10
            // straight units, the main path turns from (0,0,10) to (5,0,15) and ends pointing
            // along +x.
            float k = 5f * 0.5523f;
            var turning = MakeSegment("Turn", Curve("main", new Vector3(0, 0, 0), new Vector3(0, 0, 10f / 3f), new Vector3(0, 0, 20f / 3f), new Vector3(0, 0, 10),
                new Vector3(0, 0, 10 + k), new Vector3(5 - k, 0, 15), new Vector3(5, 0, 15)));
            // The side path leaves at time 0.5 and runs left from (0,0,5) to (-10,0,5).
            var side = new SideSegmentPath(0.5f, CornerInputDirection.Left, turning.transform, Curve("left", Straight(new Vector3(0, 0, 5), new Vector3(-10, 0, 5))), false);
            var next = MakeSegment("Next", Curve("main", Straight(Vector3.zero, Vector3.forward * 10f)));
            turning.PathContainer.sidePaths = new[] { side };

            var exit = turning.PathContainer.mainPath;
            // Placing the next segment at the turn's end point and direction rotates its forward
            // path onto +x.
            next.Position = exit.endPoint;
            next.Direction = exit.endDirection;

            AssertNear(new Vector3(5, 0, 15), next.Position);
            AssertNear(Vector3.right, next.Direction);
            // The 10-unit straight now ends at (15,0,15), and its middle is at (10,0,15).
            AssertNear(new Vector3(15, 0, 15), next.PathContainer.mainPath.endPoint);
            AssertNear(new Vector3(10, 0, 15), next.PathContainer.mainPath.GetPosition(0.5f));
            // All paths list the side paths first and the main path last.
            Assert.Equal(new SegmentPath[] { side, exit }, turning.CalculateAllPaths().ToArray());
            // A point near the left branch maps to the side path, and a point on the first
            // straight to the main path.
            Assert.Same(side, turning.GetClosestPath(new Vector3(-6, 0, 5.2f)));
            Assert.Same(exit, turning.GetClosestPath(new Vector3(0.2f, 0, 8)));
            // The length is 10 straight units plus a quarter circumference of about 7.85, which is
            // about 17.85.
            Assert.InRange(exit.length, 17.8f, 17.9f);
        }

        [Fact]
        public void AnObstacleTimedToTheRunnerActsOnceInRangeAndAgainAfterTheMazeResetsIt()
        {
            var segment = MakeSegment("Segment", Curve("main", Straight(Vector3.zero, Vector3.forward * 10f)));
            var prefab = Prefab("Falling rocks");
            prefab.AddComponent<CameraShakeBehaviour>();
            // The placement's behaviour data carries the intensity that the shake event reports.
            var placement = new SerializedObstacleData(prefab, new Vector3(0, 0, 5), Quaternion.identity, Vector3.one).Clone();
            placement.behaviourData.SetData("intensity", 3f);
            var obstacle = Object.Instantiate(prefab);
            obstacle.transform.parent = segment.transform;
            obstacle.transform.localPosition = placement.Position;
            segment.ObstacleManager.RegisterObstacle(new ObstacleData(segment, obstacle, placement));

            var shakes = new List<float>();
            locator.Get<GlobalEvents>().Subscribe<CameraShakeEvent>(e => shakes.Add(e.intensity));
            var data = segment.ObstacleManager.obstacles.First().data;

            // Two units of time distance is out of range, and no shake fires.
            data.PlayerTimeDistance = 2f;
            FrameLoop.Step();
            Assert.Empty(shakes);
            data.PlayerTimeDistance = 0.5f;
            // At 0.5 it fires once and only once, even over three frames.
            FrameLoop.Run(3);
            Assert.Equal(new[] { 3f }, shakes);

            // Resetting rearms the obstacle but does not fire it by itself. A distance of 0.2
            // fires it again.
            segment.ObstacleManager.ResetObstacles();
            FrameLoop.Step();
            Assert.Single(shakes);
            data.PlayerTimeDistance = 0.2f;
            FrameLoop.Step();
            Assert.Equal(2, shakes.Count);
        }

        /// <summary>
        /// Setting the minimum and maximum to the same value fixes how long a theme stays. The
        /// single spawnable is named after the scenery, which lets the events tell the themes
        /// apart.
        /// </summary>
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
            var events = locator.Get<GlobalEvents>();
            System.Func<ILayerBlendable, string> scenery = b => ((EnvironmentTheme.ThemeData)b.Blendable).Spawnables.First().gameObject.name;
            // Times are logged in tenths of a second.
            events.Subscribe<BlendableAddedEvent>(e => seen.Add("+" + scenery(e.layerBlendable) + " at " + Mathf.RoundToInt(Time.time * 10)));
            events.Subscribe<BlendableRemovedEvent>(e => seen.Add("-" + scenery(e.layerBlendable) + " at " + Mathf.RoundToInt(Time.time * 10)));
            var themes = locator.Get<ThemeGraphicService>();
            themes.StartNewEnvironmentSystemFromLevel(level);
            themes.Start();

            FrameLoop.Run(213);
            // Each theme is added 1.5 s after the previous one, its 1 s stay plus 0.5 s
            // transition. The old theme is removed when the newcomer's 0.5 s fade ends: sandstorm
            // at 1.5, dunes out at 2.0, dunes back at 3.0, sandstorm out at 3.5.
            Assert.Equal(new[] { "+dunes at 0", "+sandstorm at 15", "-dunes at 20", "+dunes at 30", "-sandstorm at 35" }, seen);
            themes.Stop();
            // Once stopped, two more seconds add no events.
            FrameLoop.Run(120);
            Assert.Equal(5, seen.Count);
        }

        public class FirstCue : IEvent
        {
        }

        public class SecondCue : IEvent
        {
        }

        /// <summary>
        /// Builds a cutscene element that publishes a new event of type T at the given time, with
        /// the type resolved from its assembly-qualified name.
        /// </summary>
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
            var cutscene = Prefab("Cutscene_Test").AddComponent<CutsceneSequence>();
            // The elements are listed out of time order. They still fire by invokeTime, first at
            // 0.2 and second at 0.5.
            Set(cutscene, "eventElements", new[] { Cue<SecondCue>(0.5f), Cue<FirstCue>(0.2f) });
            Set(cutscene, "outroTime", 0.25f);
            var holder = new GameObject("runner").transform;
            holder.position = new Vector3(3, 0, 7);
            var events = locator.Get<GlobalEvents>();
            var seen = new List<string>();
            events.Subscribe<FirstCue>(e => seen.Add("first at " + Mathf.RoundToInt(Time.time * 10)));
            events.Subscribe<SecondCue>(e => seen.Add("second at " + Mathf.RoundToInt(Time.time * 10)));
            events.Subscribe<CutsceneEvent>(e => seen.Add((e.IsStarted ? "started " : "ended ") + (e.Cutscene == cutscene)));
            var cutscenes = locator.Get<CutsceneRunnerService>();
            var done = false;
            // Await yields the runner's instruction and then sets done, so the test can see when
            // the cutscene has ended.
            locator.Get<CoroutineService>().StartCoroutine(Await(cutscenes.RunCutscene(cutscene, holder), () => done = true));

            Assert.True(cutscenes.IsCutsceneRunning("Cutscene_Test"));
            // The runner works on an instantiated copy, placed at the holder's position.
            var instance = Object.FindObjectsOfType<CutsceneSequence>().Where(c => c != cutscene).First();
            AssertNear(holder.position, instance.transform.position);
            FrameLoop.Run(20);
            // Twenty frames is about 0.33 s, past the first cue but before the second.
            Assert.Equal(new[] { "started True", "first at 2" }, seen);
            FrameLoop.Run(20);
            // By 40 frames, the second cue has fired at 0.5 and the cutscene has ended. The copy
            // is still alive at that point and is destroyed within the next twenty frames.
            Assert.Equal(new[] { "started True", "first at 2", "second at 5", "ended True" }, seen);
            Assert.True(done);
            Assert.False(cutscenes.IsAnyCutsceneRunning());
            Assert.True(instance != null);
            FrameLoop.Run(20);
            Assert.True(instance == null);
        }

        [Fact]
        public void AStageWithAnIntroCutscenePlaysItWhenTheRunStarts()
        {
            var level = Stage();
            var intro = Prefab("Intro").AddComponent<CutsceneSequence>();
            Set(intro, "eventElements", new[] { Cue<FirstCue>(0.5f) });
            Set(level, "introCutscene", intro);
            var cues = new List<FirstCue>();
            locator.Get<GlobalEvents>().Subscribe<FirstCue>(cues.Add);

            RunStage(level, CameraRig());
            // The intro starts as the run starts. Forty frames cover its 0.5 s cue, after which it
            // is no longer running.
            Assert.True(locator.Get<CutsceneRunnerService>().IsCutsceneRunning("Intro"));
            FrameLoop.Run(40);
            Assert.Single(cues);
            Assert.False(locator.Get<CutsceneRunnerService>().IsAnyCutsceneRunning());
        }

        private static IEnumerator Await(YieldInstruction instruction, System.Action then)
        {
            yield return instruction;
            then();
        }

        [Fact]
        public void ACutsceneCameraTakesTheCameraAndGivesItBackToTheRunner()
        {
            RunStage(Stage(), CameraRig());
            var lens = locator.Get<CameraService>().CameraInstance.GetComponentInChildren<CameraController>().currentCamera.transform;
            var cutscene = Prefab("Cutscene_Camera").AddComponent<CutsceneSequence>();
            // The shot sits 50 units above the cutscene copy, which is placed at the runner's
            // position when the cutscene starts.
            var shot = Child<StaticCameraBehaviour>(cutscene, "Shot");
            shot.transform.localPosition = new Vector3(0, 50, 0);
            Set(Child<RunnerCutsceneCameraController>(cutscene, "CutsceneCamera"), "behaviour", shot);
            Set(cutscene, "eventElements", new[] { Cue<FirstCue>(1f) });
            Set(cutscene, "outroTime", 1.5f);
            var start = player.PlayerGameObject.transform.position;

            locator.Get<CutsceneRunnerService>().RunCutscene(cutscene, player.PlayerGameObject.transform);
            FrameLoop.Run(30);
            // Half a second in, the lens holds the static shot 50 units over where the runner
            // began.
            AssertNear(start + new Vector3(0, 50, 0), lens.position);

            FrameLoop.Run(100);
            var runner = player.PlayerGameObject.transform.position;
            // After the cue and the outro, the lens is back behind the runner. The upper bound on
            // height allows for the blend from the high shot.
            Assert.InRange(lens.position.z, runner.z - 6f, runner.z - 3f);
            Assert.InRange(lens.position.y, runner.y + 2f, runner.y + 15f);
        }

        [Fact]
        public void ACameraLayerCrossFadesBetweenBehavioursAlongItsEasing()
        {
            var layer = Make<CameraLayer>();
            var from = Make<StaticCameraBehaviour>("from");
            var to = Make<StaticCameraBehaviour>("to");
            to.transform.position = new Vector3(0, 0, 10);
            // A zero-length fade to `from` puts the layer straight onto it at the origin, whatever
            // the incoming positioning.
            layer.CrossFade(from, 0f, EasingFunction.easeInOut);
            var start = new CameraBehaviour.CameraPositioning(new Vector3(0, 50, 0), Quaternion.identity, 30f);
            AssertNear(Vector3.zero, layer.GetPositionAndOrientation(start).position);

            layer.CrossFade(to, 1f, EasingFunction.easeInOut);
            FrameLoop.Run(15);
            // A quarter of the way through the one-second ease-in-out, the layer has moved only 1
            // to 2 of the 10 units.
            Assert.InRange(layer.GetPositionAndOrientation(start).position.z, 1f, 2f);
            FrameLoop.Run(15);
            // Halfway in time, ease-in-out gives halfway in distance, which is z 5.
            AssertNear(new Vector3(0, 0, 5), layer.GetPositionAndOrientation(start).position);
            FrameLoop.Run(31);
            AssertNear(new Vector3(0, 0, 10), layer.GetPositionAndOrientation(start).position);

            // Blending with both numbers at zero leaves the incoming positioning as it is.
            layer.Blend(to, 0f, 0f, EasingFunction.easeInOut);
            Assert.Equal(start.position, layer.GetPositionAndOrientation(start).position);
        }
    }
}
