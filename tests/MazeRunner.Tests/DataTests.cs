// Config, saved data and JSON: the shipped and synced config files, save packets across a restart,
// the profanity filter, and the JsonName mapping the backend's answers and the tracking go through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GalvaVik;
using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Data;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using UnityEngine;
using WebService;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Most tests install a fresh ServiceLocator.Instance; installing a second one later acts as a
    /// restart, whose services read back only what the first locator saved.
    /// </summary>
    public class DataTests : TestScene
    {
        /// <summary>
        /// Three checkpoints are expected to pay 25, 25 and 50 soft currency, 100 on top of the
        /// starting balance, and to leave the difficulty at level 3; ResetDifficulty first gives
        /// the level a known start.
        /// </summary>
        [Fact]
        public void CheckpointsRewardAndRaiseDifficultyByGameSettings()
        {
            var services = ServiceLocator.Instance = new ServiceLocator();
            var difficulty = services.Get<DifficultyService>();
            var checkpoints = services.Get<CheckpointService>();
            var wallet = services.Get<Store.Wallet>();
            difficulty.ResetDifficulty();
            float coins = wallet.GetCommodityQuantity(Store.Commodities.SoftCurrency).Quantity;
            for (int i = 0; i < 3; i++)
            {
                checkpoints.ActivateCheckpoint(null);
            }
            Assert.Equal(coins + 25 + 25 + 50, wallet.GetCommodityQuantity(Store.Commodities.SoftCurrency).Quantity);
            Assert.Equal(3, difficulty.CurrentDifficulty.Level);
            // The empty loop keeps raising the difficulty until IncrementDifficulty returns false,
            // so the level asserted next is the ceiling, expected to be 8.
            while (difficulty.IncrementDifficulty())
            {
            }
            Assert.Equal(8, difficulty.CurrentDifficulty.Level);
        }

        /// <summary>
        /// The listed word is masked with one asterisk per character, so the 8 characters of
        /// sh1thead become ********, while BIG and the clean name come back as given.
        /// </summary>
        [Fact]
        public void ProfanityFilterMasksAListedWordAndPassesACleanName()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var filter = new ProfanityFilter();
            Assert.Equal("BIG ********", filter.FilterInput("BIG sh1thead"));
            Assert.Equal("Mr Dickens", filter.FilterInput("Mr Dickens"));
        }

        /// <summary>
        /// Only Start is called on the gameplay tutorial, and Save is given null rather than a
        /// packet, yet after the restart the tutorial is expected to read as complete and the
        /// introduction as available.
        /// </summary>
        [Fact]
        public void TutorialProgressSavedByLocalDataManagerSurvivesARestart()
        {
            ServiceLocator.Instance = new ServiceLocator();
            ServiceLocator.Instance.Get<TutorialStateService>().Start(TutorialStateService.TutorialState.GameplayTutorial);
            ServiceLocator.Instance.Get<LocalDataManager>().Save(null);

            ServiceLocator.Instance = new ServiceLocator();
            var tutorial = ServiceLocator.Instance.Get<TutorialStateService>();
            Assert.True(tutorial.IsComplete(TutorialStateService.TutorialState.GameplayTutorial));
            Assert.True(tutorial.IsAvailable(TutorialStateService.TutorialState.Introduction));
        }

        [Fact]
        public void NestedContainersAndNumberArraysComeBackFromTheSaveFile()
        {
            ServiceLocator.Instance = new ServiceLocator();
            // With true the packet is created if missing; with false, as the last assert shows, a
            // name never saved gives null.
            var packet = ServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("level", true);
            var segment = new DataContainer();
            segment.Set("Pickup", new[] { 3, 7 });
            packet.Set("segment", segment);
            var row = new DataContainer();
            row.Set("resetsAfterSeconds", 0.5f);
            packet.Set("rows", new[] { row });
            ServiceLocator.Instance.Get<LocalDataManager>().Save(packet);

            ServiceLocator.Instance = new ServiceLocator();
            packet = ServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("level", false);
            Assert.Equal(new[] { 3, 7 }, packet.GetDataContainer("segment").GetIntArray("Pickup"));
            var rows = (IEnumerable<DataContainer>)packet.GetDataContainerArray("rows", null);
            // 0.5 is exact in binary floating point, so the float read back can be compared for
            // equality.
            Assert.Equal(0.5f, Assert.Single(rows).GetFloat("resetsAfterSeconds", 0f));
            Assert.Null(ServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("never saved", false));
        }

        /// <summary>
        /// Only GameSettings.json is in the backend's folder: the sync is expected to report false,
        /// yet that file replaces the shipped copy (maxDifficulty 3), while BoostSettings.json,
        /// absent there, keeps its shipped coinmagnet_range of 12.
        /// </summary>
        [Fact]
        public void SyncedConfigReplacesTheShippedCopyAndAFileTheBackendLacksKeepsIt()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mazerunner-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "GameSettings.json"), "{\"maxDifficulty\": 3}");
            // ServerUrl is read now and put back in finally, so a value set during this test does
            // not carry into later tests.
            string serverUrl = Configuration.ServerUrl;
            var server = StartBackend(folder);
            try
            {
                ServiceLocator.Instance = new ServiceLocator();
                var config = ServiceLocator.Instance.Get<ConfigDataManager>();
                bool? completed = null;
                // completed stays null until the event fires; Assert.False on a bool? fails for
                // null, so the event must have been raised, and with false.
                config.ServerSyncCompletedEvent += success => completed = success;
                var watch = Stopwatch.StartNew();
                // Frames are stepped until the sync ends or 20 seconds pass; the sleep between
                // steps lets real time pass for the backend's answer.
                while (config.IsSyncing && watch.Elapsed.TotalSeconds < 20)
                {
                    FrameLoop.Step();
                    Thread.Sleep(1);
                }
                Assert.False(completed);
                // The decoder is expected to give numbers as boxed floats, so the values compare
                // equal to 3f and 12f rather than to an int or double.
                Assert.Equal(3f, config.GetHashtableForFileName("GameSettings.json")["maxDifficulty"]);
                Assert.Equal(12f, config.GetHashtableForFileName("BoostSettings.json")["coinmagnet_range"]);
            }
            finally
            {
                Configuration.ServerUrl = serverUrl;
                server.Stop();
            }
        }

        /// <summary>
        /// The leaderboard answer checks that the JSON names player, picture and collection_info
        /// land on User, pictureUrl and CollectionInfo.
        /// </summary>
        [Fact]
        public void BackendAnswersMapOntoTheirJsonNamesWithoutLosingPrecision()
        {
            ServiceLocator.Instance = new ServiceLocator();
            var page = JSON.ToObject<LeaderboardData>("{\"data\": [{\"score\": 300, \"rank\": 2, \"player\": {\"id\": \"p1\", \"name\": \"Ann\", \"picture\": \"a.png\"}}], \"collection_info\": {\"total\": 2}}");
            var entry = Assert.Single(page.Scores);
            Assert.Equal(2, entry.Rank);
            Assert.Equal(300f, entry.Score);
            Assert.Equal("Ann", entry.User.name);
            Assert.Equal("a.png", entry.User.pictureUrl);
            Assert.Equal(2, page.CollectionInfo.Total);
            // A float could not keep this value: floats between 2^30 and 2^31 lie 128 apart, so
            // the .5 would be lost; the double target must keep it exactly.
            Assert.Equal(1734520000.5, JSON.ToObject<PELSARAApiResponse<double>>("{\"data\": 1734520000.5}").Data);
        }

        /// <summary>
        /// Encoding and then decoding must give area_id, time_total, events, type and hazard_id;
        /// Death is expected as the number 5, and the quotes inside the hazard id must survive
        /// escaping.
        /// </summary>
        [Fact]
        public void TrackingAttemptIsWrittenUnderItsJsonNames()
        {
            var attempt = new TrackingAttempt { AreaId = "1_2", TotalTime = 1.5f, Events = new List<TrackingEvent> { new TrackingEvent { Type = TrackingEvent.TrackingEventType.Death, HazardId = "saw \"big\"" } } };
            var json = (Hashtable)JSON.JsonDecode(JSON.JsonEncode(attempt));
            Assert.Equal("1_2", json["area_id"]);
            Assert.Equal(1.5f, json["time_total"]);
            var death = (Hashtable)Assert.Single((ArrayList)json["events"]);
            Assert.Equal(5f, death["type"]);
            Assert.Equal("saw \"big\"", death["hazard_id"]);
        }
    }
}
