/*
 * The device's local notifications, through the Android notification plugin. A notification is known
 * by its title and message: asking again for the same texts gives the same notification with the new
 * date, so cancelling and scheduling it again replaces the one pending. Only the texts and the date
 * reach the plugin; the call's other details (repeat unit, sound, badge, action, launch image, user
 * info, vibration, lights) are left to the plugin's defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Services;

namespace Sticky.Utils.Notifications
{
	public class LocalNotificationService : IService
	{
		private readonly List<StickyLocalNotification> notifications = new List<StickyLocalNotification>();

		public IEnumerable<StickyLocalNotification> ScheduledNotifications
		{
			get
			{
				var pending = AndroidLocalNotifications.Pending;
				return notifications.Where(n => pending.ContainsKey(n.Id));
			}
		}

		public StickyLocalNotification GetOrCreateLocalNotification(string title, string message, DateTime fireDate, StickyCalendarUnit repeatInterval,
			string soundName, int badgeNumber, bool hasAction, string alertAction, string launchImage, IDictionary userInfo, bool vibrate, bool lights)
		{
			var notification = notifications.FirstOrDefault(n => n.Title == title && n.Message == message);
			if (notification == null)
			{
				notification = new StickyLocalNotification(notifications.Count + 1, title, message);
				notifications.Add(notification);
			}
			notification.FireDate = fireDate;
			return notification;
		}

		public void Schedule(StickyLocalNotification notification)
		{
			AndroidLocalNotifications.Schedule(notification.Id, notification.Title, notification.Message, notification.FireDate);
		}

		public void Cancel(StickyLocalNotification notification)
		{
			AndroidLocalNotifications.Cancel(notification.Id);
		}

		public void Cancel(string title, string message)
		{
			foreach (var notification in notifications.Where(n => n.Title == title && n.Message == message))
			{
				Cancel(notification);
			}
		}
	}
}
