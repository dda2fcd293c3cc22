/*
 * A local notification of the device: its id with the notification plugin, its texts and when it fires.
 */
using System;

namespace Sticky.Utils.Notifications
{
	public class StickyLocalNotification
	{
		public StickyLocalNotification(int id, string title, string message)
		{
			Id = id;
			Title = title;
			Message = message;
		}

		public int Id { get; private set; }
		public string Title { get; private set; }
		public string Message { get; private set; }
		public DateTime FireDate { get; set; }
	}
}
