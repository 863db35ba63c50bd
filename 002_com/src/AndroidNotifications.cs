/*
 * Schedules Android local notifications and stores the ids it hands out in PlayerPrefs as a
 * comma-separated list, so a later clear can cancel each one even after a restart. Enqueue takes
 * the next id from a counter, appends it to the stored list, and sends the notification with a
 * delay equal to the target time minus now. Clearing cancels every stored id and then deletes the
 * key. FinishedAddingNotifications flushes PlayerPrefs to disk.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AndroidNotifications : INotifications
{
    /// <summary>
    /// Seeded with the current Unix seconds and raised by one per notification, so a new run starts
    /// above the ids an earlier run used, unless that run issued more ids than the seconds that
    /// have passed since.
    /// </summary>
    private static int idCounter;

    private const string NOTIFICATION_ID_PREF = "torvinex.LocalNotificationIds";

	static AndroidNotifications()
	{
        // seed the notification counter with nearly the number of seconds since unix epoch
        AndroidNotifications.idCounter = DateUtils.DateTimeToUnixSecs( DateTime.Now );
	}

	public void Register()
	{
	}

	public void ClearNotifications()
	{
		foreach ( var notificationId in AndroidNotifications.GetNotificationIds() )
		{
			AndroidLocalNotifications.CancelNotification( notificationId );
		}
        AndroidNotifications.ClearNotificationIds();
	}

    public void EnqueueNotification( NotificationParameters notification )
    {
        int notificationId = AndroidNotifications.idCounter++;

        // The whole list is read, extended and written back on each call, so ids from earlier runs
        // stay in it until ClearNotifications deletes the key.
        var storedIds = AndroidNotifications.GetNotificationIds();
        storedIds.Add( notificationId );
        AndroidNotifications.SetNotificationIds( storedIds );

		var smallIcon = notification.icon;
        var largeIcon = notification.bigIcon;

		// The delay is a TimeSpan from now, so a notificationTime already in the past gives a
		// negative delay.
		AndroidLocalNotifications.SendNotification( notificationId, notification.notificationTime - DateTime.Now, notification.androidTitle, notification.androidBody, notification.androidTicker, notification.backgroundColour, true, true, true, largeIcon, smallIcon, AndroidLocalNotifications.NotificationExecuteMode.Quiet );
    }

	public void FinishedAddingNotifications() 
	{
		PlayerPrefs.Save();
	}

    private static void SetNotificationIds( List<int> notificationIds )
    {
        PlayerPrefs.SetString( NOTIFICATION_ID_PREF, string.Join( ",", notificationIds.Select( i => i.ToString() ).ToArray() ) );
    }

    private static List<int> GetNotificationIds()
    {
        var pref = PlayerPrefs.GetString( NOTIFICATION_ID_PREF, string.Empty );
        if ( string.IsNullOrEmpty( pref ) )
        {
            return new List<int>();
        }

        // A stored value of "5,6" yields [5, 6]; a missing or empty key gives an empty list
        // instead of a parse failure.
        return pref.Split( ',' ).Select( s => int.Parse( s ) ).ToList();
    }

    private static void ClearNotificationIds()
    {
        PlayerPrefs.DeleteKey( NOTIFICATION_ID_PREF );
    }
}
