// The debug menu and playtest tools: DebugMenuStarterAction opening the DebugMenuLayer, the IMGUI pages of
// the debug menu pressed through the IMGUI stand-in, and the PlaytestRuntime of the playtest scene.
// Assets the editor would hold (canvases, databases, hazards, prefabs) are made here and shipped to Resources.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MazeEngine;
using Objectives;
using Player;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MazeRunner.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own locator and channel;
    /// raised records, in order, every event sent on that channel.
    /// </summary>
    public class DebugMenuTests : TestScene
    {
        private readonly ServiceLocator locator;
        private readonly EventDispatcher channel = new EventDispatcher("debug");
        private readonly List<object> raised = new List<object>();

        public DebugMenuTests()
        {
            ServiceLocator.Instance = locator = new ServiceLocator();
            channel.SubscribeToAll(raised.Add);
        }

        // A debug page as its prefab is instantiated by the menu's flow state, on that state's channel.
        private T Page<T>() where T : DebugMenuBaseGUIAction
        {
            // Registering the page on the test's channel makes whatever it raises land in raised.
            var page = Make<T>();
            page.RegisterCommunicationChannel(channel);
            return page;
        }

        /// <summary>
        /// Every label is queued before one frame is stepped, so the buttons of one Press call all
        /// fall in that single frame; separate calls give separate frames.
        /// </summary>
        private static void Press(params string[] buttons)
        {
            foreach (var button in buttons)
            {
                GUILayout.Press(button);
            }
            FrameLoop.Step();
        }

        /// <summary>
        /// Frames run at 60 a second, as the playtest speed check bears out: 84 frames are 1.4
        /// seconds and leave only the base layer, and 10 more, 94 in all or about 1.57 seconds, put
        /// DebugMenuLayer on top.
        /// </summary>
        [Fact]
        public void HoldingDForASecondAndAHalfOnAnInteractiveScreenOpensTheDebugMenu()
        {
            // The layer is shipped to Resources under the name DebugMenuLayer; the base canvas
            // carries the DebugMenuStarterAction that watches the key.
            Ship("DebugMenuLayer", Canvas("DebugMenuLayer"));
            var stack = Stack(Canvas("Base", typeof(DebugMenuStarterAction)));

            Input.SetKey(KeyCode.D, true);
            FrameLoop.Run(84);
            Assert.Equal("Base", stack.Peek().name);
            FrameLoop.Run(10);
            Assert.Equal(new[] { "Base", "DebugMenuLayer" }, stack.Instances.Select(l => l.name));
        }

        /// <summary>
        /// Eight buttons are pressed in one frame but only four events are expected, in press
        /// order; the objective must end up complete and PlayerPrefs cleared, which the played key,
        /// set just for this, shows.
        /// </summary>
        [Fact]
        public void TheMainMenuRaisesThePageChosenAndDoesTheWorkChosen()
        {
            var objective = locator.Get<StageObjectiveService>().CurrentObjectives.First();
            PlayerPrefs.SetInt("played", 1);
            Page<DebugMenuMainGUIAction>();

            // Boosts and Runner are for a running game only.
            Press("Localization", "Stage testing", "Boosts", "Runner", "DailyEvents", "ToMainMenu", "Complete latest objective", "Clear data");

            Assert.Equal(new[] { typeof(FlowEventDebugLocalization), typeof(FlowEventDebugStageTest), typeof(FlowEventDebugDailyEvents), typeof(ToMainMenu) },
                raised.Select(e => e.GetType()));
            Assert.True(objective.Completed);
            Assert.False(PlayerPrefs.HasKey("played"));
        }

        /// <summary>
        /// Three chapters are built and only the first holds a level, named Chapter1Stage3; Play is
        /// expected to raise ToGame, make stage 3 current and make chapter 0 the current chapter.
        /// </summary>
        [Fact]
        public void StageTestingPlaysTheChosenStageOfItsChapter()
        {
            var database = ScriptableObject.CreateInstance<ChapterDatabase>();
            var level = EndingLevel.Create(EndingLevel.LevelType.NORMAL);
            level.name = "Chapter1Stage3";
            var chapters = Enumerable.Range(0, 3).Select(i => new ChapterDatabase.Chapter { levels = new Object[0] }).ToArray();
            chapters[0].levels = new Object[] { level };
            Set(database, "chapters", chapters);
            Ship("ChapterDatabase", database);
            Page<DebugMenuStageTestingGUIAction>();

            Press("Play");

            Assert.IsType<ToGame>(Assert.Single(raised));
            Assert.Equal(3, locator.Get<StageService>().CurrentStage.StageNumber);
            Assert.Same(locator.Get<ChapterService>().GetChapter(0), locator.Get<ChapterService>().CurrentChapter);
        }

        /// <summary>
        /// Play on the first listed entry is expected to raise FlowEventDebugPlayTest and set an
        /// EndlessLevel override whose only hazard is the Bridge handle, handles[1].
        /// </summary>
        [Fact]
        public void HazardTestingPlaysAnEndlessLevelOfTheChosenHazard()
        {
            var handles = new[] { "Wall", "Bridge" }.Select(name =>
            {
                var handle = ScriptableObject.CreateInstance<HazardHandle>();
                handle.HazardName = name;
                return handle;
            }).ToArray();
            var pool = ScriptableObject.CreateInstance<HazardPool>();
            Set(pool, "_hazardHandles", handles);
            Ship("HazardPool_All", pool);
            Page<DebugMenuHazardTestingGUIAction>();

            // The pool is listed by name, so the first Play is the bridge's.
            Press("Play");

            Assert.IsType<FlowEventDebugPlayTest>(Assert.Single(raised));
            var level = Assert.IsType<EndlessLevel>(locator.Get<StageSelectorService>().OverrideLevel);
            Assert.Same(handles[1], Assert.Single(level.Hazards));
        }

        /// <summary>
        /// Language buttons are labelled language (country), the form built here, so pressing those
        /// strings picks Dutch and then reverts; the shipped sheets give Kleur and Colour.
        /// </summary>
        [Fact]
        public void TheLocalizationPageSwitchesTheLanguageRevertsToTheSystemOneAndDownloadsTheSheets()
        {
            var localization = locator.Get<LocalizationService>();
            var dutch = localization.CurrentIndex.locales.Single(l => l.language == Sticky.GameLocalizer.Language.Dutch);
            var system = localization.CurrentIndex.environmentLocale;
            Page<DebugMenuLocalizationGUIAction>();

            Press(dutch.language + " (" + dutch.country + ")");
            Assert.Equal("Kleur", new LocalizedStringItem("game", "outfitstore_color_button").Value);

            Press("Revert to default (" + system.language + " (" + system.country + "))");
            Assert.Equal("Colour", new LocalizedStringItem("game", "outfitstore_color_button").Value);

            // A game sheet written under the system locale's name serves Color for the same key,
            // so the download shows when that key's value changes from Colour.
            string sheets = Path.Combine(Path.GetTempPath(), "mazerunner-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(sheets, system.Name));
            File.WriteAllText(Path.Combine(sheets, system.Name, "game.json"), "{\"outfitstore_color_button\": \"Color\"}");
            var server = StartBackend(".", sheets);
            try
            {
                Press("Download from Game Localizer");
                var clock = Stopwatch.StartNew();
                // Frames are stepped until the downloaded value appears or 10 seconds pass; the
                // assert after the loop then fails with the last value read.
                while (new LocalizedStringItem("game", "outfitstore_color_button").Value != "Color" && clock.Elapsed.TotalSeconds < 10)
                {
                    FrameLoop.Step();
                    Thread.Sleep(1);
                }
                Assert.Equal("Color", new LocalizedStringItem("game", "outfitstore_color_button").Value);
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>
        /// Both events carry a stamp, but after Reset and a restart only GIFT is expected at "0"
        /// while QUEST keeps its stamp, so Reset must touch one event and persist with no Save call
        /// made here.
        /// </summary>
        [Fact]
        public void ResettingADailyEventForgetsWhenItLastOpened()
        {
            var packet = locator.Get<LocalDataManager>().GetDataPacket("timedEvents", true);
            var timestamps = new DataContainer();
            timestamps.Set("GIFT", "1700000000");
            timestamps.Set("QUEST", "1700000000");
            packet.Set("timestamps", timestamps);
            Page<DebugMenuDailyEventsGUIAction>();

            Press("Reset");

            ServiceLocator.Instance = new ServiceLocator();
            var saved = ServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("timedEvents", true).GetDataContainer("timestamps");
            Assert.Equal("0", saved.GetString("GIFT", null));
            Assert.Equal("1700000000", saved.GetString("QUEST", null));
        }

        [Fact]
        public void TheNarrativeCutscenePageQueuesTheChosenCutsceneForTheNextScreen()
        {
            Page<DebugMenuNarrativeCutsceneTestingGUIAction>();

            Press("Play");

            Assert.IsType<ToNextScreen>(Assert.Single(raised));
            Assert.Equal(0, NarrativeCutsceneLoader.DebugOverrideCutscene);
            // DebugOverrideCutscene is static and outlives this test instance, so it is put back
            // to -1 for later tests.
            NarrativeCutsceneLoader.DebugOverrideCutscene = -1;
        }

        // The playtest scene on a hazard of the length, started with its button.
        private GameService Playtest(float length, string button)
        {
            // Builds the runner, HUD, camera and ability effects, then the playtest scene around a
            // shipped Ramp hazard of the given length.
            RunnerPrefab();
            Prefab("HUD");
            Prefab("GameCamera");
            AbilityEffects();
            var scene = new GameObject("Playtest");
            // The object is inactive while the component is added and initialized, so Initialize
            // runs before its Awake and OnEnable, which Unity holds back until activation.
            scene.SetActive(false);
            scene.AddComponent<PlaytestRuntime>().Initialize(ShipHazard("Ramp", length), false);
            scene.SetActive(true);
            var game = locator.Get<GameService>();
            FrameLoop.Step();

            Press(button);
            // At 60 frames a second, 600 frames give loading up to ten seconds; once it is done,
            // one more frame is stepped before the game is returned.
            for (int i = 0; i < 600 && game.IsLoading; i++)
            {
                FrameLoop.Step();
            }
            Assert.False(game.IsLoading);
            FrameLoop.Step();
            return game;
        }

        /// <summary>
        /// Override then Max, pressed in separate frames, set running speed 30; 60 frames are one
        /// second, so the runner should travel about 30 units, allowed 29 to 31.
        /// </summary>
        [Fact]
        public void APlaytestRunsTheSceneHazardWithTheRunnerAtTheSpeedSetOnIt()
        {
            var game = Playtest(300f, "Playtest single");
            var player = locator.Get<PlayerService>();
            Assert.True(player.IsSpawned);
            Assert.Equal("Ramp", game.mazeCreator.RootSegment.RuntimeHazardIdentifier);

            Press("Override");
            Press("Max");
            float z = player.PlayerGameObject.transform.position.z;
            FrameLoop.Run(60);
            Assert.Equal(30f, player.PlayerConfiguration.RunningSpeed);
            Assert.InRange(player.PlayerGameObject.transform.position.z - z, 29f, 31f);
        }

        /// <summary>
        /// On a hazard 30 long the validation's EndingLevel is expected to finish within 150
        /// frames, 2.5 seconds, raising GameStopped once, stopping the game and despawning the
        /// runner.
        /// </summary>
        [Fact]
        public void ValidatingAHazardRunsItsEndingLevelToTheEndAndStopsTheGame()
        {
            var game = Playtest(30f, "Validate hazard");
            var stops = new List<RunnerEndEvent.Result?>();
            // The handler is added only after Playtest returns, so a stop raised while loading
            // would not be counted.
            game.GameStopped += stops.Add;
            Assert.IsType<EndingLevel>(game.CurrentLevel);

            FrameLoop.Run(150);
            Assert.Single(stops);
            Assert.False(game.IsRunning);
            Assert.False(locator.Get<PlayerService>().IsSpawned);
        }
    }
}
