// Stands in for Simple Android Notifications: keeps and prints the device's pending notifications.
using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications.Enums;

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon { Bell, Message, Clock, Event, Heart, Star, Skull, Coin }
}

namespace Assets.SimpleAndroidNotifications
{
    public class PendingNotification
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
    }

    public static class NotificationManager
    {
        public static readonly List<PendingNotification> Pending = new List<PendingNotification>();
        static int nextId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, UnityEngine.Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            // The colour and icon are ignored and nothing reaches Android, while the real plugin
            // schedules a device notification that uses them.
            var n = new PendingNotification { Id = ++nextId, Delay = delay, Title = title, Message = message };
            Pending.Add(n);
            Console.WriteLine("[Notification] in " + delay + ": " + title + " - " + message);
            return n.Id;
        }

        public static void CancelAll()
        {
            Pending.Clear();
            Console.WriteLine("[Notification] all cancelled");
        }
    }
}
