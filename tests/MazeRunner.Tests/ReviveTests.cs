// Death, revive and game over through the first commit's own classes as the game joins them: the game state runs the
// GameService and the lose actions, the revive screen holds the CountDownRadialTimer and the IncentivisedReviveButtonHandler,
// and the rewarded video plays on the SDK stand-in. Canvases, the screen and a one-segment maze are made here as the editor
// would make them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MazeEngine;
using MazeMovement;
using MazeRunner.AdActions;
using MazeRuntime;
using Player;
using Sticky.Utils;
using Sticky.Utils.Curves;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MazeRunner.Tests
{
    public class ReviveTests : TestScene
    {
        private readonly ServiceLocator locator;
        private readonly Transform shelf;
        private GameService game;
        private PlayerService player;

        public ReviveTests()
        {
            ServiceLocator.Instance = locator = new ServiceLocator();
            var holder = new GameObject("prefabs");
            holder.SetActive(false);
            shelf = holder.transform;
            // The revive action keeps its layer in a static; a new start of the game finds it empty.
            typeof(StartReviveLayerOnLoseAction).GetField("currentPrefab", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private class Corridor : ILevel
        {
            public Segment Prefab;
            public string Identifier { get { return "corridor"; } }
            public WorldBendingAnimation WorldBendingAnimation { get { return null; } }
            public CutsceneSequence IntroCutscene { get { return null; } }
            public YieldInstruction PreLoadAsync() { return null; }
            public void LoadSaveData(IDataContainer data) { }
            public IDataContainer GetSaveData() { return new DataContainer(); }
            public RuntimeSegmentData InitializeRuntimeSegmentTree(MazeConfiguration configuration) { return new RuntimeSegmentData(SerializedSegmentData.Create(Prefab), MazeTheme.DUNES, 0f, "corridor", 0f); }
            public void MoveInTree(RuntimeSegmentData newRootSegment) { }
            public void Dispose() { }
        }

        private static void Ship(string path, Object asset)
        {
            var loaded = (Dictionary<string, Object>)typeof(Resources).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            loaded[path + "|" + asset.GetType().FullName] = asset;
        }

        // A prefab shipped to Resources under its name, or a part of one.
        private GameObject Prefab(string name, GameObject parent = null)
        {
            var prefab = new GameObject(name);
            prefab.transform.SetParent(parent ? parent.transform : shelf);
            if (parent == null)
            {
                Ship(name, prefab);
            }
            return prefab;
        }

        private static SerializedType TypeOf<T>()
        {
            var type = new SerializedType();
            Set(type, "typeName", typeof(T).FullName);
            return type;
        }

        private static FlowState State(string name, string prefab = null, Type[] actions = null, params Type[] services)
        {
            var state = ScriptableObject.CreateInstance<FlowState>();
            Set(state, "stateName", name);
            Set(state, "prefabs", prefab == null ? new List<string>() : new List<string> { prefab });
            Set(state, "actions", (actions ?? new Type[0]).Select(a => a.AssemblyQualifiedName).ToArray());
            Set(state, "runnableServices", services.Select(s => s.AssemblyQualifiedName).ToArray());
            return state;
        }

        // A canvas entered at its state; each of the events closes it and is handed to the layer below.
        private static FlowCanvas Canvas(string name, FlowState state, params SerializedType[] closingEvents)
        {
            var close = ScriptableObject.CreateInstance<Sticky.Utils.Flow.Close>();
            var canvas = ScriptableObject.CreateInstance<FlowCanvas>();
            canvas.name = name;
            var links = new List<Link> { Connect(NewSlot(canvas, Slot.Type.IN), state) };
            var mapping = new List<FlowEventRemapper.Filter.FilterEntry>();
            foreach (var type in closingEvents)
            {
                var condition = ScriptableObject.CreateInstance<EventTriggeredCondition>();
                Set(condition, "type", type);
                links.Add(Connect(NewSlot(state, Slot.Type.OUT), close, condition));
                mapping.Add(new FlowEventRemapper.Filter.FilterEntry { from = type, to = type });
            }
            Set(canvas, "nodes", new Node[] { state, close }.Select(n => new NodeCanvas.NodeEntry(n, Vector2.zero)).ToList());
            Set(canvas, "links", links.Select(l => new NodeCanvas.LinkEntry(l)).ToList());
            Set(canvas.Filter, "mapping", mapping);
            return canvas;
        }

        // A party of one, a maze of one segment, and the game state that runs the game with the given actions.
        private FlowLayerStack StartRun(params Type[] actions)
        {
            var loot = new Inventory(new DataContainer());
            loot.AddInstancedTransaction(locator.Get<Catalog>().FindTransactionByIdentfier("thomas"));
            var wallet = locator.Get<Wallet>();
            wallet.TakeAllFromInventory(loot);
            locator.Get<PartyService>().AddCharacter(wallet.GetCommodityInstanceByType("thomas").First(), PartyService.Slots.Slot1);

            var curve = new CompoundCurve();
            Set(curve, "_points", new[] { Vector3.zero, Vector3.forward * 20f, Vector3.forward * 40f, Vector3.forward * 60f });
            var segment = Prefab("Segment").AddComponent<Segment>();
            segment.PathContainer = segment.gameObject.AddComponent<SegmentPathContainer>();
            segment.PathContainer.mainPath = new SegmentPath(segment.transform, curve, false, "exit");
            segment.PathContainer.sidePaths = new SideSegmentPath[0];
            segment.ObstacleManager = segment.gameObject.AddComponent<ObstacleManager>();
            segment.LaneRange = new LaneRange(-1, 1);
            locator.Get<StageSelectorService>().OverrideLevel = new Corridor { Prefab = segment };
            var runner = Prefab("Runner");
            var view = runner.AddComponent<MazeView>();
            Set(runner.AddComponent<RunnerConfiguration>(), "graphics", runner.AddComponent<RunnerGraphics>());
            Set(runner.AddComponent<RunnerDeath>(), "view", view);
            var ragdolls = ScriptableObject.CreateInstance<RagdollCreationService>();
            Set(ragdolls, "ragdoll", Prefab("Ragdoll"));
            locator.TrySet(ragdolls);
            Prefab("GameCamera");
            Prefab("Effects/ShieldEffect");
            Ship("Effects/Materials/Mat_ShieldCharacterMaterial", new Material(Shader.Find("Standard")));

            var stack = Make<FlowLayerStack>();
            Set(stack, "baseLayer", Canvas("Base", State("Game", null, actions, typeof(GameService), typeof(Ads.RewardHandler))));
            game = locator.Get<GameService>();
            player = locator.Get<PlayerService>();
            FrameLoop.Run(3);
            while (game.IsLoading)
            {
                FrameLoop.Step();
            }
            FrameLoop.Run(3);
            return stack;
        }

        // The revive layer: its screen counts down to ReviveTimeoutEvent and offers the video, and either event closes it.
        private void ReviveLayer()
        {
            var library = new GameObject("UIElements");
            library.SetActive(false);
            var button = new GameObject("Button");
            button.transform.SetParent(library.transform);
            button.AddComponent<StickyButton>();
            locator.TrySet(new UIElementBuilderService(new[] { button.AddComponent<UIElementPrefab>() }));

            var screen = Prefab("ReviveScreen");
            screen.AddComponent<CanvasGroup>();
            var timer = Prefab("Timer", screen).AddComponent<CountDownRadialTimer>();
            Set(timer, "progressBarFill", Prefab("Fill", timer.gameObject).AddComponent<Image>());
            Set(timer, "eventOnCountDownComplete", TypeOf<ReviveTimeoutEvent>());
            var video = screen.AddComponent<IncentivisedReviveButtonHandler>();
            var element = Prefab("Video", screen).AddComponent<UIElement>();
            Set(element, "id", "Button");
            Set(video, "button", element);
            Set(video, "dimCanvas", Canvas("Dim", State("Dim")));
            Ship("ReviveLayer", Canvas("ReviveLayer", State("Revive", "ReviveScreen", null, typeof(GalvaVik.GameOverResolutionService)),
                TypeOf<CharacterSelected>(), TypeOf<ReviveTimeoutEvent>()));
        }

        private GameObject Die()
        {
            var runner = player.PlayerGameObject;
            runner.GetComponent<DamageManager>().Kill(DamageReason.Collision);
            FrameLoop.Run(3);
            Assert.False(player.CurrentCharacter.IsAlive);
            return runner;
        }

        [Fact]
        public void WhenTheReviveCountdownRunsOutTheOfferEndsAndTheRunnerStaysDead()
        {
            var stack = StartRun(typeof(StartReviveLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            ReviveLayer();
            var heard = new List<object>();
            stack.Peek().RootCommunicationChannel.SubscribeToAll(heard.Add);

            Die();
            Assert.Equal("ReviveLayer", stack.Peek().name);
            var fill = Object.FindObjectsOfType<Image>().Single(i => i.gameObject.activeInHierarchy);
            FrameLoop.Run(4 * 60);
            Assert.Equal("ReviveLayer", stack.Peek().name);
            Assert.Equal(0.8f, fill.fillAmount, 1);

            FrameLoop.Run(60 + 5);
            Assert.Equal("Base", stack.Peek().name);
            Assert.Single(heard.OfType<ReviveTimeoutEvent>());
            Assert.Equal(0, game.Respawns);
            Assert.False(player.IsSpawned);
        }

        [Fact]
        public void ARewardedVideoOnTheReviveScreenOutlastsTheCountdownAndRespawnsTheDeadRunnerAlive()
        {
            var stack = StartRun(typeof(CheckAdAvailabilityAction), typeof(StartReviveLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            ReviveLayer();
            Ship("AdReward", Canvas("AdReward", State("Reward")));
            var dead = Die();

            Object.FindObjectsOfType<StickyButton>().Single(b => b.gameObject.activeInHierarchy && b.interactable).onClick.Invoke();
            FrameLoop.Run(3);
            Assert.Equal("AdReward", stack.Peek().name);
            FrameLoop.Run(6 * 60);
            Assert.Equal(new[] { "Base", "ReviveLayer", "Dim", "AdReward" }, stack.Instances.Select(l => l.name));
            stack.RemoveLayer(stack.Peek()); // the reward screen's button
            FrameLoop.Run(5);

            Assert.Equal("Base", stack.Peek().name);
            Assert.Equal(1, game.Respawns);
            Assert.True(player.IsSpawned);
            Assert.NotSame(dead, player.PlayerGameObject);
            Assert.True(player.CurrentCharacter.IsAlive);
            Assert.Equal(5f, locator.Get<Wallet>().GetCommodityQuantity(Commodities.HardCurrency).Quantity);
        }

        [Fact]
        public void WithNoLivingRunnerLeftTheGameOverLayerEndsTheRun()
        {
            var stack = StartRun(typeof(StartGameoverLayerOnLoseAction), typeof(RespawnOnCharacterSelectedAction));
            Ship("GameOverLayer", Canvas("GameOverLayer", State("GameOver")));

            Die();
            FrameLoop.Run(60);
            Assert.Equal("GameOverLayer", stack.Peek().name);
            Assert.Equal(0, game.Respawns);
            Assert.False(player.IsSpawned);
        }
    }
}
