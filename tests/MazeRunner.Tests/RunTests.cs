// The run: the game's GameService starts a maze of straight segments with a floor box, shipped as Resources
// prefabs on which a test places coins, crates, rocks, checkpoints and camp as the level editor would, the PlayerService
// spawns a runner made like its prefab, and the tests steer it through HorizontalInput, VerticalInput and the
// SwipeManager and let it run into what lies ahead, and drive score, pause, boosts and pickups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Boosts;
using MazeMovement;
using MazeRuntime;
using Pickups;
using Player;
using GalvaVik;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Drives whole runs end to end. Each test builds parts on one stage segment or at the scene
    /// root, and StartRun hands the segment to RunLevel and then reads the spawned services from
    /// the locator. Input is faked through Input.SetKey and the mouse position, and time moves on
    /// with FrameLoop, so each assertion checks positions, states and event counts after a known
    /// number of steps. Every event raised on the global events or on the game channel lands in one
    /// list, in the order it was raised. Parts meant to sit on the segment are added before
    /// StartRun hands it over.
    /// </summary>
    public class RunTests : TestScene
    {
        /// <summary>
        /// Metres of the default stage segment, used for its floor and for the number of steps
        /// needed to leave the root segment.
        /// </summary>
        private const float SEGMENT_LENGTH = 60f;

        /// <summary>
        /// A fresh locator per test instance, installed as the static instance in the constructor.
        /// </summary>
        private readonly ServiceLocator locator;
        private readonly GlobalEvents events;
        /// <summary>
        /// Passed into RunLevel, so actions registered on it later hear the same game events that
        /// are recorded here.
        /// </summary>
        private readonly EventDispatcher channel = new EventDispatcher("game");
        /// <summary>
        /// Every event from both sources, in the order raised; Count and the OfType queries read
        /// from it.
        /// </summary>
        private readonly List<object> raised = new List<object>();
        private GameService game;
        private PlayerService player;
        private PartyService party;

        public RunTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own locator and no
            // services from an earlier test.
            ServiceLocator.Instance = locator = new ServiceLocator();
            events = locator.Get<GlobalEvents>();
            // Both sources feed the same list, so a test can count an event whichever route it
            // took.
            events.SubscribeToAll(raised.Add);
            channel.SubscribeToAll(raised.Add);
        }

        /// <summary>
        /// Built lazily by Stage; a test may assign its own segment first, as the checkpoint speed
        /// test does with a 200-metre track.
        /// </summary>
        private Segment stage;

        // The segment prefab of the stage, with its floor; a test places its parts on it before the run starts.
        private Segment Stage
        {
            get
            {
                // Built only once, so every Box, Coin and Rock call puts its part on the same
                // segment.
                if (stage == null)
                {
                    stage = StraightSegment("Segment", SEGMENT_LENGTH);
                    // The floor is centred at y -0.5 and is 1 high, so its top is at y 0, which is
                    // the height the runner is expected to run at.
                    Box(stage, "Floor", new Vector3(0f, -0.5f, SEGMENT_LENGTH * 0.5f), new Vector3(10f, 1f, SEGMENT_LENGTH));
                }
                return stage;
            }
        }

        // A rock in the middle lane, which kills the runner that runs into it.
        private void Rock(float z)
        {
            // Centred at y 1 with a height of 2, the rock spans y 0 to 2 and stands on the floor
            // at depth z.
            Box(Stage, "Rock", new Vector3(0f, 1f, z), new Vector3(1.5f, 2f, 1f));
        }

        private SprintAbility StartRun(params string[] runners)
        {
            return StartRun(Party(runners));
        }

        private SprintAbility StartRun(PartyService runners)
        {
            // Services are read from the locator only after RunLevel returns; the sprint ability
            // is returned so that sprint and stumble tests can read its charge.
            game = RunLevel(new Corridor(Stage, 3), Prefab("Camera"), channel, runners);
            player = locator.Get<PlayerService>();
            party = locator.Get<PartyService>();
            return locator.Get<SprintAbility>();
        }

        private MazeView View
        {
            get { return player.PlayerMazeView; }
        }

        private int Count<T>()
        {
            // OfType also counts subclasses of T.
            return raised.OfType<T>().Count();
        }

        /// <summary>
        /// Down for one step and up for the next, so the key is seen as pressed on one frame and
        /// released on the following one; each Press advances two frames.
        /// </summary>
        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            FrameLoop.Step();
            Input.SetKey(key, false);
            FrameLoop.Step();
        }

        [Fact]
        public void ThePartyKeepsItsRunnersAndSelectionInItsPacket()
        {
            // Works on the party alone, with no run started.
            party = Party("thomas", "brenda");
            var brenda = party.GetCharacterAtSlot(PartyService.Slots.Slot2);
            party.CurrentSelection = brenda;
            var data = locator.Get<LocalDataManager>();

            // A second PartyService over the same "party" data packet shows that runners, slots
            // and selection survive a reload.
            var loaded = new PartyService(locator.Get<CharacterCreationService>(), data.GetDataPacket("party", true), locator.Get<Wallet>(), data);
            Assert.Equal(new[] { "thomas", "brenda" }, loaded.Select(c => c.CharacterIdentifier.Identifier));
            Assert.Same(brenda, loaded.CurrentSelection);
            Assert.Equal(PartyService.Slots.Slot2, loaded.GetSlotOfCharacter(brenda));

            int changes = 0;
            // Removing the selected runner should move the selection to the one left, fire
            // SelectedChangedEvent once and empty index 1, the second slot.
            loaded.SelectedChangedEvent += () => changes++;
            loaded.RemoveCharacter(brenda);
            Assert.Equal("thomas", loaded.CurrentSelection.CharacterIdentifier.Identifier);
            Assert.Equal(1, changes);
            Assert.Null(loaded[1]);
        }

        [Fact]
        public void TheRunnerIsSpawnedOnTheRootSegmentAndRunsIntoTheNext()
        {
            StartRun("thomas");

            Assert.True(player.IsSpawned);
            // Single also proves that exactly one spawn event was raised.
            Assert.Same(player.PlayerGameObject, raised.OfType<RunnerSpawnedEvent>().Single().runner);
            Assert.Equal(1, Count<GameLoaded>());
            Assert.Equal(game.mazeCreator.RootSegment, View.CurrentSegment);
            Assert.Equal(0, View.CurrentLane.id);
            Assert.Same(party.CurrentSelection, player.CurrentCharacter);

            // The tests take 60 steps as a second, so after 60 steps z should lie within 10% of
            // the speed.
            FrameLoop.Run(60);
            float speed = player.PlayerConfiguration.RunningAndSprintSpeed;
            Assert.InRange(player.PlayerGameObject.transform.position.z, speed * 0.9f, speed * 1.1f);
            Assert.Equal(0f, player.PlayerGameObject.transform.position.y);
            Assert.Equal(CharacterState.Running, player.PlayerController.State);

            // Steps to cover a whole segment: with a speed of 12, 60 / 12 * 60 = 300 steps.
            FrameLoop.Run(Mathf.CeilToInt(SEGMENT_LENGTH / speed * 60f));
            Assert.NotEqual(game.mazeCreator.RootSegment, View.CurrentSegment);
            // A count minus one equal to one means two RunnerEnteredSegmentEvents have been raised
            // in all.
            Assert.Equal(1, Count<RunnerEnteredSegmentEvent>() - 1);
        }

        [Fact]
        public void TwoCheckpointsRaiseTheSpeedToTheirDifficultysOverTheEaseInTimeOfGameSettings()
        {
            // Replaces the stage before Stage is read, so the default 60-metre segment is never
            // built; the floor is centred at 100 to cover all 200 metres.
            stage = StraightSegment("Track", 200f);
            Box(stage, "Floor", new Vector3(0f, -0.5f, 100f), new Vector3(10f, 1f, 200f));
            foreach (float z in new[] { 4f, 8f })
            {
                // Two checkpoint triggers, at z 4 and z 8, both passed early in the run.
                Box(stage, "Checkpoint", new Vector3(0f, 1.5f, z), new Vector3(6f, 3f, 1f), true).gameObject.AddComponent<CheckpointTrigger>();
            }
            StartRun("thomas");

            // difficulty_2 runs at 18, reached in the 5 seconds of difficultySpeedEaseInTime.
            FrameLoop.Run(300);
            // Passing both checkpoints puts the difficulty at level 2.
            Assert.Equal(2, locator.Get<DifficultyService>().CurrentDifficulty.Level);
            Assert.Equal(18f, player.PlayerConfiguration.RunningSpeed, 2);
        }

        [Fact]
        public void SwipesAndKeysMoveOneLaneWithinTheLaneRange()
        {
            StartRun("thomas");

            // A mouse drag 300 to the right and only 10 up, held across one step, counts as a
            // rightward swipe and moves the runner to lane 1.
            Input.mousePosition = new Vector3(100f, 500f, 0f);
            Input.SetKey(KeyCode.Mouse0, true);
            FrameLoop.Step();
            Input.mousePosition = new Vector3(400f, 510f, 0f);
            FrameLoop.Step();
            Input.SetKey(KeyCode.Mouse0, false);
            FrameLoop.Step();
            Assert.Equal(1, View.CurrentLane.id);

            // A second move right from lane 1 is refused, so lane 1 is the top of the lane range.
            Press(KeyCode.RightArrow);
            Assert.Equal(1, View.CurrentLane.id);
            FrameLoop.Run(30);
            // After 30 steps the runner has moved sideways a whole lane width.
            Assert.Equal(Lane.LANE_SIZE, player.PlayerGameObject.transform.position.x, 2);

            // A moves from lane 1 to 0 and the first left from 0 to -1; the second left is refused
            // at -1. The three switch events are the swipe, A and that first left, so refused
            // moves raise none.
            Press(KeyCode.A);
            Press(KeyCode.LeftArrow);
            Press(KeyCode.LeftArrow);
            Assert.Equal(-1, View.CurrentLane.id);
            Assert.Equal(3, Count<RunnerSwitchLaneEvent>());
        }

        [Fact]
        public void UpJumpsFromTheGroundAndLandsAndInTheAirOnlyWithTheDoubleJumpBoostAndOnce()
        {
            StartRun("thomas");
            var runner = player.PlayerGameObject.transform;
            int jumpsEnded = 0;
            // Counts landings, so the test can check that the first jump ended exactly once.
            player.PlayerController.JumpPhysics.JumpEndEvent += () => jumpsEnded++;

            Press(KeyCode.UpArrow);
            Assert.Equal(1, Count<RunnerJumpEvent>());
            Assert.Equal(CharacterState.JumpingUp, player.PlayerController.State);
            FrameLoop.Run(25);
            Assert.True(runner.position.y > 1f);
            // A second up while in the air, with no boost, starts no jump.
            Press(KeyCode.UpArrow);
            Assert.Equal(1, Count<RunnerJumpEvent>());
            // Some 65 steps after the jump the runner is back on the ground and running.
            FrameLoop.Run(40);
            Assert.Equal(0f, runner.position.y);
            Assert.Equal(CharacterState.Running, player.PlayerController.State);
            Assert.Equal(1, jumpsEnded);

            // With DoubleJumpBoost, W starts a jump as up does, and one up in the air jumps again;
            // the count going to 3 and not 4 shows the last up in the air is refused.
            locator.Get<BoostControllerService>().ActivateBoost<DoubleJumpBoost>();
            Press(KeyCode.W);
            FrameLoop.Run(25);
            Press(KeyCode.UpArrow);
            FrameLoop.Run(25);
            Press(KeyCode.UpArrow);
            Assert.Equal(3, Count<RunnerJumpEvent>());
        }

        [Fact]
        public void DownSlidesLowForTheSlideDuration()
        {
            StartRun("thomas");

            Press(KeyCode.DownArrow);
            var physics = player.PlayerController;
            // While sliding, the character controller shrinks to 0.7 high; after 60 steps it is
            // back to 1.5.
            Assert.True(physics.SlidePhysics.IsSliding);
            Assert.Equal(0.7f, physics.Controller.height, 3);
            Assert.Equal(1, Count<RunnerSlideEvent>());

            FrameLoop.Run(60);
            Assert.False(physics.SlidePhysics.IsSliding);
            Assert.Equal(1.5f, physics.Controller.height, 3);
        }

        [Fact]
        public void RunningThroughACrateBreaksItAndStumblesTheRunner()
        {
            // A unit crate sitting on the floor in the middle lane at z 8.
            Box(Stage, "Crate", new Vector3(0f, 0.5f, 8f), Vector3.one).gameObject.AddComponent<Breakable>();
            var sprint = StartRun("thomas");
            var physics = player.PlayerController;
            // After 20 steps the runner has not yet reached the crate; by 35 it has hit it.
            FrameLoop.Run(20);
            Assert.Equal(CharacterState.Running, physics.State);

            FrameLoop.Run(15);
            Assert.Equal(1, Count<CameraShakeEvent>());
            Assert.Equal(1, Count<RunnerStumbledEvent>());
            Assert.Equal(CharacterState.Stumbling, physics.State);
            // The stumble multiplier is 0.4 while stumbling and back to 1 once running again.
            Assert.Equal(0.4f, player.PlayerConfiguration.StumbleSpeedMultiplier, 3);
            Assert.Equal(0f, sprint.ChargeAmount);
            FrameLoop.Run(100);
            Assert.Equal(CharacterState.Running, physics.State);
            Assert.Equal(1f, player.PlayerConfiguration.StumbleSpeedMultiplier);
            // Breaking a crate stumbles the runner but does not kill it.
            Assert.True(player.CurrentCharacter.IsAlive);
        }

        [Fact]
        public void RunningIntoARockKillsTheRunnerAndEndsTheRunInOneLose()
        {
            Rock(12f);
            StartRun("thomas");
            // The rock at z 12 is still ahead after 30 steps and has been hit by 50.
            FrameLoop.Run(30);
            Assert.True(player.CurrentCharacter.IsAlive);

            FrameLoop.Run(20);
            Assert.False(player.CurrentCharacter.IsAlive);
            Assert.Equal(DamageReason.Collision, raised.OfType<RunnerDiedEvent>().Single().reason);
            Assert.Equal(1, Count<DeathModelSpawnedEvent>());
            // 30 steps after the death the runner is despawned and the run ends in exactly one
            // lose.
            FrameLoop.Run(30);
            Assert.False(player.IsSpawned);
            Assert.Equal(RunnerEndEvent.Result.LOSE, raised.OfType<RunnerEndEvent>().Single().result);
            Assert.Equal(1, Count<Lose>());
        }

        [Fact]
        public void ARockStandingAtTheSceneRootKillsTheRunnerToo()
        {
            // Made directly at the scene root with a plain BoxCollider, outside the stage segment,
            // with the same size and place as Rock.
            var rock = new GameObject("Rock").AddComponent<BoxCollider>();
            rock.transform.position = new Vector3(0f, 1f, 12f);
            rock.size = new Vector3(1.5f, 2f, 1f);
            StartRun("thomas");
            FrameLoop.Run(50);
            Assert.False(player.CurrentCharacter.IsAlive);
            Assert.Equal(DamageReason.Collision, raised.OfType<RunnerDiedEvent>().Single().reason);
        }

        [Fact]
        public void AfterALossTheNextLivingRunnerRespawns()
        {
            Rock(12f);
            StartRun("thomas", "brenda");
            // Both actions listen on the channel that RunLevel was given, so the Lose raised there
            // reaches them and leads on to a character selection and a respawn.
            var gameover = new StartGameoverLayerOnLoseAction();
            gameover.RegisterCommunicationChannel(channel);
            gameover.Activate();
            var respawn = new RespawnOnCharacterSelectedAction();
            respawn.RegisterCommunicationChannel(channel);
            respawn.Activate();
            var first = player.PlayerGameObject;

            FrameLoop.Run(50);

            // One selection and one respawn, with a new runner object for the second runner of the
            // party.
            Assert.Equal(1, Count<CharacterSelected>());
            Assert.Equal(1, game.Respawns);
            Assert.True(player.IsSpawned);
            Assert.NotSame(first, player.PlayerGameObject);
            Assert.Equal("brenda", player.CurrentCharacter.CharacterIdentifier.Identifier);
            Assert.Equal(2, Count<RunnerSpawnedEvent>());
        }

        [Fact]
        public void ReachingCampWinsOnceTheRunnerIsBackOnTheGroundAndStopsIt()
        {
            // The camp cutscene is shipped under that name, with a CutsceneSequence, before the
            // run starts.
            Ship("Cutscene_ReachedCampTutorial", Prefab("Cutscene").AddComponent<CutsceneSequence>());
            Box(Stage, "Camp", new Vector3(0f, 1.5f, 5f), new Vector3(6f, 3f, 1f), true).gameObject.AddComponent<GameEndTrigger>();
            StartRun("thomas");

            // A jump just before camp at z 5: after 15 steps the runner is past 4.2 but still in
            // the air, and no end has been raised yet.
            Press(KeyCode.UpArrow);
            FrameLoop.Run(15);
            Assert.True(player.PlayerGameObject.transform.position.z > 4.2f);
            Assert.True(player.PlayerGameObject.transform.position.y > 0f);
            Assert.Equal(0, Count<RunnerEndEvent>());
            FrameLoop.Run(50);

            // Once landed, two cutscene events, one win and a runner marked Won.
            Assert.Equal(2, Count<CutsceneEvent>());
            Assert.Equal(RunnerEndEvent.Result.WIN, raised.OfType<RunnerEndEvent>().Single().result);
            Assert.Equal(1, Count<Win>());
            Assert.True(player.PlayerController.Won);
            // The same z 30 steps later shows the runner stopped after winning.
            float z = player.PlayerGameObject.transform.position.z;
            FrameLoop.Run(30);
            Assert.Equal(z, player.PlayerGameObject.transform.position.z, 3);
        }

        [Fact]
        public void ScoreAndDistanceGrowWithTheMetresRun()
        {
            StartRun("thomas");
            var score = locator.Get<ScoreTrackerService>();
            var distance = locator.Get<DistanceTrackerService>();
            // Both trackers are started by the test.
            score.Start();
            distance.Start();

            float start = player.PlayerGameObject.transform.position.z;
            FrameLoop.Run(120);
            float run = game.mazeUpdater.DistanceRun;
            // The maze updater's distance is at least what the runner's z gained since the start.
            Assert.True(run >= player.PlayerGameObject.transform.position.z - start);
            Assert.InRange(distance.DistanceRun, run - 1f, run);
            Assert.Equal(score.BaseScore, score.Score);
            // The base score is twice the distance, so 100 metres gives 200, and with nothing else
            // added the score equals the base score.
            Assert.Equal(distance.DistanceRun * 2f, score.BaseScore, 2);
            // The last ScoreUpdateEvent carries the current score.
            Assert.Equal(score.Score, raised.OfType<ScoreUpdateEvent>().Last().score);
        }

        [Fact]
        public void PauseHoldsTheRunAndResumeLetsItGoOn()
        {
            StartRun("thomas");
            var pause = locator.Get<PauseService>();
            pause.Start();
            pause.EnableInteraction();

            // Here DisableInteraction is what sets Paused, and EnableInteraction clears it.
            pause.DisableInteraction();
            Assert.True(pause.Paused);
            float z = player.PlayerGameObject.transform.position.z;
            FrameLoop.Run(60);
            // Held within a tenth over 60 steps while paused.
            Assert.Equal(z, player.PlayerGameObject.transform.position.z, 1);

            pause.EnableInteraction();
            Assert.False(pause.Paused);
            FrameLoop.Run(60);
            Assert.True(player.PlayerGameObject.transform.position.z > z + 5f);
        }
        // Thomas in the outfit, before the run.
        private PartyService Dressed(string outfit)
        {
            var runners = Party("thomas");
            // The outfit goes on the selected runner before the run, which gives that runner the
            // outfit's ability.
            runners.CurrentSelection.AssignOutfit(Take(outfit));
            return runners;
        }

        [Fact]
        public void TheWallRunBoostLetsTheRunnerRunAlongAWall()
        {
            // A wall box spanning x 0 to 4 and z 0 to 30, its origin and destination set through
            // its private fields from the children from and to.
            var area = Box(Stage, "Wall", new Vector3(2f, 1f, 15f), new Vector3(4f, 2f, 30f), true).gameObject.AddComponent<WallrunArea>();
            Set(area, "origin", Child<Transform>(area, "from"));
            Set(area, "destination", Child<Transform>(area, "to"));
            area.transform.Find("from").position = new Vector3(3f, 1f, 0f);
            area.transform.Find("to").position = new Vector3(3f, 1f, 30f);
            StartRun("thomas");
            var physics = player.PlayerController;

            // Without WallRunBoost a move right does not start a wall run.
            Press(KeyCode.RightArrow);
            Assert.False(physics.WallrunPhysics.Active);

            locator.Get<BoostControllerService>().ActivateBoost<WallRunBoost>();
            // With the boost, a move left does not start one, but a move right does, putting the
            // runner on the wall at x 3 and y 1.
            Press(KeyCode.LeftArrow);
            Assert.False(physics.WallrunPhysics.Active);
            Press(KeyCode.RightArrow);
            Assert.True(physics.WallrunPhysics.Active);
            Assert.Equal(CharacterState.RunningWallRight, physics.State);
            Assert.Equal(3f, player.PlayerGameObject.transform.position.x, 2);
            Assert.Equal(1f, player.PlayerGameObject.transform.position.y, 2);

            // 120 steps later the wall run is over.
            FrameLoop.Run(120);
            Assert.False(physics.WallrunPhysics.Active);
        }

        [Fact]
        public void ASprintOutfitSpeedsTheRunnerUpOnATapRunningDownItsStaminaWhichThenRecharges()
        {
            // 30 steps first, so the running speed is sampled before the sprint.
            var sprint = StartRun(Dressed("outfit_runner"));
            FrameLoop.Run(30);
            float speed = player.PlayerConfiguration.RunningAndSprintSpeed;

            // Space starts the sprint; its charge drains while active, has run out by 70 steps,
            // and then recharges.
            Press(KeyCode.Space);
            Assert.True(sprint.AbilityActive);
            Assert.True(player.PlayerConfiguration.RunningAndSprintSpeed > speed);
            Assert.Equal(CharacterState.Sprinting, player.PlayerController.State);
            float charge = sprint.ChargeAmount;
            FrameLoop.Run(10);
            Assert.True(sprint.ChargeAmount < charge);

            FrameLoop.Run(60);
            Assert.False(sprint.AbilityActive);
            charge = sprint.ChargeAmount;
            FrameLoop.Run(30);
            Assert.True(sprint.ChargeAmount > charge);
        }

        [Fact]
        public void TheShieldSavesTheRunnerFromDeathAndPutsItBackOnTheTrack()
        {
            Rock(12f);
            StartRun(Dressed("outfit_guard"));
            var shield = locator.Get<ShieldAbility>();
            // Charged to full and started, then one step so that it reads as active.
            shield.SetChargeForCharacter(player.CurrentCharacter, 1f);
            shield.StartAbilityWithEvent();
            FrameLoop.Step();
            Assert.True(shield.AbilityActive);
            var first = player.PlayerGameObject;

            // Runs into the rock at z 12: the runner lives, no death model spawns, and the same
            // runner is respawned as a new object with the shield off.
            FrameLoop.Run(80);

            Assert.True(player.CurrentCharacter.IsAlive);
            Assert.Equal(0, Count<DeathModelSpawnedEvent>());
            Assert.Equal(1, game.Respawns);
            Assert.NotSame(first, player.PlayerGameObject);
            Assert.Equal("thomas", player.CurrentCharacter.CharacterIdentifier.Identifier);
            Assert.False(shield.AbilityActive);
        }

        [Fact]
        public void TheShieldChargesWhileNotActiveAndTellsWhenItIsFull()
        {
            StartRun(Dressed("outfit_guard"));
            var shield = locator.Get<ShieldAbility>();
            // From 0.99 the charge rises only a little in 30 steps, staying between 0.991 and
            // 0.999, with no charged event yet.
            shield.SetChargeForCharacter(player.CurrentCharacter, 0.99f);

            FrameLoop.Run(30);
            Assert.InRange(shield.ChargeAmount, 0.991f, 0.999f);
            Assert.Equal(0, Count<AbilityChargedEvent>());
            FrameLoop.Run(40);
            // Within 70 steps it is full, and exactly one AbilityChargedEvent names the shield.
            Assert.True(shield.FullyCharged);
            Assert.Same(shield, raised.OfType<AbilityChargedEvent>().Single().Boost);
        }

        // A coin on the stage's segment.
        private void Coin(float x, float z)
        {
            // A child named Coin on the stage, its commodity set through a private field, with a
            // trigger sphere one unit above the floor.
            var coin = Child<CommodityPickup>(Stage, "Coin");
            Set(coin, "commodityIdentifier", "softcurrency");
            coin.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            coin.transform.localPosition = new Vector3(x, 1f, z);
        }

        [Fact]
        public void CoinsRunThroughGoIntoTheRunInventoryAndACheckpointBanksThem()
        {
            // Two coins in the middle lane at z 8 and 10, a third one lane width to the side, out
            // of the runner's path, and a checkpoint at z 20.
            Coin(0f, 8f);
            Coin(0f, 10f);
            Coin(Lane.LANE_SIZE, 10f);
            Box(Stage, "Checkpoint", new Vector3(0f, 1.5f, 20f), new Vector3(6f, 3f, 1f), true).gameObject.AddComponent<CheckpointTrigger>();
            StartRun("thomas");
            var run = locator.Get<CheckpointService>();
            var wallet = locator.Get<Wallet>();
            float held = wallet.GetCommodityQuantity(Commodities.SoftCurrency).Quantity;

            // After 45 steps the two coins in the path are in the run inventory, and the wallet
            // has not changed yet.
            FrameLoop.Run(45);
            Assert.Equal(2f, run.GetCommodityQuantity(Commodities.SoftCurrency).Quantity);
            Assert.Equal(2, Count<CommodityPickupEvent>());
            Assert.Equal(held, wallet.GetCommodityQuantity(Commodities.SoftCurrency).Quantity);

            // After the checkpoint the run inventory is empty again.
            FrameLoop.Run(30);
            Assert.Equal(0f, run.GetCommodityQuantity(Commodities.SoftCurrency).Quantity);
            // The two coins and the first checkpoint's reward in GameSettings.
            Assert.Equal(held + 2f + 25f, wallet.GetCommodityQuantity(Commodities.SoftCurrency).Quantity);
        }

        [Fact]
        public void TheCoinMagnetPullsCoinsInAndACollectedCoinGoesIntoTheRunInventory()
        {
            // A coin 8 to the side, far out of the running lane, which only the magnet can bring
            // in.
            Coin(8f, 8f);
            StartRun(Dressed("outfit_magnet"));
            var magnet = locator.Get<CoinMagnetAbility>();
            magnet.SetChargeForCharacter(player.CurrentCharacter, 1f);
            magnet.StartAbilityWithEvent();
            FrameLoop.Step();
            Assert.True(magnet.AbilityActive);

            FrameLoop.Run(20);

            Assert.Equal(1f, locator.Get<CheckpointService>().GetCommodityQuantity(Commodities.SoftCurrency).Quantity);
            var pickup = raised.OfType<CommodityPickupEvent>().Single();
            Assert.True(pickup.pickup.Pickedup);
            Assert.Equal(Commodities.SoftCurrency, pickup.type);
        }

        [Fact]
        public void TheAbilityHudShowsTheRunnersChargeAndItsButtonStartsTheAbility()
        {
            StartRun(Dressed("outfit_magnet"));
            var magnet = locator.Get<CoinMagnetAbility>();
            magnet.SetChargeForCharacter(player.CurrentCharacter, 0.5f);
            // A HUD prefab wired through its private fields: images, button and animation from its
            // children, and empty arrays for its object lists.
            var hud = Prefab("AbilityHud").AddComponent<AbilityFeedbackSetting>();
            foreach (var image in new[] { "maskImage", "progressImage", "abilityImage" })
            {
                Set(hud, image, Child<Image>(hud, image));
            }
            Set(hud, "activationButton", Child<Button>(hud));
            Set(hud, "activeInactiveAnimation", Child<Animation>(hud));
            Set(hud, "enableObjectsOnAvailable", new GameObject[0]);
            // The group array's element type is a private nested type, so an empty array of it is
            // made through reflection.
            Set(hud, "gameObjectGroups", Array.CreateInstance(typeof(AbilityFeedbackSetting).GetNestedType("AbilityObjectGroup", BindingFlags.NonPublic), 0));
            // The builder service is registered with the HUD prefab, so Element can build it by
            // name.
            locator.TrySet(new UIElementBuilderService(new[] { hud.gameObject.AddComponent<UIElementPrefab>() }));
            var shown = Element("AbilityHud");
            var visualisation = new GameObject("Hud");
            // Inactive while the component is added, so its field is set before Unity calls its
            // start-up methods when it is activated.
            visualisation.SetActive(false);
            Set(visualisation.AddComponent<AbilityFeedbackVisualisation>(), "visualisationElement", shown);
            visualisation.SetActive(true);

            FrameLoop.Step();
            var setting = shown.Get<AbilityFeedbackSetting>();
            // The mask fill follows the charge, 0.5.
            Assert.Equal(0.5f, Field<Image>(setting, "maskImage").fillAmount, 2);
            // Charged to full before the click, so the button can start the ability.
            magnet.SetChargeForCharacter(player.CurrentCharacter, 1f);
            Click(Field<Button>(setting, "activationButton"));
            Assert.True(magnet.AbilityActive);
        }

        [Fact]
        public void ACoinRunThroughWhileTheMagnetIsOffChargesItByOneOfTheCoinsItNeeds()
        {
            Coin(0f, 8f);
            StartRun(Dressed("outfit_magnet"));
            var magnet = locator.Get<CoinMagnetAbility>();

            // One coin picked up while the magnet is off.
            FrameLoop.Run(45);
            Assert.Equal(1, Count<CommodityPickupEvent>());
            // 1 of the 50 coins that coinmagnet_rechargecoins asks, beside the little that the time recharges.
            Assert.InRange(magnet.ChargeAmount, 0.02f, 0.03f);
        }

        [Fact]
        public void ThePickupSelectorSpawnsFromTheValidControllerAndTheDoublerDoublesCoins()
        {
            StartRun("thomas");
            // Pickup prefabs shipped only after the run has started, before the selector is asked
            // for them.
            Prefab("Pickup_SoftCurrency");
            Prefab("Pickup_DoubleSoftCurrency");
            Prefab("Pickup_HardCurrency");
            var selector = locator.Get<PickupSelectorService>();

            Assert.StartsWith("Pickup_SoftCurrency", selector.GetSpecialPickup(typeof(SoftCurrencyPickupController)).name);
            // The hard currency pickup comes back only when called with 0 and true; the plain call
            // gives null.
            Assert.StartsWith("Pickup_HardCurrency", selector.GetSpecialPickup(typeof(HardCurrencyPickupController), 0, true).name);
            Assert.Null(selector.GetSpecialPickup(typeof(HardCurrencyPickupController)));

            locator.Get<BoostControllerService>().ActivateBoost<SoftCurrencyDoublerBoost>();
            // With the doubler boost, the soft currency controller gives the double prefab
            // instead.
            Assert.StartsWith("Pickup_DoubleSoftCurrency", selector.GetSpecialPickup(typeof(SoftCurrencyPickupController)).name);
        }

        // The thing put on the track ahead of the runner, which then runs through it.
        private static T Ahead<T>(T thing, float distance, Collider runner) where T : Component
        {
            // Put at the runner plus distance straight ahead, then run 4 steps per metre: 3 metres
            // gives 12 steps.
            thing.transform.position = runner.transform.position + Vector3.forward * distance;
            FrameLoop.Run(Mathf.CeilToInt(distance * 4f));
            return thing;
        }

        [Fact]
        public void AColourPickedUpOnTheRunIsBankedOnceAtTheNextCheckpoint()
        {
            StartRun("thomas");
            // A colour pickup prefab with a trigger sphere.
            Prefab("Pickup_Color").AddComponent<ColorPickup>().gameObject.AddComponent<SphereCollider>().isTrigger = true;
            var runner = player.PlayerController.Controller;
            var wallet = locator.Get<Wallet>();

            // Picking up the colour alone puts nothing red in the wallet.
            Ahead(locator.Get<PickupSelectorService>().GetSpecialPickup(typeof(ColorPickupController), 0, true).transform, 3f, runner);
            Assert.Empty(wallet.GetCommodityInstanceByType("color_red"));
            // Two checkpoints in turn, each 3 ahead of the runner; a single red colour instance
            // after both shows it was banked once, not twice.
            for (int i = 0; i < 2; i++)
            {
                var checkpoint = new GameObject("Checkpoint").AddComponent<BoxCollider>();
                checkpoint.isTrigger = true;
                checkpoint.size = new Vector3(10f, 4f, 1f);
                Ahead(checkpoint.gameObject.AddComponent<CheckpointTrigger>(), 3f, runner);
            }

            Assert.Single(wallet.GetCommodityInstanceByType("color_red"));
        }
    }
}
