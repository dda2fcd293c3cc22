// Objectives and stage progression: a stage's objectives from Chapters.json, the run's events that
// advance them, completion, claim and the stage's advance with its unlocks, the last stage of a
// chapter, the daily objective, saving, the progress history the result screen shows and the
// local best score.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boosts;
using GameCamera;
using MazeMovement;
using Objectives;
using Player;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Store;
using UnityEngine;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Each test starts with a fresh ServiceLocator, so stage, wallet and objective state are
    /// rebuilt from config and saved data. A locator made again inside a test plays the part of a
    /// restart.
    /// </summary>
    public class ObjectivesTests : TestScene
    {
        private readonly GlobalEvents events;
        private readonly Wallet wallet;
        /// <summary>
        /// Every ObjectiveClaimedEvent raised since construction; used to check which objectives
        /// were claimed and to add up their soft-currency rewards.
        /// </summary>
        private readonly List<ObjectiveClaimedEvent> claimed = new List<ObjectiveClaimedEvent>();

        public ObjectivesTests()
        {
            ServiceLocator.Instance = new ServiceLocator();
            events = Get<GlobalEvents>();
            wallet = Get<Wallet>();
            events.Subscribe<ObjectiveClaimedEvent>(claimed.Add);
        }

        private static T Get<T>() where T : IService
        {
            return ServiceLocator.Instance.Get<T>();
        }

        /// <summary>
        /// The wallet's current quantity of the commodity with this identifier.
        /// </summary>
        private float Held(string identifier)
        {
            return wallet.GetCommodityQuantity(new CommodityType(identifier)).Quantity;
        }

        /// <summary>
        /// Makes a standalone objective that is not part of any stage, with a reward of 5 soft
        /// currency, and switches tracking on, since the tests then feed it events directly.
        /// </summary>
        private static Objective Tracked(string type, float total, Hashtable custom = null)
        {
            var objective = Objective.Create(new ObjectiveSpecification
            {
                objective = type,
                totalValue = total,
                reward = new CommodityQuantity(Commodities.SoftCurrency, 5),
                custom = custom
            });
            objective.SetTracking(true);
            return objective;
        }

        /// <summary>
        /// The one current stage objective of type T; Single fails when there is none or more than
        /// one.
        /// </summary>
        private static Objective Current<T>() where T : Objective
        {
            return Get<StageObjectiveService>().CurrentObjectives.OfType<T>().Single();
        }

        private void Repeat(int times, IEvent evt)
        {
            for (int i = 0; i < times; i++)
            {
                // The event's runtime type is passed so that handlers subscribed to the concrete
                // event class receive it. The same instance is sent every time.
                events.Invoke(evt.GetType(), evt);
            }
        }

        /// <summary>
        /// Completes the current stage's three regular objectives from its own totals: one distance
        /// event covering the whole distance, then as many slides and lane switches as required. It
        /// relies on the objectives being in the order distance, slide, lane switch.
        /// </summary>
        private void FinishRegularObjectives()
        {
            var stage = Get<StageService>().CurrentStage;
            events.Invoke(new DistanceRunEvent(0, stage.objectives[0].totalValue));
            Repeat((int)stage.objectives[1].totalValue, new RunnerSlideEvent());
            Repeat((int)stage.objectives[2].totalValue, new RunnerSwitchLaneEvent());
        }

        [Fact]
        public void AStageHandsOutTheObjectivesChaptersJsonGivesIt()
        {
            var objectives = Get<StageObjectiveService>().CurrentObjectives.ToList();

            // A fresh save starts at stage 1, with objectives numbered 0 to 2 in order and each
            // paying 25 soft currency.
            Assert.Equal(1, Get<StageService>().CurrentStage.StageNumber);
            Assert.Equal(new[] { "RunDistanceObjective", "SlideObjective", "SwitchLaneObjective" }, objectives.Select(o => o.TypeIdentifier));
            Assert.Equal(new[] { 500f, 10f, 30f }, objectives.Select(o => o.TotalValue));
            Assert.Equal(new[] { 0, 1, 2 }, objectives.Select(o => o.UniqueIdentifier));
            Assert.All(objectives, o => Assert.Equal(new CommodityQuantity(Commodities.SoftCurrency, 25).ToString(), o.SaveData.Reward.ToString()));
            Assert.False(Get<CampSpawnService>().ShouldSpawnCamp);
            Assert.Equal(0f, Get<StageProgressionService>().CurrentProgress);
        }

        [Fact]
        public void DistanceSlidesAndLaneSwitchesAdvanceTheirObjectives()
        {
            Get<StageObjectiveService>();
            events.Invoke(new DistanceRunEvent(120, 120));
            events.Invoke(new DistanceRunEvent(200, 80));
            Repeat(3, new RunnerSlideEvent());
            Repeat(6, new RunnerSwitchLaneEvent());

            // 200/500 gives 0.4, 3/10 gives 0.3 and 6/30 gives 0.2. Stage progress divides their
            // sum by 4, because the camp objective that follows the three regular ones is the
            // fourth share: (0.4+0.3+0.2)/4 = 0.225.
            Assert.Equal(0.4f, Current<RunDistanceObjective>().Progress, 4);
            Assert.Equal(0.3f, Current<SlideObjective>().Progress, 4);
            Assert.Equal(0.2f, Current<SwitchLaneObjective>().Progress, 4);
            Assert.Equal((0.4f + 0.3f + 0.2f) / 4, Get<StageProgressionService>().CurrentProgress, 4);
        }

        [Fact]
        public void SingleLaneAndSurviveCountOnlyWithinOneStretch()
        {
            var lane = Tracked("SingleLaneObjective", 100);
            events.Invoke(new DistanceRunEvent(60, 60));
            events.Invoke(new RunnerSwitchLaneEvent());
            events.Invoke(new DistanceRunEvent(150, 90));
            // The lane switch starts a new stretch, so only the 90 run after it counts: 0.9 of
            // 100, and 10 more complete it.
            Assert.Equal(0.9f, lane.Progress, 4);
            Assert.False(lane.Completed);
            events.Invoke(new DistanceRunEvent(160, 10));
            Assert.True(lane.Completed);

            // Frames of 0.1 s: 15 frames give 1.5 s, which does not reach 2. A new
            // RunnerBeginEvent restarts the count, and 1.5 s gives about 0.75. Ten more frames
            // take it to 2.5 s, which completes it with progress capped at 1.
            var survive = Tracked("SurviveObjective", 2);
            Assert.True(survive.IsSingleRunObjective);
            events.Invoke(new RunnerBeginEvent());
            FrameLoop.Run(15, 0.1f);
            Assert.False(survive.Completed);
            events.Invoke(new RunnerBeginEvent());
            FrameLoop.Run(15, 0.1f);
            Assert.False(survive.Completed);
            Assert.InRange(survive.Progress, 0.6f, 0.8f);
            FrameLoop.Run(10, 0.1f);
            Assert.True(survive.Completed);
            Assert.Equal(1f, survive.Progress);
        }

        [Fact]
        public void ObstacleObjectivesCountTheirObstacleCrossedOrSlidUnder()
        {
            var runOver = Tracked("RunOverObstacleObjective", 2, new Hashtable { { "obstacle", "PIPE" } });
            var slideUnder = Tracked("SlideUnderObjective", 1);
            // Set writes the private "types" field: the pipe carries PIPE alone, and the car
            // carries CAR and ROADBLOCK.
            var pipe = Make<DetectableObstacle>();
            Set(pipe, "types", new[] { DetectableObstacle.Type.PIPE });
            var car = Make<DetectableObstacle>();
            Set(car, "types", new[] { DetectableObstacle.Type.CAR, DetectableObstacle.Type.ROADBLOCK });
            var cross = new List<ObstacleDetectionService.DetectionType> { ObstacleDetectionService.DetectionType.CROSS };
            var slide = new List<ObstacleDetectionService.DetectionType> { ObstacleDetectionService.DetectionType.SLIDE };

            events.Invoke(new ObstacleDetectionEvent(cross, pipe));
            events.Invoke(new ObstacleDetectionEvent(cross, car));
            events.Invoke(new ObstacleDetectionEvent(slide, pipe));
            // Only crossing the pipe counts for the PIPE objective (1 of 2 gives 0.5). Crossing
            // the car and sliding under the pipe add nothing, and the pipe slide also leaves
            // SlideUnder at 0.
            Assert.Equal(0.5f, runOver.Progress);
            Assert.Equal(0f, slideUnder.Progress);

            events.Invoke(new ObstacleDetectionEvent(slide, car));
            events.Invoke(new ObstacleDetectionEvent(cross, pipe));
            Assert.True(slideUnder.Completed);
            Assert.True(runOver.Completed);
        }

        /// <summary>
        /// Builds the party from the named runners and resurrects each one, so all of them count as
        /// alive.
        /// </summary>
        private static PartyService Living(params string[] runners)
        {
            var party = Party(runners);
            party.ToList().ForEach(runner => runner.Resurrect());
            return party;
        }

        [Fact]
        public void DifficultyObjectivesNeedTheSameRunnerOrAnotherOneAlive()
        {
            var party = Living("thomas", "brenda");
            var withoutSwitching = Tracked("ReachDifficultyWithoutSwitchingObjective", 3);
            var withLiving = Tracked("ReachDifficultyWithLivingRunnersObjective", 3);
            var difficulty = Get<DifficultyService>();
            // After the reset, two increments give 2/3 on a total of 3, so the difficulty starts
            // from 0.
            difficulty.ResetDifficulty();

            difficulty.IncrementDifficulty();
            difficulty.IncrementDifficulty();
            Assert.Equal(2f / 3, withLiving.Progress, 4);
            // The runner at Slot2 is brenda, as the character objective below shows. Killing her
            // sets the living-runners objective back to 0 on the next increment.
            party.GetCharacterAtSlot(PartyService.Slots.Slot2).Kill(default(DamageReason));
            difficulty.IncrementDifficulty();
            Assert.Equal(0f, withLiving.Progress);
            Assert.True(withoutSwitching.Completed);

            var other = Tracked("ReachDifficultyWithoutSwitchingObjective", 5);
            difficulty.IncrementDifficulty();
            party.CurrentSelection = party.GetCharacterAtSlot(PartyService.Slots.Slot2);
            // Switching runners leaves the new objective at 0, while the completed one stays at 1.
            // The next increment brings the difficulty to 5 of 5 and completes it.
            Assert.Equal(0f, other.Progress);
            Assert.Equal(1f, withoutSwitching.Progress);
            difficulty.IncrementDifficulty();
            Assert.Equal(1f, other.Progress);
        }

        [Fact]
        public void RunDistanceVariantsCountOnlyWithTheirRunnerAndUntilTheirCommodityIsPicked()
        {
            var party = Living("thomas", "brenda");
            var withBrenda = Tracked("RunDistanceWithCharacterObjective", 100, new Hashtable { { "character", "brenda" } });
            var withoutParts = Tracked("RunDistanceWithoutCommodityObjective", 100);

            events.Invoke(new DistanceRunEvent(40, 40));
            events.Invoke(new CommodityPickupEvent(null, Commodities.SoftCurrency));
            // brenda is not selected yet, so the 40 do not count for her. A coin pickup leaves the
            // other objective at 40/100, but a part pickup resets it to 0.
            Assert.Equal(0f, withBrenda.Progress);
            Assert.Equal(0.4f, withoutParts.Progress, 4);
            events.Invoke(new CommodityPickupEvent(null, Commodities.UncommonPart1));
            Assert.Equal(0f, withoutParts.Progress);

            party.CurrentSelection = party.GetCharacterAtSlot(PartyService.Slots.Slot2);
            // With brenda selected, 100 more completes both objectives: 100/100 for her, and
            // 100/100 counted from the reset.
            events.Invoke(new DistanceRunEvent(140, 100));
            Assert.True(withBrenda.Completed);
            Assert.True(withoutParts.Completed);
        }

        // The smallest run: one straight segment, and a runner that only stands on it.
        private SprintAbility StartRun(PartyService party)
        {
            var segment = StraightSegment("Segment", 60f);
            var runner = Prefab("Runner").AddComponent<MazeView>();
            var configuration = runner.gameObject.AddComponent<RunnerConfiguration>();
            Set(configuration, "graphics", runner.gameObject.AddComponent<RunnerGraphics>());

            ServiceLocator.Instance.TrySet(new CameraService(new GameObject("Camera")));
            AbilityEffects();
            ServiceLocator.Instance.TrySet(new PlayerService(runner.gameObject, party, Get<CommodityGraphicLibrary>(),
                Get<ConfigDataManager>().GetHashtableForFileName("GameSettings.json"), events));
            Get<StageSelectorService>().OverrideLevel = new Corridor(segment);
            var sprint = Get<SprintAbility>();
            var game = Get<GameService>();
            game.Start();
            game.EnableInteraction();
            FrameLoop.Run(60);
            return sprint;
        }

        [Fact]
        public void CoinsPickedWhileSprintingAdvanceTheSprintObjective()
        {
            var party = Living("thomas");
            party.CurrentSelection.AssignOutfit(Take("outfit_runner"));
            var sprint = StartRun(party);
            var objective = Tracked("SprintDistanceObjective", 2);
            var coin = new CommodityPickupEvent(null, Commodities.SoftCurrency);

            events.Invoke(coin);
            Assert.Equal(0f, objective.Progress);
            // A press and a release on separate frames trigger the sprint. Only coins picked while
            // it is active count, and hard currency does not: one coin out of 2 gives 0.5.
            Input.SetKey(KeyCode.Mouse0, true);
            FrameLoop.Step();
            Input.SetKey(KeyCode.Mouse0, false);
            FrameLoop.Step();
            Assert.True(sprint.AbilityActive);
            events.Invoke(coin);
            events.Invoke(new CommodityPickupEvent(null, Commodities.HardCurrency));
            Assert.Equal(0.5f, objective.Progress);
            events.Invoke(coin);
            Assert.True(objective.Completed);
        }

        [Fact]
        public void ACompletedObjectiveIsQueuedClaimedAndTheFinalOneAdvancesTheStage()
        {
            var stage = Get<StageService>();
            var queued = Get<CompletedObjectiveService>();
            var service = Get<StageObjectiveService>();
            var distance = Current<RunDistanceObjective>();
            // Balances before the run, so the stage reward and the claimed rewards can be checked
            // as differences.
            float soft = Held("softcurrency"), hard = Held("hardcurrency");

            events.Invoke(new DistanceRunEvent(500, 500));
            // Completing an objective queues it for display, removes it from the current list and
            // raises its claim event.
            Assert.Same(distance, queued.TryGetCompleted());
            Assert.DoesNotContain(distance, service.CurrentObjectives);
            Assert.Contains(claimed, c => c.Objective == distance);
            Assert.Equal(2, service.CurrentObjectives.Count());

            FinishRegularObjectives();
            // Once all three regular objectives are done, only the camp objective remains. It is
            // queued as newly created, turns on camp spawning, and progress is 3 of 4 shares,
            // 0.75.
            var camp = Assert.IsType<ReachCampObjective>(Assert.Single(service.CurrentObjectives));
            Assert.Same(camp, queued.TryGetCreated(false));
            Assert.True(Get<CampSpawnService>().ShouldSpawnCamp);
            Assert.Equal(0.75f, Get<StageProgressionService>().CurrentProgress, 4);

            stage.Start();
            // A lost run does not complete the camp objective; only a won run does, and stopping
            // the stage then applies the advance.
            events.Invoke(new RunnerEndEvent(RunnerEndEvent.Result.LOSE));
            Assert.False(camp.Completed);
            events.Invoke(new RunnerEndEvent(RunnerEndEvent.Result.WIN));
            stage.Stop();

            Assert.True(stage.ProgressedLastRun);
            Assert.Equal(2, stage.CurrentStage.StageNumber);
            // Advancing the stage grants one level and one hard currency. Soft currency rises only
            // by the claimed objectives' soft rewards, and stage 2 doubles the totals.
            Assert.Equal(1f, Held("level"));
            Assert.Equal(hard + 1, Held("hardcurrency"));
            Assert.Equal(soft + claimed.Where(c => c.Objective.SaveData.Reward.Type == Commodities.SoftCurrency).Sum(c => c.Objective.SaveData.Reward.Quantity), Held("softcurrency"));
            Assert.Equal(new[] { 1000f, 20f, 60f }, service.CurrentObjectives.Select(o => o.TotalValue));
            Assert.Equal(0f, Get<StageProgressionService>().CurrentProgress);
            Assert.Empty(Get<LastCompletedStageUnlocksService>().Unlocks);
        }

        [Fact]
        public void TheLastStageOfAChapterUnlocksTheNextChapterNamedOnTheUnlockSlideAndEndsItsObjectives()
        {
            var chapters = Get<ChapterService>();
            var next = chapters.GetChapter(1);
            Assert.True(next.isLocked);
            // With two "chapter_1" in the wallet, the current stage is 3, the chapter's last one.
            wallet.AddCommodityQuantity(new CommodityQuantity(new CommodityType("chapter_1"), 2));
            var service = Get<StageObjectiveService>();
            Assert.Equal(3, Get<StageService>().CurrentStage.StageNumber);

            FinishRegularObjectives();
            events.Invoke(new RunnerEndEvent(RunnerEndEvent.Result.WIN));

            // Winning the last stage ends the chapter with no objectives left, grants one
            // unlock_chapter_2 and unlocks the next chapter.
            Assert.True(chapters.CurrentChapter.CompletedAllStages);
            Assert.Empty(service.CurrentObjectives);
            Assert.Equal(1f, Held("unlock_chapter_2"));
            Assert.False(next.isLocked);
            Assert.Equal("1 unlock_chapter_2", Assert.Single(Get<LastCompletedStageUnlocksService>().Unlocks).ToString());
            Assert.Equal(1f, ((StageProgressionObjectiveScheduler)service.CurrentScheduler).PercentComplete);

            // The unlock slide, as the result screen holds it, names what was unlocked.
            var go = new GameObject("Unlock");
            // The object stays inactive while fields are set, so the component's enable code runs
            // only once everything is assigned; startOnEnable then fills the texts on activation.
            go.SetActive(false);
            var slide = go.AddComponent<MazeRunner.ResultScreen.StageUnlockDisplay>();
            Set(slide, "startOnEnable", true);
            Set(slide, "showPreviousUnlock", true);
            Set(slide, "rewardImage", Child<UnityEngine.UI.Image>(go));
            var name = Child<LocalizedText>(go);
            Set(slide, "rewardDescription", name);
            Set(slide, "multiplierText", Child<LocalizedText>(go));
            foreach (var unlock in new[] { "defaultUnlockObject", "outfitUnlockObject", "slotUnlockObject" })
            {
                Set(slide, unlock, Child<Transform>(go, unlock).gameObject);
            }
            go.SetActive(true);
            // With showPreviousUnlock set, the slide shows the last stage's unlock, the chapter 2
            // commodity, under its localized name.
            Assert.Equal("Chapter 2", name.text);

            chapters.CurrentChapter = next;
            // Switching to chapter 2 gives its first stage, with totals of 2000, 40 and 120.
            Assert.Equal(new[] { 2000f, 40f, 120f }, service.CurrentObjectives.Select(o => o.TotalValue));
        }

        [Fact]
        public void ProgressAndClaimsAreSavedAndComeBackAfterARestart()
        {
            Get<StageObjectiveService>();
            // 200 of 500 is 0.4 progress, and 10 slides complete and claim the slide objective.
            events.Invoke(new DistanceRunEvent(200, 200));
            Repeat(10, new RunnerSlideEvent());

            ServiceLocator.Instance = new ServiceLocator();
            var objectives = Get<StageObjectiveService>().CurrentObjectives.ToList();

            // After the restart the claimed slide objective is gone, and the distance progress is
            // loaded from the save. Stage progress is 1/4 for the completed slide plus 0.4/4 for
            // the distance.
            Assert.Equal(new[] { "RunDistanceObjective", "SwitchLaneObjective" }, objectives.Select(o => o.TypeIdentifier));
            Assert.Equal(0.4f, objectives[0].Progress, 4);
            Assert.Equal(1f / 4, Get<StageProgressionService>().CurrentProgress - 0.4f / 4, 4);
        }

        [Fact]
        public void ADailyObjectiveComesOnceADayAndForceResetGivesANewOne()
        {
            var daily = Get<DailyObjectiveScheduler>();
            // A daily objective is one of the three regular types, marked by the custom isDaily
            // flag.
            var objective = Assert.Single(daily.CurrentObjectives);
            Assert.True(objective.SaveData.Custom.GetBool("isDaily", false));
            Assert.Contains(objective.TypeIdentifier, new[] { "RunDistanceObjective", "SlideObjective", "SwitchLaneObjective" });
            float soft = Held("softcurrency");

            objective.ForceComplete();
            // Completing it pays its 25 soft currency immediately, and no new daily objective
            // comes that day, even after a restart; only ForceReset brings a new one.
            Assert.Equal(soft + 25, Held("softcurrency"));
            Assert.Empty(daily.CurrentObjectives);
            ServiceLocator.Instance = new ServiceLocator();
            Assert.Empty(Get<DailyObjectiveScheduler>().CurrentObjectives);

            Get<DailyObjectiveScheduler>().ForceReset();
            Assert.Single(Get<DailyObjectiveScheduler>().CurrentObjectives);
        }

        [Fact]
        public void TheHistoryListsTheRunsProgressForTheResultScreen()
        {
            var stage = Get<StageService>();
            var history = Get<ObjectiveProgressionHistoryService>();
            Assert.Single(Get<DailyObjectiveScheduler>().CurrentObjectives);
            stage.Start();
            history.Start();

            events.Invoke(new DistanceRunEvent(500, 500));
            Repeat(2, new RunnerSlideEvent());
            Repeat(3, new RunnerSwitchLaneEvent());
            history.Stop();
            stage.Stop();

            var progressions = history.ObjectiveProgressions.ToList();
            // Four entries: the three stage objectives and the daily one, all stamped with the
            // stage at the start of the run. The daily flag in the start state tells them apart.
            Assert.Equal(4, progressions.Count);
            Assert.All(progressions, p => Assert.Equal(stage.StageAtStart, p.StageIndex));
            var distance = progressions.Single(p => p.Objective is RunDistanceObjective && !p.StartState.CustomData.GetBool("isDaily", false));
            Assert.Equal(0f, distance.StartState.Progress);
            Assert.True(distance.EndState.Completed);
            var slide = progressions.Single(p => p.Objective is SlideObjective && !p.StartState.CustomData.GetBool("isDaily", false));
            // Two of 10 slides gives 0.2.
            Assert.Equal(0.2f, slide.EndState.Progress, 4);

            history.ClearDailyObjectives();
            Assert.Equal(3, history.ObjectiveProgressions.Count());
        }

        /// <summary>
        /// A score server that records each submitted score and answers every call at once with
        /// success. RetrieveScores reports rank 1 with the highest score submitted so far, so it
        /// needs at least one submission first.
        /// </summary>
        private class ScoreServer : IScoreServer
        {
            public readonly List<int> Submitted = new List<int>();

            public void RetrieveScores(string tableID, RetrieveScoreHandler onCompleteCallback, List<IUser> friends = null, DateTime? fromDate = null, DateTime? toDate = null)
            {
                onCompleteCallback(true, null, new HighscoreData { Rank = 1, Score = Submitted.Max(), Top10 = new UserScore[0] });
            }

            public void SubmitScore(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback)
            {
                Submitted.Add(score);
                onCompleteCallback(true, null);
            }
        }

        [Fact]
        public void TheLocalBestScoreIsKeptPerTableAndOnlyRaised()
        {
            var server = new ScoreServer();
            // Registered before ScoreService is first got.
            ServiceLocator.Instance.TrySet(server);
            var scores = Get<ScoreService>();
            var posted = new List<bool>();

            // -1 means no local score for that table yet.
            Assert.Equal(-1, scores.GetLocalScore("lb_chapter_0"));
            scores.SubmitScore("lb_chapter_0", 500, posted.Add);
            scores.SubmitScore("lb_chapter_0", 300, posted.Add);

            Assert.Equal(500, scores.GetLocalScore("lb_chapter_0"));
            Assert.Equal(-1, scores.GetLocalScore("lb_chapter_1"));
            // Both scores reach the server and both callbacks report success, but the lower 300
            // does not replace the local best of 500. Each table keeps its own value, so
            // lb_chapter_1 is still -1.
            Assert.Equal(new[] { 500, 300 }, server.Submitted);
            Assert.Equal(new[] { true, true }, posted);
            HighscoreData standings = null;
            scores.GetScores("lb_chapter_0", (success, data) => standings = data, null);
            Assert.Equal(500, standings.Score);
        }
    }
}
