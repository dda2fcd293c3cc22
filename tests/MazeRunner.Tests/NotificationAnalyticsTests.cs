// Come-back notifications, analytics, cross-promotion and timed events as the game joins them: the
// game's scheduler, analytics services, flow actions and factories, on the notification,
// Flurry and AWS stand-ins and the backend stand-in (started here on a free port).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MazeRunner.Server;
using MelriLor.CrossPromo;
using Sticky.Utils;
using Sticky.Utils.Analytics;
using Sticky.Utils.Config;
using Sticky.Utils.Dailies;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.Localization;
using Sticky.Utils.Nodes;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace MazeRunner.Tests
{
    /// <summary>
    /// Each test builds a fresh ServiceLocator and records every Unity log message, because the
    /// analytics services report only through log lines that the asserts then search.
    /// </summary>
    public class NotificationAnalyticsTests : TestScene, IDisposable
    {
        /// <summary>
        /// Texts of all log messages received since construction, in arrival order; the analytics
        /// tests match prefixes or whole lines against it.
        /// </summary>
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// Set only by StartServer, so it stays null in tests that never start a backend; Dispose
        /// copes with both cases.
        /// </summary>
        private Backend server;

        public NotificationAnalyticsTests()
        {
            // A new locator makes every Get below create new service instances, so no state or
            // subscriptions carry over from another test.
            ServiceLocator.Instance = new ServiceLocator();
            // Paired with the unsubscribe in Dispose; without it, handlers from finished tests
            // would keep appending to their lists on every later log call.
            Application.logMessageReceived += OnLog;
        }

        /// <summary>
        /// Hides the base Dispose: it detaches the log handler and stops the backend before the
        /// base class tears down the scene.
        /// </summary>
        public new void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            server?.Stop();
            base.Dispose();
        }

        private void OnLog(string text, string stackTrace, LogType type)
        {
            log.Add(text);
        }

        /// <summary>
        /// Advances the game one frame at a time until the condition holds, failing once ten
        /// seconds of wall-clock time have passed. Large game-time steps taken elsewhere do not
        /// count against this limit.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
                FrameLoop.Step();
                // Sleeping between frames gives other threads, such as the backend's replies, time
                // to run.
                Thread.Sleep(1);
            }
        }

        // The backend stand-in, serving the config files written into a folder of its own.
        private void StartServer(Dictionary<string, string> configFiles)
        {
            // A new GUID per call (format "N", 32 hex digits without dashes) gives each test its
            // own folder, so config files written by different tests never mix.
            string folder = Path.Combine(Path.GetTempPath(), "mazerunner-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var file in configFiles)
            {
                // Each key is a file name and each value is that file's full text.
                File.WriteAllText(Path.Combine(folder, file.Key), file.Value);
            }
            server = StartBackend(folder);
            var config = ServiceLocator.Instance.Get<ConfigDataManager>();
            // Waits for the config sync to finish, so services created afterwards read the files
            // written here.
            RunUntil(() => !config.IsSyncing);
        }

        // A screen that leads to the game, as the node editor saves it, on the scene's layer stack.
        private static FlowLayer ToGameFrom(string screen, Type[] actions, params Type[] services)
        {
            // The menu state carries the given actions and services, and the game state carries
            // none; the On<ToGame> transition lets a ToGame message on the layer's root channel
            // move from the menu to the game.
            var menu = State(screen, actions, services);
            var game = State("Game");
            return Stack(Canvas("Base", new Node[] { menu, game }, On<ToGame>(menu, game))).Peek();
        }

        private static (string Title, string Message, DateTime FireDate) Pending(string title)
        {
            // Single fails when no pending notification has this title or when more than one does,
            // so each lookup also checks that reminders are not duplicated.
            return AndroidLocalNotifications.Pending.Values.Single(n => n.Title == title);
        }

        [Fact]
        public void ComeBackRemindersAreScheduledTwoAndFiveDaysAheadWithLocalizedTexts()
        {
            var scheduler = ServiceLocator.Instance.Get<LocalNotificationScheduler>();
            var localization = ServiceLocator.Instance.Get<LocalizationService>();
            // Moves play time 120 seconds forward, which is enough to pass the minimum play time;
            // the test with no step shows that nothing is scheduled without it.
            FrameLoop.Step(120f);
            DateTime before = DateTime.Now;
            scheduler.Start();
            DateTime after = DateTime.Now;

            // The short reminder is due in 2 days and the long one in 5. Bracketing Start with
            // before and after means the fire date must fall between before+days and after+days.
            foreach (var (name, days) in new[] { ("short_inactivity", 2), ("long_inactivity", 5) })
            {
                var notification = Pending(localization.GetString("notifications", name + "_title"));
                Assert.Equal(localization.GetString("notifications", name + "_message"), notification.Message);
                Assert.InRange(notification.FireDate, before.AddDays(days), after.AddDays(days));
            }
        }

        [Fact]
        public void SchedulingTheRemindersAgainMovesThemInsteadOfAddingMore()
        {
            var scheduler = ServiceLocator.Instance.Get<LocalNotificationScheduler>();
            var localization = ServiceLocator.Instance.Get<LocalizationService>();
            FrameLoop.Step(120f);
            scheduler.Start();
            // Another 60 seconds pass before rescheduling, so a fire date measured from the new
            // "before" proves the reminder was moved rather than left at its first time.
            FrameLoop.Step(60f);
            DateTime before = DateTime.Now;
            scheduler.ScheduleNotificationsWhenLocalizationIsReady();

            string title = localization.GetString("notifications", "short_inactivity_title");
            Assert.InRange(Pending(title).FireDate, before.AddDays(2), DateTime.Now.AddDays(2));
            // Two notifications means exactly the short and long reminders; the call above
            // replaced them instead of adding a second pair.
            Assert.Equal(2, ServiceLocator.Instance.Get<Sticky.Utils.Notifications.LocalNotificationService>().ScheduledNotifications.Count());
        }

        [Fact]
        public void NoReminderIsScheduledBeforeTheMinimumPlayTime()
        {
            var scheduler = ServiceLocator.Instance.Get<LocalNotificationScheduler>();
            // No frames have been stepped, so play time is still under the minimum.
            scheduler.Start();

            Assert.Empty(ServiceLocator.Instance.Get<Sticky.Utils.Notifications.LocalNotificationService>().ScheduledNotifications);
        }

        [Fact]
        public void ScreensAndButtonsAreReportedToAwsAndFlurry()
        {
            var layer = ToGameFrom("Main Menu", new Type[0], typeof(AmazonFlowStateTrackerService), typeof(FlurryFlowStateTrackerService), typeof(ButtonAnalyticsService));
            // The root's "_Prefab(Clone)" suffix is expected to be dropped from the reported path,
            // giving the identifier Shop/BuyButton seen in the Flurry line.
            var root = new GameObject("Shop_Prefab(Clone)");
            var button = new GameObject("BuyButton").AddComponent<StickyButton>();
            button.transform.SetParent(root.transform);
            FrameLoop.Run(2);
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // Leaving the menu is what ends its state, which should log the AWS EndState with its
            // time and the end of the Flurry timed event.
            layer.RootCommunicationChannel.Invoke(new ToGame());
            FrameLoop.Run(3);

            // State names are logged as "State" followed by the screen name without spaces, so
            // "Main Menu" becomes StateMainMenu.
            Assert.Contains(log, l => l.StartsWith("[Mobile Analytics mazerunner2] Event BeginState state=StateMainMenu"));
            Assert.Contains(log, l => l.StartsWith("[Mobile Analytics mazerunner2] Event EndState state=StateMainMenu, time="));
            Assert.Contains(log, l => l.StartsWith("[Mobile Analytics mazerunner2] Event BeginState state=StateGame"));
            Assert.Contains("[Flurry] Event StateMainMenu (timed)", log);
            Assert.Contains("[Flurry] End of timed event StateMainMenu", log);
            Assert.Contains("[Flurry] Event BUTTON_CLICKED identifier=Shop/BuyButton", log);
        }

        [Fact]
        public void ARunATransactionAndATutorialStepAreReportedToAws()
        {
            var services = ServiceLocator.Instance;
            // Nothing else is called on these two services; creating them is enough for them to
            // report the transaction and the tutorial step.
            services.Get<AmazonTransactionTrackerService>();
            services.Get<GalvaVik.TutorialAnalyticsService>();
            var run = services.Get<RunAnalyticsService>();
            run.Start();
            // The run lasts 120 frames and is expected to be reported with timeInRun=2.
            FrameLoop.Run(120);
            services.Get<GlobalEvents>().Invoke(new RunnerEndEvent(RunnerEndEvent.Result.WIN));
            run.Stop();
            new AwardDailyGiftOnCloseAction().Deactivate();
            var pack = services.Get<Store.Catalog>().FindTransactionByIdentfier("softcurrency_pack_1");
            services.Get<Store.Wallet>().AttemptPerform(pack, delegate { });
            // Entering the GuidedTutorial screen is what logs the funnel.nuf event; its
            // progression value is the integer of GalvaVik.NUFState.RUN_STARTED.
            ToGameFrom("GuidedTutorial", new Type[0]);

            Assert.Contains(log, l => l.StartsWith("[Mobile Analytics mazerunner2] Event RunEnded endType=win, ") && l.Contains("timeInRun=2"));
            Assert.Contains(log, l => l.StartsWith("[Mobile Analytics mazerunner2] Event CommoditiesThisRun "));
            Assert.Contains("[Mobile Analytics mazerunner2] Event TransactionSuccess identifier=softcurrency_pack_1, runs=0", log);
            Assert.Contains("[Mobile Analytics mazerunner2] Event funnel.nuf progression=" + (int)GalvaVik.NUFState.RUN_STARTED, log);
        }

        [Fact]
        public void CrossPromoShowsOnItsScreenAndPausesWhenLeft()
        {
            var layer = ToGameFrom("Main Menu", new[] { typeof(CrossPromoAction) });
            // The promo object is a private field of CrossPromoService and is read by reflection;
            // if the field is renamed, GetField returns null and this line throws.
            var crossPromo = (CrossPromo)typeof(CrossPromoService).GetField("crossPromo", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(ServiceLocator.Instance.Get<CrossPromoService>());
            // Entering the Main Menu state with CrossPromoAction already shows the promo, without
            // any frame being run.
            Assert.True(crossPromo.gameObject.activeSelf);

            layer.RootCommunicationChannel.Invoke(new ToGame());
            FrameLoop.Run(3);
            Assert.False(crossPromo.gameObject.activeSelf);
        }

        /// <summary>
        /// Builds one timing row in JSON. Start is written in round-trip "o" format and the end is
        /// fixed far in the future, so the event stays live for the whole test. resetsAfterSeconds
        /// is sent as a quoted string; for example, Row("GIFT", t, "00:00", 86400) resets a day
        /// after each open.
        /// </summary>
        private static string Row(string type, DateTime start, string resetsAtTime, int resetsAfterSeconds)
        {
            return "{ \"type\": \"" + type + "\", \"startDateTime\": \"" + start.ToString("o") + "\", \"endDateTime\": \"2099-12-31T00:00:00Z\", " +
                "\"resetsAtTime\": \"" + resetsAtTime + "\", \"resetsAfterSeconds\": \"" + resetsAfterSeconds + "\" }";
        }

        /// <summary>
        /// Returns the stored open time, in seconds, for an event type from the "timedEvents"
        /// packet. It returns 0 when the timestamps container is missing or the type has no entry,
        /// so 0 means the event has not opened yet. The value is parsed with the invariant culture
        /// so the decimal point is always '.'.
        /// </summary>
        private static double Opened(string type)
        {
            var timestamps = ServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("timedEvents").GetDataContainer("timestamps", null);
            return timestamps == null ? 0 : Convert.ToDouble(timestamps.GetString(type, "0"), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void DailyGiftAndTimedEventOpenAtTheirTimeOnTheServerClock()
        {
            // GIFT started a day ago and resets every 86400 seconds; BANDTOUR starts one hour from
            // now, so only GIFT should open at first.
            DateTime now = DateTime.UtcNow;
            StartServer(new Dictionary<string, string>
            {
                ["DailyTimingSettingsTEMPLATE.json.json"] = "{ \"data\": [ " + Row("GIFT", now.AddDays(-1), "00:00", 86400) + " ] }",
                ["BandTourSettingsTEMPLATE.json"] = "{ \"data\": [ { \"id\": \"BANDTOUR\", \"startDateTime\": \"" + now.AddHours(1).ToString("o") + "\", \"endDateTime\": \"2099-12-31T00:00:00Z\" } ] }"
            });
            ServiceLocator.Instance.Get<TimedEventService>();
            RunUntil(() => Opened("GIFT") > 0);
            double gift = Opened("GIFT");
            // The lower bound allows one second for rounding down to whole Unix seconds, since the
            // open time is taken after "now" was read.
            Assert.InRange(gift, new DateTimeOffset(now).ToUnixTimeSeconds() - 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
            Assert.Equal(0, Opened("BANDTOUR"));

            // One game-hour step plus one ordinary frame moves the service's clock past BANDTOUR's
            // start. The range allows up to about ten seconds of slack after gift+3600.
            FrameLoop.Step(3600f);
            FrameLoop.Step();
            Assert.InRange(Opened("BANDTOUR"), gift + 3599, gift + 3610);
            Assert.Equal(gift, Opened("GIFT"));

            // The two steps together make 86400 seconds since the gift opened, so GIFT should open
            // again about one day after its first time.
            FrameLoop.Step(86400f - 3600f);
            FrameLoop.Step();
            Assert.InRange(Opened("GIFT"), gift + 86399, gift + 86410);
        }

        [Fact]
        public void EventWithoutResetSecondsOpensAgainAtItsTimeOfDay()
        {
            DateTime now = DateTime.UtcNow;
            // With resetsAfterSeconds 0, the row resets at a time of day set two hours ahead.
            // Because "HH:mm" drops the seconds, the reset falls up to a minute before the
            // two-hour mark.
            string resetAt = now.AddHours(2).ToString("HH:mm", CultureInfo.InvariantCulture);
            StartServer(new Dictionary<string, string>
            {
                ["DailyTimingSettingsTEMPLATE.json.json"] = "{ \"data\": [ " + Row("QUEST", now.AddDays(-1), resetAt, 0) + " ] }",
                ["BandTourSettingsTEMPLATE.json"] = "{ \"data\": [] }"
            });
            ServiceLocator.Instance.Get<TimedEventService>();
            RunUntil(() => Opened("QUEST") > 0);
            double quest = Opened("QUEST");

            FrameLoop.Step(3600f);
            FrameLoop.Step();
            // After only one hour the reset time has not come yet, so the stored open time is
            // unchanged.
            Assert.Equal(quest, Opened("QUEST"));

            FrameLoop.Step(3600f);
            FrameLoop.Step();
            // After the second hour the event has opened again; the wide range allows for the
            // minute rounding and the frame slack.
            Assert.InRange(Opened("QUEST"), quest + 3600, quest + 7210);
        }
    }
}
