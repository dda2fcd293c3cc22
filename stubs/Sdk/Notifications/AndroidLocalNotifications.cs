// Stand-in for the Android local-notification plugin, the device's notification centre: it shows nothing; a notification
// scheduled with it stays pending, by id, until it is cancelled or its time has come.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AndroidLocalNotifications
{
    private static readonly Dictionary<int, (string Title, string Message, DateTime FireDate)> scheduled = new Dictionary<int, (string, string, DateTime)>();

    public static Dictionary<int, (string Title, string Message, DateTime FireDate)> Pending
    {
        get { return scheduled.Where(n => n.Value.FireDate > DateTime.Now).ToDictionary(n => n.Key, n => n.Value); }
    }

    public static void Schedule(int id, string title, string message, DateTime fireDate)
    {
        scheduled[id] = (title, message, fireDate);
    }

    public static void Cancel(int id)
    {
        scheduled.Remove(id);
    }
}
