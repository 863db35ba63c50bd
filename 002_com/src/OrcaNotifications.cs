/*
 * Rebuilds the device's scheduled local notifications from the shared config. ConsiderScheduling
 * starts the RescheduleAll coroutine when Invalidate has been called or 120 seconds have passed;
 * the first call always runs because invalidated starts as true. RescheduleAll clears all existing
 * notifications, waits a frame, then works out a fire time from each config's event type, skipping
 * any config whose requirement fails. It hands each time to ScheduleNotification, which picks a
 * random payload, translates its texts and enqueues it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca.config;

public class OrcaNotifications
{
	private const double checkInterval = 120;
	private static DateTime nextCheck = DateTime.Now.AddSeconds( checkInterval );
	private static bool invalidated = true;
	/// <summary>
	/// Created on the first schedule and reused after that.
	/// </summary>
	private static SARandom random;

	public static void ConsiderScheduling()
	{
		if ( DateTime.Now > nextCheck || invalidated )
		{
			invalidated = false;
			App.Instance.StartCoroutine( RescheduleAll() );
			// The next check is measured from when this run was started, not from when the
			// coroutine finishes.
			nextCheck = DateTime.Now.AddSeconds( checkInterval );
		}
	}

	public static void Invalidate()
	{
		invalidated = true;
	}

	public static IEnumerator RescheduleAll()
	{
		// Always remove existing local notifications so we only have 
		// messages we're supposed to have for display
		Notifications.ClearLocalNotifications();
		// Waits one frame between clearing and scheduling again.
		yield return null;

		var configs = Config.Shared.LocalNotifications;

		foreach ( var config in configs )
		{
			// A config with a requirement is skipped when there is no session or profile to test
			// it against; configs without a requirement always continue.
			if ( config.requirement != null )
			{
				if (
					!Session.Exists ||
					!Session.HasProfile ||
					!Session.Instance.Requirements.PassesGenericRequirement( config.requirement )
				)
				{
					Logger.LogCh( LogChannels.DeviceNotifications, "Not running notification " + config.id + " because requirements not met" );
					continue;
				}
			}

			DateTime? notificationTime = null;
			Dictionary<string, string> langParams = null;
			switch ( config.eventType )
			{
				case LocalNotificationType.Constant:
					// Naive approach to constant time notifications, they always fire from 
					// the start of the session, take the base time + offset and run with that.
					notificationTime = DateTime.Now.AddSeconds( config.offset );
					break;

				case LocalNotificationType.DailyChest:
					if ( Session.Exists && Session.HasProfile )
					{
						PlayerShopItemTracker itemTracker = Session.Instance.Profile.ShopItemTracker;
						if ( itemTracker != null )
						{
							// Every time-locked item that is not yet available overwrites the time
							// and the item name, so the last such item in the list decides both.
							foreach ( ShopItem item in ConfigExtensions.GetShopItemsForCurrentArena() )
							{
								if ( itemTracker.IsItemTimeLocked( item.id ) && !itemTracker.IsItemAvailable( item.id, ServerTime.NowMs ) )
								{
									long? waitTime = itemTracker.GetTimeRemaining( item.id, ServerTime.NowMs );
									if ( waitTime != null )
									{
										// For example, 30 minutes remaining and an offset of 60
										// seconds give a time 31 minutes from now.
										notificationTime = DateTime.Now.AddMilliseconds( waitTime.Value ).AddSeconds( config.offset );
										langParams = new Dictionary<string, string>()
										{
											{ "item", Lang.Tran( item.subtitle ) }
										};
									}
								}
							}
						}
					}
					break;

				case LocalNotificationType.SessionGoal:
					if ( Session.Exists && Session.HasProfile )
					{
						PlayerSessionGoals sessionGoals = Session.Instance.Profile.SessionGoals;
						if ( sessionGoals != null )
						{
							// A time is set only for an active goal on cooldown with time still
							// left; otherwise the config is logged as not matching.
							if ( sessionGoals.IsSessionGoalActive() && sessionGoals.IsSessionGoalOnCooldown() )
							{
								TimeSpan waitTime = sessionGoals.GetTimeUntilNextSessionGoal();
								if ( waitTime > TimeSpan.Zero )
								{
									notificationTime = DateTime.Now.Add( waitTime ).AddSeconds( config.offset );
								}
							}
						}
					}
					break;
				default:
					Logger.DebugCh( LogChannels.DeviceNotifications, "RescheduleAll skipping ", config.id, "unknown event type" );
					break;
			}

			if ( notificationTime != null )
			{
				ScheduleNotification( config, notificationTime.Value, langParams );
			}
			else
			{
				// Also covers the unknown event types logged just above, since they leave the time
				// null.
				Logger.DebugCh( LogChannels.DeviceNotifications, "RescheduleAll skipping ", config.id, "doesn't match" );
			}
		}

		// Tell the device we're done scheduling
		Notifications.FinishedAddingNotifications();
	}

	public static void ScheduleNotification( LocalNotificationConfig config, DateTime notificationTime, Dictionary<string, string> langParams )
	{
		// Create a random if we didn't already
		if ( random == null )
		{
			// The explicit cast keeps the low 32 bits of the tick count as the seed.
			long ticks = DateTime.UtcNow.Ticks;
			random = new SARandom( new int[] { ( int )ticks } );
		}

		// Create a singular for this notification
		NotificationParameters notification = new NotificationParameters();
		notification.notificationTime = notificationTime;

		// Pick one of the payloads at random
		LocalNotificationPayload payload = random.PickOne( config.payloads );
		// When the pick yields null, a warning is logged and nothing is queued.
		if ( payload != null )
		{
			notification.androidBody = Lang.Tran( payload.androidBody, langParams );
			notification.androidTitle = Lang.Tran( payload.androidHeadline, langParams );
			notification.androidTicker = Lang.Tran( payload.androidTicker, langParams );
			notification.iosBody = Lang.Tran( payload.iosBody, langParams );
			notification.icon = payload.icon;
            notification.backgroundColour = GetColor32FromHexString(payload.backgroundColour);
            notification.bigIcon = payload.androidBigIcon;

			Notifications.EnqueueNotification( notification );
		}
		else
		{
			Logger.WarnCh( LogChannels.DeviceNotifications, "ScheduleNotification", notification, "no payload" );
		}
	}

    /// <summary>
    /// Parses hex RGB or ARGB, where more than six characters means the top byte is alpha. "FF8000"
    /// gives (255,128,0,255) and "80FF0000" gives (255,0,0,128). Null, blank or unparsable text
    /// gives all zeros.
    /// </summary>
    public static Color GetColor32FromHexString(string colourStr)
    {
        if (colourStr == null) return Color.clear;

        // Remove any whitespace
        colourStr = colourStr.Trim();

        // Empty defaults to transparent black
        if (colourStr.Length == 0) return Color.clear;

        bool containsAlpha = colourStr.Length > 6;

        Color32 colour = new Color32();

        uint uintValue;
        if (uint.TryParse(colourStr, System.Globalization.NumberStyles.HexNumber,
            System.Globalization.CultureInfo.InvariantCulture, out uintValue))
        {
            colour = new Color32(
                (byte)((uintValue >> 16) & 0xFF),
                (byte)((uintValue >> 8) & 0xFF),
                (byte)(uintValue & 0xFF),
                containsAlpha ? ( byte )( uintValue >> 24 ) : ( byte )( 0xFF )
            );
        }

        return colour;
    }
}
