// Stand-in for the Android local notifications plugin: it plays the device's notification service,
// keeping each notification scheduled and not yet cancelled in Scheduled. Nothing is ever shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidLocalNotifications
{
    public enum NotificationExecuteMode { Quiet }

    public class Notification
    {
        public int id;
        public DateTime time;
        public string title;
    }

    public static readonly List<Notification> Scheduled = new List<Notification>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message, string ticker, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string smallIcon, NotificationExecuteMode executeMode)
    {
        CancelNotification(id);
        Scheduled.Add(new Notification { id = id, time = DateTime.Now + delay, title = title });
    }

    public static void CancelNotification(int id) { Scheduled.RemoveAll(n => n.id == id); }
}
