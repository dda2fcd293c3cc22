/*
 * Schedules two come-back reminders, two and five days ahead, once the player has accumulated the
 * required play time. Start triggers the attempt. If localization has not finished loading,
 * scheduling waits for the OnLocalizationLoaded event, because titles and messages come from
 * localized settings. Each reminder is fetched or created from its settings, cancelled, then
 * scheduled again, so every successful run sets its fire date relative to the current time.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Notifications;
using Sticky.Utils.Localization;

namespace MazeRunner
{
    /// <summary>
    /// Class to schedule local notifications so that players are reminded to return to the game.
    /// </summary>
    public class LocalNotificationScheduler :
        BasicRunnableService
    {
        private LocalNotificationService notificationService;
        private LocalNotificationSettingsLibrary localNotificationSettingsLibrary;
        private LocalizationService localization;
        private PlayTimer playTimer;

        private const float MIN_PLAY_TIME = 30.0f * 60.0f;
        private const int SHORT_INACTIVITY_DAYS = 2;
        private const int LONG_INACTIVITY_DAYS = 5;

        public LocalNotificationScheduler(
            LocalNotificationService notificationService,
            LocalNotificationSettingsLibrary localNotificationSettingsLibrary,
            LocalizationService localization,
            float requiredPlayTime = 0.0f)
        {
            this.notificationService = notificationService;
            this.localNotificationSettingsLibrary = localNotificationSettingsLibrary;
            this.localization = localization;
			// The timer's duration is the minimum play time read by the factory; until it expires,
			// scheduling attempts are skipped.
			playTimer = new PlayTimer(requiredPlayTime, false);
        }

        public override void Start() {
            base.Start();
            ScheduleNotificationsWhenLocalizationIsReady();
        }

        public void ScheduleNotificationsWhenLocalizationIsReady() {
			// Returns without subscribing to anything, so nothing in this class retries once
			// enough play time has passed.
			if (!playTimer.Expired)
			{
				string format = "[NOTIFICATIONS] Notification scheduling ignored because minimum playtime has not yet expired ({0:N0}/{1:N0}).";
				Debug.Log(string.Format(format, PlayTimer.TotalPlayTime, playTimer.Duration));
				return;
			}

            if (localization.IsFinished) {
                ScheduleNotifications();
            }
            else {
                // Removing the handler before adding it keeps repeated calls from subscribing it
                // twice.
                localization.OnLocalizationLoaded -= OnLoadingCompletedEvent;
                localization.OnLocalizationLoaded += OnLoadingCompletedEvent;
            }
        }

        void OnLoadingCompletedEvent() {
            // Unsubscribes so the handler runs once per subscription, then rechecks IsFinished and
            // aborts with an error if localization is still not finished.
            localization.OnLocalizationLoaded -= OnLoadingCompletedEvent;
            if (localization.IsFinished) {
                ScheduleNotifications();
            }
            else {
                Debug.LogError("[NOTIFICATIONS] Loading localization failed. Scheduling local notifications aborted.");
            }
        }

        void ScheduleNotifications() {
            ScheduleComeBackReminders();
        }

        /// <summary>
        /// Schedules reminders to come back to the game.
        /// </summary>
        void ScheduleComeBackReminders() {
            ScheduleTimedComeBackReminder(LocalNotificationType.ShortInactivity, SHORT_INACTIVITY_DAYS);
            ScheduleTimedComeBackReminder(LocalNotificationType.LongInactivity, LONG_INACTIVITY_DAYS);
        }

        /// <summary>
        /// Fire date is now plus the given number of days, with StickyCalendarUnit.None as the
        /// calendar unit.
        /// </summary>
        void ScheduleTimedComeBackReminder(LocalNotificationType identifier, int days) {
            LocalNotificationSettings settings = localNotificationSettingsLibrary.GetSettings(identifier);
            StickyLocalNotification notification = notificationService.GetOrCreateLocalNotification(
                settings.Title.value.Value,
                settings.Message.value.Value,
                System.DateTime.Now.AddDays(days),
                StickyCalendarUnit.None,
                string.Empty,
                0,
                false,
                string.Empty,
                string.Empty,
                null,
                true,
                true);
            // Cancelling before scheduling removes an earlier scheduled copy of this notification,
            // so the new date replaces it instead of adding a second one.
            notificationService.Cancel(notification);
            notificationService.Schedule(notification);
        }

        /// <summary>
        /// Debug helper that schedules two fixed notifications 10 and 30 seconds ahead and logs the
        /// scheduled list before and after.
        /// </summary>
        void ScheduleTestNotifications() {
            LogScheduledNotifications("Scheduled notifications: ");

            var notification1 = notificationService.GetOrCreateLocalNotification("Test Title 1", "Test message 1"
				, System.DateTime.Now.AddSeconds(10d), StickyCalendarUnit.None
				, string.Empty, 0, false, string.Empty, string.Empty, null, true, true);
            notificationService.Cancel("Test Title 1", "Test message 1");
            notificationService.Schedule(notification1);

            var notification2 = notificationService.GetOrCreateLocalNotification("Test Title 2", "Test message 2"
				, System.DateTime.Now.AddSeconds(30d), StickyCalendarUnit.None
				, string.Empty, 0, false, string.Empty, string.Empty, null, true, true);
            notificationService.Cancel("Test Title 2", "Test message 2");
            notificationService.Schedule(notification2);

            LogScheduledNotifications("Scheduled notifications, after: ");
        }

        void LogScheduledNotifications(string overrideTitle = "") {
            // Uses the default header when no override is given; each scheduled notification then
            // adds a line with its title and message.
            string log = "[NOTIFICATIONS]" + (string.IsNullOrEmpty(overrideTitle) ? "Scheduled notifications: " : overrideTitle);
            foreach (StickyLocalNotification notification in notificationService.ScheduledNotifications) {
                log += "\n Title: " + notification.Title + ", message: " + notification.Message;
            }
            Debug.Log(log);
        }
    }
}
