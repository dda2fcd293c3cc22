// What every test shares: one frame loop at a time, a fresh scene and data folder for each test, the editor's part of
// setting serialized fields, making prefabs and shipping assets to Resources, building and linking flow canvases the way
// the node editor saves them, UI elements and clicks, the backend stand-in, and the parts of a run: a party, straight
// segments and levels of them, the runner prefab and the run as the game state starts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using GameCamera;
using MazeEngine;
using MazeMovement;
using MazeRunner.Host;
using MazeRunner.Server;
using MazeRuntime;
using Player;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Curves;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MazeRunner.Tests
{
    public abstract class TestScene : IDisposable
    {
        private Transform shelf;

        protected TestScene()
        {
            // The game stops services and drops subscriptions in finalizers: the last test's run here, on this
            // thread and against a locator of their own, not on the finalizer thread in the middle of this test.
            ServiceLocator.Instance = new ServiceLocator();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ServiceLocator.Instance = null;
            FrameLoop.Reset();
            string data = Path.Combine(Path.GetTempPath(), "mazerunner-tests", Guid.NewGuid().ToString("N"));
            System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        }

        public void Dispose()
        {
            // What a test ships leaves Resources with it, and so do the assets loaded while it ran, which may refer to what
            // it shipped: the shipped data loads again for the next test.
            Loaded.Clear();
            FrameLoop.Reset();
        }

        protected static void Set(object target, string field, object value)
        {
            MainScene.Set(target, field, value);
        }

        protected static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        private static Dictionary<string, Object> Loaded
        {
            get { return (Dictionary<string, Object>)typeof(Resources).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        // An asset put into Resources under its path, as the editor's build would put it there.
        protected static void Ship(string path, Object asset)
        {
            Loaded[path + "|" + asset.GetType().FullName] = asset;
        }

        // Where the prefabs are kept: off the running scene, so that only their clones wake.
        protected Transform Shelf
        {
            get
            {
                if (shelf == null)
                {
                    shelf = new GameObject("prefabs").transform;
                    shelf.gameObject.SetActive(false);
                }
                return shelf;
            }
        }

        // A prefab shipped to Resources under its path.
        protected GameObject Prefab(string path)
        {
            var prefab = new GameObject(path.Split('/').Last());
            prefab.transform.SetParent(Shelf);
            Ship(path, prefab);
            return prefab;
        }

        // A part of a prefab or of the scene, named for its component unless a name is given.
        protected static T Child<T>(GameObject parent, string name = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        protected static T Child<T>(Component parent, string name = null) where T : Component
        {
            return Child<T>(parent.gameObject, name);
        }

        // A UI element of the scene or of a prefab, built from the prefab of its id when it wakes.
        protected static UIElement Element(string id, Component parent = null)
        {
            var go = new GameObject(id);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            var element = go.AddComponent<UIElement>();
            Set(element, "id", id);
            go.SetActive(true);
            return element;
        }

        protected static void Click(Component target)
        {
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        // The backend stand-in on a free port, serving the config files of the folder and the localization sheets of the
        // other (the shipped ones unless given), and the game pointed at it.
        protected static Backend StartBackend(string configFolder, string localizationFolder = null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new Backend(port, configFolder, localizationFolder ?? Path.Combine(Resources.Root, "Localization"));
            _ = Task.Run(server.Run);
            Configuration.ServerUrl = "http://127.0.0.1:" + port + "/";
            return server;
        }

        protected static Slot NewSlot(SlotProvider owner, Slot.Type type)
        {
            return MainScene.NewSlot(owner, type);
        }

        protected static Link Connect(Slot from, SlotProvider to, params LinkCondition[] conditions)
        {
            return MainScene.Connect(from, to, conditions);
        }

        protected static SerializedType TypeOf<T>()
        {
            var type = new SerializedType();
            Set(type, "typeName", typeof(T).FullName);
            return type;
        }

        protected static Link On<T>(Node from, Node to) where T : FlowEvent
        {
            return On(TypeOf<T>(), from, to);
        }

        protected static Link On(SerializedType type, Node from, Node to)
        {
            var condition = ScriptableObject.CreateInstance<EventTriggeredCondition>();
            Set(condition, "type", type);
            return Connect(NewSlot(from, Slot.Type.OUT), to, condition);
        }

        protected static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        protected static FlowState State(string name, Type[] actions = null, params Type[] services)
        {
            var state = ScriptableObject.CreateInstance<FlowState>();
            Set(state, "stateName", name);
            Set(state, "prefabs", new List<string>());
            Set(state, "actions", (actions ?? new Type[0]).Select(a => a.AssemblyQualifiedName).ToArray());
            Set(state, "runnableServices", services.Select(s => s.AssemblyQualifiedName).ToArray());
            return state;
        }

        // The state shows the prefabs while it runs.
        protected static FlowState Showing(FlowState state, params string[] prefabs)
        {
            Set(state, "prefabs", prefabs.ToList());
            return state;
        }

        // The first node is entered from the canvas's input slot.
        protected static FlowCanvas Canvas(string name, Node[] nodes, params Link[] transitions)
        {
            var canvas = ScriptableObject.CreateInstance<FlowCanvas>();
            canvas.name = name;
            var links = new List<Link> { Connect(NewSlot(canvas, Slot.Type.IN), nodes[0]) };
            links.AddRange(transitions);
            Set(canvas, "nodes", nodes.Select(n => new NodeCanvas.NodeEntry(n, Vector2.zero)).ToList());
            Set(canvas, "links", links.Select(l => new NodeCanvas.LinkEntry(l)).ToList());
            return canvas;
        }

        // A screen's canvas with a single state of the same name.
        protected static FlowCanvas Canvas(string name, params Type[] actions)
        {
            return Canvas(name, new Node[] { State(name, actions) });
        }

        // A screen's canvas entered at its state; each of the events closes it and is handed to the layer below.
        protected static FlowCanvas Closing(string name, FlowState state, params SerializedType[] events)
        {
            var close = ScriptableObject.CreateInstance<Sticky.Utils.Flow.Close>();
            var canvas = Canvas(name, new Node[] { state, close }, events.Select(e => On(e, state, close)).ToArray());
            Set(canvas.Filter, "mapping", events.Select(e => new FlowEventRemapper.Filter.FilterEntry { from = e, to = e }).ToList());
            return canvas;
        }

        // The scene's layer stack, its base layer pushed.
        protected static FlowLayerStack Stack(FlowCanvas baseLayer)
        {
            var stack = Make<FlowLayerStack>();
            Set(stack, "baseLayer", baseLayer);
            FrameLoop.Run(3);
            return stack;
        }

        // A commodity bought into the wallet.
        protected static CommodityInstance Take(string identifier)
        {
            var wallet = ServiceLocator.Instance.Get<Wallet>();
            var loot = new Inventory(new DataContainer());
            loot.AddInstancedTransaction(ServiceLocator.Instance.Get<Catalog>().FindTransactionByIdentfier(identifier));
            wallet.TakeAllFromInventory(loot);
            return wallet.GetCommodityInstanceByType(identifier).First();
        }

        // The runners bought and put into the party's slots in order.
        protected static PartyService Party(params string[] runners)
        {
            var bought = runners.Select(Take).ToList();
            var party = ServiceLocator.Instance.Get<PartyService>();
            for (int i = 0; i < bought.Count; i++)
            {
                party.AddCharacter(bought[i], (PartyService.Slots)i);
            }
            return party;
        }

        // A segment prefab shipped under its name, as the level editor saves it: one straight path ahead over three lanes.
        protected Segment StraightSegment(string name, float length)
        {
            var segment = Prefab(name).AddComponent<Segment>();
            var curve = new CompoundCurve();
            Set(curve, "_name", "main");
            Set(curve, "_points", Enumerable.Range(0, 4).Select(i => Vector3.forward * (length * i / 3f)).ToArray());
            segment.PathContainer = segment.gameObject.AddComponent<SegmentPathContainer>();
            segment.PathContainer.mainPath = new SegmentPath(segment.transform, curve, false, "exit");
            segment.PathContainer.sidePaths = new SideSegmentPath[0];
            segment.ObstacleManager = segment.gameObject.AddComponent<ObstacleManager>();
            segment.LaneRange = new LaneRange(-1, 1);
            return segment;
        }

        // A hazard of one straight segment, shipped as the level editor saves it.
        protected Hazard ShipHazard(string name, float length)
        {
            var segment = StraightSegment(name + "Segment", length);
            var hazard = Hazard.Create();
            hazard.name = name;
            hazard.SerializedSegment = SerializedSegmentData.Create(segment);
            Ship(name, hazard);
            return hazard;
        }

        // A box collider placed on a segment prefab (or any part), as the level editor places floors, obstacles and triggers.
        protected static BoxCollider Box(Component segment, string name, Vector3 position, Vector3 size, bool trigger = false)
        {
            var box = Child<BoxCollider>(segment, name);
            box.transform.localPosition = position;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        // A level of segments of one prefab, one after the other.
        protected class Corridor : ILevel
        {
            private readonly SerializedSegmentData root;

            public Corridor(Segment prefab, int segments = 1)
            {
                for (int i = 0; i < segments; i++)
                {
                    var data = SerializedSegmentData.Create(prefab);
                    data.connections[0].node = root;
                    root = data;
                }
            }

            public string Identifier { get { return "corridor"; } }
            public WorldBendingAnimation WorldBendingAnimation { get { return null; } }
            public CutsceneSequence IntroCutscene { get { return null; } }
            public YieldInstruction PreLoadAsync() { return null; }
            public void LoadSaveData(IDataContainer data) { }
            public IDataContainer GetSaveData() { return new DataContainer(); }
            public RuntimeSegmentData InitializeRuntimeSegmentTree(MazeConfiguration configuration) { return new RuntimeSegmentData(root, MazeTheme.DUNES, 0f, Identifier, 0f); }
            public void MoveInTree(RuntimeSegmentData newRootSegment) { }
            public void Dispose() { }
        }

        // The runner prefab's parts that the run drives, linked as the prefab links them.
        protected GameObject RunnerPrefab()
        {
            var runner = Prefab("Runner");
            runner.tag = "Runner";
            runner.layer = LayerMask.NameToLayer("Player");
            var view = runner.AddComponent<MazeView>();
            var horizontal = runner.AddComponent<HorizontalInput>();
            var vertical = runner.AddComponent<VerticalInput>();
            var local = runner.AddComponent<LocalEventSystem>();
            var graphics = runner.AddComponent<RunnerGraphics>();
            var physics = runner.AddComponent<CharacterControllerMazePhysics>();
            var configuration = runner.AddComponent<RunnerConfiguration>();
            var death = runner.AddComponent<RunnerDeath>();
            Set(view, "configuration", configuration);
            Set(physics, "targetPosition", view);
            Set(physics, "verticalInput", vertical);
            Set(physics, "horInput", horizontal);
            Set(physics, "horAnalogInput", runner.AddComponent<HorizontalAnalogInput>());
            Set(physics, "configuration", configuration);
            Set(physics, "view", view);
            Set(configuration, "graphics", graphics);
            Set(configuration, "localEventSystem", local);
            Set(death, "view", view);
            return runner;
        }

        // The outfit abilities' effects in Resources, as the game ships them: a runner's spawn builds every ability.
        protected void AbilityEffects()
        {
            Prefab("Effects/ShieldEffect");
            Prefab("Effects/CoinMagnetEffect");
            Ship("Effects/Materials/Mat_ShieldCharacterMaterial", new Material(Shader.Find("Standard")));
        }

        // A run of the party on the level as the game state starts it, with the camera rig and what the runners'
        // deaths and outfits use; the game speaks on the channel.
        protected GameService RunLevel(ILevel level, GameObject cameraRig, EventDispatcher channel, PartyService party)
        {
            var locator = ServiceLocator.Instance;
            var events = locator.Get<GlobalEvents>();
            Prefab("Ragdoll");
            locator.TrySet(new CameraService(cameraRig));
            locator.TrySet(new CompletedObjectiveService());
            var player = new PlayerService(RunnerPrefab(), party, locator.Get<CommodityGraphicLibrary>(),
                locator.Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json"), events);
            locator.TrySet(player);
            var selector = new StageSelectorService(Resources.Load<ChapterDatabase>("ChapterDatabase"),
                locator.Get<LocalDataManager>().GetDataPacket("perleveldata", true), null, null);
            selector.OverrideLevel = level;
            locator.TrySet(selector);
            AbilityEffects();

            var game = locator.Get<GameService>();
            locator.Get<CharacterHealthInstantService>();
            game.RegisterCommunicationChannel(channel);
            game.Start();
            while (game.IsLoading)
            {
                FrameLoop.Step();
            }
            game.EnableInteraction();
            FrameLoop.Step();
            return game;
        }
    }
}
