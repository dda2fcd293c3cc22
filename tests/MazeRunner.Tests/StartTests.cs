// The start: the host's main scene boots the game through FlowLayerStack and InitializationService; what a new player
// holds, the synced config, the saved options and tutorial across a restart, and quitting, all through that start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GalvaVik;
using MazeRunner.Host;
using MazeRuntime;
using Player;
using Sticky.Utils.Dailies;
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
    public class StartTests : TestScene, IDisposable
    {
        /// <summary>
        /// The configured URL is saved so Dispose can restore it after the constructor changes it.
        /// </summary>
        private readonly string serverUrl = Configuration.ServerUrl;

        // No backend unless a test starts one: the sync fails at once and the shipped config stays.
        public StartTests()
        {
            Configuration.ServerUrl = "http://127.0.0.1:9/";
        }

        /// <summary>
        /// Hides TestScene's Dispose. It restores the server URL before the base cleanup runs.
        /// </summary>
        public new void Dispose()
        {
            Configuration.ServerUrl = serverUrl;
            base.Dispose();
        }

        // The game started as the host starts it, run until the initialization has pushed the editor's base layer.
        private static FlowLayerStack Boot()
        {
            var stack = MainScene.Load();
            var clock = Stopwatch.StartNew();
            // The loop gives up after 10 seconds. The sleep gives the background sync time between
            // frames, and the assert below turns a timeout into a failure right here.
            while (stack.Instances.Count() < 2 && clock.ElapsedMilliseconds < 10000)
            {
                FrameLoop.Step();
                Thread.Sleep(2);
            }
            Assert.Equal("BaseLayer", stack.Peek().name);
            return stack;
        }

        // The program ended and started again on the same data folder.
        private static FlowLayerStack Restart()
        {
            FrameLoop.Reset();
            // Volume goes back to 1 before booting, so any other value read afterwards was loaded
            // by the new start.
            AudioListener.volume = 1f;
            return Boot();
        }

        // The base layer the editor makes (its event filter saved empty unless set), loaded by InitializationService
        // without a type.
        private static void BaseLayer(FlowCanvas canvas)
        {
            if (Field<object>(canvas.Filter, "mapping") == null)
            {
                Set(canvas.Filter, "mapping", new List<FlowEventRemapper.Filter.FilterEntry>());
            }
            Ship("BaseLayer", canvas);
        }

        /// <summary>
        /// The service is looked up on every access rather than cached, so it follows
        /// ServiceLocator.Instance.
        /// </summary>
        private static TutorialStateService Tutorial
        {
            get { return ServiceLocator.Instance.Get<TutorialStateService>(); }
        }

        [Fact]
        public void InitializationServiceWaitsForTheConfigSyncThenPushesTheBaseLayer()
        {
            var log = new List<string>();
            Application.LogCallback record = (text, trace, type) => log.Add(text);
            // Log messages are captured only while booting. The handler is removed in the finally
            // block so later tests do not write to this list.
            Application.logMessageReceived += record;
            FlowLayerStack stack;
            try
            {
                ServiceLocator.Instance = new ServiceLocator();
                // Here the canvas is shipped without the empty-filter step that the BaseLayer
                // helper adds.
                Ship("BaseLayer", Canvas("BaseLayer"));
                stack = MainScene.Load();
                var clock = Stopwatch.StartNew();
                // The boot is finished once the top layer is named BaseLayer, or after 10 seconds.
                while (stack.Peek()?.name != "BaseLayer" && clock.ElapsedMilliseconds < 10000)
                {
                    FrameLoop.Step();
                    Thread.Sleep(2);
                }
            }
            finally
            {
                Application.logMessageReceived -= record;
            }
            int synced = log.FindIndex(l => l.EndsWith("Config sync complete."));
            int complete = log.FindIndex(l => l.EndsWith("Initialization complete!"));
            Assert.Contains(log, l => l.StartsWith("[ConfigDataManager] Sync of GameSettings.json failed, the shipped copy stays"));
            // The range requires the sync message to exist and to come no later than the
            // initialization message.
            Assert.InRange(synced, 0, complete);
            Assert.Equal("BaseLayer", stack.Peek().name);
            // The private services dictionary is read by reflection, because calling Get would
            // build TimedEventService and defeat the check.
            var built = (IDictionary)typeof(ServiceLocator).GetField("services", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ServiceLocator.Instance);
            Assert.True(built.Contains(typeof(TimedEventService)), "the start builds the timed events when the sync ends");
        }

        [Fact]
        public void AFreshInstallStartsWithTheDefaultRunnerSeatedAndASecondStartAddsNone()
        {
            BaseLayer(Canvas("BaseLayer"));
            Boot();
            // The second start must not seat or grant the default runner again. The asserts check
            // the slots and wallet after it.
            Restart();

            var party = ServiceLocator.Instance.Get<PartyService>();
            Assert.Equal("thomas", party.GetCharacterAtSlot(PartyService.Slots.Slot1).CharacterIdentifier.Identifier);
            Assert.Null(party.GetCharacterAtSlot(PartyService.Slots.Slot2));
            // Exactly one "thomas" instance shows that the restart added no duplicate.
            Assert.Single(ServiceLocator.Instance.Get<Wallet>().GetCommodityInstanceByType("thomas"));
        }

        [Fact]
        public void TheRunReadsTheConfigTheBackendSynced()
        {
            // A fresh GUID folder keeps runs from sharing a backend config.
            string folder = Path.Combine(Path.GetTempPath(), "mazerunner-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string settings = File.ReadAllText(Path.Combine(Resources.Root, "Config", "GameSettings.json"));
            // The served copy differs from the shipped one only in maxDifficulty, 3 instead of 8,
            // so reading 3 proves the synced copy was used.
            File.WriteAllText(Path.Combine(folder, "GameSettings.json"), settings.Replace("\"maxDifficulty\": 8", "\"maxDifficulty\": 3"));
            var backend = StartBackend(folder);
            try
            {
                BaseLayer(Canvas("BaseLayer"));
                Boot();
                Assert.Equal(3, ServiceLocator.Instance.Get<DifficultyService>().MaxDifficulty.Level);
            }
            finally
            {
                backend.Stop();
            }
        }

        [Fact]
        public void MuteChosenOnTheOptionsScreenHoldsFromTheNextStart()
        {
            BaseLayer(Canvas("BaseLayer"));
            Boot();
            var mute = Make<MuteAudioSwitch>();
            Set(mute, "slider", mute.gameObject.AddComponent<Slider>());
            // One frame lets the switch set itself up before the slider moves to 0.
            FrameLoop.Step();
            mute.GetComponent<Slider>().value = 0f;

            Restart();
            // Restart set the volume to 1 first, so 0 here was restored from the saved options.
            Assert.Equal(0f, AudioListener.volume);
        }

        [Fact]
        public void ReachingCampCompletesTheGameplayTutorialWhichStaysDoneAfterARestart()
        {
            // The collider is 60 long and centred at z 30, so it covers z 0 to 60, with its top
            // face at y 0.
            var floor = StraightSegment("Segment", 60f).gameObject.AddComponent<BoxCollider>();
            floor.center = new Vector3(0f, -0.5f, 30f);
            floor.size = new Vector3(10f, 1f, 60f);
            // The camp box stands across the floor at z 12 and carries the GameEndTrigger.
            Box(floor, "Camp", new Vector3(0f, 1.5f, 12f), new Vector3(6f, 3f, 1f), true).gameObject.AddComponent<GameEndTrigger>();
            RunnerPrefab();
            AbilityEffects();
            Prefab("GameCamera");
            Ship("Cutscene_ReachedCampTutorial", Prefab("Cutscene").AddComponent<CutsceneSequence>());
            var run = Prefab("MainMenu").AddComponent<ButtonEventSender>();
            Set(run, "button", run.gameObject.AddComponent<Button>());
            Set(run, "eventOnClick", TypeOf<ToGame>());
            // MainMenu shows the menu prefab. ToGame moves to the game state, which carries
            // GameService, and Win moves from there to RunCompleted.
            FlowState menu = Showing(State("MainMenu"), "MainMenu"), game = State("Game", null, typeof(GameService));
            FlowState done = State("RunCompleted");
            BaseLayer(Canvas("BaseLayer", new Node[] { menu, game, done }, On<ToGame>(menu, game), On<Win>(game, done)));
            Boot();

            // The level stands in for the chapter's level asset, which the editor makes.
            ServiceLocator.Instance.Get<StageSelectorService>().OverrideLevel = new Corridor(floor.GetComponent<Segment>(), 3);
            // The main menu's button is the only active one, so invoking it sends ToGame.
            Object.FindObjectsOfType<Button>().Single(b => b.gameObject.activeInHierarchy).onClick.Invoke();
            var player = ServiceLocator.Instance.Get<PlayerService>();
            // Ten frames are enough for the runner to spawn and the gameplay tutorial to begin.
            // Another 90 frames let the run reach camp.
            FrameLoop.Run(10);
            Assert.True(player.IsSpawned);
            Assert.True(Tutorial.IsActive(TutorialStateService.TutorialState.GameplayTutorial));
            FrameLoop.Run(90);

            Assert.True(Tutorial.IsComplete(TutorialStateService.TutorialState.GameplayTutorial));
            // A fresh base layer is shipped before restarting, and the completed tutorial must
            // still read as complete.
            BaseLayer(Canvas("BaseLayer"));
            Restart();
            Assert.True(Tutorial.IsComplete(TutorialStateService.TutorialState.GameplayTutorial));
        }

        [Fact]
        public void QuitFromTheMainMenuClosesEveryLayerOfTheSceneAndEndsTheGame()
        {
            var popup = Prefab("QuitPopup");
            var quit = popup.AddComponent<QuitScreen>();
            Set(quit, "leftButton", Child<Button>(popup, "Stay"));
            Set(quit, "rightButton", Child<Button>(popup, "Quit"));
            // The base layer shows the quit popup over MainMenu and closes on the Quit event.
            BaseLayer(Closing("BaseLayer", Showing(State("MainMenu"), "QuitPopup"), TypeOf<Quit>()));
            var stack = Boot();

            var shown = Object.FindObjectsOfType<QuitScreen>().Single(s => s.gameObject.activeInHierarchy);
            // Pressing the popup's Quit button must close every layer and request the end of the
            // game.
            shown.transform.Find("Quit").GetComponent<Button>().onClick.Invoke();
            FrameLoop.Run(5);

            Assert.False(stack.HasInstances);
            Assert.True(FrameLoop.QuitRequested);
        }
    }
}
